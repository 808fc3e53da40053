using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Lets the player draw lines with the pointer. A line of two or more points is complete on
/// release: it gets its edge collider, falls under gravity and is sent on
/// LineCompleteAsObservable. A shorter one (a tap) is destroyed.
/// </summary>
public class LineManager : MonoBehaviour
{
	[SerializeField]
	private float lineWidth = 0.3f;

	[SerializeField]
	private float minPointDistance = 0.2f;

	private readonly List<GameObject> lines = new List<GameObject>();

	// Made with the object, since GamePlayManager subscribes in its own Start.
	private readonly Subject<GameObject> subjectLineComplete = new Subject<GameObject>();

	private LineRenderer drawingLine;

	private bool drawEnabled;

	/// <summary>
	/// The line being drawn or the last one completed.
	/// </summary>
	public GameObject CurrentLine { get; private set; }

	public IObservable<GameObject> LineCompleteAsObservable()
	{
		return subjectLineComplete;
	}

	public void SetDrawEnabled(bool isEnabled)
	{
		drawEnabled = isEnabled;
	}

	public void ClearAll()
	{
		foreach (GameObject line in lines)
		{
			UnityEngine.Object.Destroy(line);
		}
		lines.Clear();
		drawingLine = null;
		CurrentLine = null;
	}

	private void Update()
	{
		if (!drawEnabled)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			BeginLine(PointerWorldPosition());
		}
		if (null != drawingLine && Input.GetMouseButton(0))
		{
			AddPoint(PointerWorldPosition());
		}
		if (null != drawingLine && Input.GetMouseButtonUp(0))
		{
			CompleteLine();
		}
	}

	private Vector3 PointerWorldPosition()
	{
		Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		point.z = 0f;
		return point;
	}

	private void BeginLine(Vector3 point)
	{
		GameObject line = new GameObject("Line");
		drawingLine = line.AddComponent<LineRenderer>();
		drawingLine.useWorldSpace = false;
		drawingLine.startWidth = lineWidth;
		drawingLine.endWidth = lineWidth;
		drawingLine.positionCount = 1;
		drawingLine.SetPosition(0, point);
		// The line stays in place while it is drawn.
		line.AddComponent<Rigidbody2D>().simulated = false;
		line.AddComponent<EdgeCollider2D>();
		line.AddComponent<LineVisibility>();
		lines.Add(line);
		CurrentLine = line;
	}

	private void AddPoint(Vector3 point)
	{
		float distance = Vector3.Distance(drawingLine.GetPosition(drawingLine.positionCount - 1), point);
		if (distance < minPointDistance)
		{
			return;
		}
		drawingLine.positionCount++;
		drawingLine.SetPosition(drawingLine.positionCount - 1, point);
		ProgressUI.Instance.lineLength += distance;
	}

	private void CompleteLine()
	{
		GameObject line = drawingLine.gameObject;
		int count = drawingLine.positionCount;
		if (count < 2)
		{
			lines.Remove(line);
			UnityEngine.Object.Destroy(line);
			drawingLine = null;
			CurrentLine = null;
			return;
		}
		Vector2[] points = new Vector2[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = drawingLine.GetPosition(i);
		}
		line.GetComponent<EdgeCollider2D>().points = points;
		line.GetComponent<Rigidbody2D>().simulated = true;
		drawingLine = null;
		subjectLineComplete.OnNext(line);
	}
}
