/*
 * Shows a single fading highlight, sized in world units, over one road cell or a straight run of
 * cells. It can also hide the delete buttons of the road and path singletons. A highlight that is
 * already showing fades out first; the new one appears only when the old one is hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK.Road;
using UnityEngine;
using UnityEngine.UI;

public class RoadHighlight : MonoBehaviour
{
	private delegate void EventHandler();

	public static RoadHighlight instance;
	[SerializeField]
	private Transform highlight;
	[SerializeField]
	private Image sprite;
	[SerializeField]
	private TweenAlpha alphaTweener;
	/// <summary>
	/// Last cell shown by HighlightEnableRoad, used to skip repeat requests; HighlightLine does not
	/// change it.
	/// </summary>
	private RoadPoint currentPoint;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void Start()
	{
		alphaTweener.duration = 0.2f;
	}

	public void HighlightEnableRoad(RoadPoint goalPoint)
	{
		if (currentPoint == null || currentPoint.Point != goalPoint.Point)
		{
			// Only cells that report themselves available are highlighted, and only while their
			// road is in edit mode.
			if (goalPoint.Road.EditMode && goalPoint.IsAvailible())
			{
				ShowHighlight(new Vector3(goalPoint.PointToWorld.x, 0f, goalPoint.PointToWorld.y), new Vector2(goalPoint.Road.CellWidth, goalPoint.Road.CellHeight));
				currentPoint = goalPoint;
			}
		}
	}

	public void HighlightLine(RoadPoint[] roadPoints)
	{
		if (roadPoints.Length == 0)
		{
			return;
		}
		RoadPoint first = roadPoints.First<RoadPoint>(null);
		RoadBase road = first.Road;
		Vector2 size;
		// Orientation is taken from the first cell's horizontal neighbours, the same test GetLine
		// uses.
		if (road.HavePoint(first.Point + Vector2.left*road.CellWidth) || road.HavePoint(first.Point + Vector2.right*road.CellWidth))
		{
			size = new Vector2(road.CellWidth*roadPoints.Length, road.CellHeight);
		}
		else
		{
			size = new Vector2(road.CellWidth, road.CellHeight*roadPoints.Length);
		}
		float minX = float.MaxValue;
		float minY = float.MaxValue;
		foreach (RoadPoint point in roadPoints)
		{
			if (point.PointToWorld.x < minX)
			{
				minX = point.PointToWorld.x;
			}
			if (point.PointToWorld.y < minY)
			{
				minY = point.PointToWorld.y;
			}
		}
		// The centre is the smallest corner plus half the extra length: three horizontal cells at
		// x 2, 3 and 4 with CellWidth 1 give size 3 and centre x 2 + (3 − 1)/2 = 3.
		Vector3 center = new Vector3(minX + (size.x - road.CellWidth)/2f, 0f, minY + (size.y - road.CellHeight)/2f);
		ShowHighlight(center, size);
	}

	public void HideDeleteButton()
	{
		if (TheRoad.Instance != null)
		{
			TheRoad.Instance.DeleteButton.gameObject.SetActive(false);
		}
		if (Path.Instance != null)
		{
			Path.Instance.DeleteButton.gameObject.SetActive(false);
		}
	}

	private void ShowHighlight(Vector3 position, Vector2 size)
	{
		base.StartCoroutine(ShowRoutine(delegate
		{
			sprite.gameObject.SetActive(true);
			// The callback that Hide sets is cleared so that the fade-in does not switch the
			// sprite off.
			alphaTweener.onFinished = null;
			alphaTweener.PlayForward();
			// The UI size uses 200 units per world unit; the position is nudged by 0.1 on each
			// axis.
			sprite.rectTransform.sizeDelta = new Vector2(200f*size.x, 200f*size.y);
			highlight.position = new Vector3(position.x, position.y, position.z) + new Vector3(0.1f, 0.1f, 0.1f);
		}));
	}

	private IEnumerator ShowRoutine(EventHandler onShow)
	{
		if (sprite.gameObject.activeSelf)
		{
			Hide();
		}
		// Waits for Hide's fade-out callback to switch the sprite off before showing the new
		// highlight.
		while (sprite.gameObject.activeSelf)
		{
			yield return null;
		}
		onShow();
	}

	public void Hide()
	{
		alphaTweener.onFinished = new List<EventDelegate>
		{
			new EventDelegate(delegate
			{
				sprite.gameObject.SetActive(false);
			})
		};
		alphaTweener.PlayReverse();
	}
}
