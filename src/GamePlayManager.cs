/*
 * Runs one level attempt as a state machine. Start gathers the physics objects tagged Collect or
 * Dynamic and records their transforms. Play freezes them and enables line drawing, and the first
 * completed line turns gravity on and starts CheckFail. Eating every Collect item schedules Finish
 * after delayOnLast milliseconds, while CheckFail moves to Fail when nothing relevant is moving.
 * Restart restores the recorded transforms and returns to Play. Each state change is published
 * through StateChangeAsObservable. fsm is created in Start, so CurrentState and the public state
 * methods need Start to have run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MonsterLove.StateMachine;
using lornelin;
using UniRx;
using UnityEngine;
using Zenject;

public class GamePlayManager : MonoBehaviour
{
	/// <summary>
	/// Recorded state of one physics object, used to put it back on restart. isCollectable is true
	/// only for Collect-tagged objects, and item is assigned only for those.
	/// </summary>
	public class LiveElement
	{
		public GameObject gameObject;

		public Rigidbody2D rigidBody;

		public Vector3 savedPos;

		public Quaternion savedRot;

		public Vector3 savedScale;

		public CollectableItem item;

		public bool isCollectable;

		public bool isEaten;
	}

	public enum State
	{
		Start,
		Play,
		Finish,
		Fail,
		Restart,
		Idle
	}

	/// <summary>
	/// Set by the first Awake; a later copy destroys its own GameObject instead.
	/// </summary>
	private static GamePlayManager _instance = null;

	[SerializeField]
	private LineManager lineManager;

	private List<LiveElement> liveElements;

	public bool isLevelStarted;

	/// <summary>
	/// Used as milliseconds in CollectElement, so the default 3000 is a 3 second wait before
	/// Finish.
	/// </summary>
	[SerializeField]
	private float delayOnLast = 3000f;

	/// <summary>
	/// Set by FindLiveElements from the Collect objects that have a Rigidbody2D. Play_Enter zeroes
	/// itemsCollected, and the level counts as done when the two values are equal.
	/// </summary>
	private int itemsToCollect;

	private int itemsCollected;

	private StateMachine<State> fsm;

	private Subject<State> subjectStateChanged;

	[NonSerialized]
	public bool hintShowed;

	/// <summary>
	/// Incremented by RestartLevel and zeroed in Start_Enter and after a rewarded video;
	/// Restart_Enter reads it.
	/// </summary>
	private int restartClickCounter;

	[Inject]
	private LevelLoader levelLoader;

	private bool itemsStopped;

	/// <summary>
	/// Holds the pending Finish scheduled by CollectElement; disposing it cancels that Finish.
	/// </summary>
	private IDisposable finishTimer;

	public static GamePlayManager Instance
	{
		get
		{
			return _instance;
		}
	}

	public State CurrentState
	{
		get
		{
			return fsm.State;
		}
	}

	public IObservable<State> StateChangeAsObservable()
	{
		return subjectStateChanged;
	}

	private void Awake()
	{
		if (_instance != null)
		{
			Debug.LogError("Same instance of GamePlayManager already exist on scene... suicide....");
			Destroy(gameObject);
		}
		else
		{
			liveElements = new List<LiveElement>();
			isLevelStarted = false;
			_instance = this;
			subjectStateChanged = new Subject<State>();
		}
	}

	private void Idle_Enter()
	{
		Debug.Log("[GC] Entering idle state...");
		// A pending finish and the fail check belong to the level being left.
		finishTimer?.Dispose();
		isLevelStarted = false;
	}

	/// <summary>
	/// The tag search runs after the end of the frame in which the state was entered. Clearing
	/// first drops elements recorded for a previous level.
	/// </summary>
	private IEnumerator Start_Enter()
	{
		Debug.Log("[GC] Entering start state...");
		hintShowed = false;
		restartClickCounter = 0;
		yield return new WaitForEndOfFrame();
		liveElements.Clear();
		FindLiveElements();
		fsm.ChangeState(State.Play);
	}

	private void Play_Enter()
	{
		Debug.Log("[GC] Intering play state...");
		SetGravityForLiveElements(false);
		lineManager.ClearAll();
		lineManager.SetDrawEnabled(true);
		itemsCollected = 0;
		// Cleared so that the next completed line starts physics again.
		isLevelStarted = false;
		ProgressUI.Instance.SetHint(LevelHint.Instance.gameObject.GetComponent<LineRenderer>());
		ProgressUI.Instance.lineLength = 0f;
	}

	private void Restart_Enter()
	{
		finishTimer?.Dispose();
		Analytic.Instance.RestartLevel(GameController.Instance.GetCurrentLevelName());
		Debug.Log("[GC] Enter restart level");
		// On the second and later restart requests, if a rewarded video is available, the video
		// plays and the method returns without resetting the level. The callback zeroes the
		// counter and re-enters, and the reset then runs; a first request resets at once.
		if (2 <= restartClickCounter)
		{
			Debug.Log("restartClickCounter == 2 !!!!");
			if (BaiduAdManager.Instance.IsRewardVideoAvailable())
			{
				Analytic.Instance.RewardedAdStart();
				BaiduAdManager.Instance.ShowRewardedVideo(delegate(bool result)
				{
					if (result)
					{
						Analytic.Instance.RewardedAdFinish();
					}
					else
					{
						Analytic.Instance.RewardedAdSkip();
					}
					restartClickCounter = 0;
					Restart_Enter();
				});
				return;
			}
		}
		FlashUI.Instance.Flash();
		if (hintShowed)
		{
			LevelHint.Instance.SwitchHint(hintShowed);
		}
		foreach (LiveElement liveElement in liveElements)
		{
			liveElement.gameObject.transform.DOKill();
			// Both the transform and the Rigidbody2D are restored, so the physics state matches
			// the recorded pose. Rotation comes from the quaternion's z euler angle, and gravity
			// stays at 0 until the next line is drawn.
			liveElement.gameObject.transform.localPosition = liveElement.savedPos;
			liveElement.gameObject.transform.localRotation = liveElement.savedRot;
			liveElement.gameObject.transform.localScale = liveElement.savedScale;
			if (liveElement.isCollectable)
			{
				liveElement.gameObject.SetActive(true);
				liveElement.isEaten = false;
				liveElement.item.ResetState();
			}
			liveElement.rigidBody.gravityScale = 0f;
			liveElement.rigidBody.velocity = Vector3.zero;
			liveElement.rigidBody.rotation = 0f;
			liveElement.rigidBody.angularVelocity = 0f;
			liveElement.rigidBody.position = liveElement.savedPos;
			liveElement.rigidBody.rotation = liveElement.savedRot.eulerAngles.z;
			liveElement.rigidBody.WakeUp();
		}
		// Going to Play runs Play_Enter, which clears old lines, enables drawing and clears
		// isLevelStarted, so a CheckFail loop still running ends.
		fsm.ChangeState(State.Play);
	}

	private void Finish_Enter()
	{
		Debug.Log("[GC] Enter to finish state...");
		lineManager.SetDrawEnabled(false);
	}

	private void Finish_Exit()
	{
		lineManager.ClearAll();
	}

	private void Start()
	{
		// Only the first completed line in an attempt starts physics. Drawing is then disabled,
		// and later completions are ignored until Play_Enter clears isLevelStarted.
		lineManager.LineCompleteAsObservable().Subscribe(delegate
		{
			if (!isLevelStarted)
			{
				SetGravityForLiveElements(true);
				isLevelStarted = true;
				SFX.CakeGo();
				if (null != LevelHint.Instance)
				{
					LevelHint.Instance.SwitchHint(false);
				}
				lineManager.SetDrawEnabled(false);
				StartCoroutine(CheckFail());
			}
		});
		fsm = StateMachine<State>.Initialize(this, State.Idle);
		fsm.Changed += Fsm_Changed;
	}

	private IEnumerator CheckFail()
	{
		// Gives the released objects two seconds to start moving before they can be judged stuck.
		yield return new WaitForSeconds(2f);
		while (isLevelStarted)
		{
			// Stuck means no uneaten visible cake and no visible line is moving. That is only a
			// failure while items remain uncollected.
			itemsStopped = true;
			foreach (LiveElement liveElement in liveElements)
			{
				// Any nonzero velocity counts as moving, and items that are not visible are
				// ignored.
				if (liveElement.isCollectable && !liveElement.isEaten && Vector2.zero != liveElement.rigidBody.velocity && liveElement.item.isVisible)
				{
					itemsStopped = false;
				}
			}
			// CurrentLine must have a Rigidbody2D and a LineVisibility component.
			if (Vector2.zero != lineManager.CurrentLine.GetComponent<Rigidbody2D>().velocity && lineManager.CurrentLine.GetComponent<LineVisibility>().isVisible)
			{
				itemsStopped = false;
			}
			if (itemsCollected != itemsToCollect && itemsStopped)
			{
				fsm.ChangeState(State.Fail);
				SFX.FailMusic();
				break;
			}
			// Polls once per frame only while items remain and the state is still Play. The loop
			// stops once every item is collected or another state has been entered.
			if (itemsCollected != itemsToCollect && fsm.State == State.Play)
			{
				yield return null;
				continue;
			}
			break;
		}
	}

	public void SwitchHint(bool active)
	{
		GameObject hint = GameObject.FindGameObjectWithTag("Hint");
		if (null != hint)
		{
			hint.SetActive(active);
		}
	}

	private void Fsm_Changed(State obj)
	{
		subjectStateChanged.OnNext(obj);
	}

	private void SetGravityForLiveElements(bool gravityEnabled)
	{
		foreach (LiveElement liveElement in liveElements)
		{
			// Turning gravity off also zeroes linear and angular velocity, so objects stop where
			// they are.
			liveElement.rigidBody.gravityScale = gravityEnabled ? 1 : 0;
			if (!gravityEnabled)
			{
				liveElement.rigidBody.velocity = Vector2.zero;
				liveElement.rigidBody.angularVelocity = 0f;
			}
		}
	}

	public void RestartLevel()
	{
		// The count is raised before the state change, so Restart_Enter sees the new value.
		restartClickCounter++;
		Debug.Log("restartClickCounter++");
		fsm.ChangeState(State.Restart);
	}

	public void StartLevel()
	{
		fsm.ChangeState(State.Start);
	}

	public void StopGamePlay()
	{
		// Entering Idle first cancels a pending Finish and ends CheckFail before the level scene
		// is unloaded.
		fsm.ChangeState(State.Idle);
		levelLoader.UnloadCurrentLevel(null);
		lineManager.ClearAll();
		lineManager.SetDrawEnabled(false);
	}

	private void FindLiveElements()
	{
		// Only tagged objects that have a Rigidbody2D are tracked. Collect objects are counted
		// toward itemsToCollect, while Dynamic objects are only restored on restart.
		GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag("Collect");
		itemsToCollect = 0;
		foreach (GameObject taggedObject in taggedObjects)
		{
			Rigidbody2D body = taggedObject.GetComponent<Rigidbody2D>();
			if (body != null)
			{
				LiveElement liveElement = new LiveElement
				{
					gameObject = taggedObject,
					rigidBody = body,
					isCollectable = true
				};
				liveElement.savedPos = taggedObject.transform.localPosition;
				liveElement.savedRot = taggedObject.transform.localRotation;
				liveElement.savedScale = taggedObject.transform.localScale;
				liveElement.item = taggedObject.GetComponent<CollectableItem>();
				liveElements.Add(liveElement);
				itemsToCollect++;
			}
		}
		taggedObjects = GameObject.FindGameObjectsWithTag("Dynamic");
		foreach (GameObject taggedObject in taggedObjects)
		{
			Rigidbody2D body = taggedObject.GetComponent<Rigidbody2D>();
			if (body != null)
			{
				LiveElement liveElement = new LiveElement
				{
					gameObject = taggedObject,
					rigidBody = body
				};
				liveElement.savedPos = taggedObject.transform.localPosition;
				liveElement.savedRot = taggedObject.transform.localRotation;
				liveElement.savedScale = taggedObject.transform.localScale;
				liveElements.Add(liveElement);
			}
		}
		Debug.Log("Collected: " + liveElements.Count + " elements...");
	}

	public void CollectElement(GameObject collect)
	{
		// Matches only collectable elements. A second call for an item already eaten changes
		// nothing, so the count cannot be raised twice.
		LiveElement liveElement = liveElements.Find((LiveElement p) => p.isCollectable && p.gameObject == collect);
		if (liveElement == null)
		{
			Debug.LogError("Unable to process object collection for the object: " + collect.name + " live elements count: " + liveElements.Count);
			return;
		}
		if (!liveElement.isEaten)
		{
			Debug.Log("Eat element: " + liveElement.gameObject);
			liveElement.isEaten = true;
			itemsCollected++;
			// This is reached only once per attempt, and CheckFail exits as soon as the counts
			// match, so no fail is raised during the delay. A restart or Idle cancels the timer.
			if (itemsCollected == itemsToCollect)
			{
				finishTimer = Observable.Timer(TimeSpan.FromMilliseconds(delayOnLast)).Subscribe(delegate
				{
					fsm.ChangeState(State.Finish);
					SFX.LevelCompleted();
				});
			}
		}
	}
}
