/*
 * Base class for the save-slot buttons. Each time a slot is enabled, it reads the save for id from
 * disk and shows either the saved play time or the empty state. Subclasses override HideSlot and
 * ClickSlot to change how the button reacts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
    public class PanelMenuSlot : MonoBehaviour
    {
        public int id;
        public GameObject panelLine;
        public Text textSaveTime;
        public Text textNotEnable;
        public GameObject SlotTextContainer;

        private Button _thisBtn;
        protected SaveLoad data;

        public virtual void OnEnable()
        {
            SaveController.LoadFromDisk(id, out data);
            UpdateSlot();
        }

        public virtual void UpdateSlot()
        {
            if (data != null)
            {
                SetSlot();
            }
            else
            {
                HideSlot();
            }
        }

        public virtual void SetSlot()
        {
            SetBtn(true);
            SetLine(true);

            textNotEnable.enabled = false;

            textSaveTime.enabled = true;
            // GetStatisticTime is read as seconds and shown as a TimeSpan; for example, 3725
            // becomes 01:02:05.
            TimeSpan saveTime = TimeSpan.FromSeconds(data.GetStatisticTime());
            textSaveTime.text = saveTime.ToString();

            SlotTextContainer.SetActive(true);
        }

        public virtual void HideSlot()
        {
            SetLine(false);

            textNotEnable.enabled = true;

            textSaveTime.enabled = false;

            // Dropping data here means a later ClickSlot sees the slot as empty.
            data = null;

            SlotTextContainer.SetActive(false);
        }

        public virtual void SetBtn(bool value)
        {
            // The Button is looked up lazily and cached; if there is none, the call does nothing.
            if (_thisBtn == null) _thisBtn = GetComponent<Button>();
            if (_thisBtn != null) _thisBtn.interactable = value;
        }

        public virtual void SetLine(bool value)
        {
            if (panelLine != null)
                panelLine.SetActive(value);
        }

        public virtual void ClickSlot() { }
    }
}
