/*
 * A lazily created singleton that logs each game and ad event to the Unity console and then sends
 * it to three analytics proxies. The first access to Instance builds the object and runs Init,
 * which fills the proxy list and initializes each proxy in turn. StartUp makes that access when
 * the runtime loads, so setup does not wait for the first event. Each public method forwards its
 * arguments unchanged to every proxy in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace lornelin
{
    public class Analytic
    { 
        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private Analytic()
        {
        }

        static Analytic _instance = null;
        public static Analytic Instance
        {
            get
            {
                // _instance is assigned before Init runs, and Init runs only on the access that
                // creates the object.
                if (_instance == null)
                {
                    _instance = new Analytic();
                    _instance.Init();
                }

                return _instance;
            }
        }

        [RuntimeInitializeOnLoadMethod]
        static void StartUp()
        {
            // The result is discarded; reading Instance is enough to trigger construction and
            // Init.
            var analytic = Instance;
        }

        /// <summary>
        /// Proxies receive every event in the order Init adds them: GameAnalytics, then Facebook,
        /// then Unity.
        /// </summary>
        List<IAnalyticProxy> analyticsLst = new List<IAnalyticProxy>();

        void Init()
        {
            Debug.Log("<color=yellow>Analytics event:</color> Init");
            analyticsLst.Add(new GameAnalyticsProxy());
            analyticsLst.Add(new FacebookAnalyticsProxy());
            analyticsLst.Add(new UnityAnaliticsProxy());

            foreach (var stat in analyticsLst)
            {
                stat.Init();
            }
        }

        public void FirstLaunch()
        {
            Debug.Log("<color=yellow>Analytics event:</color> FirstLaunch");
            foreach (var stat in analyticsLst)
            {
                stat.FirstLaunch();
            }
        }

        public void RestartLevel(string name)
        {
            Debug.Log("<color=yellow>Analytics event:</color> RestartLevel");
            foreach (var stat in analyticsLst)
            {
                stat.RestartLevel(name);
            }
        }

        public void StartLevel(string name)
        {
            Debug.Log("<color=yellow>Analytics event:</color> StartLevel");
            foreach (var stat in analyticsLst)
            {
                stat.StartLevel(name);
            }
        }

        public void CompleteLevel(string name, int stars)
        {
            Debug.Log("<color=yellow>Analytics event:</color> CompleteLevel");
            foreach (var stat in analyticsLst)
            {
                stat.CompleteLevel(name, stars);
            }
        }
        
        /// <summary>
        /// stars defaults to 0, so FailLevel("L3") forwards ("L3", 0) to each proxy.
        /// </summary>
        public void FailLevel(string name, int stars = 0)
        {
            Debug.Log("<color=yellow>Analytics event:</color> FailLevel");
            foreach (var stat in analyticsLst)
            {
                stat.FailLevel(name, stars);
            }
        }

        /// <summary>
        /// BaiduAdManager.ShowRewardedVideo calls this before it checks whether an ad is playable,
        /// so the event is sent even when no video plays.
        /// </summary>
        public void RewardedAdStart()
        {
            Debug.Log("<color=yellow>Analytics event:</color> RewardedAdStart");
            foreach (var stat in analyticsLst)
            {
                stat.RewardedAdStart();
            }
        }

        public void RewardedAdFinish()
        {
            Debug.Log("<color=yellow>Analytics event:</color> RewardedAdFinish");
            foreach (var stat in analyticsLst)
            {
                stat.RewardedAdFinish();
            }
        }

        public void RewardedAdSkip()
        {
            Debug.Log("<color=yellow>Analytics event:</color> RewardedAdSkip");
            foreach (var stat in analyticsLst)
            {
                stat.RewardedAdSkip();
            }
        }

        public void RewardedAdNotAvailable()
        {
            Debug.Log("<color=yellow>Analytics event:</color> RewardedAdNotAvailable");
            foreach (var stat in analyticsLst)
            {
                stat.RewardedAdNotAvailable();
            }
        }

        /// <summary>
        /// Sent from BaiduAdManager.ShowInterstital just before it asks the SDK to show the ad.
        /// </summary>
        public void InterstitialAdStart()
        {
            Debug.Log("<color=yellow>Analytics event:</color> InterstitialAdStart");
            foreach (var stat in analyticsLst)
            {
                stat.InterstitialAdStart();
            }
        }

        /// <summary>
        /// Sent from the interstitial's present handler that BaiduAdManager.Start attaches once the
        /// ad object exists.
        /// </summary>
        public void InterstitialAdFinish()
        {
            Debug.Log("<color=yellow>Analytics event:</color> InterstitialAdFinish");
            foreach (var stat in analyticsLst)
            {
                stat.InterstitialAdFinish();
            }
        }

        public void InterstitialAdNotAvailable()
        {
            Debug.Log("<color=yellow>Analytics event:</color> InterstitialAdNotAvailable");
            foreach (var stat in analyticsLst)
            {
                stat.InterstitialAdNotAvailable();
            }
        }
    }
}
