/*
 * Turns six panel GameObjects on and off, one Show and one Hide method per panel.
 */
using UnityEngine;

/// <summary>
/// Shows and hides the game's panels; GameController's states call it.
/// </summary>
public class UIManager : MonoBehaviour
{
	/// <summary>
	/// These field names are what Scenes fills and reads by reflection, so renaming one breaks that
	/// lookup.
	/// </summary>
	[SerializeField]
	private GameObject mainMenu;

	[SerializeField]
	private GameObject playMenu;

	[SerializeField]
	private GameObject levelFinish;

	[SerializeField]
	private GameObject failFinish;

	[SerializeField]
	private GameObject levelSelectMenu;

	[SerializeField]
	private GameObject packSelectMenu;

	/// <summary>
	/// Each method only sets its own panel's active flag. Other panels stay as they were, so
	/// callers must hide what should go.
	/// </summary>
	public void MainMenuShow()
	{
		mainMenu.SetActive(true);
	}

	public void MainMenuHide()
	{
		mainMenu.SetActive(false);
	}

	public void PlayMenuShow()
	{
		playMenu.SetActive(true);
	}

	public void PlayMenuHide()
	{
		playMenu.SetActive(false);
	}

	public void LevelFinishShow()
	{
		levelFinish.SetActive(true);
	}

	public void LevelFinishHide()
	{
		levelFinish.SetActive(false);
	}

	public void FailFinishShow()
	{
		failFinish.SetActive(true);
	}

	public void FailFinishHide()
	{
		failFinish.SetActive(false);
	}

	public void ShowLevelSelectMenu()
	{
		levelSelectMenu.SetActive(true);
	}

	public void HideLevelSelectMenu()
	{
		levelSelectMenu.SetActive(false);
	}

	public void ShowPackSelectMenu()
	{
		packSelectMenu.SetActive(true);
	}

	public void HidePackSelectMenu()
	{
		packSelectMenu.SetActive(false);
	}
}
