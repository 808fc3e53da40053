using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills a bar with the length of the line drawn so far against the length of the level's hint.
/// </summary>
public class ProgressUI : MonoBehaviour
{
	[SerializeField]
	private Image bar;

	/// <summary>
	/// Added to by LineManager as the line grows.
	/// </summary>
	public float lineLength;

	private float hintLength;

	public static ProgressUI Instance
	{
		get; private set;
	}

	private void Awake()
	{
		Instance = this;
	}

	public void SetHint(LineRenderer hint)
	{
		hintLength = 0f;
		for (int i = 1; i < hint.positionCount; i++)
		{
			hintLength += Vector3.Distance(hint.GetPosition(i - 1), hint.GetPosition(i));
		}
	}

	private void Update()
	{
		bar.fillAmount = Mathf.Clamp01(lineLength / hintLength);
	}
}
