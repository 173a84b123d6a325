/*
 * Wraps the Appodeal SDK for interstitial and rewarded video ads through one lazily created
 * singleton, which also receives the SDK callbacks. The static show methods decide whether an ad
 * may play, record a path string naming what the ad is for, and report views through MyAnalytics.
 * The callbacks pause and resume the game and, when a rewarded video finishes, grant the reward
 * chosen by that path. A UniRx timer opens a window, measured in minutes, in which the
 * RewardInterstitional interstitial may play. Showing that ad or finishing a rewarded video closes
 * the window and restarts the timer.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

using UnityEngine;

using Survival.Save;

using System;

using UniRx;
using System.Threading;


using Survival.Interface.Game.Offer;
using Survival.Interface.Game;

public class MyAppodeal : IInterstitialAdListener, IRewardedVideoAdListener
{
    private static MyAppodeal _instance;

    public bool isInit;

    /// <summary>
    /// Holds the last show result and gates pausing: GamePause does nothing while it is false.
    /// </summary>
    public bool isShow = true;

    public string path = string.Empty;
    /// <summary>
    /// Placement for the next rewarded video (shop or offer). Each showRewardedVideo call sets it,
    /// and it is read only when no named path matches.
    /// </summary>
    private static string _place = string.Empty;

    private string appKey = BuildSettings.AppodealAppKey;

    private const float timerDelay = 5f;

    /// <summary>
    /// Minutes before the first reward-interstitial window after Init; timeRewardInterstitional is
    /// the wait after each later show or finished video.
    /// </summary>
    private double timeRewardInterstitionalStart = 5f;
    double timeRewardInterstitional = 5f;

    public static MyAppodeal instance
    {
        get
        {
            if (_instance == null)
                _instance = new MyAppodeal();
            return _instance;
        }
    }

    private IDisposable timerRewarInterstitional;

    public bool isTimeToShowRewardInterstitional = false;


    public void Init()
    {
        // Paid builds and an empty key skip setup and leave isInit false; the show methods then
        // report success without playing anything.
        if (!BuildSettings.isFree || appKey == string.Empty)
            return;

        MyDebug.Log("MyAppodeal Init");

        Appodeal.setTesting(false);

        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);

        if (BuildSettings.Market == TargetMarket.GOOGLE)
        {
            Appodeal.disableNetwork("chartboost");
            Appodeal.disableNetwork("mailru");
            Appodeal.disableNetwork("startapp");
            Appodeal.disableNetwork("inmobi");
        }
        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL |
                                    Appodeal.REWARDED_VIDEO);

        // Any earlier timer is disposed first, so repeated Init calls never leave two timers
        // setting the flag.
        if (timerRewarInterstitional != null)
            timerRewarInterstitional.Dispose();
        timerRewarInterstitional = Observable.Timer(TimeSpan.FromMinutes(timeRewardInterstitionalStart),Scheduler.MainThreadIgnoreTimeScale).Subscribe(x => { instance.isTimeToShowRewardInterstitional = true; });


        instance.isInit = true;
    }

    public static void SetShow(bool value)
    {
        instance.isShow = value;
    }

    public static void SetPath(string path)
    {
        instance.path = path;
    }

    public static bool statusInterstitial()
    {
        return Appodeal.isLoaded(Appodeal.INTERSTITIAL);
    }

    public static bool showInterstitial(string path = "")
    {
        // With ads removed, the call reports true as though the ad had played.
        if (Balance.noAds)
            return true;

        // This path needs an open window. The window is closed and the timer restarted before the
        // SDK is asked, so a later failure to load still costs a full wait.
        if (path == "RewardInterstitional")
        {
            if (instance.isTimeToShowRewardInterstitional == false)
                return false;

            SceneController.instance.panelInteraction.UpdateNoads();
            instance.isTimeToShowRewardInterstitional = false;
            if (instance.timerRewarInterstitional != null)
                instance.timerRewarInterstitional.Dispose();
            instance.timerRewarInterstitional = Observable.Timer(TimeSpan.FromMinutes(instance.timeRewardInterstitional), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x => { instance.isTimeToShowRewardInterstitional = true; });
        }

        MyDebug.Log("showInterstitial");
        // Without Init, or with ads switched off, isShow is set true and returned, so callers
        // treat the ad as shown.
        if (instance.isInit == false || Balance.showAds == false)
        {
            instance.isShow = true;
            return instance.isShow;
        }

        if (statusInterstitial() == false)
            return false;

        if (path != string.Empty)
            SetPath(path);

        instance.isShow = Appodeal.show(Appodeal.INTERSTITIAL);

        // Coins and the view event count only for shows that carry a path.
        if (instance.isShow == true)
        {
            if (instance.path != string.Empty)
            {
                Balance.AddCoinInterstitial();
                MyAnalytics.ViewShowAds("Interstitial", instance.path);
            }
        }
        return instance.isShow;
    }

    #region InterstitialAd callback handlers

    public void onInterstitialLoaded(bool IsLoad)
    {
        MyDebug.Log("Interstitial loaded");
    }
    public void onInterstitialFailedToLoad()
    {

    }
    public void onInterstitialShown()
    {
        // GamePause tests isShow as it stands before the next line sets it. Clearing the path here
        // keeps an interstitial's path from reaching a later rewarded-video reward.
        GamePause();
        instance.isShow = true;
        SetPath(string.Empty);
        MyDebug.Log("Interstitial opened");
    }
    public void onInterstitialClicked()
    {
        MyDebug.Log("Interstitial clicked");
    }


    public void onInterstitialClosed()
    {
        GameResume();
        MyDebug.Log("Interstitial closed");
    }
    #endregion

    public static bool statusRewardedVideo()
    {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }

    public static bool showRewardedVideo(string path = "", string place = "")
    {
        _place = place;
        if (instance.isInit == false)
        {
            instance.isShow = true;
            return instance.isShow;
        }

        if (statusRewardedVideo() == false)
            return false;

        if (path != string.Empty)
            SetPath(path);

        instance.isShow = Appodeal.show(Appodeal.REWARDED_VIDEO);
        return instance.isShow;
    }

    #region RewardedVideoAd callback handlers

    public void onRewardedVideoLoaded()
    {
        MyDebug.Log("Rewarded Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        MyDebug.Log("Rewarded Video failed");
    }

    public void onRewardedVideoShown()
    {
        GamePause();
        MyDebug.Log("Rewarded Video opened");
    }

    /// <summary>
    /// A video closed before its end brings no finish callback, so the game resumes here.
    /// </summary>
    public void onRewardedVideoClosed(bool IsClosed)
    {
        if (!IsClosed)
            GameResume();
        MyDebug.Log("CLOSE REWARD");
    }

    public void onRewardedVideoFinished(int amount, string name)
    {
        // Reward handling is queued through DoOnMainThread instead of running inside the SDK
        // callback.
        DoOnMainThread.AddAction(() =>
        {
            RewardedVideoFinished();
        });
    }

    private void RewardedVideoFinished()
    {
        Debug.LogError("RewardedVideoFinished");
        // A finished video closes the reward-interstitial window and restarts its wait, so that
        // interstitial cannot follow straight after.
        isTimeToShowRewardInterstitional = false;
        if (instance.timerRewarInterstitional != null)
            instance.timerRewarInterstitional.Dispose();
        instance.timerRewarInterstitional = Observable.Timer(TimeSpan.FromMinutes(instance.timeRewardInterstitional), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x => { instance.isTimeToShowRewardInterstitional = true; });
        GameResume();

        // The path is read and cleared before dispatch, so a reward is granted once per show; an
        // empty path returns before the ADS_REWARDED event.
        string currentPath = instance.path;
        instance.path = string.Empty;

        if (currentPath == string.Empty)
            return;

        // Named paths take priority over _place. Parachute pauses again after the resume above,
        // and Resurrect grants nothing here but still reaches the analytics event.
        if (currentPath.CompareTo("Add_HP") == 0)
            SlidersController.Instance.RewardVideoAddHp();
        else if (currentPath.CompareTo("Add_Food") == 0)
            SlidersController.Instance.RewardVideoAddFood();
		else if (currentPath.CompareTo("Add_Dino_HP") == 0)
			SlidersController.Instance.RewardVideoAddDinoHp();
		else if (currentPath == "Parachute")
		{
            Survival.Interface.RewardedChest.RewardedVideoChecker.Instance.VideoHasShown();
			GamePause();
		}
        else if (currentPath == "Resurrect")
        {
        }
        else if (_place != string.Empty)
        {
            GamePause();

            switch (_place)
            {
                case "shop":
                    SceneOption.instance.panelShop.OnAdsShow();
                    break;
                case "offer":
                    OfferChecker.Instance.OnAdsShow(OfferChecker.Instance.SelectedOffer.Value);
                    break;
            }
        }
        MyAnalytics.RewardShowAds(currentPath);
    }


    #endregion

    public static void OnApplicationFocus(bool focusStatus)
    {
    }

    public static void TrackInAppPurchase(Currency currency, int amount)
    {
        // The currency enum name is passed as the currency string.
        Appodeal.trackInAppPurchase(amount, currency.ToString());
    }

    public static void GamePause()
    {
        // Pausing is skipped while isShow is false, whereas GameResume always clears both flags
        // and resumes music.
        if (instance.isShow == false)
            return;

        MApplication.pause = true;
        MApplication.fullMenu = true;
        MyMusic.stopAll();
    }

    public static void GameResume()
    {
        MApplication.pause = false;
        MApplication.fullMenu = false;
        MyMusic.resumeAll();
    }
}
