/*
 * Builds the option screen's settings page, the share and news windows, the GPGSLogin root with
 * its main-menu buttons, the PanelShopSnuck wallet panels inside the shop, and a debug test panel.
 * Each widget's events are bound to methods of the component it belongs to. Build runs the parts
 * in a fixed order so that each one exists before another part binds to it: the share window
 * before the settings page's Share button, the news window before the menu's news button, and the
 * GPGSLogin root before GpgsButtons looks it up. The main-thread runner is added only when
 * kit.Find does not already return one.
 */
using System.Linq;
using Survival.Interface.Game.Settings;
using Survival.Interface.Game.Shop;
using Survival.Interface.Menu;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The settings page of the option screen, the news and share windows, the Google Play Games
    /// sign-in object and buttons, the SNUCK wallet panels and test buttons, and the main-thread
    /// runner that ad callbacks go through.
    /// </summary>
    public static class SettingsScene
    {
        /// <summary>
        /// Every part is found or created through the same SceneKit, so a lookup such as kit.Find
        /// only sees objects that were added earlier.
        /// </summary>
        public static void Build(SceneKit kit)
        {
            // kit.Find must return a SceneOption here, because the share, news and settings panels
            // are all parented under its transform.
            var option = kit.Find<SceneOption>().transform;
            // Share is built before the settings page because BuildSettings binds the page's Share
            // button to share.Show.
            var share = BuildShare(kit, option);
            var news = BuildNews(kit, option);
            var settings = BuildSettings(kit, option, share);

            // The GPGSLogin root must exist before GpgsButtons below, which finds it with kit.Find
            // and binds its methods.
            kit.Root("GPGS").AddComponent<GPGSLogin>();
            // When a runner already exists, no second DoOnMainThread root is created.
            if (kit.Find<DoOnMainThread>() == null)
                kit.Root("DoOnMainThread").AddComponent<DoOnMainThread>();

            // The main menu's news and Google Play Games buttons.
            var menu = kit.Find<PanelMenu>().transform;
            // The news button opens the window that BuildNews left inactive.
            kit.Button(menu, "BtnNews", news.Show, "News");
            GpgsButtons(kit, menu);

            // The wallet panels go inside the shop page, so kit.Find must return a PanelShop at
            // this point.
            BuildSnuck(kit, kit.Find<PanelShop>().transform);
            BuildTestButtons(kit);
        }

        /// <summary>
        /// Creates the settings panel, fills its widget fields and binds each control to a
        /// PanelSettings method; the share window is used here only for the Share button.
        /// </summary>
        static PanelSettings BuildSettings(SceneKit kit, Transform parent, PanelShare share)
        {
            // The option screen's frame (MenuScene) moves this panel into its settings page.
            var settings = kit.Ui("PanelSettings", parent).AddComponent<PanelSettings>();
            var t = settings.transform;

            // AddSlider drops the slider's new value, so each handler is called with no argument.
            settings.sliderMusic = AddSlider(kit, t, "SliderMusic", "Music", settings.SliderMusic);
            settings.sliderSound = AddSlider(kit, t, "SliderSound", "Sound", settings.SliderSound);
            settings.sliderSensitivity = AddSlider(kit, t, "SliderSensitivity", "Camera sensitivity", settings.SliderSensitivity);
            settings.sliderAutoDistance = AddSlider(kit, t, "SliderAutoDistance", "View distance", settings.SliderAutoDistance);
            // The view-distance fill image is a child of its slider, so it moves and shows with
            // it.
            settings.fillAutoDistance = kit.Image(settings.sliderAutoDistance.transform, "Fill");

            settings.toggleAutoTarget = kit.Toggle(t, "ToggleAutoTarget");
            kit.Text(settings.toggleAutoTarget.transform, "Label", "Auto target");
            // The listener ignores the new value and calls ToggleAutoTarget on every change.
            settings.toggleAutoTarget.onValueChanged.AddListener(on => settings.ToggleAutoTarget());

            // Energy saving and shadows are plain buttons, not toggles; the panel keeps the
            // GameObject of the checkmark image under each button as its on/off mark.
            var energy = kit.Button(t, "ToggleEnergySaving", settings.ToggleEnergySaving, "Energy saving");
            settings.checkmarkEnergySaving = kit.Image(energy.transform, "Checkmark").gameObject;
            var shadows = kit.Button(t, "ToggleShadows", settings.ToggleShadow, "Shadows");
            settings.checkmarkShadows = kit.Image(shadows.transform, "Checkmark").gameObject;

            // The cloud toggle sits inside its own PanelCloud container, and the panel keeps that
            // container as a whole object.
            settings.panelCloud = kit.Ui("PanelCloud", t);
            var cloud = kit.Toggle(settings.panelCloud.transform, "ToggleCloud");
            kit.Text(cloud.transform, "Label", "Cloud save");
            cloud.onValueChanged.AddListener(on => settings.ToggleCloud());

            // The language button shows the current language's flag; the sprites are named after
            // Localization.languages.
            settings.langLocaliz = Localization.languages.Select(lang => Resources.Load<Sprite>("UI/Lang/" + lang)).ToArray();
            // langLocaliz follows the order of Localization.languages, so one index selects a
            // language in both arrays; a sprite that is not found loads as null.
            var lang = kit.Button(t, "BtnLang", settings.SwitchLang);
            // The flag is drawn by the button's own Image, so the panel gets that component rather
            // than a child image.
            settings.imglang = lang.GetComponent<Image>();

            // As the scene's click trigger: only the player's flip changes the difficulty, not the
            // panel setting the checkmark to the current one.
            settings.toggleHardcore = kit.Toggle(t, "ToggleHardcore");
            kit.Text(settings.toggleHardcore.transform, "Label", "Hardcore");
            settings.toggleHardcore.onValueChanged.AddListener(on =>
            {
                // Hardcore means any difficulty other than EASY. Example: the difficulty is EASY
                // and the player turns the toggle on, so on is true, the right side is false and
                // SetDifficult runs. When the panel sets the checkmark to match the current
                // difficulty, on equals the right side and nothing happens.
                if (on != (MyPlayer.instance.difficult.difficult != Difficult.EASY))
                    settings.SetDifficult();
            });

            kit.Button(t, "BtnVK", settings.FollowVK, "VK");
            kit.Button(t, "BtnFacebook", settings.FollowFB, "Facebook");
            kit.Button(t, "BtnYoutube", settings.FollowYoutube, "YouTube");
            kit.Button(t, "BtnShare", share.Show, "Share");
            kit.Button(t, "BtnMoveToBed", settings.MoveToBed, "Move to bed");
            kit.Button(t, "BtnSaveAndExit", settings.SaveAndExit, "Save and exit");
            return settings;
        }

        /// <summary>
        /// Creates a labelled slider that calls changed on every value change and discards the
        /// value.
        /// </summary>
        static Slider AddSlider(SceneKit kit, Transform parent, string name, string label, System.Action changed)
        {
            var slider = kit.Slider(parent, name);
            kit.Text(slider.transform, "Label", label);
            slider.onValueChanged.AddListener(value => changed());
            return slider;
        }

        /// <summary>
        /// Builds the share window with its main text, two share actions and a close button, then
        /// hides it until the settings page's Share button calls Show.
        /// </summary>
        static PanelShare BuildShare(SceneKit kit, Transform parent)
        {
            var share = kit.Ui("PanelShare", parent).AddComponent<PanelShare>();
            share.GameName = "Survival";
            share.GameUrl = "https://store.example/island-game";
            share.Main = kit.Text(share.transform, "Main");
            kit.Button(share.transform, "BtnShareProgress", share.Buttonshare, "Share");
            kit.Button(share.transform, "BtnShareScreenshot", share.StartShareScreenShot, "Screenshot");
            kit.Button(share.transform, "BtnCloseShare", share.CloseWindow, "X");
            share.gameObject.SetActive(false);
            return share;
        }

        /// <summary>
        /// Builds the news window: a full-panel Image, an inner Window that holds a list area, a
        /// hidden row template, two info panels and link buttons.
        /// </summary>
        static PanelNews BuildNews(SceneKit kit, Transform parent)
        {
            var go = kit.Ui("PanelNews", parent);
            go.AddComponent<Image>();
            var news = go.AddComponent<PanelNews>();
            var t = news.transform;
            // TransformToScale is the inner Window, and every other widget is parented under it,
            // so scaling it scales all of the content.
            news.TransformToScale = (RectTransform)kit.Ui("Window", t).transform;
            var window = news.TransformToScale;

            news.PanelContentRectTransform = (RectTransform)kit.Ui("NewsList", window).transform;
            // The row is built once as a template. It is a button with an icon, a name and a
            // hidden selection mark, sized 400x80 and left inactive, and its panelNews points back
            // at this window.
            var row = kit.Button(window, "NewsRow");
            var template = row.gameObject.AddComponent<PanelNewsTemplate>();
            template.panelNews = news;
            template.imgIcon = kit.Image(row.transform, "Icon");
            template.textName = kit.Text(row.transform, "Name");
            template.selected = kit.Image(row.transform, "Selected").gameObject;
            template.selected.SetActive(false);
            news.PanelTemplateRectTransform = (RectTransform)row.transform;
            news.PanelTemplateRectTransform.sizeDelta = new Vector2(400, 80);
            row.gameObject.SetActive(false);

            // NewsInfo and NewsInfoSecond are two identically built 400x300 panels.
            news.NewsInfo = NewsInfo(kit, window, "NewsInfo");
            news.NewsInfoSecond = NewsInfo(kit, window, "NewsInfoSecond");
            kit.Button(window, "BtnNewsLink", news.OnButtonClick, "More");
            kit.Button(window, "BtnNewsVK", news.OnVKBtnClick, "VK");
            kit.Button(window, "BtnNewsFacebook", news.OnFBBtnClick, "Facebook");
            kit.Button(window, "BtnNewsYoutube", news.OnYouTubeBtnClick, "YouTube");
            kit.Button(window, "BtnNewsClose", news.Hide, "X");
            // The whole window starts hidden; the main menu's news button shows it.
            go.SetActive(false);
            return news;
        }

        /// <summary>
        /// One info panel with an icon, a title text and a body text, sized 400x300.
        /// </summary>
        static PanelNewsInfo NewsInfo(SceneKit kit, Transform parent, string name)
        {
            var info = kit.Ui(name, parent).AddComponent<PanelNewsInfo>();
            ((RectTransform)info.transform).sizeDelta = new Vector2(400, 300);
            info.imgIcon = kit.Image(info.transform, "Icon");
            info.textName = kit.Text(info.transform, "Title");
            info.textInfo = kit.Text(info.transform, "Info");
            return info;
        }

        /// <summary>
        /// Adds leaderboard and achievement buttons bound to the GPGSLogin that Build added, and
        /// puts a GPGSBtn component on each button's object.
        /// </summary>
        static void GpgsButtons(SceneKit kit, Transform parent)
        {
            var gpgs = kit.Find<GPGSLogin>();
            kit.Button(parent, "BtnLeaderboards", gpgs.BtnShowLeaderboardUI, "Leaderboards").gameObject.AddComponent<GPGSBtn>();
            kit.Button(parent, "BtnAchievements", gpgs.BtnShowAchivmentUI, "Achievements").gameObject.AddComponent<GPGSBtn>();
        }

        /// <summary>
        /// Builds two panels in the shop: an install prompt that is hidden at start, and the
        /// PanelShopSnuck panel whose Download button shows that prompt.
        /// </summary>
        static void BuildSnuck(SceneKit kit, Transform shop)
        {
            var download = kit.Ui("PanelDownloadSnuck", shop).AddComponent<PanelDownloadSnuck>();
            kit.Text(download.transform, "Text", "Install SNUCK to exchange its coins for gold");
            kit.Button(download.transform, "BtnOpenStore", download.OpenURL, "Install");
            kit.Button(download.transform, "BtnCloseDownload", download.Hide, "X");
            download.gameObject.SetActive(false);

            var snuck = kit.Ui("PanelShopSnuck", shop).AddComponent<PanelShopSnuck>();
            snuck.imgCoin = kit.Image(snuck.transform, "Coin", "UI/Shop/SnuckCoin");
            snuck.textCount = kit.Text(snuck.transform, "SnuckCount");
            snuck.BtnGetGold = kit.Button(snuck.transform, "BtnGetGold", snuck.GetGold, "Get gold").gameObject;
            // The Download button calls the Show method of the prompt built above, so the prompt
            // has to be created first.
            snuck.BtnDownloadSnuck = kit.Button(snuck.transform, "BtnDownloadSnuck", download.Show, "Download").gameObject;
        }

        // The SNUCK demo's test panel, shown in debug builds.
        static void BuildTestButtons(SceneKit kit)
        {
            var test = kit.Ui("SnuckTest", null).AddComponent<TestButtons>();
            var panel = kit.Ui("PanelSnuckTest", test.transform);
            test.MyText = kit.Text(panel.transform, "SnuckTestText");
            test.MyToggle = kit.Toggle(panel.transform, "SnuckTestMinimized");
            test.MyInputField = kit.Input(panel.transform, "SnuckTestAmount");
            var names = new[] { "BtnSnuckInstalled", "BtnSnuckBalance", "BtnSnuckConsume", "BtnSnuckLaunch" };
            // The buttons follow the names array, and each one passes its index to
            // MyButtonPressed: 0 Installed, 1 Balance, 2 Consume, 3 Launch.
            for (int i = 0; i < names.Length; i++)
            {
                // i is copied so that each lambda captures its own value; capturing i directly
                // would give every button the value 4 that ends the loop.
                var id = i;
                // Substring(8) removes the eight-character BtnSnuck prefix, so BtnSnuckBalance is
                // labelled Balance.
                kit.Button(panel.transform, names[i], () => test.MyButtonPressed(id), names[i].Substring(8));
            }
            // The panel is built in every build but shown only when isDebug is true. The global::
            // prefix selects the global BuildSettings type rather than this class's BuildSettings
            // method.
            panel.SetActive(global::BuildSettings.isDebug);
        }
    }
}
