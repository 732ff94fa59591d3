/*
 * Gives the current player experience points, either a fixed amount or enough to reach a level,
 * plus GiveExp. It can complete only after the experience slider animation ends.
 */
using Mimenia.SDK;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tutorial;

public class TutorialActionGiveExp : TutorialAction {
    public enum Type : int {
        ExactValue,
        ToLevel,
        ToNextLevel,
    }
    public const string Name = "Player/GiveEXP";

    public int GiveExp;
    public Type GiveType = Type.ToNextLevel;
    public int Level = -1;
    public bool WaitForAnim = true;

    protected override void Begin() {
        var exp = 0;
        // ExactValue adds nothing here, so only GiveExp is given. For example, if ToNextLevel
        // needs 150 and GiveExp is 10, then 160 is given.
        switch (GiveType) {
            case Type.ToLevel:
                exp = _PlayerExperience.ExpNeedToLevel(Mimenia.SDK.Player.Current, Level);
                break;
            case Type.ToNextLevel:
                exp = _PlayerExperience.ExpNeedToLevel(Mimenia.SDK.Player.Current);
                break;
        }
        exp += GiveExp;
        
        // A total of zero or less gives no item and completes at once.
        if (exp > 0) {
            Mimenia.SDK.Player.Current.Items.AddItem(ItemDatabase.instance.expId, exp, null, StatisticTag.Exp, ProcessMethod.ExecuteStepByStep);
        } else {
            Complete();
            return;
        }
        if (WaitForAnim) {
            UICountSlider.OnAnimationEnd += WaitForEnd;
        } else {
            Complete();
        }
    }

    void WaitForEnd(Item _item) {
        // Animation ends for other items are ignored, so only the experience slider finishing
        // completes the action.
        if (_item.id != ItemDatabase.instance.expId) {
            return;
        }
        Complete();
    }

    protected override void End() {
        // The handler added in Begin is removed, whether or not the animation has ended.
        if (WaitForAnim) {
            UICountSlider.OnAnimationEnd -= WaitForEnd;
        }
    }
}
