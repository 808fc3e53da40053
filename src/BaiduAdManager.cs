/*
 * Keeps Baidu rewarded video and interstitial ads loaded once the device is online, shows them on
 * request, and reports ad events to the analytics singleton. Awake either initializes the SDK
 * right away or polls for connectivity, and both paths then start the five-second preload loop.
 * Start waits for the interstitial to exist before attaching its present handler.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.BaiduAds;

public class BaiduAdManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no duplicate check, so Instance is null before the first Awake and
    /// afterwards refers to the component that woke most recently.
    /// </summary>
    private static BaiduAdManager _instance;

    public static BaiduAdManager Instance
    {
        get
        {
            return _instance;
        }
    }

    IEnumerator Start()
    {
        // Offline, Awake defers BaiduAds.Init, so the interstitial exists only once WaitAndInit has
        // run.
        while (BaiduAds.interstitialAd == null)
            yield return null;

        BaiduAds.interstitialAd.InterstitialAdPresent = () =>
        {
            lornelin.Analytic.Instance.InterstitialAdFinish();
            Debug.Log("InterstitialAdPresent");
        };
    }

    private void Awake()
    {
        _instance = this;

        if (Application.internetReachability == NetworkReachability.NotReachable)
            StartCoroutine(WaitAndInit());
        else
        {
            BaiduAds.Init(gameObject);
            StartCoroutine(PreloadAd());
        }
    }

    IEnumerator WaitAndInit()
    {
        while (true)
        {
            // Checks reachability once per second; on the first reachable check it initializes,
            // starts preloading and ends, so Init runs only once on this path.
            yield return new WaitForSeconds(1.0f);

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                BaiduAds.Init(gameObject);
                StartCoroutine(PreloadAd());
                yield break;
            }
        }
    }

    void OnDestroy()
    {
        StopCoroutine(PreloadAd());
    }

    public void ShowRewardedVideo(System.Action<bool> result)
    {
        lornelin.Analytic.Instance.RewardedAdStart();
        // Both handlers are reassigned on every call, so only the most recent caller's callback
        // gets the result; the caller reports it.
        BaiduAds.videoAd.VideoAdEnd = (isSuccessfulView, isCallToActionClicked) =>
        {
            result(isSuccessfulView);
            Debug.Log("VideoAD view result: " + isSuccessfulView);
        };

        BaiduAds.videoAd.VideoAdError = (int code) =>
        {
            result(false);
            Debug.Log("VideoAD view result: error " + code);
        };

        // When no ad is playable, result is not called here; the handlers set above stay attached
        // until the next call replaces them.
        if (BaiduAds.videoAd.IsAdPlayable())
        {
            Debug.LogFormat("<color=green>{0}</color>", "[ShowRewardedVideo]: AdPlayable = true");
            BaiduAds.videoAd.PlayAdVideo();
        }
        else
        {
            Debug.LogFormat("<color=green>{0}</color>", "!!![ShowRewardedVideo]: But AdPlayable = false");
        }
    }

    public bool IsRewardVideoAvailable()
    {
        // Returns false until BaiduAds.Init has run, for example during an offline startup,
        // because videoAd is still null then.
        if (BaiduAds.videoAd != null)
        {
            Debug.Log("[IsRewardVideoAvailable] BaiduAds.videoAd != null and isAdPlayable = " + BaiduAds.videoAd.IsAdPlayable());
            return BaiduAds.videoAd.IsAdPlayable();
        }

        Debug.Log("[IsRewardVideoAvailable] BaiduAds.videoAd is null");
        return false;
    }

    public void ShowInterstital()
    {
        // Needs BaiduAds.Init to have run, because interstitialAd is null until then.
        lornelin.Analytic.Instance.InterstitialAdStart();
        BaiduAds.interstitialAd.ShowAd();
    }

    public void ShowExitAd()
    {
    }

    IEnumerator PreloadAd()
    {
        // Every five seconds of real time it requests a load for whichever ad is not ready; real
        // time keeps the loop running while Time.timeScale is zero.
        while (true)
        {
            if (!BaiduAds.videoAd.IsAdPlayable())
            {
                BaiduAds.videoAd.LoadAd();
            }

            if (!BaiduAds.isIntAdLoaded)
            {
                BaiduAds.interstitialAd.LoadAd();
            }

            yield return new WaitForSecondsRealtime(5);
        }
    }
}
