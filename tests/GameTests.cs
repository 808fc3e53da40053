/*
 * End-to-end xUnit tests that drive the game through the Program, Scenes and Player helpers and
 * check the results in three ways: Unity log lines, which scenes and panels are active, and the
 * save as it is read back from disk. GameLog attaches one log handler when the module loads. Each
 * GameTests instance clears that handler's per-test lists in its constructor, and Dispose fails
 * the test if any exception was logged. Every test first calls NewLaunch, directly or through
 * Boot, to reset the static state that a new process would not carry over. Reload drops the
 * GameData singleton so that later reads come from the save file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DAP;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.BaiduAds;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The tests share the one static engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the game logs: every line since the process started, and the lines and exceptions of the
/// test that runs.
/// </summary>
internal static class GameLog
{
	/// <summary>
	/// Nothing in this file ever clears this list, so it holds lines from every test run so far in
	/// the process, and a Contains check on it also passes if an earlier test logged that line.
	/// </summary>
	public static readonly List<string> All = new List<string>();
	/// <summary>
	/// Cleared before each test and again partway through some tests, so that assertions only see
	/// lines logged after the last clear.
	/// </summary>
	public static readonly List<string> Lines = new List<string>();
	/// <summary>
	/// Each entry is the message followed by its stack trace, so a failure in Dispose shows where
	/// the exception came from.
	/// </summary>
	public static readonly List<string> Exceptions = new List<string>();

	/// <summary>
	/// Runs once when the test module loads, before any test, so exactly one handler is attached;
	/// attaching it in the constructor would add one handler per test and log each line several
	/// times.
	/// </summary>
	[ModuleInitializer]
	internal static void Listen()
	{
		Application.logMessageReceived += (condition, stackTrace, type) =>
		{
			All.Add(condition);
			Lines.Add(condition);
			// Only LogType.Exception is recorded here; errors and asserts logged with other types
			// do not fail the test in Dispose.
			if (type == LogType.Exception)
			{
				Exceptions.Add(condition + "\n" + stackTrace);
			}
		};
	}
}

/// <summary>
/// One test a job, each starting the game through Scenes and Player as the example does.
/// </summary>
public class GameTests : IDisposable
{
	/// <summary>
	/// The drag runs horizontally along y = 1170, which is half the 2340-pixel screen height set by
	/// NewLaunch, and covers 400 pixels from x 340 to x 740.
	/// </summary>
	private static readonly Vector2 dragFrom = new Vector2(340f, 1170f);
	private static readonly Vector2 dragTo = new Vector2(740f, 1170f);
	/// <summary>
	/// If the field is renamed, GetField returns null and every NewLaunch and Reload throws on
	/// SetValue.
	/// </summary>
	private static readonly FieldInfo gameDataInstance = typeof(GameData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

	public GameTests()
	{
		// xUnit builds a new instance for each test, so this runs before every test and leaves
		// GameLog.All untouched.
		GameLog.Lines.Clear();
		GameLog.Exceptions.Clear();
	}

	public void Dispose()
	{
		// Runs after every test, so any exception the game logged fails a test even when all of
		// its own assertions passed.
		Assert.Empty(GameLog.Exceptions);
	}

	/// <summary>
	/// A new launch: a fresh save folder unless one is given, and what a new process would not
	/// hold cleared.
	/// </summary>
	private static void NewLaunch(string dataPath = null, bool online = true)
	{
		// Dropping the singleton makes the next GameData.Instance read the save from whichever
		// folder is set below, as Reload also relies on.
		gameDataInstance.SetValue(null, null);
		BaiduAds.videoAd = null;
		BaiduAds.interstitialAd = null;
		BaiduAds.isIntAdLoaded = false;
		BaiduAds.isVideoAdLoaded = false;
		// With no path given, a new temp folder named with the "cakes-test" prefix gives an empty
		// save; passing an earlier test's path simulates relaunching over that save. The folders
		// are not deleted here.
		Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory("cakes-test").FullName;
		Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		// A 1080x2340 portrait screen; CameraFit expects an orthographic size of 24.375 at this
		// size and 20 when the height is 1620.
		Screen.width = 1080;
		Screen.height = 2340;
	}

	private static void Boot(string dataPath = null, bool online = true)
	{
		NewLaunch(dataPath, online);
		Program.Boot();
	}

	private static void PlayLevel(Action start)
	{
		start();
		// WaitFor's result is asserted, so a level that never reaches Play within 5 seconds fails
		// the test here instead of leaving later steps to fail in confusing ways.
		Assert.True(Program.WaitFor(() => GamePlayManager.Instance.CurrentState == GamePlayManager.State.Play, 5f));
	}

	private static void PlayLevel0()
	{
		Boot();
		// On an empty save, ContinuePlay opens level 0, as the Continue test checks through the
		// "level0" scene.
		PlayLevel(GameController.Instance.ContinuePlay);
	}

	/// <summary>
	/// The save as the next launch reads it.
	/// </summary>
	private static GameData Reload()
	{
		// Values checked on the returned object were written to disk and read back, not held in
		// memory. Later calls to GameData.Instance in the same test also get this reloaded object.
		gameDataInstance.SetValue(null, null);
		return GameData.Instance;
	}

	private static GameObject[] Cakes()
	{
		// FindGameObjectsWithTag returns only active objects, so the count covers the cakes
		// currently in the scene.
		return GameObject.FindGameObjectsWithTag("Collect");
	}

	/// <summary>
	/// A moving part tagged "Dynamic", left of the line: it falls with the cakes and is never eaten.
	/// </summary>
	private static GameObject Crate()
	{
		// x = -8 puts the crate left of the drawn line. A gravity scale of 0 keeps it still until
		// the level starts, like the cakes, which stay at 0 until a line is drawn.
		GameObject crate = new GameObject("Crate") { tag = "Dynamic" };
		crate.transform.position = new Vector3(-8f, 6f, 0f);
		crate.AddComponent<Rigidbody2D>().gravityScale = 0f;
		return crate;
	}

	private static void DrawAndWaitUntilBothCakesAreEaten()
	{
		// Clearing first means the count includes only eats from this draw; 2 is the number of
		// cakes in level 0.
		GameLog.Lines.Clear();
		Program.Drag(dragFrom, dragTo);
		Assert.True(Program.WaitFor(() => GameLog.Lines.Count(line => line == "Eat element: Cake") == 2, 5f));
	}

	[Fact]
	public void Boot_OpensTheGameAfterTheSplash_ShowsTheMainMenu_AndActivatesFacebookOnResume()
	{
		NewLaunch();
		Scenes.Register();
		Player.Run("Loader");
		// At 1.4 seconds the splash scene is still the only one loaded; by 1.6 seconds only Game
		// is, so the switch happens between those two times.
		Player.Wait(1.4f);
		Assert.Equal("Loader", SceneManager.GetSceneAt(0).name);
		Player.Wait(0.2f);
		Assert.Equal(1, SceneManager.sceneCount);
		Assert.Equal("Game", SceneManager.GetSceneAt(0).name);
		Assert.True(Scenes.Panel("mainMenu").activeSelf);
		Assert.True(FB.IsInitialized);
		Assert.Contains("GameAnalytics Initialize", GameLog.All);
		Assert.Contains("Facebook ActivateApp", GameLog.All);

		// After the clear, pausing must log no ActivateApp line and resuming must log exactly one.
		GameLog.Lines.Clear();
		Player.Pause(true);
		Assert.DoesNotContain("Facebook ActivateApp", GameLog.Lines);
		Player.Pause(false);
		Assert.Single(GameLog.Lines, "Facebook ActivateApp");
	}

	[Fact]
	public void FirstLaunch_ReachesEveryService_AndTheNextLaunchReadsTheSave()
	{
		Boot();
		string dataPath = Application.persistentDataPath;
		PlayLevel(GameController.Instance.ContinuePlay);
		Assert.Contains("GameAnalytics Design FirstLaunch", GameLog.Lines);
		Assert.Contains("Facebook FirstLaunch", GameLog.Lines);
		Assert.Contains("UnityAnalytics FirstInteraction", GameLog.Lines);
		// The save is on disk as soon as level 0 starts on a first launch, before any level is
		// finished.
		Assert.True(File.Exists(Path.Combine(dataPath, "GameData_save_v001")));

		// The arguments are level id, stars and score, as the Win test's readback of 3 and 35
		// shows. Relaunching on the same folder then logs no first-launch events, and Continue
		// moves on to level 1.
		GameData.Instance.FinishLevel(0, 3, 35);
		GameLog.Lines.Clear();
		Boot(dataPath);
		PlayLevel(GameController.Instance.ContinuePlay);
		Assert.DoesNotContain(GameLog.Lines, line => line.Contains("FirstLaunch") || line.Contains("FirstInteraction"));
		Assert.Equal(1, GameController.Instance.CurrentLevelId);
	}

	[Fact]
	public void Continue_LoadsLevel0BesideTheGame_ShowsThePlayPanel_AndStartsTheLevel()
	{
		PlayLevel0();
		// The level scene is loaded after Game, not in its place, so Game stays at index 0.
		Assert.Equal(new[] { "Game", "level0" }, Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
		Assert.Equal(GameController.State.PlayNow, Program.State);
		Assert.True(Scenes.Panel("playMenu").activeSelf);
		Assert.False(Scenes.Panel("mainMenu").activeSelf);
		Assert.Contains("Facebook StartLevel Level=level0", GameLog.Lines);
		Assert.Contains("GameAnalytics Progression Start level0", GameLog.Lines);
	}

	[Fact]
	public void Drawing_ADragCompletesOneLineAndStartsGravity_ATapDrawsNothing()
	{
		PlayLevel0();
		LineManager lineManager = UnityEngine.Object.FindObjectOfType<LineManager>();
		// A press and a release at the same point in consecutive frames make a tap: no line is
		// kept, the level does not start, and gravity stays at 0.
		Player.Pointer(new Vector2(540f, 1170f), true);
		Player.Frame();
		Player.Pointer(new Vector2(540f, 1170f), false);
		Player.Frame();
		Assert.True(lineManager.CurrentLine == null);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<LineRenderer>(), line => line.name == "Line");
		Assert.False(GamePlayManager.Instance.isLevelStarted);
		Assert.All(Cakes(), cake => Assert.Equal(0f, cake.GetComponent<Rigidbody2D>().gravityScale));

		// The assertions right after Drag show that the line is finished, physics is on and
		// gravity is set by the time Drag returns.
		Program.Drag(dragFrom, dragTo);
		Assert.True(GamePlayManager.Instance.isLevelStarted);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<LineRenderer>(), line => line.name == "Line");
		Assert.True(lineManager.CurrentLine.GetComponent<Rigidbody2D>().simulated);
		Assert.True(lineManager.CurrentLine.GetComponent<EdgeCollider2D>().points.Length > 10);
		Assert.All(Cakes(), cake => Assert.Equal(1f, cake.GetComponent<Rigidbody2D>().gravityScale));
		// The line is about 7.7 units long against a hint of 10.8.
		Assert.InRange(ProgressUI.Instance.GetComponent<Image>().fillAmount, 0.6f, 0.8f);
	}

	[Fact]
	public void Win_BothCakesEaten_SavesLevel0WithItsStars_AndShowsTheFinishPanel()
	{
		PlayLevel0();
		ParticleSystem particles = UnityEngine.Object.FindObjectOfType<ParticleSystem>();
		Program.Drag(dragFrom, dragTo);
		// Waits for at least 6 particles, then expects both eats to be logged already.
		Assert.True(Program.WaitFor(() => particles.particleCount >= 6, 5f));
		Assert.Equal(2, GameLog.Lines.Count(line => line == "Eat element: Cake"));
		// The 10-second limit allows for the delay between the last cake and the finish, which the
		// in-game restart test cancels within 4 seconds.
		Assert.True(Program.WaitFor(() => Program.State == GameController.State.LevelFinished, 10f));
		Assert.True(Scenes.Panel("levelFinish").activeSelf);
		Assert.False(Scenes.Panel("playMenu").activeSelf);
		Assert.Contains("Facebook CompleteLevel Level=level0, Stars count=3", GameLog.Lines);
		Assert.Contains("GameAnalytics Progression Complete level0 score 3", GameLog.Lines);
		GameData.LevelStatus level0 = Reload().UnlockedLevels[0];
		Assert.True(level0.IsFinished);
		Assert.Equal(3, level0.Stars);
		Assert.Equal(35, level0.Score);
		// Level 0 is the only level finished, so its 3 stars are the whole total.
		Assert.Equal(3, GameData.Instance.TotalStars);
	}

	[Fact]
	public void Fail_Level1EndsInTheFailPanel_AndRestartPlaysItAgain()
	{
		Boot();
		// The crate keeps falling; only the cakes count for a stuck board.
		Crate();
		PlayLevel(() => GameController.Instance.PlayLevelId(1));
		Program.Drag(dragFrom, dragTo);
		// The fail state is reached even though the crate is still falling.
		Assert.True(Program.WaitFor(() => Program.State == GameController.State.FailFinished, 10f));
		Assert.True(Scenes.Panel("failFinish").activeSelf);
		Assert.Contains("Facebook FailLevel Level=level1, Stars count=0", GameLog.Lines);
		// A failed level is not saved as finished.
		Assert.False(Reload().UnlockedLevels[1].IsFinished);

		GameController.Instance.RestartLevel();
		Assert.True(Program.WaitFor(() => Program.State == GameController.State.PlayNow, 5f));
		Assert.Equal(GamePlayManager.State.Play, GamePlayManager.Instance.CurrentState);
		Assert.False(Scenes.Panel("failFinish").activeSelf);
		// Level 1 has one cake, and the restart puts it back at its start position, (6, 6, 0).
		Assert.Equal(new Vector3(6f, 6f, 0f), Assert.Single(Cakes()).transform.position);
		// Two StartLevel lines: one for the first play and one for the restart.
		Assert.Equal(2, GameLog.Lines.Count(line => line == "Facebook StartLevel Level=level1"));
	}

	[Fact]
	public void InGameRestart_PutsTheCakesBack_ThenShowsTheHint_OffersTheVideoOnTheSecond_AndCancelsAPendingFinish()
	{
		Boot();
		GameObject crate = Crate();
		PlayLevel(GameController.Instance.ContinuePlay);
		Program.Drag(dragFrom, dragTo);
		Player.Wait(1f);
		GameObject[] cakes = Cakes();
		// One second after drawing, gravity has pulled the first cake below y = 0.
		Assert.True(cakes[0].transform.position.y < 0f);

		GameController.Instance.RestartLevelFromIngame();
		// The restart puts the cakes and the crate back at once and zeroes their velocities.
		Assert.Equal(new Vector3(-1f, 4f, 0f), cakes[0].transform.position);
		Assert.Equal(new Vector3(1f, 8f, 0f), cakes[1].transform.position);
		Assert.Equal(new Vector3(-8f, 6f, 0f), crate.transform.position);
		Assert.All(cakes.Append(crate), part => Assert.Equal(Vector2.zero, part.GetComponent<Rigidbody2D>().velocity));
		Assert.Equal(1f, FlashUI.Instance.GetComponent<Image>().color.a);
		Assert.Contains("Facebook RestartLevel Level=level0", GameLog.Lines);
		// The first restart offers no rewarded video.
		Assert.DoesNotContain("Facebook RewardedAdStart", GameLog.Lines);
		// Play is told last, so the game music plays again.
		Assert.Equal("gameMusic", UnityEngine.Object.FindObjectsOfType<AudioSource>()[1].clip.name);
		Assert.False(GamePlayManager.Instance.isLevelStarted);
		Player.Wait(1f);
		// The level has not started again, so gravity is off and the cake has not moved after 1
		// second.
		Assert.Equal(new Vector3(-1f, 4f, 0f), cakes[0].transform.position);
		Assert.False(LevelHint.Instance.gameObject.activeSelf);

		// With hintShowed set, the next restart runs the rewarded video and then shows the hint.
		GamePlayManager.Instance.hintShowed = true;
		GameController.Instance.RestartLevelFromIngame();
		Assert.Contains("Facebook RewardedAdStart", GameLog.Lines);
		Assert.Contains("Facebook RewardedAdFinish", GameLog.Lines);
		Assert.True(LevelHint.Instance.gameObject.activeSelf);
		Assert.Equal(GamePlayManager.State.Play, GamePlayManager.Instance.CurrentState);

		// A restart, or leaving for the menu, within the delay after the last cake: no finish follows.
		DrawAndWaitUntilBothCakesAreEaten();
		GameController.Instance.RestartLevelFromIngame();
		Player.Wait(4f);
		Assert.Equal(GamePlayManager.State.Play, GamePlayManager.Instance.CurrentState);
		// No levelCompleted sound was logged, which shows that the pending finish did not run.
		Assert.DoesNotContain("[Audio] levelCompleted", GameLog.Lines);
		DrawAndWaitUntilBothCakesAreEaten();
		GameController.Instance.GoToMainMenu();
		Player.Wait(4f);
		Assert.Equal(GameController.State.MainMenu, Program.State);
		// Leaving for the menu inside the delay also leaves level 0 unfinished in the save.
		Assert.False(Reload().UnlockedLevels[0].IsFinished);
	}

	[Fact]
	public void Screens_SwitchThePanels_AndALevelChosenFromLevelSelectPlaysBeforeItsCallback()
	{
		Boot();
		GameController.Instance.ShowLevelSelect();
		Assert.True(Scenes.Panel("levelSelectMenu").activeSelf);
		Assert.False(Scenes.Panel("mainMenu").activeSelf);
		GameController.Instance.ShowPackSelect();
		Assert.True(Scenes.Panel("packSelectMenu").activeSelf);
		Assert.False(Scenes.Panel("levelSelectMenu").activeSelf);
		GameController.Instance.GoToMainMenu();
		Assert.True(Scenes.Panel("mainMenu").activeSelf);
		Assert.False(Scenes.Panel("packSelectMenu").activeSelf);

		GameController.Instance.ShowLevelSelect();
		// Nullable, so null means the callback has not run yet.
		GameController.State? stateWhenLoaded = null;
		GameController.Instance.PlayLevelId(1, () => stateWhenLoaded = Program.State);
		Assert.True(Program.WaitFor(() => stateWhenLoaded != null, 5f));
		// By the time the callback runs, the state is already PlayNow.
		Assert.Equal(GameController.State.PlayNow, stateWhenLoaded);
		Assert.Equal(1, GameController.Instance.CurrentLevelId);
		Assert.False(Scenes.Panel("levelSelectMenu").activeSelf);
		// Index 1 is the level loaded beside Game.
		Assert.Equal("level1", SceneManager.GetSceneAt(1).name);
	}

	[Fact]
	public void UnlockPack_GrantsStarsAfterAVideoOrOffline_AndNothingForAVideoNotWatched()
	{
		Boot();
		GameController.Instance.ShowPackSelect();
		Text stars = UnityEngine.Object.FindObjectOfType<Text>();
		Button[] packs = UnityEngine.Object.FindObjectsOfType<Button>();
		Assert.Equal("0/300", stars.text);
		// Only the first of the three pack buttons starts out interactable.
		Assert.Equal(new[] { true, false, false }, packs.Select(b => b.interactable));

		// While online, unlocking plays the DAP video to its end, adds 30 extra stars, saves them,
		// and opens the second pack.
		GameController.Instance.UnlockPack();
		Assert.Contains("[DAP] video ad 161815 watched to its end", GameLog.Lines);
		Assert.Equal("30/300", stars.text);
		Assert.Equal(new[] { true, true, false }, packs.Select(b => b.interactable));
		Assert.Equal(30, Reload().ExtraStars);

		// The handlers the game gave the SDK, for a video left before its end and for a failed one.
		GameLog.Lines.Clear();
		// These call the handlers the game gave the SDK directly: a video left before its end and
		// an error both log a skip and add no stars.
		BaiduAds.videoAd.VideoAdEnd(false, false);
		Assert.Contains("Facebook RewardedAdSkip", GameLog.Lines);
		GameLog.Lines.Clear();
		BaiduAds.videoAd.VideoAdError(VideoAd.NoAdErrorCode);
		Assert.Contains("Facebook RewardedAdSkip", GameLog.Lines);
		Assert.Equal("30/300", stars.text);
		Assert.Equal(30, GameData.Instance.ExtraStars);

		// A new offline launch with an empty save: 30/300 here comes from the offline grant, with
		// no DAP video, not from the earlier save.
		Boot(online: false);
		GameController.Instance.ShowPackSelect();
		GameLog.Lines.Clear();
		GameController.Instance.UnlockPack();
		Assert.DoesNotContain(GameLog.Lines, line => line.StartsWith("[DAP]"));
		Assert.Contains("Facebook RewardedAdFinish", GameLog.Lines);
		Assert.Equal("30/300", UnityEngine.Object.FindObjectOfType<Text>().text);
	}

	[Fact]
	public void Ads_StartWhenTheConnectionComesBack_AndAnInterstitialReportsItsStartAndFinish()
	{
		Boot(online: false);
		Player.Wait(2f);
		// While offline, no video ad is created even after 2 seconds.
		Assert.Null(BaiduAds.videoAd);
		Assert.False(BaiduAdManager.Instance.IsRewardVideoAvailable());

		// Within 1 second of the connection coming back, a reward video is available.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Player.Wait(1f);
		Assert.True(BaiduAdManager.Instance.IsRewardVideoAvailable());
		BaiduAdManager.Instance.ShowInterstital();
		Assert.Contains("Facebook InterstitialAdStart", GameLog.Lines);
		Assert.Contains("Facebook InterstitialAdFinish", GameLog.Lines);
		Assert.Contains("UnityAnalytics AdComplete rewarded=False", GameLog.Lines);
	}

	[Fact]
	public void GameData_KeepsItsRulesForCoinsLevelsDailyTimeSoundAndReset()
	{
		Boot();
		GameData data = GameData.Instance;
		// Adding 0 or a negative amount leaves the coins at 0. A deduction of more than the
		// balance, 11 from 10, returns false and changes nothing; deducting 4 leaves 6, which is
		// saved.
		data.AddCoins(0);
		data.AddCoins(-5);
		Assert.Equal(0, data.Coins);
		data.AddCoins(10);
		Assert.False(data.DeductCoins(11));
		Assert.Equal(10, data.Coins);
		Assert.True(data.DeductCoins(4));
		Assert.Equal(6, Reload().Coins);

		data = GameData.Instance;
		// Case by case: with 0 and 2 finished, the next level is 1. With every level finished, it
		// is 0; after finishing 5 again, it is 6. An id past MaxLevelId is logged as 100 and
		// changes nothing.
		Assert.Equal(0, data.GetNextPlayableLevelId());
		data.FinishLevel(0, 3, 35);
		data.FinishLevel(2, 3, 35);
		Assert.Equal(1, data.GetNextPlayableLevelId());
		for (int id = 0; id <= GameData.MaxLevelId; id++)
		{
			data.FinishLevel(id, 1, 1);
		}
		Assert.Equal(0, data.GetNextPlayableLevelId());
		data.FinishLevel(5, 1, 1);
		Assert.Equal(6, data.GetNextPlayableLevelId());
		data.FinishLevel(GameData.MaxLevelId + 1, 3, 35);
		Assert.Contains("Unable to found config level id: 100", GameLog.Lines);
		Assert.Equal(6, data.GetNextPlayableLevelId());

		// The first update moves the date away from the old value; a second update, after setting
		// the date back to that value, leaves it unchanged.
		DateTime longAgo = new DateTime(2000, 1, 1);
		data.LastDailyActivity = longAgo;
		data.UpdateLastActivityTime();
		DateTime taken = data.LastDailyActivity;
		Assert.NotEqual(longAgo, taken);
		data.LastDailyActivity = longAgo;
		data.UpdateLastActivityTime();
		Assert.Equal(longAgo, data.LastDailyActivity);

		AudioSource music = UnityEngine.Object.FindObjectsOfType<AudioSource>()[1];
		// With sound off, the music stops and sound effects are not logged.
		data.SetSound(false);
		SFX.GameMusic();
		SFX.CakeAte();
		Assert.False(music.isPlaying);
		Assert.DoesNotContain("[Audio] cakeAte", GameLog.Lines);
		data.SetSound(true);
		SFX.GameMusic();
		Assert.True(music.isPlaying);
		Assert.Equal("gameMusic", music.clip.name);

		// Reset replaces the singleton and clears the save on disk, so both the reread and the new
		// instance start at 0.
		data.Reset();
		Assert.NotSame(data, GameData.Instance);
		Assert.Equal(0, Reload().Coins);
		Assert.Equal(0, GameData.Instance.GetNextPlayableLevelId());
	}

	[Fact]
	public void CameraFit_GrowsTheViewOnNarrowScreens_AndKeepsItOnWideOnes()
	{
		Boot();
		// The comparison is to 3 decimal places.
		Assert.Equal(24.375f, Camera.main.orthographicSize, 3);
		NewLaunch();
		// Only the height is changed, after NewLaunch and before Program.Boot, so the boot reads a
		// 1080x1620 screen.
		Screen.height = 1620;
		Program.Boot();
		Assert.Equal(20f, Camera.main.orthographicSize);
	}

	[Fact]
	public void LevelSlide_FadesInFromBelowAndOutAbove_AndAnOpenLevelIsAdopted()
	{
		PlayLevel0();
		LevelLoader loader = UnityEngine.Object.FindObjectOfType<LevelLoader>();
		Transform level = UnityEngine.Object.FindObjectOfType<LevelDefinition>().transform;
		loader.FadeIn();
		// FadeIn starts the level 30 units below its place, and it reaches 0 within 1.3 seconds.
		// FadeOut moves it 30 units above and then runs its callback.
		Assert.Equal(-30f, level.localPosition.y);
		Player.Wait(1.3f);
		Assert.Equal(0f, level.localPosition.y);
		bool fadedOut = false;
		loader.FadeOut(() => fadedOut = true);
		Player.Wait(1.3f);
		Assert.Equal(30f, level.localPosition.y);
		Assert.True(fadedOut);

		NewLaunch();
		Scenes.Register();
		// Starting from Game without Loader, level 0 is loaded additively by hand. The loader
		// raises OnLevelLoaded once within a frame and takes over that level, so FadeIn then moves
		// it.
		Player.Run("Game");
		loader = UnityEngine.Object.FindObjectOfType<LevelLoader>();
		int loaded = 0;
		loader.OnLevelLoaded += () => loaded++;
		SceneManager.LoadSceneAsync("level0", LoadSceneMode.Additive);
		Player.Frame();
		Assert.Equal(1, loaded);
		loader.FadeIn();
		Assert.Equal(-30f, UnityEngine.Object.FindObjectOfType<LevelDefinition>().transform.localPosition.y);
	}
}
