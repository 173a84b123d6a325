/*
 * A save slot on the load screen; clicking it loads its data through PanelMenu.Load. LoadFromCloud
 * asks SaveController to pick a cloud file, stores the chosen name for this slot and requests the
 * load. Its callbacks replace data and refresh the slot, or start an icon download. A hidden slot
 * is made non-clickable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
    public class PanelLoadSlot : PanelMenuSlot
    {
        public PanelMenu panelMenu;
        public GameObject btnCloudLoad;
        public Text SlotNumber;

        private void Start()
        {
            // Slot numbers are shown counting from 1, so id 0 is displayed as 1.
            SlotNumber.text = Localization.GetText("#SlotNumber") + " " + (id+1);
        }

        public override void UpdateSlot()
        {
            base.UpdateSlot();
            // The cloud button shows only on the ONE_PF market while signed in; on every other
            // market it is hidden.
            if (BuildSettings.Market == TargetMarket.ONE_PF)
                btnCloudLoad.SetActive(GPGSLogin.authenticated);
            else
                btnCloudLoad.SetActive(false);
        }

        public override void HideSlot()
        {
            base.HideSlot();
            SetBtn(false);
        }

        public override void ClickSlot()
        {
            panelMenu.Load(id, ref data);
        }

        public void LoadFromCloud()
        {
            SaveController.SelectSlotToLoad(SelectSlotToLoadCallBack);
        }

        void SelectSlotToLoadCallBack(string fileName)
        {
            // A null or empty name means nothing was picked, so nothing further happens.
            if (fileName != null && fileName.Length > 0)
            {
                Debug.Log("SelectSlotToLoadCallBack " + fileName);
                SaveController.SetCloudFileName(id, fileName);
                SaveController.LoadFromCloud(id, LoadFromCloudDataCallBack, LoadFromCloudDataURLCallBack);
            }
        }

        void LoadFromCloudDataCallBack(SaveLoad loadData)
        {
            if (loadData == null) return;
            data = loadData;
            UpdateSlot();
        }

        void LoadFromCloudDataURLCallBack(string loadDataURL)
        {
            if ((loadDataURL == null) || (loadDataURL == string.Empty)) return;
            StartCoroutine(LoadIcon(loadDataURL));
        }

        IEnumerator LoadIcon(string url)
        {
            using WWW www = new WWW(url);

            // Waits for the download; on an error the coroutine ends without building a sprite.
            while (!www.isDone)
                yield return www;

            if (!string.IsNullOrEmpty(www.error))
                yield break;

            Texture2D texture = www.texture;
            Sprite icon = Sprite.Create(texture,
                new Rect(0.0f, 0.0f, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));

            yield return null;
        }
    }
}
