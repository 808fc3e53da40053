// Stands in for DAP, the Baidu ad SDK: an ad service, so nothing is fetched or shown. An ad that
// is asked for loads at once; a video is watched to its end, an interstitial presented and
// dismissed. Callbacks left null are skipped.
using System;
using UnityEngine;

namespace DAP
{
  public class VideoAd
  {
    public const int NoAdErrorCode = 1;

    private readonly int placementId;
    private bool playable;

    public Action VideoAdPlayable;
    public Action<int> VideoAdError;
    public Action<bool, bool> VideoAdEnd;

    public VideoAd(int placementId) => this.placementId = placementId;

    public void LoadAd()
    {
      playable = true;
      VideoAdPlayable?.Invoke();
    }

    public bool IsAdPlayable() => playable;

    public void PlayAdVideo()
    {
      if (!playable)
      {
        VideoAdError?.Invoke(NoAdErrorCode);
        return;
      }
      playable = false;
      Debug.Log("[DAP] video ad " + placementId + " watched to its end");
      VideoAdEnd?.Invoke(true, false);
    }
  }

  public class InterstitialAd
  {
    private readonly int placementId;
    private bool received;

    public Action InterstitialAdReceive;
    public Action InterstitialAdPresent;
    public Action InterstitialAdClicked;
    public Action InterstitialAdDismissed;
    public Action<int> InterstitialAdError;

    public InterstitialAd(int placementId) => this.placementId = placementId;

    public void LoadAd()
    {
      received = true;
      InterstitialAdReceive?.Invoke();
    }

    public void ShowAd()
    {
      if (!received)
      {
        InterstitialAdError?.Invoke(VideoAd.NoAdErrorCode);
        return;
      }
      received = false;
      Debug.Log("[DAP] interstitial ad " + placementId + " presented");
      InterstitialAdPresent?.Invoke();
      InterstitialAdDismissed?.Invoke();
    }
  }

  public class ExitAd
  {
  }

  public static class AppRater
  {
    public static void SetFirstShowTime(int seconds)
    {
    }
  }
}
