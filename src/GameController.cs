/*
 * Drives the app's screen flow through a MonsterLove state machine whose State_Enter/State_Exit
 * methods are bound by name and show or hide UIManager menus. Awake sets the static Instance, the
 * machine and the state subject. Start hooks Fsm_Changed before entering MainMenu, so that first
 * state also reaches StateChangeAsObservable subscribers. GamePlayManager's Finish and Fail states
 * move the machine to the result screens. Level loads go through LevelLoader, whose callback
 * switches to PlayNow.
 */
using System;
using UnityEngine;
using MonsterLove.StateMachine;

using Zenject;
using UniRx;

public class GameController : MonoBehaviour
{
  public enum State
  {
    Undefined,
    MainMenu,
    PackSelect,
    LevelSelect,
    PlaySelectedLevel,
    PlayNextLevel,

    PlayNow,

    LevelFinished,

    FailFinished
  }

  StateMachine<State> fsm;
  Subject<State> subjectState;

  [Inject] LevelLoader levelLoader;
  [Inject] UIManager uiManager;
  GamePlayManager gamePlay;
  /// <summary>
  /// Set by PlayLevelId and PlayNextLevel_Enter; read by RestartLevel, LevelFinished_Enter and
  /// GetCurrentLevelName.
  /// </summary>
  int currentLevelId;


  /// <summary>
  /// This class never assigns these values; it passes them to GameData.FinishLevel and the
  /// CompleteLevel analytics.
  /// </summary>
  public int currentEarnedStars = 3;
  int currentEarnedScore = 35;

  public int CurrentEarnedScore => currentEarnedScore;

  public int CurrentLevelId => currentLevelId;

  public static GameController Instance
  {
    get; private set;
  }

  private void Awake()
  {
    Instance = this;
    // Binds the Enter/Exit methods below by name, so renaming a method or enum value silently
    // drops its handler.
    fsm = StateMachine<State>.Initialize(this);
    subjectState = new Subject<State>();

    Application.targetFrameRate = 60;
  }

  /// <summary>
  /// The return type is IObservable, so callers subscribe without pushing states.
  /// </summary>
  public IObservable<State> StateChangeAsObservable()
  {
    return subjectState;
  }

  private void Start()
  {
    // Hooked before the first ChangeState so MainMenu is published too.
    fsm.Changed += Fsm_Changed;
    fsm.ChangeState(State.MainMenu);
    // gamePlay is only set here, so PlayNow, which uses it, must not be entered before Start.
    gamePlay = GamePlayManager.Instance;

    gamePlay.StateChangeAsObservable().Subscribe(OnGamePlayStateChange);
  }

  /// <summary>
  /// Without an available rewarded video the reward is granted straight away as if the video had
  /// succeeded.
  /// </summary>
  public void UnlockPack()
  {
    if (BaiduAdManager.Instance.IsRewardVideoAvailable())
      BaiduAdManager.Instance.ShowRewardedVideo(OnUnlockPack);
    else OnUnlockPack(true);
  }

  /// <summary>
  /// Only a true result adds 30 extra stars and saves; both branches log analytics and refresh the
  /// pack menu.
  /// </summary>
  private void OnUnlockPack(bool result)
  {
    if(result)
    {
      lornelin.Analytic.Instance.RewardedAdFinish();
      GameData.Instance.ExtraStars += 30;
      GameData.Instance.Save();

      PackSelectMenu.Instance.Refresh();
    }
    else
    {
      lornelin.Analytic.Instance.RewardedAdSkip();
      PackSelectMenu.Instance.Refresh();
    }
  }

  /// <summary>
  /// Finish and Fail stop music and open the result screens, Fail reporting 0 stars; Play starts
  /// game music; any other state plays menu music.
  /// </summary>
  private void OnGamePlayStateChange(GamePlayManager.State newState)
  {
    switch (newState)
    {
      case GamePlayManager.State.Finish:
      SFX.StopMusic();
      fsm.ChangeState(State.LevelFinished);
      lornelin.Analytic.Instance.CompleteLevel(GetCurrentLevelName(), currentEarnedStars);
      break;
      case GamePlayManager.State.Fail:
      SFX.StopMusic();
      fsm.ChangeState(State.FailFinished);
      lornelin.Analytic.Instance.FailLevel(GetCurrentLevelName(), 0);
      break;
      case GamePlayManager.State.Play: 
        SFX.GameMusic();
        break;
      default:
        SFX.MenuMusic();
        break;
    }
  }

