namespace lornelin
{
  /// <summary>
  /// One analytics service as Analytic sees it: every game and ad event Analytic forwards.
  /// </summary>
  public interface IAnalyticProxy
  {
    void Init();

    void FirstLaunch();

    void StartLevel(string name);

    void RestartLevel(string name);

    void CompleteLevel(string name, int stars);

    void FailLevel(string name, int stars = 0);

    void RewardedAdStart();

    void RewardedAdFinish();

    void RewardedAdSkip();

    void RewardedAdNotAvailable();

    void InterstitialAdStart();

    void InterstitialAdFinish();

    void InterstitialAdNotAvailable();
  }
}
