/*
 * Checks the main menu, the three save slots, autosave, region gates and cloud saves by driving a
 * hosted game with text commands and reading its output and save files. Unlike Play, these tests
 * call game.Run directly, so they can assert on "not found" in the output. Each test starts a host
 * in a fresh directory. Restarting the host on the same directory is how a test checks what
 * survived on disk. Tests that change the Market setting reset it to null in a finally block, so
 * later tests start without it.
 */
using System.IO;
using Host;
using Stubs;
using Survival.Save;
using UnityEngine;
using Xunit;

namespace Survival.Tests
{
    /// <summary>
    /// The main menu, the save slots and the gate, tried through the host as a new user
    /// would.
    /// </summary>
    public class MenuTests
    {
        // A new game in slot n (1..3), played until the camera turn hands over.
        static void NewGame(HostGame game, int slot, bool overwrite = false, bool tutorial = false)
        {
            game.Run("tap BtnNewGame");
            game.Run("tap NewGameSlot" + slot);
            if (overwrite)
                game.Run("tap BtnAcceptYes");
            game.Run(tutorial ? "tap BtnTutorialYes" : "tap BtnTutorialNo");
            game.Run("tick 3");
        }

        /// <summary>
        /// Counts by item name, unlike Play.Count, which counts by template id.
        /// </summary>
        static int Count(string item)
        {
            return MyPlayer.instance.items.GetItemsCountWithName(item);
        }

        [Fact]
        public void StartShowsTheMenuWithoutContinueAndLoadOnlyOnGoogle()
        {
            StandInSettings.Set("Market", "ONE_PF");
            try
            {
                var game = HostGame.Start(TestData.NewDir());
                // With Market set to ONE_PF, the Load button is present but disabled; with it
                // unset, the last line finds it enabled. A first start has no Continue and no
                // controller panel, and the region is already loaded behind the menu.
                var menu = game.Run("show PanelMenu");
                Assert.Contains("BtnNewGame (button)", menu);
                Assert.Contains("BtnLoad (button, disabled)", menu);
                Assert.DoesNotContain("BtnContinue", menu);
                Assert.DoesNotContain("PanelController", game.Run("show SceneController"));
                Assert.Contains("Region", game.Run("show"));
            }
            finally
            {
                StandInSettings.Set("Market", null);
            }
            Assert.Contains("BtnLoad (button)", HostGame.Start(TestData.NewDir()).Run("show PanelMenu"));
        }

        [Fact]
        public void NewGameInAnEmptySlotStartsWithTheStartItemsAndIsSaved()
        {
            var dir = TestData.NewDir();
            var game = HostGame.Start(dir);
            game.Run("tap BtnNewGame");
            Assert.Contains("\"empty\"", game.Run("show NewGameSlot1"));
            game.Run("tap NewGameSlot1");
            // Hard is toggled before the tutorial choice. The player stays in the menu until three
            // ticks pass, after which the menu is gone, the controller panel is up and the
            // tutorial runs.
            game.Run("tap ToggleHard");
            game.Run("tap BtnTutorialYes");
            Assert.Equal(15, Count("Blue_Lychee"));
            Assert.Equal(1, Count("Primal_Axe"));
            Assert.Equal(Difficult.HARD, MyPlayer.instance.difficult.difficult);
            Assert.True(MyPlayer.instance.inMenu);

            game.Run("tick 3");
            Assert.False(MyPlayer.instance.inMenu);
            Assert.Contains("not found", game.Run("show PanelMenu"));
            Assert.Contains("PanelController", game.Run("show SceneController"));
            Assert.True(TutorialController.instance.IsActive);
            game.Quit();
            SaveLoad data;
            // After Quit, slot index 0, which is slot 1, has save data on disk, and the saved
            // items hold the 15 starting lychees.
            SaveController.LoadFromDisk(0, out data);
            Assert.NotNull(data);
            Assert.Contains(SaveItems.LoadFromPersistentData().Items, i => i.itemInfo.itemName == "Blue_Lychee" && i.itemCount == 15);
        }

