/*
 * Implements IAnalyticProxy on Unity's AnalyticsEvent API: level events map to the standard level
 * events with stars as an extra parameter, and ad events map to AdStart, AdComplete and AdSkip,
 * where true marks a rewarded ad. Events without a standard counterpart are sent as custom events.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace lornelin
{
  public class UnityAnaliticsProxy : IAnalyticProxy
  {
    public UnityAnaliticsProxy()
    {
    }

    public void CompleteLevel(string name, int stars)
    {
      var props = new Dictionary<string, object>();
      props.Add("Stars count", stars);
      // The level name goes as the event's level argument, not in props.
      AnalyticsEvent.LevelComplete(name, props);
    }

    public void FailLevel(string name, int stars = 0)
    {
      var props = new Dictionary<string, object>();
      props.Add("Stars count", stars);
      AnalyticsEvent.LevelFail(name, props);
    }

    public void FirstLaunch()
    {
      // First launch is reported as the standard first-interaction event.
      AnalyticsEvent.FirstInteraction();
    }

    /// <summary>
    /// No setup is done here.
    /// </summary>
    public void Init()
    {
    }

    public void InterstitialAdFinish()
    {
      AnalyticsEvent.AdComplete(false);
    }

    public void InterstitialAdNotAvailable()
    {
      AnalyticsEvent.Custom("InterstitialAdNotAvailable");
    }

    public void InterstitialAdStart()
    {
      AnalyticsEvent.AdStart(false);
    }

    public void RestartLevel(string name)
    {
      var props = new Dictionary<string, object>();
      props.Add("Level", name);
      AnalyticsEvent.Custom("RestartLevel", props);
    }

    public void RewardedAdFinish()
    {
      AnalyticsEvent.AdComplete(true);
    }

    public void RewardedAdNotAvailable()
    {
      AnalyticsEvent.Custom("RewardedAdNotAvailable");
    }

    public void RewardedAdSkip()
    {
      AnalyticsEvent.AdSkip(true);
    }

    public void RewardedAdStart()
    {
      AnalyticsEvent.AdStart(true);
    }

    public void StartLevel(string name)
    {
      AnalyticsEvent.LevelStart(name);
    }
  }
}
