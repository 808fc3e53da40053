/*
 * Implements IAnalyticProxy on the GameAnalytics SDK: level events become progression events with
 * the star count as the score, and launch and ad events become design events named after the
 * method.
 */
using GameAnalyticsSDK;

namespace lornelin
{
  public class GameAnalyticsProxy : IAnalyticProxy
  {
    public GameAnalyticsProxy()
    {
    }

    public void CompleteLevel(string name, int stars)
    {
      // The star count is sent as the progression score.
      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, name, stars);
    }

    public void FailLevel(string name, int stars = 0)
    {
      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, name, stars);
    }

    public void FirstLaunch()
    {
      GameAnalytics.NewDesignEvent("FirstLaunch");
    }

    /// <summary>
    /// Initialize sets up the SDK, so this should run before any other method here.
    /// </summary>
    public void Init()
    {
      GameAnalytics.Initialize();
    }

    public void InterstitialAdFinish()
    {
      GameAnalytics.NewDesignEvent("InterstitialAdFinish");
    }

    public void InterstitialAdNotAvailable()
    {
      GameAnalytics.NewDesignEvent("InterstitialAdNotAvailable");
    }

    public void InterstitialAdStart()
    {
      GameAnalytics.NewDesignEvent("InterstitialAdStart");
    }

    public void RestartLevel(string name)
    {
      // Restarts are logged with status Undefined and a score of 0.
      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Undefined, name, 0);
    }

    public void RewardedAdFinish()
    {
      GameAnalytics.NewDesignEvent("RewardedAdFinish");
    }

    public void RewardedAdNotAvailable()
    {
      GameAnalytics.NewDesignEvent("RewardedAdNotAvailable");
    }

    public void RewardedAdSkip()
    {
      GameAnalytics.NewDesignEvent("RewardedAdSkip");
    }

    public void RewardedAdStart()
    {
      GameAnalytics.NewDesignEvent("RewardedAdStart");
    }

    public void StartLevel(string name)
    {
      // Starting a level sends no score.
      GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, name);
    }
  }
}
