/*
 * Checks the option screen's settings tab, the news window and the share window by driving
 * HostGame with tap, type, call and show commands. Most tests open the tab through StartSettings
 * and read widgets by name through HostGame.FindActive. Saved settings are checked by starting a
 * second game on the same save directory and reading the restored slider or toggle. Effects are
 * read from static fields on MyGameManager, MyMusic, MySound and QualitySettings, opened URLs from
 * Engine.OpenedUrls and share intents from AndroidJavaObject.intents.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Survival.Tests
{
    /// <summary>The settings page, the news window and the share window.</summary>
    public class SettingsTests
    {
        // A new game in slot 1, then the option screen's settings tab.
        static HostGame StartSettings(string dir)
        {
            // Each call starts a new game on dir, so a test can call it again on the same
            // directory to see what the first run saved.
            var game = HostGame.Start(dir);
            // With the tutorial declined, the option panel is opened on its Bag group and then
            // switched to the settings tab.
            foreach (var line in new[] { "tap BtnNewGame", "tap NewGameSlot1", "tap BtnTutorialNo", "call PanelOption.ShowGroup Bag", "tap TabSettings" })
                game.Run(line);
            return game;
        }

        static T Widget<T>(string name) where T : Component
        {
            return HostGame.FindActive(name).GetComponent<T>();
        }

        [Fact]
        public void MusicAndSoundVolumesAreAppliedAndKept()
        {
            var dir = TestData.NewDir();
            var game = StartSettings(dir);
            // Typing into a slider sets its value, and music 0.25 and sound 0.5 reach the volume
            // fields at once.
            game.Run("type SliderMusic 0.25");
            game.Run("type SliderSound 0.5");
            Assert.Equal(0.25f, MyMusic.volume);
            Assert.Equal(0.5f, MySound.volume);
            game.Quit();

            // A second start on the same directory brings the sliders back at the saved volumes.
            StartSettings(dir);
            Assert.Equal(0.25f, Widget<Slider>("SliderMusic").value);
            Assert.Equal(0.5f, Widget<Slider>("SliderSound").value);
        }

        [Fact]
        public void SensitivityAndViewDistanceReachTheCamera()
        {
            var dir = TestData.NewDir();
            var game = StartSettings(dir);
            int sent = 0;
            // Captures the value the sensitivity event carries, to compare it with the stored
            // setting.
            Events.instance.AddListener<EventSetCameraSesitivity>(e => sent = e.value);
            // Setting Slider.value fires its change handler: the full slider gives the maximum
            // sensitivity, and 0.75 on the distance slider gives a far clip plane of 400.
            Widget<Slider>("SliderSensitivity").value = 1f;
            Widget<Slider>("SliderAutoDistance").value = 0.75f;
            Assert.Equal(MyGameManager.MaxCameraSesitivity, MyGameManager.cameraSesitivity);
            Assert.Equal(MyGameManager.MaxCameraSesitivity, sent);
            Assert.Equal(400, SceneIsland.instance.averageFPS.cameraClipLayer.cam.farClipPlane);

            // Restarting on the same directory without Quit still restores both sliders, so these
            // settings are expected to be stored as they change.
            game = StartSettings(dir);
            Assert.Equal(1f, Widget<Slider>("SliderSensitivity").value);
            Assert.Equal(0.75f, Widget<Slider>("SliderAutoDistance").value);
            // Opening the page sets the slider from the distance, which must not lose a step.
            SceneIsland.instance.averageFPS.SetCameraDistance(311);
            // Two rounds, so a drift that builds up only over repeated openings also shows.
            for (int i = 0; i < 2; i++)
                foreach (var line in new[] { "call PanelOption.Close", "call PanelOption.ShowGroup Bag", "tap TabSettings" })
                    game.Run(line);
            Assert.Equal(311, MyGameManager.cameraDistance);
        }

        [Fact]
        public void AutoTargetToggleIsKept()
        {
            var dir = TestData.NewDir();
            var game = StartSettings(dir);
            // Auto target starts on in a new game; one tap turns it off, and the second start
            // shows the saved off state.
            Assert.True(MyGameManager.autoTarget);
            game.Run("tap ToggleAutoTarget");
            Assert.False(MyGameManager.autoTarget);

            StartSettings(dir);
            Assert.False(Widget<Toggle>("ToggleAutoTarget").isOn);
        }

        [Fact]
        public void EnergySavingAndShadowsChangeTheQualityLevel()
        {
            var game = StartSettings(TestData.NewDir());
            // A new game starts at quality level 1.
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            // Turning shadows on raises the level to 2 and loads the island's detail scene, which
            // shows in the command output.
            var output = game.Run("tap ToggleShadows");
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Contains("ToggleShadows (button)\n  Text \"Shadows\"\n  Checkmark", game.Run("show ToggleShadows"));
            Assert.Contains("[scene] loaded Island_1_Details", output);

            // Energy saving drops the level to 0 and unchecks shadows; turning it off again gives
            // level 1, not 2, because shadows stayed off.
            game.Run("tap ToggleEnergySaving");
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Contains("Checkmark", game.Run("show ToggleEnergySaving"));
            Assert.DoesNotContain("Checkmark", game.Run("show ToggleShadows"));
            game.Run("tap ToggleEnergySaving");
            Assert.Equal(1, MyGameManager.qualityLevel);
        }

        [Fact]
        public void LanguageButtonSwitchesTheTexts()
        {
            var dir = TestData.NewDir();
            var game = StartSettings(dir);
            // The button label names the current language; one tap switches English to Russian.
            Assert.Contains("BtnLang [English]", game.Run("show BtnLang"));
            game.Run("tap BtnLang");
            Assert.Contains("BtnLang [Russian]", game.Run("show BtnLang"));
            // The share panel's text is already in Russian.
            game.Run("tap BtnShare");
            Assert.Contains("Я выжил на острове", game.Run("show PanelShare"));
            game.Quit();

            // After quitting and restarting on the same directory the news list is in Russian, so
            // the language choice is saved.
            game = HostGame.Start(dir);
            game.Run("tap BtnNews");
            Assert.Contains("Добро пожаловать на остров", game.Run("show NewsList"));
        }

        [Fact]
        public void HardcoreToggleSwitchesTheDifficultyOnlyWhenTapped()
        {
            // AnalyticsLog is static; clearing it means the difficulty event found below comes
            // from this test.
            Stubs.AnalyticsLog.events.Clear();
            var game = HostGame.Start(TestData.NewDir());
            // A hard new game: opening the settings shows it without switching it back.
            foreach (var line in new[] { "tap BtnNewGame", "tap ToggleHard", "tap NewGameSlot1", "tap BtnTutorialNo", "call PanelOption.ShowGroup Bag", "tap TabSettings" })
                game.Run(line);
            Assert.Equal(Difficult.HARD, MyPlayer.instance.difficult.difficult);
            // The toggle shows on and the difficulty is still HARD, so setting the toggle from the
            // game did not switch it.
            Assert.True(Widget<Toggle>("ToggleHardcore").isOn);

            // Only a tap switches to EASY, and the switch is logged.
            game.Run("tap ToggleHardcore");
            Assert.Equal(Difficult.EASY, MyPlayer.instance.difficult.difficult);
            Assert.Contains("appmetrica Game {Difficult: EASY}", Stubs.AnalyticsLog.events);
        }

        [Fact]
        public void CloudToggleLinksAndUnlinksTheCurrentSlot()
        {
            var game = StartSettings(TestData.NewDir());
            // The first tap gives the current slot a cloud file name; the second removes it again.
            game.Run("tap ToggleCloud");
            Assert.NotEqual(string.Empty, SaveController.GetCloudFileName(SaveController.CurrentSlot));
            game.Run("tap ToggleCloud");
            Assert.Equal(string.Empty, SaveController.GetCloudFileName(SaveController.CurrentSlot));
        }

        [Fact]
        public void SocialButtonsOpenTheirPages()
        {
            var game = StartSettings(TestData.NewDir());
            // The opened pages are compared as a whole list in tap order, so no other page may
            // have been opened.
            foreach (var button in new[] { "BtnVK", "BtnFacebook", "BtnYoutube" })
                game.Run("tap " + button);
            Assert.Equal(new[] { "https://community.example/island-game", "http://social.example/studio-page", "https://video.example/channel/studio-channel" }, Engine.OpenedUrls);
        }

        [Fact]
        public void MoveToBedPutsThePlayerOnTheBed()
        {
            var game = StartSettings(TestData.NewDir());
            // A bed on the island's ground, where the player stays standing.
            var bed = GetSpawnPoint.GetPoint() + new Vector3(5, 0, 7);
            MyPlayer.instance.bedPosition = bed;
            // The button moves the player exactly to bedPosition.
            game.Run("tap BtnMoveToBed");
            Assert.Equal(bed, UserControlPerson.instance.position);
        }

        [Fact]
        public void SaveAndExitSavesAndShowsTheMainMenu()
        {
            var game = StartSettings(TestData.NewDir());
            // A day count easy to recognise when the saved statistics are read back.
            MyPlayer.instance.statistic.daysCount = 42;
            var output = game.Run("tap BtnSaveAndExit");
            Assert.Contains("[analytics] devtodev SAVE_AND_EXIT", output);
            // Called before reading the file back, so the read sees the save the button started.
            SaveController.WaitForSaves();
            Assert.Equal(42, SavePlayerStatistic.LoadFromPersistentData().daysCount);
            // The option panel is gone and the main menu offers Continue.
            Assert.Null(GameObject.Find("PanelOption"));
            Assert.Contains("BtnContinue (button)", game.Run("show PanelMenu"));
        }

        [Fact]
        public void NewsListShowsTheNewsAndTheSelectedOnesLink()
        {
            var game = HostGame.Start(TestData.NewDir());
            game.Run("tap BtnNews");
            // The list fills over later frames; 1.5 s lets it and the window settle.
            game.Tick(1.5f);
            var list = game.Run("show NewsList");
            Assert.Contains("Name \"Welcome to the island\"", list);
            Assert.Contains("Name \"Tame a dinosaur\"", list);
            // The winter news is older than the list's shelf life.
            Assert.DoesNotContain("Winter", list);
            // With nothing tapped, the window shows the first news item.
            Assert.Contains("Title \"Welcome to the island\"", game.Run("show Window"));

            // Item_1 is the second entry; selecting it replaces the window's title.
            game.Run("tap Item_1");
            game.Tick(1.5f);
            var window = game.Run("show Window");
            Assert.Contains("Title \"Tame a dinosaur\"", window);
            Assert.DoesNotContain("Title \"Welcome to the island\"", window);
            // The link button opens the selected item's link.
            game.Run("tap BtnNewsLink");
            Assert.Equal("https://video.example/channel/studio-channel", Engine.OpenedUrls.Last());

            game.Run("tap BtnNewsClose");
            // Closing plays out over time; after 1 s the panel is gone.
            game.Tick(1f);
            Assert.Null(GameObject.Find("PanelNews"));
        }

        [Fact]
        public void ShareSendsTheProgressAndAScreenshot()
        {
            // intents is static; clearing it lets Single() see only this test's share.
            AndroidJavaObject.intents.Clear();
            var game = StartSettings(TestData.NewDir());
            game.Run("tap BtnShare");
            // The share panel pauses the game, and sharing the progress resumes it.
            Assert.True(MApplication.pause);
            Assert.Contains("Main \"I have survived 0 days on the island!\"", game.Run("show PanelShare"));
            game.Run("tap BtnShareProgress");
            Assert.False(MApplication.pause);
            // A new game has survived 0 days; the sent message adds the store link to the text.
            Assert.StartsWith("share caption=\"Share\" message=\"I have survived 0 days on the island in Survival!\nhttps://store.example/island-game\"", AndroidJavaObject.intents.Single());

            game.Run("tap BtnShare");
            game.Run("tap BtnShareScreenshot");
            // The screenshot share needs a frame to take the picture before its intent is sent
            // with an image.
            game.Tick(0.1f);
            Assert.Contains("message=\"Look at my dino!\nhttps://store.example/island-game\" image=", AndroidJavaObject.intents.Last());
        }
    }
}