  private void Fsm_Changed(State obj)
  {
    Debug.Log("[GAME CONTROLLER] Fsm_Changed: " + obj);
    subjectState.OnNext(obj);
  }

  private void Undefined_Enter()
  {
    Debug.Log("[GameC] Enter to undefined state...");
  }

  private void PlayNow_Enter()
  {
    Debug.Log("[GameC] PlayNow ENTER...");
    uiManager.PlayMenuShow();
    gamePlay.StartLevel();
    lornelin.Analytic.Instance.StartLevel(GetCurrentLevelName());
  }
  /// <summary>
  /// Runs on every transition out of PlayNow, such as LevelFinished, so gameplay stops before the
  /// result screen shows.
  /// </summary>
  private void PlayNow_Exit()
  {
    Debug.Log("[GameC] PlayNow exiting...");
    uiManager.PlayMenuHide();
    gamePlay.StopGamePlay();
  }

  /// <summary>
  /// Runs as a coroutine; PlayNow is entered from the load callback with a Safe transition so it
  /// doesn't overwrite this pending transition.
  /// </summary>
  System.Collections.IEnumerator PlayNextLevel_Enter()
  {
    Debug.Log("[GameC] Play Next level state enter");

    int nextLevelId = GameData.Instance.GetNextPlayableLevelId();
    currentLevelId = nextLevelId;

    levelLoader.LoadLevel(nextLevelId, () =>
    {
      fsm.ChangeState(State.PlayNow, StateTransition.Safe);
    });

    yield return new WaitForEndOfFrame();
  }


  void LevelFinished_Enter()
  {
    // Records the result for currentLevelId before the finish screen shows.
    GameData.Instance.FinishLevel(currentLevelId, currentEarnedStars, currentEarnedScore);
    uiManager.PlayMenuHide();
    uiManager.LevelFinishShow();
  }

  void LevelFinished_Exit()
  {
    uiManager.LevelFinishHide();
  }

  void FailFinished_Enter()
  {
    uiManager.PlayMenuHide();
    uiManager.FailFinishShow();
  }

  void FailFinished_Exit()
  {
    uiManager.FailFinishHide();
  }

  void MainMenu_Enter()
  {
    Debug.Log("[GameC] Enter main menu...");
    uiManager.MainMenuShow();
  }
  void MainMenu_Exit()
  {
    Debug.Log("[GameC] Leave main menu...");
    uiManager.MainMenuHide();
  }

  void LevelSelect_Enter()
  {
    uiManager.ShowLevelSelectMenu();
  }

  void LevelSelect_Exit()
  {
    uiManager.HideLevelSelectMenu();
  }

  void PackSelect_Enter()
  {
    uiManager.ShowPackSelectMenu();
  }

  void PackSelect_Exit()
  {
    uiManager.HidePackSelectMenu();
  }

  public void ShowLevelSelect()
  {
    fsm.ChangeState(State.LevelSelect);
  }

  public void ShowPackSelect()
  {
    fsm.ChangeState(State.PackSelect);
  }

  public void ContinuePlay()
  {
    Debug.Log("Continue play... ");
    fsm.ChangeState(State.PlayNextLevel);
  }

  public void ProceedToNextLevel()
  {
    fsm.ChangeState(State.PlayNextLevel);
  }

  /// <summary>
  /// The state changes only once the level is loaded; onLoaded runs after PlayNow is entered.
  /// </summary>
  public void PlayLevelId(int levelId, System.Action onLoaded = null)
  {
    currentLevelId = levelId;
    
    levelLoader.LoadLevel(currentLevelId, () =>
    {
      fsm.ChangeState(State.PlayNow, StateTransition.Safe);
      if (onLoaded != null) onLoaded();
    });
  }

  public void RestartLevel()
  {
    levelLoader.LoadLevel(currentLevelId, () =>
    {
      fsm.ChangeState(State.PlayNow, StateTransition.Safe);
    });
  }

  /// <summary>
  /// Logs the restart as a failure, then lets GamePlayManager restart without any state change
  /// here.
  /// </summary>
  public void RestartLevelFromIngame()
  {
    lornelin.Analytic.Instance.FailLevel(GetCurrentLevelName(), 0);
    gamePlay.RestartLevel();
  }

  public void GoToMainMenu()
  {
    fsm.ChangeState(State.MainMenu);
  }

  /// <summary>
  /// Level id 5 yields "level5", the name sent to analytics.
  /// </summary>
  public string GetCurrentLevelName()
  {
    return string.Format("level{0}", CurrentLevelId);
  }
}
