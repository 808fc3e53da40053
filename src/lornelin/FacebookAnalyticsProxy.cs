/*
 * Implements IAnalyticProxy by logging each game event to the Facebook SDK as an app event, adding
 * level name and star count as parameters where they apply. Init activates the app at once and
 * again on every resume from pause, initializing the SDK first if needed.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UniRx;

namespace lornelin
{
  public class FacebookAnalyticsProxy : IAnalyticProxy
  {
    public FacebookAnalyticsProxy()
    {
    }

    public void CompleteLevel(string name, int stars)
    {
      var props = new Dictionary<string, object>();
      props.Add("Level", name);
      props.Add("Stars count", stars);
      // The null is the optional value to sum; details travel in the parameter dictionary.
      FB.LogAppEvent("CompleteLevel", null, props);
    }

    /// <summary>
    /// Stars default to 0, matching how GameController reports failures.
    /// </summary>
    public void FailLevel(string name, int stars = 0)
    {
      var props = new Dictionary<string, object>();
      props.Add("Level", name);
      props.Add("Stars count", stars);

      FB.LogAppEvent("FailLevel", null, props);
    }

    public void FirstLaunch()
    {
      FB.LogAppEvent("FirstLaunch");
    }

    public void Init()
    {
      FBAppActivate();

      // EveryApplicationPause emits true on pause and false on resume, so only resuming
      // re-activates.
      Observable.EveryApplicationPause().Subscribe(p =>
      {
        if (!p) FBAppActivate();
      });
    }

    public void InterstitialAdFinish()
    {
      FB.LogAppEvent("InterstitialAdFinish");
    }

    public void InterstitialAdNotAvailable()
    {
      FB.LogAppEvent("InterstitialAdNotAvailable");
    }

    public void InterstitialAdStart()
    {
      FB.LogAppEvent("InterstitialAdStart");
    }

    public void RestartLevel(string name)
    {
      var props = new Dictionary<string, object>();
      props.Add("Level", name);
      // Restarts carry only the level name, no star count.
      FB.LogAppEvent("RestartLevel", null, props);
    }

    public void RewardedAdFinish()
    {
      FB.LogAppEvent("RewardedAdFinish");
    }

    public void RewardedAdNotAvailable()
    {
      FB.LogAppEvent("RewardedAdNotAvailable");
    }

    public void RewardedAdSkip()
    {
      FB.LogAppEvent("RewardedAdSkip");
    }

    public void RewardedAdStart()
    {
      FB.LogAppEvent("RewardedAdStart");
    }

    public void StartLevel(string name)
    {
      var props = new Dictionary<string, object>();
      props.Add("Level", name);
      FB.LogAppEvent("StartLevel", null, props);
    }

    /// <summary>
    /// FB.Init completes asynchronously, so activation waits for its callback when the SDK isn't
    /// ready yet.
    /// </summary>
    static void FBAppActivate()
    {
      if(FB.IsInitialized)
      {
        FB.ActivateApp();
      }
      else
      {
        FB.Init(()=>
        {
          FB.ActivateApp();
        });
      }
    }
  }
}
