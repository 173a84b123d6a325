/*
 * Drives the main menu. Once Init has subscribed, the UI-loaded event shows it. Show resets its
 * dialogs, enables Load and Continue depending on whether a save slot is current, and puts the
 * player and camera into menu mode. StartGame hides the menu and rotates the camera. On completion
 * it leaves menu mode, shows the game panels, starts the chest timer and saves, and it starts the
 * tutorial only if IsNewGame is still set. NewGame either loads a scene for the fresh game when
 * the region is not Island_1, or resets the save and starts in place.
 */
using DG.Tweening;
using Survival.Incendent;
using Survival.Interface.RewardedChest;
using Survival.Timer;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Menu
{
    public class PanelMenu : MonoBehaviour
    {
        public GameObject btnContinue;
        public Button btnLoad;
        public Button btnOtherApp;
        public GameObject panelAccept;
        public GameObject TutorialWindow;
        public GameObject News;

        private TimerChecker _timerChecker;
        private MenuQuestContainer _menuQuestContainer;

        /// <summary>
        /// Set by NewGame and read by StartGameComplete, which clears it; NoTutorial here and in
        /// PanelNewGame clears it early to skip the tutorial.
        /// </summary>
        internal bool IsNewGame;

        private void Start()
        {
            MyAnalytics.LaunchApp();
            MyAnalytics.FirstLaunchBegin();
        }


        /// <summary>
        /// Show runs on EventUILoaded only after Init has been called; OnDestroy removes the
        /// listener.
        /// </summary>
        public void Init()
        {
            Events.instance.AddListener<EventUILoaded>(UILoadedListener);
        }

        private void OnDestroy()
        {
            Events.instance.RemoveListener<EventUILoaded>(UILoadedListener);
        }

        private void UILoadedListener(EventUILoaded arg)
        {
            Show();
        }

        public void Show()
        {
            gameObject.SetActive(true);

            TutorialHide();
            PanelAcceptHide();

            // -1 means no current save slot: Continue is hidden, and Load is usable only on the
            // GOOGLE market build.
            if (SaveController.CurrentSlot != -1)
            {
                btnLoad.interactable = true;
                btnContinue.SetActive(true);
            }
            else
            {
                btnLoad.interactable = BuildSettings.Market == TargetMarket.GOOGLE;
                btnContinue.SetActive(false);
            }

            btnOtherApp.interactable = OtherAppManager.instance.enable;

            MyPlayer.instance.inMenu = true;
            SceneIsland.instance.saveManager.SetThirdPerson();
            SceneIsland.instance.cameraController.settings.SetStartPos();
            SceneController.instance.panelController.Hide();

            PromoHub.Show();
        }

        public void Hide()
        {
            PromoHub.Hide();
            gameObject.SetActive(false);
        }

        public void StartGame()
        {
            Hide();
            SceneIsland.instance.cameraController.settings.StartRotation(StartGameComplete);
            SceneController.instance.panelInteraction.SetIndicators();
        }

        private void StartGameComplete()
        {
            MyPlayer.instance.inMenu = false;
            SceneController.instance.panelController.Show();
            RewardedVideoChecker.Instance.StartChestTimer();
            SceneIsland.instance.saveManager.SaveData();
            // IsNewGame is cleared either way, so a later load does not start the tutorial.
            if (IsNewGame)
            {
                TutorialController.instance.StartTutorial();
            }
            IsNewGame = false;
        }

        public void NewGame()
        {
            IsNewGame = true;
            SceneController.instance.panelInteraction.StopGiftTimer();
            // Outside Island_1, the menu hides and hands the new game to SceneLoading; StartGame
            // is not called on this path.
            if (SceneIsland.instance.Region != "Island_1")
            {
                Hide();
                SceneLoading.instance.LoadSceneNewGame();
            }
            else
            {
                SceneIsland.instance.saveManager.NewGame();
                StartGame();
            }
        }

        /// <summary>
        /// Only the slot index is used; the save manager loads from the slot stored in
        /// SaveController.CurrentSlot, and data is not read here.
        /// </summary>
        public void Load(int i, ref SaveLoad data)
        {
            SaveController.CurrentSlot = i;
            SceneIsland.instance.saveManager.LoadGame();
            StartGame();
        }

        public void BthRateAppClick()
        {
            SceneOther.instance.panelRateUs.ShowPanel(false);
        }

        public void OpenReviewBtn()
        {
            MyOpenURL.OpenUrlReview();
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
            SaveController.CurrentSlot = id;

            // An empty slot starts at once without the tutorial through NoTutorial; a used slot
            // first shows panelAccept.
            if (isNew)
                NoTutorial();
            else
                PanelAcceptShow();
        }

        public void CreateNewGame()
        {
            // With no current slot the game starts at once without the tutorial; otherwise
            // panelAccept is shown first.
            if (SaveController.CurrentSlot == -1)
                NoTutorial();
            else
                PanelAcceptShow();
        }

        public void TutorialShow()
        {
            TutorialWindow.SetActive(true);
        }

        public void TutorialHide()
        {
            TutorialWindow.SetActive(false);
        }

        /// <summary>
        /// Both tutorial answers start the new game; No clears IsNewGame again, so
        /// StartGameComplete does not start the tutorial.
        /// </summary>
        public void YesTutorial()
        {
            NewGame();
            TutorialHide();
            SceneIsland.instance.saveManager.SaveGame();
        }

        public void NoTutorial()
        {
            NewGame();
            IsNewGame = false;
            TutorialHide();
            SceneIsland.instance.saveManager.SaveGame();
        }

        public void CloseNews()
        {
            News.SetActive(false);
        }
    }
}
