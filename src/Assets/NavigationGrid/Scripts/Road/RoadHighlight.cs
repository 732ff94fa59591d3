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
		RoadPoint roadPoint = roadPoints.First<RoadPoint>(null);
		RoadBase road = roadPoint.Road;
		Vector2 size;
		if (road.HavePoint(roadPoint.Point + Vector2.left*road.CellWidth) || road.HavePoint(roadPoint.Point + Vector2.right*road.CellWidth))
		{
			size = new Vector2(road.CellWidth*roadPoints.Length, road.CellHeight);
		}
		else
		{
			size = new Vector2(road.CellWidth, road.CellHeight*roadPoints.Length);
		}
		float num = float.MaxValue;
		float num2 = float.MaxValue;
		foreach (RoadPoint roadPoint2 in roadPoints)
		{
			if (roadPoint2.PointToWorld.x < num)
			{
				num = roadPoint2.PointToWorld.x;
			}
			if (roadPoint2.PointToWorld.y < num2)
			{
				num2 = roadPoint2.PointToWorld.y;
			}
		}
		Vector3 b = new Vector3(num + (size.x - road.CellWidth)/2f, 0f, num2 + (size.y - road.CellHeight)/2f);
		ShowHighlight(b, size);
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
			alphaTweener.onFinished = null;
			alphaTweener.PlayForward();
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
