/*
 * Shows one achievement row: the localized title and description, an icon with a fallback sprite,
 * a reward preview over the next medal, and either progress or a claim button. Init fills all of
 * this from an Achievement and keeps a callback. The claim button is wired while the object is
 * enabled; it claims the reward, redraws the row through Init, then fires the callback. HideObj
 * turns the row's panel on or off from its world height while the list scrolls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;

public class AchievementLine : GUIItem
{
	[SerializeField] private GameObject ActivePanel;
	[SerializeField] private Text achievementTitle;
	[SerializeField] private Image achievementIcon;
	[SerializeField] private Sprite achievementIconDefault;
	[SerializeField] private Text achievementDescription;
	[SerializeField] private Button takeRewardButton;
	[SerializeField] private ExpSlider progressSlider;
	[SerializeField] private ItemPrefab rewardItem;
	[SerializeField] private Image[] medals = new Image[3];
	/// <summary>
	/// Entries 0–2 are the earned look for each medal position; entry 3 is what every medal shows
	/// until earned.
	/// </summary>
	[SerializeField] private Sprite[] medalsSprite = new Sprite[4];
	[SerializeField] private Text scoreCount;
	
	private Achievement myAchieve;
	
	public bool Active
	{
		get { return ActivePanel.activeSelf; }
		set { ActivePanel.SetActive(value); }
	}
	
	public Vector3 myPos;	

	private Action checkDone;

	public void Init(Achievement achieve, Action checkDone)
	{
		
		myPos = transform.position;
		this.checkDone = checkDone;
		myAchieve = achieve;
		achievementTitle.text = achieve.name.Localize();
		achievementDescription.text = (achieve.name + "_info").Localize();
		achievementIcon.sprite = achieve.icon != null ? achieve.icon : achievementIconDefault;

		int curLevel = achieve.level;
		float progressCount = achieve.progress;
		float maxCount = achieve.maxProgress;
		
		// When rewardDone is set or level is above 2, nothing is left to claim, so the row shows a
		// full bar labelled Max. This also keeps the medals[curLevel] lookup below to levels 0–2.
		if (achieve.rewardDone || achieve.level > 2)
		{
			rewardItem.gameObject.SetActive(false);
			progressSlider.transform.parent.gameObject.SetActive(true);
			scoreCount.text = "Max";
			progressSlider.value = 1;
			takeRewardButton.gameObject.SetActive(false);
		}
		else
		{
			Item rew = myAchieve.levels[achieve.level].reward;
			rewardItem.gameObject.SetActive(true);
			rewardItem.Init(rew.id, rew.Count.ToString());
			// Puts the reward icon above the medal of the current level, at a fixed local height
			// of 19.5.
			rewardItem.transform.localPosition = new Vector3(medals[curLevel].transform.localPosition.x, 19.5f);
			
			if (progressCount >= maxCount)
			{
				progressSlider.transform.parent.gameObject.SetActive(false);
				takeRewardButton.gameObject.SetActive(true);
			}
			else
			{
				progressSlider.transform.parent.gameObject.SetActive(true);
				scoreCount.text = progressCount + "/" + maxCount;
				// Example: progress 3 of 12 gives the text "3/12" and a slider value of 0.25.
				progressSlider.value = Mathf.Clamp01(progressCount / maxCount);
				takeRewardButton.gameObject.SetActive(false);
			}
		}
		
		foreach (var medal in medals)
		{
			medal.sprite = medalsSprite[3];
		}
		
		// Example: level 2, not rewardDone, gives medals 0 and 1 their own sprites, while medal 2
		// keeps the unearned sprite.
		for	(int i = 0; i < (achieve.rewardDone ? achieve.levels.Count : achieve.level); i++)
		{
			medals[i].sprite = medalsSprite[i];
		}
	}

	private void TakeRewards()
	{
		myAchieve.GetReward();
		// The row is redrawn with the new level before the callback runs; in the achievement
		// window that callback is ShowAll.
		Init(myAchieve, checkDone);
		checkDone();
	}


	public void HideObj()
	{
		myPos = transform.position;
		// The row is visible only while its world y is strictly between -4 and 4.
		Active = transform.position.y > -4 & transform.position.y < 4;
	}
	
	
	private void OnEnable()
	{
		takeRewardButton.onClick.AddListener( TakeRewards );
	}

	private void OnDisable()
	{
		// Removing every listener here stops OnEnable from stacking a second TakeRewards handler.
		takeRewardButton.onClick.RemoveAllListeners();
	}
	
}