        [Fact]
        public void NewGameInAnOccupiedSlotAsksToOverwriteFirst()
        {
            var game = HostGame.Start(TestData.NewDir());
            NewGame(game, 1, tutorial: true);
            game.Run("call PanelSettings.SaveAndExit");
            // Save and Exit returns to the menu, and slot 1 now shows a save time. Choosing it
            // therefore asks to overwrite before the tutorial window appears.
            game.Run("tap BtnNewGame");
            Assert.Contains("SaveTime", game.Run("show NewGameSlot1"));
            game.Run("tap NewGameSlot1");
            var panel = game.Run("show PanelNewGame");
            Assert.Contains("PanelAccept", panel);
            Assert.DoesNotContain("TutorialWindow", panel);
            game.Run("tap BtnAcceptYes");
            panel = game.Run("show PanelNewGame");
            Assert.DoesNotContain("PanelAccept", panel);
            Assert.Contains("TutorialWindow", panel);

            // No to the tutorial, here and in the menu's own tutorial window, starts no tutorial and
            // keeps none of the game before.
            game.Run("tap BtnTutorialNo");
            game.Run("tick 3");
            Assert.False(TutorialController.instance.IsActive);
            // Starting the tutorial by hand checks that the menu's NoTutorial also leaves none
            // running after the ticks.
            TutorialController.instance.StartTutorial();
            game.Run("call PanelMenu.NoTutorial");
            game.Run("tick 3");
            Assert.False(TutorialController.instance.IsActive);
        }

        [Fact]
        public void LoadAfterARestartRestoresEachSlotsOwnGame()
        {
            var dir = TestData.NewDir();
            var game = HostGame.Start(dir);
            NewGame(game, 1);
            MyPlayer.instance.AddItem("Stone", 7, "Test");
            Balance.golds = 70;
            UserControlPerson.instance.position = new Vector3(30, -17, 330);
            // Slot 1 runs 3 ticks in NewGame plus 65 here, 68 seconds, which the load screen shows
            // as a save time beginning 00:01:0. The position after the ticks is kept for
            // comparison after the restart.
            game.Run("tick 65");
            var position = UserControlPerson.instance.position;
            game.Run("call PanelSettings.SaveAndExit");
            NewGame(game, 2);
            MyPlayer.instance.AddItem("Wood", 3, "Test");
            Balance.golds = 5;
            game.Run("call PanelSettings.SaveAndExit");
            game.Quit();

            // Restarting on the same directory keeps only what was written to disk.
            game = HostGame.Start(dir);
            game.Run("tap BtnLoad");
            Assert.Contains("SaveTime \"00:01:0", game.Run("show LoadSlot1"));
            game.Run("tap LoadSlot1");
            Assert.Equal(7, Count("Stone"));
            Assert.Equal(0, Count("Wood"));
            // Save and Exit shows an interstitial, which pays one gold.
            Assert.Equal(71, Balance.golds);
            Assert.Equal(position, UserControlPerson.instance.position);
            // The restored position differs from the spawn point, so the load did not just respawn
            // the player.
            Assert.NotEqual(GetSpawnPoint.GetPoint(), position);

            game.Run("tick 3");
            game.Run("call PanelSettings.SaveAndExit");
            game.Run("tap BtnLoad");
            game.Run("tap LoadSlot2");
            // Slot 2 likewise has its 3 wood and no stone. Its gold is the 5 set there plus the
            // one paid by its Save and Exit, making 6.
            Assert.Equal(0, Count("Stone"));
            Assert.Equal(3, Count("Wood"));
            Assert.Equal(6, Balance.golds);
        }

        [Fact]
        public void ALoadedGameKeepsItsGatheredResourcesGoneAndANewGameBringsThemBack()
        {
            var game = HostGame.Start(TestData.NewDir());
            NewGame(game, 1);
            var bush = GameObject.Find("/Region/Bush").GetComponent<ResourceObject>();
            // CheckDespawn with a count of 0 removes the bush from the region. It stays gone after
            // this slot is loaded and is back in a new game in slot 2.
            MyPlayer.instance.resources.CheckDespawn(bush.uniqueId, new ResourcesTemplateAction { count = 0 }, null);
            game.Run("call PanelSettings.SaveAndExit");
            game.Run("tap BtnLoad");
            game.Run("tap LoadSlot1");
            Assert.Null(GameObject.Find("/Region/Bush"));
            game.Run("call PanelSettings.SaveAndExit");
            NewGame(game, 2);
            Assert.NotNull(GameObject.Find("/Region/Bush"));
        }

        [Fact]
        public void ContinueReturnsToTheGameInTheCurrentSlot()
        {
            var game = HostGame.Start(TestData.NewDir());
            NewGame(game, 2);
            MyPlayer.instance.AddItem("Stone", 4, "Test");
            game.Run("call PanelSettings.SaveAndExit");
            Assert.True(MyPlayer.instance.inMenu);
            game.Run("tap BtnContinue");
            game.Run("tick 3");
            Assert.False(MyPlayer.instance.inMenu);
            Assert.Contains("not found", game.Run("show PanelMenu"));
            // Slot 2 is index 1 in SaveController.CurrentSlot, and Continue goes back to it with
            // its 4 stone.
            Assert.Equal(1, SaveController.CurrentSlot);
            Assert.Equal(4, Count("Stone"));
        }

