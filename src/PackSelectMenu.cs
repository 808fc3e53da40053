using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pack select screen: the player's stars against the maximum, and a button for each pack that
/// opens once the stars reach that pack's count.
/// </summary>
public class PackSelectMenu : MonoBehaviour
{
	[SerializeField]
	private Text starsText;

	[SerializeField]
	private Button[] packButtons;

	[SerializeField]
	private int[] packStars;

	public static PackSelectMenu Instance
	{
		get; private set;
	}

	private void Awake()
	{
		Instance = this;
	}

	private void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		// Stars earned in levels plus those granted by unlocking a pack.
		int stars = GameData.Instance.TotalStars + GameData.Instance.ExtraStars;
		starsText.text = stars + "/" + GameData.Instance.MaxStars;
		for (int i = 0; i < packButtons.Length; i++)
		{
			packButtons[i].interactable = stars >= packStars[i];
		}
	}
}
