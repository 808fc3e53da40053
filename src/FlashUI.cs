using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A white full-screen flash that fades out, shown when a level restarts.
/// </summary>
public class FlashUI : MonoBehaviour
{
	[SerializeField]
	private Image image;

	[SerializeField]
	private float duration = 0.5f;

	public static FlashUI Instance
	{
		get; private set;
	}

	private void Awake()
	{
		Instance = this;
	}

	public void Flash()
	{
		image.color = Color.white;
		image.DOFade(0f, duration);
	}
}