        [Fact]
        public void ACancelledOverwriteLeavesTheSlotAndTheGameInPlay()
        {
            var game = HostGame.Start(TestData.NewDir());
            // With the tutorial, whose gift is 100 Dodo eggs.
            NewGame(game, 1, tutorial: true);
            game.Run("tap BtnGift");
            game.Run("call PanelSettings.SaveAndExit");
            NewGame(game, 2);
            Balance.golds = 5;
            game.Run("call PanelSettings.SaveAndExit");
            game.Run("tap BtnNewGame");
            game.Run("tap NewGameSlot1");
            // The overwrite of slot 1 is refused and the screen is left, so Continue returns to
            // slot 2's game. Its 5 gold plus the one from its Save and Exit make 6, and slot 1
            // still loads with its 100 eggs.
            game.Run("tap BtnAcceptNo");
            game.Run("tap PanelNewGame/BtnBack");
            game.Run("tap BtnContinue");
            game.Run("tick 5");
            Assert.Equal(6, Balance.golds);
            Assert.Equal(1, SaveController.CurrentSlot);
            game.Run("call PanelSettings.SaveAndExit");
            game.Run("tap BtnLoad");
            game.Run("tap LoadSlot1");
            Assert.Equal(100, Count("DodoEgg"));
        }

        [Fact]
        public void AfterARestartTheLastSlotIsCurrentWithItsGameBehindTheMenu()
        {
            var dir = TestData.NewDir();
            // With Market set to IOS, a restart makes the last saved slot current. Load is
            // enabled, and Continue goes into slot 2, index 1, with its 4 stone.
            StandInSettings.Set("Market", "IOS");
            try
            {
                var game = HostGame.Start(dir);
                NewGame(game, 2);
                MyPlayer.instance.AddItem("Stone", 4, "Test");
                game.Run("call PanelSettings.SaveAndExit");
                game.Quit();

                game = HostGame.Start(dir);
                Assert.Contains("BtnLoad (button)", game.Run("show PanelMenu"));
                game.Run("tap BtnContinue");
                game.Run("tick 3");
                Assert.False(MyPlayer.instance.inMenu);
                Assert.Equal(1, SaveController.CurrentSlot);
                Assert.Equal(4, Count("Stone"));
            }
            finally
            {
                StandInSettings.Set("Market", null);
            }
        }

        [Fact]
        public void PlayIsSavedEveryMinuteAndTheTrashDataEveryTenSeconds()
        {
            var dir = TestData.NewDir();
            var game = HostGame.Start(dir);
            NewGame(game, 1);
            MyPlayer.instance.AddItem("Stone", 4, "Test");
            var bush = GameObject.Find("/Region/Bush").GetComponent<ResourceObject>();
            MyPlayer.instance.resources.CheckDespawn(bush.uniqueId, new ResourcesTemplateAction { count = 0 }, null);
            game.Run("tick 11");
            // At 11 seconds the despawned bush has been saved but the items have not. WaitForSaves
            // lets pending writes finish before the files are read.
            SaveController.WaitForSaves();
            Assert.Contains(SaveDespawnedResources.LoadFromPersistentData().despawnResource, r => r.id == bush.uniqueId);
            Assert.DoesNotContain(SaveItems.LoadFromPersistentData().Items, i => i.itemInfo.itemName == "Stone");
            // Another 50 seconds take play past the minute (3 + 11 + 50 = 64 seconds), and the
            // game is quit without Save and Exit. The reload still finds the 4 stone and no bush.
            game.Run("tick 50");
            game.Quit();

            game = HostGame.Start(dir);
            game.Run("tap BtnLoad");
            game.Run("tap LoadSlot1");
            Assert.Equal(4, Count("Stone"));
            Assert.Null(GameObject.Find("/Region/Bush"));
        }

