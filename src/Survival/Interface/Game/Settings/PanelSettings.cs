/*
 * Binds the settings panel controls to static settings on MyGameManager and to player state. Most
 * controls have a pair of methods: a handler that writes the control's value into the setting, and
 * an Update method that pushes the stored setting back into the control and applies it. UpdateAll
 * runs the Update methods on Init and on every enable. Sliders map 0..1 onto min..max ranges for
 * camera sensitivity and distance. Quality is a three-level value shown as two checkmarks. The
 * panel also cycles the language, links cloud save files, flips difficulty, opens social pages and
 * saves before returning to the menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.Settings
{
    public class PanelSettings : MonoBehaviour
    {
        private SceneCollection _scenes;

        public Slider sliderSound;
        public Slider sliderMusic;
        public Slider sliderSensitivity;
        public GameObject checkmarkEnergySaving;
        public GameObject checkmarkShadows;
        public Toggle toggleAutoTarget;
        public Toggle toggleHardcore;
        public GameObject panelCloud;
        public Image fillAutoDistance;
        public Slider sliderAutoDistance;
        public Image imglang;
        public Sprite[] langLocaliz;
        /// <summary>
        /// When true, ToggleCloud returns without changing anything.
        /// </summary>
        private bool toggleNotClick;

        public void Init()
        {
            UpdateAll();
        }

        private void OnEnable()
        {
            UpdateAll();
        }

        private void OnDisable()
        {
            Resources.UnloadUnusedAssets();
        }

        private void Start()
        {
            Events.instance.AddListener<EventSetLang>(UpdateLang);
        }

        private void OnDestroy()
        {
            Events.instance.RemoveListener<EventSetLang>(UpdateLang);
        }

        private void UpdateLang(EventSetLang res)
        {
        }

        public void UpdateAll()
        {
            ToggleQualityUpdate();
            SliderMusicUpdate();
            SliderSoundUpdate();
            ToggleHardcoreUpdate();
            ToggleAutoTargetUpdate();
            SliderAutoDistanceUpdate();
            SliderSensitivityUpdate();
            SwitchLangUpdate();
        }

        public void SliderMusic()
        {
            MyGameManager.musicVolume = sliderMusic.value;
            SliderMusicUpdate();
        }

        public void SliderMusicUpdate()
        {
            // The slider is written only when it differs from the stored volume, but the volume is
            // applied to MyMusic either way.
            if (sliderMusic.value != MyGameManager.musicVolume)
            {
                sliderMusic.value = MyGameManager.musicVolume;
            }

            MyMusic.volume = MyGameManager.musicVolume;
        }

        public void SliderSound()
        {
            MyGameManager.soundVolume = sliderSound.value;
            SliderSoundUpdate();
        }

        public void SliderSoundUpdate()
        {
            if (sliderSound.value != MyGameManager.soundVolume)
            {
                sliderSound.value = MyGameManager.soundVolume;
            }

            MySound.volume = MyGameManager.soundVolume;
        }

        public void SliderSensitivity()
        {
            // Maps 0..1 onto the sensitivity range and truncates. With a range of 10 to 50, a
            // slider value of 0.5 gives 20 + 10 = 30, and 0.99 gives 39 + 10 = 49. The maximum is
            // reached only at exactly 1.
            var p = (int) ((MyGameManager.MaxCameraSesitivity - MyGameManager.MinCameraSesitivity) *
                           sliderSensitivity.value);

            p += MyGameManager.MinCameraSesitivity;

            MyGameManager.cameraSesitivity = p;
            WorldEvents.SetCameraSesitivity(MyGameManager.cameraSesitivity);
        }

        public void SliderSensitivityUpdate()
        {
            // This is the inverse of SliderSensitivity. The float cast makes the division
            // floating-point, so with a range of 10 to 50 a sensitivity of 30 gives 20 / 40 = 0.5.
            var res = (float) (MyGameManager.cameraSesitivity - MyGameManager.MinCameraSesitivity);

            res /= MyGameManager.MaxCameraSesitivity - MyGameManager.MinCameraSesitivity;

            if (sliderSensitivity.value != res)
            {
                sliderSensitivity.value = res;
            }

            WorldEvents.SetCameraSesitivity(MyGameManager.cameraSesitivity);
        }

        public void ToggleCloud()
        {
            if (toggleNotClick)
            {
                return;
            }

            // An empty name means the current slot has no cloud file yet. In that case the player
            // picks one, and CallbackFileName stores it. Otherwise the link is cleared, so each
            // press toggles the link.
            var cloudFileName = SaveController.GetCloudFileName(SaveController.CurrentSlot);
            if (cloudFileName == string.Empty)
                SaveController.SelectSlotToSave(CallbackFileName);
            else
                SaveController.SetCloudFileName(SaveController.CurrentSlot, string.Empty);
        }

        private void ToggleHardcoreUpdate()
        {
            // Only EASY shows the toggle off. Every other difficulty shows it on.
            if (MyPlayer.instance.difficult.difficult == Difficult.EASY)
                toggleHardcore.isOn = false;
            else
                toggleHardcore.isOn = true;
        }

        private void CallbackFileName(string fileName)
        {
            // A null result from the picker is stored as empty, which leaves the slot unlinked.
            fileName = fileName ?? string.Empty;
            SaveController.SetCloudFileName(SaveController.CurrentSlot, fileName);
        }

        public void ToggleAutoTarget()
        {
            MyGameManager.autoTarget = toggleAutoTarget.isOn;
        }

        public void ToggleAutoTargetUpdate()
        {
            if (toggleAutoTarget.isOn != MyGameManager.autoTarget)
            {
                toggleAutoTarget.isOn = MyGameManager.autoTarget;
            }
        }

        /// <summary>
        /// The 0..1 slider onto min..max as for sensitivity, but rounded, so that setting the
        /// slider on opening keeps the distance; passed to the camera distance setter, not stored.
        /// </summary>
        public void SliderAutoDistance()
        {
            var p = Mathf.RoundToInt((MyGameManager.MaxCameraDistance - MyGameManager.MinCameraDistance) *
                                     sliderAutoDistance.value);
            p += MyGameManager.MinCameraDistance;

            SceneIsland.instance.averageFPS.SetCameraDistance(p);
        }

        public void SliderAutoDistanceUpdate()
        {
            // This is the inverse of the mapping in SliderAutoDistance. It reads cameraDistance
            // from MyGameManager, so it shows whatever SetCameraDistance leaves stored there.
            var res = MyGameManager.cameraDistance - MyGameManager.MinCameraDistance;
            res /= MyGameManager.MaxCameraDistance - MyGameManager.MinCameraDistance;

            if (sliderAutoDistance.value != res)
            {
                sliderAutoDistance.value = res;
            }
        }

        public void ToggleEnergySaving()
        {
            // Energy saving switches between levels 0 and 1, and level 2 also goes to 0.
            // ToggleShadow switches between 2 and 1, and level 0 goes to 2. As a result, at most
            // one checkmark is ever shown.
            if (MyGameManager.qualityLevel == 0)
            {
                MyGameManager.qualityLevel = 1;
            }
            else
            {
                MyGameManager.qualityLevel = 0;
            }

            ToggleQualityUpdate();
        }

        public void ToggleShadow()
        {
            if (MyGameManager.qualityLevel == 2)
            {
                MyGameManager.qualityLevel = 1;
            }
            else
            {
                MyGameManager.qualityLevel = 2;
            }

            ToggleQualityUpdate();
        }

        public void ToggleQualityUpdate()
        {
            switch (MyGameManager.qualityLevel)
            {
                case 0:
                    checkmarkEnergySaving.SetActive(true);
                    checkmarkShadows.SetActive(false);
                    break;
                case 1:
                    checkmarkEnergySaving.SetActive(false);
                    checkmarkShadows.SetActive(false);
                    break;
                case 2:
                    checkmarkEnergySaving.SetActive(false);
                    checkmarkShadows.SetActive(true);
                    break;
            }

            // The Unity quality level is changed, and the additive scene reloaded, only when it
            // differs from the stored level. A level outside 0 to 2 updates no checkmark but is
            // still applied.
            var levelQuality = QualitySettings.GetQualityLevel();

            if (levelQuality != MyGameManager.qualityLevel)
            {
                QualitySettings.SetQualityLevel(MyGameManager.qualityLevel);
                SceneLoading.instance.LoadAdditiveScene();
            }
        }

        public void SwitchLang()
        {
            // The current language is read from the shown sprite's name. If no sprite matches, -1
            // + 1 gives 0, so cycling starts at the first sprite. With three sprites, index 2
            // wraps to 0.
            var res = FindLangWithName(imglang.sprite.name);
            res = (res + 1) % langLocaliz.Length;
            // The news and DinoBase caches are cleared before the language changes.
            NewsLocalization.Clear();
            DinoBase.Clear();
            Localization.instance.SetLanguage(langLocaliz[res].name, true);
            SwitchLangUpdate();
        }

        public void SwitchLangUpdate()
        {
            // The language enum name must equal a sprite name exactly. With no match the image is
            // left unchanged.
            var res = FindLangWithName(Localization.instance.Lang.ToString());
            if (res >= 0)
            {
                imglang.sprite = langLocaliz[res];
            }
        }

        private int FindLangWithName(string langName)
        {
            for (var i = 0; i < langLocaliz.Length; i++)
            {
                if (langLocaliz[i].name.CompareTo(langName) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        public void SetDifficult()
        {
            // Flips between EASY and HARD, and any other value becomes EASY. The hardcore toggle
            // is not refreshed here.
            if (MyPlayer.instance.difficult.difficult == Difficult.EASY)
                MyPlayer.instance.difficult.difficult = Difficult.HARD;
            else
                MyPlayer.instance.difficult.difficult = Difficult.EASY;

            MyAnalytics.SetDifficult(MyPlayer.instance.difficult.difficult);
        }

        public void FollowVK()
        {
            MyOpenURL.OpenUrlVKontakte();
        }

        public void FollowFB()
        {
            MyOpenURL.OpenUrlFacebook();
        }

        public void FollowYoutube()
        {
            MyOpenURL.OpenUrlYoutube();
        }

        public void MoveToBed()
        {
            SceneIsland.instance.saveManager.SetPlayerOnBedPosition();
        }

        public void SaveAndExit()
        {
            // The interstitial and analytics run before the save starts. AfterSave runs only when
            // SaveData invokes its callback.
            MyAppodeal.showInterstitial("Save_And_Exit");
            MyAnalytics.SaveAndExit();
            SceneIsland.instance.saveManager.SaveData(AfterSave);
        }

        private void AfterSave()
        {
            SceneOption.instance.panelOption.Close();
            SceneMenu.instance.panelMenu.Show();
        }
    }
}
