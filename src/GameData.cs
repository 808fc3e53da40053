/*
 * Keeps the player's coins, settings, launch count and per-level progress as one JSON string in
 * PlayerPrefs under a versioned key. Instance loads that record on first access, or builds
 * defaults when it is absent or unreadable, and counts the load as a launch. The methods that
 * change coins, settings, the daily stamp or level progress write the whole object back at once.
 * Level progress lives in UnlockedLevels, one entry per id from 0 to MaxLevelId, which FinishLevel
 * updates and GetNextPlayableLevelId scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using lornelin;
using UnityEngine;

public class GameData
{
	public class LevelStatus
	{
		public int LevelId;

		public int Stars;

		public int Score;

		public bool IsFinished;
	}

	private static string version = "001";

	/// <summary>
	/// Changing version changes the key that loads read, so a record saved under an earlier version
	/// is not read and defaults are built.
	/// </summary>
	private static string blockName = typeof(GameData).FullName + "_save_v" + version;

	public const int MaxLevelId = 99;

	public int Coins;

	public int ExtraStars;

	public int CurrentLevelId;

	public bool SoundEnabled;

	public bool VibroEnabled;

	public int LastFinishedLevel;

	public int LaunchesCount;

	public DateTime LastDailyActivity = DateTime.Now;

	/// <summary>
	/// Init sets this to true, and UpdateLastActivityTime clears it once it has recorded the time.
	/// </summary>
	public bool isDailyUpdateNeeded = true;

	/// <summary>
	/// Init creates 100 entries with LevelId 0 to 99 in order, so list order is ascending id.
	/// </summary>
	public List<LevelStatus> UnlockedLevels;

	public int LastMaxReward;

	private static GameData _instance;

	public int LevelsCount
	{
		get
		{
			// Fixed at 100, matching the MaxLevelId + 1 entries Init creates; MaxStars is
			// therefore 300.
			return 100;
		}
	}

	public int TotalStars
	{
		get
		{
			return UnlockedLevels.Sum((LevelStatus ul) => ul.Stars);
		}
	}

	public int MaxStars
	{
		get
		{
			return LevelsCount * 3;
		}
	}

	public static GameData Instance
	{
		get
		{
			// The first access reads PlayerPrefs, increments LaunchesCount and saves.
			if (_instance == null)
			{
				_instance = LoadOrCreate();
			}
			return _instance;
		}
	}

	protected GameData()
	{
	}

	private void Init()
	{
		Coins = 0;
		SoundEnabled = true;
		VibroEnabled = true;
		LastDailyActivity = DateTime.Now;
		isDailyUpdateNeeded = true;
		UnlockedLevels = new List<LevelStatus>();
		for (int i = 0; i <= MaxLevelId; i++)
		{
			UnlockedLevels.Add(new LevelStatus
			{
				LevelId = i
			});
		}
	}

	/// <summary>
	/// Replaces the singleton instead of clearing this object, so a reference still held to the old
	/// object keeps the old values.
	/// </summary>
	public void Reset()
	{
		_instance = new GameData();
		_instance.Init();
		_instance.Save();
	}

	public void Save()
	{
		// Writes the whole object, including every level entry, replacing any earlier save under
		// the same key.
		string value = JsonConvert.SerializeObject(this);
		PlayerPrefs.SetString(blockName, value);
	}

	private static void ProcessData(GameData data)
	{
	}

	private static GameData LoadOrCreate()
	{
		string json = PlayerPrefs.GetString(blockName, null);
		if (json != null)
		{
			try
			{
				// JSON that parses to null, such as the literal null, is replaced by freshly saved
				// defaults; that path does not report a first launch.
				GameData gameData = JsonConvert.DeserializeObject<GameData>(json);
				if (gameData == null)
				{
					gameData = new GameData();
					gameData.Init();
					gameData.Save();
				}
				ProcessData(gameData);
				gameData.LaunchesCount++;
				gameData.Save();
				return gameData;
			}
			catch (Exception exception)
			{
				// After a parse failure the code falls through and builds defaults, whose save
				// overwrites the stored string.
				Debug.LogException(exception);
			}
		}
		GameData newGameData = new GameData();
		newGameData.Init();
		newGameData.LaunchesCount++;
		newGameData.Save();
		// A new object starts LaunchesCount at 0, so it is 1 here and FirstLaunch is reported
		// every time this path runs, including after an unreadable save.
		if (newGameData.LaunchesCount <= 1)
		{
			Analytic.Instance.FirstLaunch();
		}
		return newGameData;
	}

	public void AddCoins(int amountToAdd)
	{
		// Zero or negative amounts change nothing and are not saved.
		if (amountToAdd <= 0)
		{
			return;
		}
		Coins += amountToAdd;
		Save();
	}

	public bool DeductCoins(int amountToDeduct)
	{
		// The balance is left unchanged when it is too small. For example, with Coins 50,
		// deducting 60 returns false, while deducting 50 leaves 0 and returns true.
		if (amountToDeduct > Coins)
		{
			return false;
		}
		Coins -= amountToDeduct;
		Save();
		return true;
	}

	public void SetSound(bool enable)
	{
		SoundEnabled = enable;
		Save();
	}

	public void SetVibro(bool enable)
	{
		VibroEnabled = enable;
		Save();
	}

	public void UpdateLastActivityTime()
	{
		// Only the first call after Init records the time; later calls do nothing until the flag
		// is set again.
		if (isDailyUpdateNeeded)
		{
			LastDailyActivity = DateTime.Now;
			isDailyUpdateNeeded = false;
			Save();
		}
	}

	public void FinishLevel(int levelId, int stars, int score)
	{
		// Ids outside 0 to 99 are logged and ignored. Score and stars are overwritten even when
		// the new values are lower.
		LevelStatus levelStatus = UnlockedLevels.Find((LevelStatus a) => a.LevelId == levelId);
		if (levelStatus == null)
		{
			Debug.LogError("Unable to found config level id: " + levelId);
			return;
		}
		levelStatus.Score = score;
		levelStatus.Stars = stars;
		levelStatus.IsFinished = true;
		LastFinishedLevel = levelId;
		Save();
	}

	/// <summary>
	/// Returns the lowest unfinished id, because entries are in ascending order. When every level
	/// is finished, it returns the level after the last one finished and wraps past MaxLevelId; for
	/// example, 99 gives 100, which becomes 0.
	/// </summary>
	public int GetNextPlayableLevelId()
	{
		int nextLevelId = 0;
		LevelStatus levelStatus = UnlockedLevels.Find((LevelStatus p) => !p.IsFinished);
		if (levelStatus != null)
		{
			return levelStatus.LevelId;
		}
		nextLevelId = LastFinishedLevel + 1;
		if (nextLevelId > MaxLevelId)
		{
			nextLevelId = 0;
		}
		return nextLevelId;
	}
}
