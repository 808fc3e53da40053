/*
 * Loads each level as an additive scene named "level" plus its id and keeps that scene's
 * LevelDefinition as the current level. Before loading, it unloads the first loaded scene whose
 * name starts with "level". OnLevelLoaded is raised after a load, or at Start when a level is
 * already present. FadeIn and FadeOut slide the current level's root vertically and need a level
 * to be loaded.
 */
using System;
using System.Collections;
using DG.Tweening;
using lornelin;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
	public delegate void LevelLoadedEvent();

	[SerializeField]
	private bool loadAtStart;

	[SerializeField]
	private int debugLevelId;

	/// <summary>
	/// FadeIn starts the root at y = -30 and moves it to 0; FadeOut moves it to y = +30.
	/// </summary>
	[SerializeField]
	private int startYOffset = -30;

	private LevelDefinition currentLevel;

	public event LevelLoadedEvent OnLevelLoaded;

	private void Start()
	{
		// A level already in the scene is adopted and announced. Otherwise, if loadAtStart is set,
		// debugLevelId is loaded.
		LevelDefinition levelDefinition = UnityEngine.Object.FindObjectOfType<LevelDefinition>();
		if (null != levelDefinition)
		{
			currentLevel = levelDefinition;
			if (this.OnLevelLoaded != null)
			{
				this.OnLevelLoaded();
			}
		}
		else if (loadAtStart)
		{
			LoadLevel(debugLevelId, null);
		}
	}

	public void LoadLevel(int levelId, Action onLoaded)
	{
		// The caller's callback runs before the event. Both also run when the load did not report
		// done.
		StartCoroutine(LoadNewScene(levelId, delegate
		{
			if (onLoaded != null)
			{
				onLoaded();
			}
			if (this.OnLevelLoaded != null)
			{
				this.OnLevelLoaded();
			}
		}));
	}

	public void FadeIn(Action onFinish = null)
	{
		currentLevel.transform.localPosition = Vector3.up * startYOffset;
		// Rises over 1.2 seconds with OutBack easing and an overshoot of 0.7.
		currentLevel.transform.DOLocalMoveY(0f, 1.2f).SetEase(Ease.OutBack, 0.7f).OnComplete(delegate
		{
			if (onFinish != null)
			{
				onFinish();
			}
		});
	}

	public void FadeOut(Action onFinish = null)
	{
		currentLevel.transform.DOLocalMoveY(-startYOffset, 1.2f).SetEase(Ease.InBack, 0.7f).OnComplete(delegate
		{
			if (onFinish != null)
			{
				onFinish();
			}
		});
	}

	private IEnumerator LoadNewScene(int levelId, Action onLoaded)
	{
		// The old level is unloaded before the new one is loaded, so two level scenes are not kept
		// open together. For example, levelId 7 loads "level7".
		if (null != currentLevel)
		{
			Debug.Log("Unload current level: " + Time.frameCount);
			yield return UnloadLevel(delegate
			{
				currentLevel = null;
				Debug.LogWarning("Level was unloaded.... : " + Time.frameCount);
			});
		}
		AsyncOperation ldStatus = SceneManager.LoadSceneAsync("level" + levelId, LoadSceneMode.Additive);
		yield return ldStatus;
		if (ldStatus.isDone)
		{
			Debug.Log("Load new scene wad done: " + Time.frameCount);
			LevelDefinition levelDefinition = UnityEngine.Object.FindObjectOfType<LevelDefinition>();
			if (null == levelDefinition)
			{
				Debug.LogError("WEEEEEIRD! It should have LevelDefinition object: " + Time.frameCount);
			}
			// currentLevel becomes null when the loaded scene has no LevelDefinition; the error is
			// only logged.
			currentLevel = levelDefinition;
			if (onLoaded != null)
			{
				onLoaded();
			}
		}
		else if (onLoaded != null)
		{
			onLoaded();
		}
	}

	private IEnumerator UnloadLevel(Action onFinish)
	{
		// Scans the loaded scenes and picks the first whose name starts with "level". When there
		// is none, the callback runs immediately.
		int cc = SceneManager.sceneCount;
		Scene scene = default(Scene);
		bool sceneFound = false;
		for (int c = 0; c < cc; c++)
		{
			scene = SceneManager.GetSceneAt(c);
			if (scene.name.StartsWith("level"))
			{
				sceneFound = true;
				break;
			}
		}
		if (!sceneFound)
		{
			if (onFinish != null)
			{
				onFinish();
			}
			yield break;
		}
		AsyncOperation co = SceneManager.UnloadSceneAsync(scene);
		yield return co;
		// The callback runs and currentLevel is cleared only when the unload reports done.
		if (co.isDone)
		{
			currentLevel = null;
			if (onFinish != null)
			{
				onFinish();
			}
		}
	}

	/// <summary>
	/// Starts the unload as a coroutine, so the call returns before the scene is gone.
	/// </summary>
	public void UnloadCurrentLevel(Action onUnload)
	{
		StartCoroutine(UnloadLevel(onUnload));
	}
}