        [Fact]
        public void TheGateSavesTheRegionAndLoadsTheNextOne()
        {
            var dir = TestData.NewDir();
            var game = HostGame.Start(dir);
            NewGame(game, 1);
            MyPlayer.instance.AddItem("Stone", 2, "Test");
            UserControlPerson.instance.position = Object.FindObjectOfType<Gate>().transform.position;
            // Standing on the gate and ticking 0.2 seconds moves the player to Island_2, where
            // building is off and there is no gate, with the items carried along. After Quit each
            // region has its own objects file, and the temp save records Island_2 as the player's
            // region.
            game.Run("tick 0.2");
            Assert.Equal("Island_2", SceneIsland.instance.Region);
            Assert.False(SceneIsland.instance.CurrentScene.canBuild);
            Assert.Null(Object.FindObjectOfType<Gate>());
            Assert.Equal(2, Count("Stone"));
            game.Quit();
            Assert.True(File.Exists(dir + "/data/objects_groundIsland_1.xml"));
            Assert.True(File.Exists(dir + "/data/objects_groundIsland_2.xml"));
            Assert.Equal("Island_2", SaveTemp.LoadFromPersistentData().playerRegion);

            // Loading the slot brings the player back into the region it was saved in.
            game = HostGame.Start(dir);
            game.Run("tap BtnLoad");
            game.Run("tap LoadSlot1");
            Assert.Equal("Island_2", SceneIsland.instance.Region);
        }

        [Fact]
        public void CloudSlotRateUsReviewAndNews()
        {
            var dir = TestData.NewDir();
            StandInSettings.Set("Market", "ONE_PF");
            try
            {
                var game = HostGame.Start(dir);
                game.Run("tap BtnNewGame");
                game.Run("tap NewGameSlot1");
                // Under ONE_PF a new game offers a cloud save. Accepting names slot index 0's
                // cloud file "Save 1", and after the tutorial choice and ticks that file under
                // saved_games is not empty.
                Assert.Contains("PanelCloudSave", game.Run("show PanelNewGame"));
                Assert.Contains("[gpgs]", game.Run("tap BtnCloudYes"));
                Assert.Equal("Save 1", SaveController.GetCloudFileName(0));
                game.Run("tap BtnTutorialNo");
                game.Run("tick 3");
                Assert.True(new FileInfo(dir + "/saved_games/Save 1").Length > 0);

                // The cloud game comes back into the empty slot 2.
                game.Run("call PanelSettings.SaveAndExit");
                game.Run("tap BtnLoad");
                Assert.Contains("(button, disabled)", game.Run("show LoadSlot2"));
                // Slot 2 has no local save, so its button is disabled. Loading from the cloud
                // fills it with the slot 1 game, starting lychees included.
                game.Run("tap LoadSlot2/BtnCloudLoad");
                Assert.Contains("SaveTime", game.Run("show LoadSlot2"));
                game.Run("tap LoadSlot2");
                Assert.Equal(15, Count("Blue_Lychee"));
                game.Run("tick 3");
                game.Run("call PanelSettings.SaveAndExit");
            }
            finally
            {
                StandInSettings.Set("Market", null);
            }

            var menu = HostGame.Start(TestData.NewDir());
            // A fresh host shows the rate panel without a Later button. Review opens a store page
            // recorded by the engine, and closing the news removes it from the menu.
            menu.Run("tap BtnRateApp");
            var rate = menu.Run("show PanelRateUs");
            Assert.Contains("BtnRate", rate);
            Assert.DoesNotContain("BtnLater", rate);
            menu.Run("tap BtnReview");
            Assert.Contains("https://store.example/island-game/reviews", Engine.OpenedUrls);
            menu.Run("tap BtnCloseNews");
            Assert.Contains("not found", menu.Run("show PanelMenu/News"));
        }

        [Fact]
        public void SavingInOneSlotLeavesTheOtherSlotsFiles()
        {
            var dir = TestData.NewDir();
            var game = HostGame.Start(dir);
            NewGame(game, 1);
            game.Run("call PanelSettings.SaveAndExit");
            game.Quit();
            // The working copy in data after slot 1's first save, kept for the comparison below.
            var slot1 = File.ReadAllText(dir + "/data/items.xml");

            // Saves still in flight when slot 2 is chosen land in slot 1, not in slot 2.
            game = HostGame.Start(dir);
            game.Run("tap BtnLoad");
            game.Run("tap LoadSlot1");
            MyPlayer.instance.AddItem("Stone", 9, "Test");
            // The save starts in slot 1 with 9 stone, and its callback shows the menu; the new
            // game in slot 2 follows straight after. The stored slot 0 file then differs from the
            // first copy, slot 2 has no stone, and a reload of slot 1 finds the 9.
            SceneIsland.instance.saveManager.SaveData(SceneMenu.instance.panelMenu.Show);
            NewGame(game, 2);
            game.Run("call PanelSettings.SaveAndExit");
            game.Quit();
            Assert.NotEqual(slot1, File.ReadAllText(dir + "/slots/0/items.xml"));
            Assert.Equal(0, Count("Stone"));

            game = HostGame.Start(dir);
            game.Run("tap BtnLoad");
            game.Run("tap LoadSlot1");
            Assert.Equal(9, Count("Stone"));
        }
    }
}
