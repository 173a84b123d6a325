/*
 * Tests the game's outside services by starting a game on a fresh save directory through HostGame
 * and driving it with text commands and timed ticks. Sign-in is checked against
 * PlayGamesPlatform.scores, analytics against the shared AnalyticsLog.events list, ads against
 * MyAppodeal and the pause and music flags, and the wallet shop against a local SnuckServer. These
 * lists and flags are static, so each test clears what it reads. Every wallet test runs inside
 * WithWallet, which starts the server, points the game's web addresses at it through
 * StandInSettings and resets those settings afterwards. Web replies come back on another thread,
 * so wallet checks poll through Wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GooglePlayGames;
using Host;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Survival.Tests
{
    /// <summary>Google Play Games, analytics, ads and the SNUCK wallet.</summary>
    public class ServicesTests
    {
        /// <summary>
        /// Key of the one account in the balance map given to SnuckServer, so the wallet reports
        /// the balance passed to WithWallet.
        /// </summary>
        const string Guid = "YOUR_SNUCK_CLIENT_GUID";

        [Fact]
        public void SignInCopiesTheLeaderboardsAndShowsThem()
        {
            // The scores dictionary is static and shared by every test, so it is emptied before
            // seeding and again at the end.
            PlayGamesPlatform.scores.Clear();
            PlayGamesPlatform.scores["YOUR_LEADERBOARD_KILLS_ID"] = 7;
            PlayGamesPlatform.scores["YOUR_LEADERBOARD_DAYS_ID"] = 3;
            // Starting the game signs in: the kills board's score lands in GPGSLogin.Kills and the
            // days board's score in the "GPGSDay" preference.
            var game = HostGame.Start(TestData.NewDir());
            Assert.True(GPGSLogin.authenticated);
            Assert.Equal(7, GPGSLogin.Kills);
            Assert.Equal(3, PlayerPrefs.GetInt("GPGSDay"));

            // The leaderboards button prints every seeded board with its score in the command
            // output.
            var output = game.Run("tap BtnLeaderboards");
            Assert.Contains("[gpgs] leaderboards UI: YOUR_LEADERBOARD_KILLS_ID=7, YOUR_LEADERBOARD_DAYS_ID=3", output);
            Assert.Contains("[gpgs] achievements UI", game.Run("tap BtnAchievements"));

            // Local progress above the server's score, or with no server score, is kept.
            GPGSLogin.Kills = 9;
            // No deaths board was seeded, so this is the case with no server score at all.
            GPGSLogin.Deads = 2;
            bool raised = false;
            Events.instance.AddListener<EventGPGSLogin>(e => raised = true);
            // Kills 9 is above the server's 7, so this second login must keep 9 and not copy the
            // board's value back, while still raising the login event.
            GPGSLogin.Login();
            Assert.True(raised);
            Assert.Equal(9, GPGSLogin.Kills);
            Assert.Equal(2, GPGSLogin.Deads);
            // Emptied so the next test does not start with these leaderboard scores.
            PlayGamesPlatform.scores.Clear();
        }

        [Fact]
        public void ASessionReportsLaunchFirstPlayCurrencyAndPurchase()
        {
            // One directory serves both starts, so the second launch sees the counters saved by
            // the first session.
            var dir = TestData.NewDir();
            // The log is static, and clearing it keeps earlier tests' events out of these
            // assertions.
            AnalyticsLog.events.Clear();
            var game = HostGame.Start(dir);
            Assert.Contains("devtodev LAUNCH_FIRST_TIME {}", AnalyticsLog.events);
            Assert.Contains("devtodev LAUNCH_SESSION_START {session: 0}", AnalyticsLog.events);
            Assert.Contains("appmetrica Retention {First_play: Begin}", AnalyticsLog.events);

            // Without this call the next store purchase is declined; with it "gold_500" is paid
            // and granted.
            UnityEngine.Purchasing.PurchasingStandIn.PayNextPurchase();
            MyIAP.instance.Buy("gold_500");
            // The purchase finishes over later frames, so the 0.2 s tick lets the payment and the
            // 500 soft gold reach the log.
            game.Tick(0.2f);
            Assert.Contains(AnalyticsLog.events, e => e.StartsWith("devtodev RealPayment"));
            Assert.Contains(AnalyticsLog.events, e => e.StartsWith("devtodev CURRENCY_SOFT_GAINED {count: 500"));
            game.Quit();

            AnalyticsLog.events.Clear();
            // Same directory: the session count goes from 0 to 1, and the first-launch and
            // first-play events are not sent again.
            HostGame.Start(dir);
            Assert.Contains("devtodev LAUNCH_SESSION_START {session: 1}", AnalyticsLog.events);
            Assert.DoesNotContain("devtodev LAUNCH_FIRST_TIME {}", AnalyticsLog.events);
            Assert.DoesNotContain("appmetrica Retention {First_play: Begin}", AnalyticsLog.events);
        }

        [Fact]
        public void AdsPauseTheGameAndPayTheirRewards()
        {
            AnalyticsLog.events.Clear();
            var game = HostGame.Start(TestData.NewDir());
            // A new game in slot 1 without the tutorial, then the settings tab that holds the
            // save-and-exit button.
            foreach (var line in new[] { "tap BtnNewGame", "tap NewGameSlot1", "tap BtnTutorialNo", "call PanelOption.ShowGroup Bag", "tap TabSettings" })
                game.Run(line);
            Assert.True(MyAppodeal.instance.isInit);
            // Initialising the ads also turns one network off, checked by name in the ad library's
            // disabled list.
            Assert.Contains("inmobi", AppodealAds.Unity.Api.Appodeal.disabledNetworks);
            // Gives the first video time to load before it is asked for.
            game.Tick(0.1f);

            var gold = Balance.golds;
            // Save and exit shows a video: while it plays the game is paused and the music
            // stopped, and 0.05 s later both are back, one gold is paid and the view is logged.
            game.Run("tap BtnSaveAndExit");
            Assert.True(MApplication.pause);
            Assert.True(MyMusic.stopped);
            game.Tick(0.05f);
            Assert.False(MApplication.pause);
            Assert.False(MyMusic.stopped);
            Assert.Equal(gold + 1, Balance.golds);
            Assert.Contains("devtodev ADS_VIEWED {type: Save_And_Exit}", AnalyticsLog.events);

            // Another 0.1 s lets the next video load; showRewardedVideo reports true when a video
            // starts.
            game.Tick(0.1f);
            Assert.True(MyAppodeal.showRewardedVideo("Add_HP"));
            game.Tick(0.05f);
            Assert.True(MApplication.pause);
            Assert.True(MyMusic.stopped);
            // This video is still playing 0.05 s in and is done after 0.2 s more, when the
            // rewarded event is logged.
            game.Tick(0.2f);
            Assert.False(MApplication.pause);
            Assert.Contains("devtodev ADS_REWARDED {type: Add_HP}", AnalyticsLog.events);
        }

        [Fact]
        public void WithoutTheWalletTheShopOffersItsDownload()
        {
            // No WithWallet here, so the wallet app is not installed and the shop takes the
            // download path.
            var game = HostGame.Start(TestData.NewDir());
            game.Run("call PanelOption.ShowGroup Shop");
            // Without the app the count label shows only the wallet's name, not a balance.
            Assert.Contains("SnuckCount \"SNUCK\"", game.Run("show PanelShopSnuck"));
            game.Run("tap BtnDownloadSnuck");
            // The store button opens the wallet app's store page, which is the last URL Engine
            // recorded.
            game.Run("tap BtnOpenStore");
            Assert.Equal("https://play.google.com/store/apps/details?id=com.unicorn.rewardminer", Engine.OpenedUrls.Last());
        }

        [Fact]
        public void TheWalletBalanceIsExchangedForGold()
        {
            WithWallet(25, () =>
            {
                var game = HostGame.Start(TestData.NewDir());
                AnalyticsLog.events.Clear();
                game.Run("call PanelOption.ShowGroup Shop");
                // The balance is fetched from the local server when the shop opens; Wait runs
                // frames until the label shows 25.
                Wait(game, () => Text("SnuckCount") == "Balance: 25");
                var gold = Balance.golds;
                // Getting gold consumes the whole balance: 25 wallet units become 25 gold, the
                // label drops to 0, and the log names the wallet as the place.
                game.Run("tap BtnGetGold");
                Wait(game, () => Balance.golds == gold + 25 && Text("SnuckCount") == "Balance: 0");
                Assert.Contains("devtodev CURRENCY_SOFT_GAINED {count: 25, place: SNUCK}", AnalyticsLog.events);
                Assert.Contains("RewardText \"+25 GOLD\"", game.Run("show RewardPanel"));
            });
        }

        [Fact]
        public void TheGoldPaidIsTheAmountTheServerValidated()
        {
            WithWallet(25, () =>
            {
                var game = HostGame.Start(TestData.NewDir());
                game.Run("call PanelOption.ShowGroup Shop");
                Wait(game, () => Text("SnuckCount") == "Balance: 25");
                var gold = Balance.golds;
                // The validation answer for a smaller consume than the balance shown.
                game.Run("call PanelShopSnuck.ConsumeDone 10");
                // Gold rises by the 10 in the answer, not by the 25 on the label.
                Assert.Equal(gold + 10, Balance.golds);
            });
        }

        [Fact]
        public void SnuckTestButtonsCheckConsumeAndLaunch()
        {
            // IsDebug turns on the wallet test buttons; finally resets it so other tests run
            // without them.
            StandInSettings.Set("IsDebug", "true");
            try
            {
                WithWallet(25, () =>
                {
                    // intents is static, so it is emptied here and Last() below is the launch
                    // intent.
                    AndroidJavaObject.intents.Clear();
                    var game = HostGame.Start(TestData.NewDir());
                    game.Run("tap BtnSnuckInstalled");
                    Assert.Equal("Snuck Installed: True", Text("SnuckTestText"));
                    game.Run("tap BtnSnuckBalance");
                    Wait(game, () => Text("SnuckTestText") == "Balance: 25");
                    // The typed amount is what the consume button asks the server for, and a
                    // balance of 25 covers 10.
                    game.Run("type SnuckTestAmount 10");
                    game.Run("tap BtnSnuckConsume");
                    Wait(game, () => Text("SnuckTestText") == "Consume available: 10");
                    // A wallet reply with neither an error nor a key (here the balance one) fails the consume.
                    var map = StandInSettings.Get("UrlMap");
                    // The first UrlMap entry's target is the loopback address with the server's
                    // port; the new entry, placed in front, sends the consume path there onto the
                    // balance path, so the consume call gets the balance reply.
                    StandInSettings.Set("UrlMap", "http://localhost:4526/api/consume=" + map.Split(',')[0].Split('=')[1] + "/api/balance," + map);
                    game.Run("tap BtnSnuckConsume");
                    // The test text shows -1 for the failed consume.
                    Wait(game, () => Text("SnuckTestText") == "Consume available: -1");
                    game.Run("tap SnuckTestMinimized");
                    game.Run("tap BtnSnuckLaunch");
                    // Launching the app sends an intent carrying this request code.
                    Assert.Contains("requestCode=61002", AndroidJavaObject.intents.Last());
                });
            }
            finally
            {
                // Null clears the setting.
                StandInSettings.Set("IsDebug", null);
            }
        }

        /// <summary>
        /// Returns null when no object has that name, so Wait conditions read false instead of
        /// throwing before the panel exists.
        /// </summary>
        static string Text(string name)
        {
            var go = GameObject.Find(name);
            return go == null ? null : go.GetComponent<Text>().text;
        }

        // Web answers come on a background thread: frames run until they have arrived.
        static void Wait(HostGame game, Func<bool> done)
        {
            // At most 200 rounds of a 25 ms sleep and a 0.05 s frame, about 5 s of real time and
            // 10 s of game time; the final assert fails the test if the reply never came.
            for (int i = 0; i < 200 && !done(); i++)
            {
                Thread.Sleep(25);
                game.Tick(0.05f);
            }
            Assert.True(done());
        }

        // The wallet app installed, and its server on a free loopback port holding the balance.
        static void WithWallet(float balance, Action test)
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped so
            // SnuckServer can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            SnuckServer.Start(port, new Dictionary<string, float> { { Guid, balance } });
            // Listing the wallet's package makes the app count as installed.
            StandInSettings.Set("AndroidPackages", "com.unicorn.rewardminer");
            // Both the local and the remote wallet base addresses are mapped to the server's
            // loopback port.
            StandInSettings.Set("UrlMap", "http://localhost:4526=http://127.0.0.1:" + port + ",https://central.getsnuck.com:6969=http://127.0.0.1:" + port);
            try
            {
                test();
            }
            finally
            {
                // Runs even when the test fails, so the next test starts with no server, no
                // installed app and no address map.
                SnuckServer.Stop();
                StandInSettings.Set("AndroidPackages", null);
                StandInSettings.Set("UrlMap", null);
            }
        }
    }
}
