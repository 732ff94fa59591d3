/*
 * Shows the achievement list. Open checks the player's level against the unlock level, then
 * ShowAll restarts LoadItemCoroutine. That coroutine sorts a copy of the achievements and totals
 * earned and available levels. It then reveals up to four rows one at a time over AnimationTime
 * while counting up the done text, and fills the rest as hidden rows. After the first rows, scroll
 * events call HideObj on every row, so rows show only inside the visible band. OnHide hides the
 * rows, resets the pool position and removes the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;

public class UIAchievementInterface : WindowBase
{
	[SerializeField] private Button closeButton;
	[SerializeField] private Text farmCount;
	[SerializeField] private Text doneCount;
	[SerializeField] private GUIList achievementsPool;
	[SerializeField] private ScrollRect scroller;

	private List<AchievementLine> allAchievments = new List<AchievementLine>();
	private static UIAchievementInterface instance;
	
	private List<Achievement> achievmentsList
	{
		get { return AchievementManager.Instance.achivements; }
	}

	private void ShowAll()
	{
		// isLoading stays true and the scroll listener stays off until LoadAll, so rows are not
		// toggled during the reveal.
		isLoading = true;
		scroller.onValueChanged.RemoveAllListeners();
		StopAllCoroutines();
		StartCoroutine(LoadItemCoroutine());
	}

	private IEnumerator LoadItemCoroutine()
	{
		List<Achievement> tempList = new List<Achievement>(achievmentsList);
		tempList.Sort(Achievement.compare);
		int done = 0;
		int total = 0;
		for (int i = 0; i < tempList.Count; i++)
		{
			// Earned levels count every level when the reward is done, otherwise the current
			// level. The total counts all levels.
			done += tempList[i].rewardDone ? tempList[i].levels.Count : tempList[i].level;
			total += tempList[i].levels.Count;
		}

		doneCount.text = "0/" + total;
		
		// At most four rows are animated in.
		int lim = 4 <= tempList.Count ? 4 : tempList.Count;

		for (int i = 0; i < lim; i++)
		{
			var achieve = achievementsPool.getElement( i, true ) as AchievementLine;
			allAchievments.Add(achieve);
			achieve.Active = true;
			achieve.Init(tempList[i], ShowAll);
			// Counts up with integer math: done 9 and lim 4 show 0, 2, 4 and 6, then the exact 9
			// after the loop.
			doneCount.text = (done*i/lim) + "/" + total;
			// Each animated row waits AnimationTime/lim, so the reveal lasts about AnimationTime.
			yield return new WaitForSeconds(AnimationTime / lim);
		}
		doneCount.text = done + "/" + total;
		LoadAll();
		// The remaining rows start hidden; HideObj activates them once scrolling brings them into
		// view.
		for (int i = lim; i < tempList.Count; i++)
		{
			var achieve = achievementsPool.getElement( i, true ) as AchievementLine;
			allAchievments.Add(achieve);
			achieve.Active = false;
			achieve.Init(tempList[i], ShowAll);
			yield return new WaitForSeconds(0.5f / tempList.Count);
		}
		StopAllCoroutines();
	}

	private void LoadAll()
	{
		scroller.onValueChanged.AddListener( CheckPosition );
		isLoading = false;
	}

	private void CheckPosition(Vector2 scrollPos)
	{
		for (int i = allAchievments.Count - 1; i >= 0; i--)
		{
			allAchievments[i].HideObj();
		}
	}

	private void CloseWindow()
	{
		Close();
	}

	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	private void OnEnabled()
	{
		
	}

	private void OnDisable()
	{
		
	}
	public override void OnShow()
	{
		closeButton.onClick.AddListener( CloseWindow );
	}
	

	public override void OnHide()
	{
		foreach (var achievementLine in allAchievments)
		{
			achievementLine.Active = false;
		}
		RectTransform rt = achievementsPool.GetComponent<RectTransform>();
		// Puts the pool back at local y 165, so the next opening starts from the same scroll
		// offset.
		rt.localPosition = new Vector3(0f, 165f, 0f);
		scroller.onValueChanged.RemoveAllListeners();
		closeButton.onClick.RemoveListener( CloseWindow );
	}

	public override void Open()
	{
		if ( Player.Current.level >= Player.Current.Achievements.appearLevel )
		{
			// Goes through the static instance set in Awake.
			instance.gameObject.SetActive(true);
			instance.ShowAll();
			base.Open();
		}
		else
		{
			SoaringText.instance.Init( Player.Current.Achievements.appearLevel, 1f );
		}
	}
}
