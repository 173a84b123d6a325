// Stand-in for the Appodeal 2.x Unity plugin's API (AppodealAds.Unity.Api.Appodeal): ads that load at once and play over engine frames.
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    /// <summary>
    /// After initialize an ad of each type is loaded (its loaded callback comes on the next frame).
    /// Listener callbacks are delivered one per engine frame for each ad type, since an ad on
    /// screen spans frames: interstitial shown, closed; rewarded shown, finished, closed; then the
    /// next ad of that type is loaded.
    /// </summary>
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        public static int initializedTypes;
        public static readonly List<string> disabledNetworks = new List<string>();
        public static readonly List<string> purchases = new List<string>();

        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedListener;
        static readonly HashSet<int> loaded = new HashSet<int>();
        // Per ad type, the callbacks still to come; each frame delivers the next one of each type.
        static readonly Dictionary<int, Queue<Action>> callbacks = new Dictionary<int, Queue<Action>>
        {
            { INTERSTITIAL, new Queue<Action>() }, { REWARDED_VIDEO, new Queue<Action>() }
        };
        static bool subscribed;

        static void Print(string line)
        {
            Console.WriteLine("[ads] " + line);
        }

        public static void setTesting(bool test)
        {
            Print("setTesting " + test);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
            Print("setInterstitialCallbacks");
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedListener = listener;
            Print("setRewardedVideoCallbacks");
        }

        public static void disableNetwork(string network)
        {
            disabledNetworks.Add(network);
            Print("disableNetwork " + network);
        }

        /// <summary>
        /// Each requested ad type is marked loaded at once, with no network request. Only
        /// INTERSTITIAL and REWARDED_VIDEO are handled; any other type bits are kept only in
        /// initializedTypes.
        /// </summary>
        public static void initialize(string appKey, int adTypes)
        {
            initializedTypes |= adTypes;
            Print("initialize " + appKey + " " + adTypes);
            foreach (int type in new[] { INTERSTITIAL, REWARDED_VIDEO })
                if ((adTypes & type) == type)
                {
                    loaded.Add(type);
                    Queue(type, () => Loaded(type, false));
                }
        }

        static void Loaded(int type, bool reloaded)
        {
            if (reloaded)
                loaded.Add(type);
            Print("loaded " + TypeName(type));
            if (type == INTERSTITIAL && interstitialListener != null)
                interstitialListener.onInterstitialLoaded(false);
            else if (type == REWARDED_VIDEO && rewardedListener != null)
                rewardedListener.onRewardedVideoLoaded();
        }

        public static bool isLoaded(int adType)
        {
            Print("isLoaded " + TypeName(adType) + " " + loaded.Contains(adType));
            return loaded.Contains(adType);
        }

        public static bool show(int adType)
        {
            if (!loaded.Remove(adType))
            {
                Print("show " + TypeName(adType) + ": not loaded");
                return false;
            }
            Print("show " + TypeName(adType));
            if (adType == INTERSTITIAL)
            {
                var listener = interstitialListener;
                Queue(adType, () => { Print("interstitial shown"); if (listener != null) listener.onInterstitialShown(); });
                Queue(adType, () => { Print("interstitial closed"); if (listener != null) listener.onInterstitialClosed(); });
            }
            else
            {
                var listener = rewardedListener;
                Queue(adType, () => { Print("rewarded video shown"); if (listener != null) listener.onRewardedVideoShown(); });
                // Every rewarded video finishes with the fixed amount 1 and name reward, and then
                // closes with finished true.
                Queue(adType, () => { Print("rewarded video finished 1 reward"); if (listener != null) listener.onRewardedVideoFinished(1, "reward"); });
                Queue(adType, () => { Print("rewarded video closed"); if (listener != null) listener.onRewardedVideoClosed(true); });
            }
            // Another ad of the same type loads straight after, one frame past the close.
            Queue(adType, () => Loaded(adType, true));
            return true;
        }

        /// <summary>
        /// The purchase is only recorded and printed.
        /// </summary>
        public static void trackInAppPurchase(double amount, string currency)
        {
            purchases.Add(amount + " " + currency);
            Print("trackInAppPurchase " + amount + " " + currency);
        }

        static string TypeName(int type)
        {
            return type == INTERSTITIAL ? "INTERSTITIAL" : type == REWARDED_VIDEO ? "REWARDED_VIDEO" : type.ToString();
        }

        static void Queue(int adType, Action callback)
        {
            callbacks[adType].Enqueue(callback);
            if (!subscribed)
            {
                subscribed = true;
                Engine.Frame += OnFrame;
            }
        }

        static void OnFrame()
        {
            foreach (var queue in callbacks.Values)
                if (queue.Count > 0)
                    queue.Dequeue()();
        }
    }
}
