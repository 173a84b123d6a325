/*
 * Builds the game's menu-side scene objects into a SceneKit: the island root with its save
 * manager, the in-game controller, the main menu with its new-game and load flows, the option
 * screen's tabs, and the rate-us and roulette popups. Most UI is wired directly to the components'
 * own methods, while references to panels this method does not create are filled in a callback
 * handed to kit.Late. Each region listed in ParseObjects is registered with SceneManager as a
 * factory that builds it in a fresh SceneKit when it is loaded.
 */
using System;
using Survival.Interface.Game.Craft;
using Survival.Interface.Game.Inventory;
using Survival.Interface.Game.Settings;
using Survival.Interface.Game.Shop;
using Survival.Interface.Menu;
using Survival.Interface.RewardedChest;
using Survival.Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The scene roots (SceneIsland, SceneController, SceneMenu, SceneOption, SceneOther,
    /// SceneRoulette, SceneLoading), the main menu with its new-game and load panels, the option
    /// screen's frame, and the region scenes a gate loads.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// The three Build helpers and the popups below only create objects; the cross-links
        /// between the option screen and other panels are made in the kit.Late callback further
        /// down.
        /// </summary>
        public static void Build(SceneKit kit)
        {
            var island = kit.Root("SceneIsland").AddComponent<SceneIsland>();
            island.saveManager = kit.Add<SaveManager>(island.transform, "SaveManager");
            kit.Root("SceneLoading").AddComponent<SceneLoading>();

            var controller = BuildController(kit);
            var menu = BuildMenu(kit);
            var option = BuildOption(kit);

            var other = kit.Ui("SceneOther", null).AddComponent<SceneOther>();
            other.panelRateUs = kit.Ui("PanelRateUs", other.transform).AddComponent<PanelRateUs>();
            kit.Text(other.panelRateUs.transform, "Text", "Do you like the game? Rate it!");
            // Rate opens the review page and then hides the popup; Later and X only hide it.
            kit.Button(other.panelRateUs.transform, "BtnRate", () =>
            {
                MyOpenURL.OpenUrlReview();
                other.panelRateUs.gameObject.SetActive(false);
            }, "Rate");
            other.panelRateUs.btnLater = kit.Button(other.panelRateUs.transform, "BtnLater", () => other.panelRateUs.gameObject.SetActive(false), "Later").gameObject;
            kit.Button(other.panelRateUs.transform, "BtnCloseRateUs", () => other.panelRateUs.gameObject.SetActive(false), "X");
            // Both popups start hidden once their buttons exist.
            other.panelRateUs.gameObject.SetActive(false);

            var roulette = kit.Ui("SceneRoulette", null).AddComponent<SceneRoulette>();
            roulette.panelRoulette = kit.Ui("PanelRoulette", roulette.transform).AddComponent<PanelRoulette>();
            kit.Button(roulette.panelRoulette.transform, "BtnCloseRoulette", () => roulette.panelRoulette.gameObject.SetActive(false), "X");
            roulette.panelRoulette.gameObject.SetActive(false);

            // These lookups are deferred through kit.Late rather than run here; any panel Find
            // does not return stays null, and only the page loop below checks for that.
            kit.Late(() =>
            {
                controller.panelInteraction = kit.Find<PanelInteraction>();
                controller.UnderwaterPanel = kit.Find<UnderwaterPanel>();
                option.panelShop = kit.Find<PanelShop>();
                option.panelCraft = kit.Find<PanelCraft>();
                option.panelPet = kit.Find<PanelPet>();
                option.panelSettings = kit.Find<PanelSettings>();
                option.panelShare = kit.Find<PanelShare>();
                option.panelNews = kit.Find<PanelNews>();
                option.panelOption.PlaceHeader = kit.Find<PlaceHeader>();
                // The areas' panels go into the option screen's pages; each tab toggle shows its page.
                var pages = new Component[] { kit.Find<PanelInventory>(), option.panelCraft, option.panelPet, option.panelMap, option.panelShop, option.panelSettings };
                for (int i = 0; i < pages.Length; i++)
                {
                    // Each page is named after its toggle, so "TabBag" becomes "PageBag"; a panel
                    // is reparented into it with worldPositionStays false, so it keeps its local
                    // layout.
                    var page = kit.Ui(option.panelOption.toggles[i].name.Replace("Tab", "Page"), option.panelOption.transform);
                    if (pages[i] != null)
                        pages[i].transform.SetParent(page.transform, false);
                    // Only toggle 0 starts on, so PageBag is the only page shown at first; the
                    // listener then keeps each page's visibility equal to its toggle.
                    page.SetActive(option.panelOption.toggles[i].isOn);
                    option.panelOption.toggles[i].onValueChanged.AddListener(page.SetActive);
                }
            });

            // A region's world is a scene of its own; the gate loads the next one.
            foreach (var scene in ParseObjects.instance.scenes.Scenes)
            {
                // name is copied to a local per scene so each registered lambda builds its own
                // region rather than a shared variable's last value.
                var name = scene.name;
                // Registration only stores the factory; the region is built when SceneManager runs
                // it.
                SceneManager.Register(name, () => Load(k => WorldScene.BuildRegion(k, name)));
                // A null additional_scene list is treated as empty; each extra scene is registered
                // as a bare root named after itself.
                foreach (var extra in scene.additional_scene ?? new AdditionalScene[0])
                    SceneManager.Register(extra.name, () => Load(k => k.Root(extra.name)));
            }
        }

        /// <summary>
        /// Gives each loaded scene its own SceneKit: build fills it, then Finish is called once
        /// build returns.
        /// </summary>
        static void Load(Action<SceneKit> build)
        {
            var kit = new SceneKit();
            build(kit);
            kit.Finish();
        }

        /// <summary>
        /// The controller's hints, build button and rewarded-chest button are all made here;
        /// panelInteraction and UnderwaterPanel are filled later by the kit.Late callback in Build.
        /// </summary>
        static SceneController BuildController(SceneKit kit)
        {
            var controller = kit.Ui("SceneController", null).AddComponent<SceneController>();
            controller.panelController = kit.Ui("PanelController", controller.transform).AddComponent<PanelController>();

            var tutorial = kit.Ui("Tutorial", controller.transform).AddComponent<TutorialController>();
            controller.tutorialObject = tutorial;
            controller.textSystemMsg = kit.Text(controller.transform, "SystemMsg");
            controller.textSystemMsg.gameObject.SetActive(false);
            // The Build button is created with no click action of its own; only the tutorial keeps
            // a reference to it.
            tutorial.bntbuild = kit.Button(controller.panelController.transform, "BtnBuild", null, "Build").gameObject;
            var steps = Enum.GetNames(typeof(TutorialController.TutorialSteps));
            // One hint per TutorialSteps name except the last: with five names, hints are made for
            // names 0 to 3, and the last name has none.
            tutorial.stepHints = new GameObject[steps.Length - 1];
            for (int i = 0; i < tutorial.stepHints.Length; i++)
            {
                tutorial.stepHints[i] = kit.Text(tutorial.transform, "Hint" + steps[i], "Tutorial: " + steps[i]).gameObject;
                tutorial.stepHints[i].SetActive(false);
            }

            var chest = kit.Ui("RewardedChest", controller.transform).AddComponent<RewardedVideoChecker>();
            // The Parachute button asks for a rewarded video with the "Parachute" key and starts
            // hidden.
            chest.chest = kit.Button(controller.panelController.transform, "BtnParachute", () => MyAppodeal.showRewardedVideo("Parachute"), "Parachute").gameObject;
            chest.chest.SetActive(false);
            return controller;
        }

        /// <summary>
        /// Returns the PanelMenu, while the new-game and load panels are built as its children and
        /// both end up hidden.
        /// </summary>
        static PanelMenu BuildMenu(SceneKit kit)
        {
            var scene = kit.Ui("SceneMenu", null).AddComponent<SceneMenu>();
            scene.gameObject.AddComponent<OtherAppManager>();
            scene.gameObject.AddComponent<MenuInstaller>();
            kit.Ui("PromoHub", scene.transform).AddComponent<PromoHub>();
            var menu = kit.Ui("PanelMenu", scene.transform).AddComponent<PanelMenu>();
            scene.panelMenu = menu;
            var t = menu.transform;

            var newGame = kit.Ui("PanelNewGame", t).AddComponent<PanelNewGame>();
            var load = kit.Ui("PanelLoad", t).AddComponent<PanelLoad>();
            // Continue starts the game directly; New game and Load only show their panels.
            menu.btnContinue = kit.Button(t, "BtnContinue", menu.StartGame, "Continue").gameObject;
            kit.Button(t, "BtnNewGame", newGame.Show, "New game");
            menu.btnLoad = kit.Button(t, "BtnLoad", load.Show, "Load");
            menu.btnOtherApp = kit.Button(t, "BtnOtherApp", null, "Other app");
            kit.Button(t, "BtnRateApp", menu.BthRateAppClick, "Rate app");
            kit.Button(t, "BtnReview", menu.OpenReviewBtn, "Review");
            menu.News = kit.Ui("News", t);
            kit.Text(menu.News.transform, "Text", "News");
            kit.Button(menu.News.transform, "BtnCloseNews", menu.CloseNews, "Close");

            // The new-game panel: slots, difficulty, then the overwrite, cloud and tutorial questions.
            var n = newGame.transform;
            newGame.panelMenu = menu;
            // Slots get ids 0, 1 and 2 but display names NewGameSlot1 to NewGameSlot3.
            newGame.slots = new PanelMenuSlot[3];
            for (int i = 0; i < 3; i++)
            {
                var slot = Slot<PanelNewGameSlot>(kit, n, "NewGameSlot" + (i + 1), i);
                slot.panelNewGame = newGame;
                slot.SlotNumber = kit.Text(slot.transform, "SlotNumber");
                newGame.slots[i] = slot;
            }
            // The toggle's new value is ignored; every change just calls SetDifficult.
            kit.Toggle(n, "ToggleHard").onValueChanged.AddListener(on => newGame.SetDifficult());
            kit.Button(n, "BtnBack", newGame.Hide, "Back");

            newGame.panelAccept = kit.Ui("PanelAccept", n);
            kit.Text(newGame.panelAccept.transform, "Text", "Overwrite the saved game in this slot?");
            // UnityEvent listeners run in the order added, so Yes first hides the overwrite
            // question and then creates the new game.
            var yes = kit.Button(newGame.panelAccept.transform, "BtnAcceptYes", newGame.PanelAcceptHide, "Yes");
            yes.onClick.AddListener(newGame.CreateNewGame);
            kit.Button(newGame.panelAccept.transform, "BtnAcceptNo", newGame.PanelAcceptHide, "No");

            newGame.panelCloudSave = kit.Ui("PanelCloudSave", n);
            kit.Text(newGame.panelCloudSave.transform, "Text", "Keep this game in the cloud?");
            // Yes and No are built by one loop; each button runs UseCloud with its own flag, then
            // hides the cloud question and shows the tutorial question, in that order.
            foreach (var use in new[] { true, false })
            {
                var button = kit.Button(newGame.panelCloudSave.transform, use ? "BtnCloudYes" : "BtnCloudNo", () => newGame.UseCloud(use), use ? "Yes" : "No");
                button.onClick.AddListener(newGame.CloudSaveHide);
                button.onClick.AddListener(newGame.TutorialShow);
            }

            newGame.TutorialWindow = kit.Ui("TutorialWindow", n);
            kit.Text(newGame.TutorialWindow.transform, "Text", "Play the tutorial?");
            // Either answer runs its tutorial choice first and then hides the whole new-game
            // panel.
            kit.Button(newGame.TutorialWindow.transform, "BtnTutorialYes", newGame.YesTutorial, "Yes").onClick.AddListener(newGame.Hide);
            kit.Button(newGame.TutorialWindow.transform, "BtnTutorialNo", newGame.NoTutorial, "No").onClick.AddListener(newGame.Hide);
            // The menu holds the same objects the new-game panel owns, not copies.
            menu.panelAccept = newGame.panelAccept;
            menu.TutorialWindow = newGame.TutorialWindow;

            load.slots = new PanelMenuSlot[3];
            for (int i = 0; i < 3; i++)
            {
                var slot = Slot<PanelLoadSlot>(kit, load.transform, "LoadSlot" + (i + 1), i);
                slot.panelMenu = menu;
                slot.SlotNumber = kit.Text(slot.transform, "SlotNumber");
                slot.btnCloudLoad = kit.Button(slot.transform, "BtnCloudLoad", slot.LoadFromCloud, "Cloud").gameObject;
                // Clicking a load slot runs ClickSlot (added in Slot) and then hides the load
                // panel.
                slot.GetComponent<Button>().onClick.AddListener(load.Hide);
                load.slots[i] = slot;
            }
            kit.Button(load.transform, "BtnBack", load.Hide, "Back");

            newGame.gameObject.SetActive(false);
            load.gameObject.SetActive(false);
            return menu;
        }

        /// <summary>
        /// Turns a named button into a menu slot of type T: the slot component sits on the button's
        /// own object, so its click calls ClickSlot, and it gets a Line image, an "empty" text and
        /// a SlotText container holding the save-time text.
        /// </summary>
        static T Slot<T>(SceneKit kit, Transform parent, string name, int id) where T : PanelMenuSlot
        {
            var button = kit.Button(parent, name);
            var slot = button.gameObject.AddComponent<T>();
            slot.id = id;
            button.onClick.AddListener(slot.ClickSlot);
            slot.panelLine = kit.Image(slot.transform, "Line").gameObject;
            slot.textNotEnable = kit.Text(slot.transform, "Empty", "empty");
            slot.SlotTextContainer = kit.Ui("SlotText", slot.transform);
            slot.textSaveTime = kit.Text(slot.SlotTextContainer.transform, "SaveTime");
            return slot;
        }

        static SceneOption BuildOption(SceneKit kit)
        {
            var option = kit.Ui("SceneOption", null).AddComponent<SceneOption>();
            var panel = kit.Ui("PanelOption", option.transform).AddComponent<PanelOption>();
            option.panelOption = panel;
            panel.TogglesMenu = kit.Ui("Tabs", panel.transform);
            // The shared ToggleGroup keeps at most one tab on; only the first tab is created on.
            var group = panel.TogglesMenu.AddComponent<ToggleGroup>();
            var tabs = new[] { "TabBag", "TabCraft", "TabPet", "TabMap", "TabShop", "TabSettings" };
            panel.toggles = new Toggle[tabs.Length];
            for (int i = 0; i < tabs.Length; i++)
                panel.toggles[i] = kit.Toggle(panel.TogglesMenu.transform, tabs[i], i == 0, group);
            // OptionTabs Shop, Map, Bag.
            panel.tabToggles = new[] { 4, 3, 0 };
            // The shop indicator is a child of toggles[4], the Shop tab.
            panel.ShopIndicator = kit.Image(panel.toggles[4].transform, "ShopIndicator").gameObject;
            // The map panel is made without a parent; the late page loop in Build moves it under
            // PageMap.
            option.panelMap = kit.Ui("PanelMap", null).AddComponent<PanelMap>();
            kit.Button(panel.transform, "BtnCloseOption", panel.Close, "X");
            panel.gameObject.SetActive(false);
            return option;
        }
    }
}
