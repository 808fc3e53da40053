/*
 * Holds the static Baidu ad objects, their placement ids, and load flags that SDK callbacks
 * update. Init must run before any ad field is used. It creates the video and interstitial ads,
 * wires handlers that set isVideoAdLoaded and isIntAdLoaded, and requests the first load of each.
 * BaiduAdManager reads the flags and reloads from its preload loop.
 */
using UnityEngine;
using UnityEngine.UI;
using DAP;

namespace UnityEngine.BaiduAds
{
    public class BaiduAds
    {

        //Video Ad
        public static VideoAd videoAd;
        private static int VIDEO_PID = 161815;

        //exit Ad
        public static ExitAd exitAd;
        private static int EXIT_PID = 159675;

        //notification Ad
        private static int NOTIFICATION_PID = 159678;

        // intertitial Ad

        public static InterstitialAd interstitialAd;
        private static int INTERSTITIAL_PID = 161814;


        //exit app
        public static bool exitAdInit;

        // interstitial load signal
        public static bool isIntAdLoaded = false;
        public static bool isVideoAdLoaded = false;

        private static InterstitialAd InstantiateInterstitialAD()
        {
            return new InterstitialAd(INTERSTITIAL_PID);
        }

        public static void Init(GameObject go)
        {
            AppRater.SetFirstShowTime(0);

            videoAd = new VideoAd(VIDEO_PID);
            // The error handler clears isVideoAdLoaded and the playable handler sets it.
            // BaiduAdManager.ShowRewardedVideo later replaces VideoAdError, and after that the
            // reset here no longer runs.
            videoAd.VideoAdError = errorCode =>
            {
                Debug.Log("VideoAd errorCode : " + errorCode);
                isVideoAdLoaded = false;
            };
            videoAd.VideoAdPlayable = () =>
            {
                isVideoAdLoaded = true;
            };
            videoAd.LoadAd();

            interstitialAd = InstantiateInterstitialAD();
            interstitialAd.InterstitialAdReceive = () =>
            {
                isIntAdLoaded = true;
            };
            // A click or a dismiss both clear isIntAdLoaded, so the preload loop requests a fresh
            // interstitial. The error handler only logs and leaves the flag unchanged.
            interstitialAd.InterstitialAdClicked = () =>
            {
                isIntAdLoaded = false;
            };
            interstitialAd.InterstitialAdDismissed = () =>
            {
                Debug.Log("InterstitialAdDismissed");
                isIntAdLoaded = false;
            };
            interstitialAd.InterstitialAdError = errorCode =>
            {
                Debug.Log("InterstitialAdError : " + errorCode);
            };
            interstitialAd.LoadAd();
        }
    }
}
