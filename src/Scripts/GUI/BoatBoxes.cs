/*
 * A box on the boat tied to one boat quest. Tapping it while the boat is available pays the
 * quest's first task item and completes the quest; otherwise it opens the speed-up window. Init
 * redraws the reward icon, the task bubble and the open or closed animation from the quest state.
 * A global listener redraws the box when any boat quest completes.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Quests;
using Mimenia.SDK.Rewards;
using UnityEngine;
using UnityEngine.Events;

public class BoatBoxes : MonoBehaviour 
{
	public BoatBubble bubble; 
	public SpriteRenderer rewardImage;
	public Animator MyAnimator;
	private QuestInfo myQuest;
	[SerializeField]
	private string soundOnLoad = string.Empty;

	void OnTap ()
	{
        // Taps count only for the active player.
        if (Player.Current != Player.Active)
            return;


        if (Boat.instance.available) {
			// When GiveBonus returns true, the tap ends there.
			if (!Player.Current.BoatQuests.GiveBonus ()) {
				if (myQuest != null) {
					if (myQuest.state == QuestState.Active) {
						// Only the first task is charged. Completion, the sound and the redraw all
						// run in the payment callback.
						Payment.Pay (new Mimenia.SDK.Items.Item (myQuest.tasks [0].itemID, myQuest.tasks [0].itemCount), Mimenia.SDK.Plugins.StatisticTag.UseOnTap, delegate {
							Player.Current.BoatQuests.complete (myQuest);
                            AudioController.Play(soundOnLoad);
							Init (myQuest);
						}, null, Boat.instance.gameObject);
					}
				}
			}
		}
		else
			UISpeedUpPortInterface.Show();
    }

	/// <summary>
	/// True while the box is drawn closed. It decides between the animated Closing and the instant
	/// Close.
	/// </summary>
	bool _imClose=true;

	public void Init(QuestInfo questInfo){
		if (questInfo == null||!Boat.instance.available) {
			Hide ();
			return;
		}

		myQuest = questInfo;

		// Removing first keeps repeated Init calls from adding the handler twice.
		QuestManagerBasic.OnGlobalQuestComplete -= OnGlobalQuestComplete;
		QuestManagerBasic.OnGlobalQuestComplete += OnGlobalQuestComplete;

		// Uses the first reward that is neither basic currency nor experience, falling back to the
		// first reward.
		rewardImage.sprite = myQuest.rewards [0].Data.icon;
		foreach (var item in myQuest.rewards) {
			if (item.Data.id.Equals(ItemDatabase.instance.basicCurrencyId) || item.Data.id.Equals(ItemDatabase.instance.expId))
				continue;
			rewardImage.sprite = item.Data.icon;
			break;
		}


		if (myQuest.state == QuestState.Active) {
			_imClose = false;
			bubble.Init (questInfo.tasks);
			MyAnimator.CrossFade("Open",0);
		}else if(myQuest.state == QuestState.Complete){

            bubble.Active = false;
            //for effect
            if (!_imClose)
				MyAnimator.CrossFade("Closing",0);
			else 
				MyAnimator.CrossFade("Close",0);
			_imClose = true;
		}

	}

	

	private void OnGlobalQuestComplete(QuestManagerBasic questManagerBasic, QuestInfo questInfo)
	{
		if (questManagerBasic.GetQuestType() == QuestType.Boat)
		{
			Init(myQuest);
		}
	}

	void OnDisable ()
	{
		QuestManagerBasic.OnGlobalQuestComplete -= OnGlobalQuestComplete;
	}

	public void Hide(){
		gameObject.SetActive (false);
	}

	public void OnLoad(){
		if (myQuest!=null) {
			Init (myQuest);
		}
	}
	public void Load(){
		// A completed quest is drawn closed instead of playing Opening.
		if (myQuest!=null&&myQuest.state == QuestState.Complete) {
			Init (myQuest);
			return;
		}
		gameObject.SetActive (true);
			MyAnimator.CrossFade ("Opening", 0);

	}
}
