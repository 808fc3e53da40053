// Stands in for the analytics SDKs (Facebook, GameAnalytics, Unity Analytics): services, so each
// event they are sent is only logged, as one line that starts with the service's name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
  public static class FB
  {
    public static bool IsInitialized { get; private set; }

    /// <summary>
    /// Init finishes at once here: IsInitialized turns true and the callback runs before Init
    /// returns. The Facebook SDK initializes asynchronously and calls back later.
    /// </summary>
    public static void Init(Action onInitComplete)
    {
      IsInitialized = true;
      UnityEngine.Analytics.AnalyticsEvent.Send("Facebook", "Init");
      onInitComplete?.Invoke();
    }

    public static void ActivateApp() => UnityEngine.Analytics.AnalyticsEvent.Send("Facebook", "ActivateApp");

    public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
    {
      UnityEngine.Analytics.AnalyticsEvent.Send("Facebook", logEvent + (valueToSum == null ? "" : " " + valueToSum), parameters);
    }
  }
}

namespace GameAnalyticsSDK
{
  public enum GAProgressionStatus
  {
    Undefined,
    Start,
    Complete,
    Fail
  }

  public static class GameAnalytics
  {
    public static void Initialize() => UnityEngine.Analytics.AnalyticsEvent.Send("GameAnalytics", "Initialize");

    public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression) => UnityEngine.Analytics.AnalyticsEvent.Send("GameAnalytics", "Progression " + progressionStatus + " " + progression);

    public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression, int score) => UnityEngine.Analytics.AnalyticsEvent.Send("GameAnalytics", "Progression " + progressionStatus + " " + progression + " score " + score);

    public static void NewDesignEvent(string eventName) => UnityEngine.Analytics.AnalyticsEvent.Send("GameAnalytics", "Design " + eventName);
  }
}

namespace UnityEngine.Analytics
{
  public static class AnalyticsEvent
  {
    /// <summary>
    /// These return void, whereas Unity's AnalyticsEvent methods return an AnalyticsResult.
    /// </summary>
    public static void LevelStart(string levelName) => Send("UnityAnalytics", "LevelStart " + levelName);
    public static void LevelComplete(string levelName, IDictionary<string, object> eventData) => Send("UnityAnalytics", "LevelComplete " + levelName, eventData);
    public static void LevelFail(string levelName, IDictionary<string, object> eventData) => Send("UnityAnalytics", "LevelFail " + levelName, eventData);
    public static void FirstInteraction() => Send("UnityAnalytics", "FirstInteraction");
    public static void AdStart(bool rewarded) => Send("UnityAnalytics", "AdStart rewarded=" + rewarded);
    public static void AdComplete(bool rewarded) => Send("UnityAnalytics", "AdComplete rewarded=" + rewarded);
    public static void AdSkip(bool rewarded) => Send("UnityAnalytics", "AdSkip rewarded=" + rewarded);
    public static void Custom(string customEventName, IDictionary<string, object> eventData = null) => Send("UnityAnalytics", customEventName, eventData);

    internal static void Send(string service, string text, IDictionary<string, object> data = null)
    {
      Debug.Log(service + " " + text + (data == null ? "" : " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value))));
    }
  }
}
