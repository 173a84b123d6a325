/*
 * Runs the new-game screen. Choosing an empty slot goes straight to setup, while a used slot asks
 * for confirmation first. Setup offers the cloud-save choice when signed in on the ONE_PF market,
 * and the tutorial question otherwise. Both tutorial answers start a new game through PanelMenu
 * and copy the chosen difficulty to the player before saving.
 */
using UnityEngine;

namespace Survival.Interface.Menu
{
    public class PanelNewGame : MonoBehaviour
    {
        public PanelMenu panelMenu;
        public GameObject panelCloudSave;
        public GameObject panelAccept;
        public GameObject TutorialWindow;
        public PanelMenuSlot[] slots;

        /// <summary>
        /// Starts at the enum's default value; SetDifficult toggles it.
        /// </summary>
        private Difficult difficult;

        public void Show()
        {
            gameObject.SetActive(true);

            PanelAcceptHide();
            CloudSaveHide();
            TutorialHide();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            foreach (var currentSlot in slots)
            {
                currentSlot.HideSlot();
            }
        }

        public void TutorialShow()
        {
            TutorialWindow.SetActive(true);
        }

        public void TutorialHide()
        {
            TutorialWindow.SetActive(false);
        }

        public void CloudSaveShow()
        {
            panelCloudSave.SetActive(true);
        }

        public void CloudSaveHide()
        {
            panelCloudSave.SetActive(false);
        }

        public void PanelAcceptShow()
        {
            panelAccept.SetActive(true);
        }

        public void PanelAcceptHide()
        {
            panelAccept.SetActive(false);
        }

        public void NewGame(int id, bool isNew)
        {
            // CurrentSlot is set first, because the cloud callbacks and PanelMenu read it.
            SaveController.CurrentSlot = id;

            if (isNew)
                CreateNewGame();
            else
                PanelAcceptShow();
        }

        public void CreateNewGame()
        {
            if (GPGSLogin.authenticated && BuildSettings.Market == TargetMarket.ONE_PF)
                CloudSaveShow();
            else
                TutorialShow();
        }

        public void UseCloud(bool use)
        {
            if (use)
            {
                SaveController.SelectSlotToSave(CallbackFileName);
            }
            else
            {
                // Declining cloud saves stores an empty file name for the current slot.
                SaveController.SetCloudFileName(SaveController.CurrentSlot, string.Empty);
            }
        }

        void CallbackFileName(string fileName)
        {
            // A null or empty pick also stores an empty name, the same as declining.
            if (fileName != null && fileName.Length > 0)
            {
                SaveController.SetCloudFileName(SaveController.CurrentSlot, fileName);
            }
            else
            {
                SaveController.SetCloudFileName(SaveController.CurrentSlot, string.Empty);
            }
        }

        public void SetDifficult()
        {
            // Any value other than EASY switches to EASY; analytics then receives the new value.
            if (difficult == Difficult.EASY)
                difficult = Difficult.HARD;
            else
                difficult = Difficult.EASY;
            MyAnalytics.SetDifficult(difficult);
        }

        public void YesTutorial()
        {
            panelMenu.NewGame();
            MyPlayer.instance.difficult.difficult = difficult;
            TutorialHide();
            SceneIsland.instance.saveManager.SaveGame();
        }

        public void NoTutorial()
        {
            panelMenu.NewGame();
            // Clearing IsNewGame after NewGame keeps StartGameComplete from starting the tutorial.
            panelMenu.IsNewGame = false;
            MyPlayer.instance.difficult.difficult = difficult;
            TutorialHide();
            SceneIsland.instance.saveManager.SaveGame();
        }
    }
}
