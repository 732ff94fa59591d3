/*
 * Window shown while the boat is out on quests. It shows one icon per active boat quest, checked
 * when complete, a "completed of total" text and the remaining return time, and offers to wait or
 * to send the boat now. Button listeners are added in OnShow and removed in OnHide, so reopening
 * does not stack them. An NPC animator plays Hello on show, then every animDelay seconds switches
 * at random between Hello and Wait until the window hides.
 */
using UnityEngine;
using Mimenia.SDK.Quests;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class UISkipBoat : Mimenia.SDK.GUI.WindowBase {

	private const string RewardTextTag = "skipboat_partial";
    [SerializeField]
    [Header("Rewards")]
    private Text rewardText;
    [SerializeField]
    private Mimenia.SDK.GUI.GroupLayoutPool rewardItems;
    
    [Header("Buttons")]
    [SerializeField]
    
    private Button waitButton;
    [SerializeField]
    private Button cancelButton;
    private const string PenaltyTextTag = "skipboat_send";
    [SerializeField]
    private Text timeText;
	[SerializeField]
	private Transform timeIcon;
    [SerializeField]
    [Header("NPC Model")]
    private Animator Skipper;
    private float animDelay = 7;
    protected override void Awake() {
        base.Awake();
       
    }
   
    void OnEnabled() {
        

    }
  
    void OnDisable() {
        
    }
    /// <summary>
    /// Init calls StopAllCoroutines, so the animation has to start after it.
    /// </summary>
    public override void OnShow() {
        cancelButton.onClick.AddListener(CancelQuest);
        waitButton.onClick.AddListener(Close);
        Init(Mimenia.SDK.Player.Current.BoatQuests.ActiveQuests);
        

        StartAnim(Skipper);



    }
   
    public override void OnHide() {
        cancelButton.onClick.RemoveAllListeners();
        waitButton.onClick.RemoveAllListeners();
        StopAllCoroutines();
    }
    public static void Show() {
        Mimenia.SDK.GUI.GUIManager.Instanse.GetWindow<UISkipBoat>().Open();
    }
    /// <summary>
    /// A quest's icon is its last reward that is neither basic currency nor experience, or else its
    /// first reward's icon. With 2 of 3 quests complete, skipboat_partial gets "2" and "3".
    /// </summary>
    private void Init(IList<QuestInfo> quests) {
        StopAllCoroutines();
        int i = 0;
        int completed = 0;
        foreach (QuestInfo q in quests) {
            ItemChecked item = rewardItems.getElement(i, true,true).GetComponent<ItemChecked>();
            Sprite current = q.rewards[0].Data.icon;
            foreach (var reward in q.rewards) {

                if (!reward.Data.id.Equals(ItemDatabase.instance.basicCurrencyId) && !reward.Data.id.Equals(ItemDatabase.instance.expId))
                {
                    current = reward.Data.icon;
                }
            
            }
            item.Init(current, q.state.Equals(Mimenia.SDK.Quests.QuestState.Complete));
            i++;
            if (q.state.Equals(Mimenia.SDK.Quests.QuestState.Complete)) {
                completed++;
            }
        }
        rewardText.text = Language.Get(RewardTextTag, new string[] { completed.ToString(), i.ToString() });
        string time = Mimenia.SDK.Tools.Clocks.SecToTime(Mimenia.SDK.Player.Current.BoatQuests.GetReturnTime());
        timeText.text = Language.Get(PenaltyTextTag, new string[] { Mimenia.SDK.Tools.Clocks.SecToTime(Mimenia.SDK.Player.Current.BoatQuests.GetReturnTime()) });
        // OnHide stops this coroutine together with the animation.
        StartCoroutine(PlaceBeforeText(timeText, time,timeIcon));
    }
    private void CancelQuest() {
        Mimenia.SDK.Player.Current.BoatQuests.SendCurrent();
        Close();

    }

    void StartAnim(Animator anim) {
        anim.CrossFade("Hello", 0);
        StartCoroutine(UpdateAnimation(anim));

    }

    /// <summary>
    /// Runs until StopAllCoroutines in OnHide or a later Init; Random.Range with ints 0 and 2
    /// yields 0 or 1 with equal chance.
    /// </summary>
    IEnumerator UpdateAnimation(Animator myAnimator)
    {
        while (true)
        {
            yield return new WaitForSeconds(animDelay);
            // Выбираем случайное состояние
            int randomState = Random.Range(0, 2);
			string nextState = randomState == 0 ? "Hello" : "Wait";
            // Переключаемся на новое состояние
              myAnimator.CrossFade(nextState, 0);
        }
    }

}
