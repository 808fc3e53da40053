using System;
using System.IO;
using UniRx;
using UnityEngine;

/// <summary>
/// Does the Unity player's part: registers the scenes, starts the Loader scene and plays as a
/// user would, through the calls the game's buttons make: level0 is won, level1 is failed.
/// </summary>
public static class Program
{
	/// <summary>
	/// GameController's state, as its StateChangeAsObservable last told it.
	/// </summary>
	public static GameController.State State
	{
		get; private set;
	}

	public static void Main()
	{
		Screen.width = 1080;
		Screen.height = 2340;
		Application.persistentDataPath = Directory.CreateTempSubdirectory("cakes").FullName;
		Boot();
		Console.WriteLine("[EXAMPLE] main menu: state " + State);
		GameController.Instance.ContinuePlay();
		WaitFor(() => GamePlayManager.Instance.CurrentState == GamePlayManager.State.Play, 5f);
		Report("continue");
		Drag(new Vector2(340f, 1170f), new Vector2(740f, 1170f));
		Report("line drawn");
		WaitFor(() => State == GameController.State.LevelFinished, 15f);
		Report("level won");
		// A user reads the finish panel before pressing "next".
		Player.Wait(1f);
		GameController.Instance.ProceedToNextLevel();
		WaitFor(() => GamePlayManager.Instance.CurrentState == GamePlayManager.State.Play, 5f);
		Report("next level");
		Drag(new Vector2(340f, 1170f), new Vector2(740f, 1170f));
		WaitFor(() => State == GameController.State.FailFinished, 15f);
		Report("level failed");
	}

	/// <summary>
	/// Starts the game from the Loader scene and waits for the main menu.
	/// </summary>
	public static void Boot()
	{
		Scenes.Register();
		Player.Run("Loader");
		WaitFor(() => Scenes.Panel("mainMenu")?.activeSelf == true, 5f);
		State = GameController.State.MainMenu;
		GameController.Instance.StateChangeAsObservable().Subscribe(state => State = state);
	}

	/// <summary>
	/// Plays frames until the condition holds, for at most that many seconds; false if it never did.
	/// </summary>
	public static bool WaitFor(Func<bool> condition, float seconds)
	{
		float end = Time.unscaledTime + seconds;
		while (!condition())
		{
			if (Time.unscaledTime >= end)
			{
				return false;
			}
			Player.Frame();
		}
		return true;
	}

	/// <summary>
	/// A finger pressed at one screen point, moved to the other in small steps, then lifted.
	/// </summary>
	public static void Drag(Vector2 from, Vector2 to)
	{
		for (int step = 0; step <= 20; step++)
		{
			Player.Pointer(from + (to - from) * (step / 20f), true);
			Player.Frame();
		}
		Player.Pointer(to, false);
		Player.Frame();
	}

	private static void Report(string step)
	{
		Console.WriteLine("[EXAMPLE] " + step + ": state " + State + ", level " + GameController.Instance.CurrentLevelId
			+ ", play " + GamePlayManager.Instance.CurrentState + ", stars saved " + GameData.Instance.TotalStars);
	}
}
