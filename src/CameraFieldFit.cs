/*
 * Sets the camera's orthographic size at start, also in edit mode, so screens narrower than the
 * base aspect keep the base visible width.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraFieldFit : MonoBehaviour
{
	[SerializeField] Camera camera;
	[SerializeField] Vector2 baseAspect = new Vector2(9f, 16f);
	[SerializeField] float baseOrthoSize = 20;

	void Start ()
	{
		AdjustAspect();
	}

	private void AdjustAspect()
	{
		float aspect = baseAspect.x / baseAspect.y;
		float currW = Screen.width;
		float currH = Screen.height;
		float currAspect = currW / currH;

		float unitsW = currW / currAspect;
		float unitsAtCurrW = currW / aspect;

		// unitsW equals screen height, so factor is aspect/currAspect; 1080x2340 gives
		// 0.5625/0.4615 ≈ 1.22, size ≈ 24.4.
		float factor = unitsW / unitsAtCurrW;
		float targetSize = factor * baseOrthoSize;

		if (currAspect < aspect) camera.orthographicSize = targetSize;
		else camera.orthographicSize = baseOrthoSize;
	}
}
