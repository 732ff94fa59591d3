/*
 * Restores the click state of one clicker group for the current player, found by ClickerID.
 */
using Mimenia.SDK.Plugins;
using Mimenia.SDK.Tutorial;

public class TutorialActionClickerRestore : TutorialAction {
    public const string Name = "Misc/ResoreClickers";

    public int ClickerID = -1;

    protected override void Begin() {
        // Without a clicker manager or a matching group, the action completes and nothing changes.
        if (ClickerManager.Instance == null) {
            Complete();
            return;
        }

        var group = ClickerManager.Instance.FindGroup<ClickerManager.ClickerGroup>(ClickerID);
        if (group != null) {
            Mimenia.SDK.Player.Current.Clickers.SetClicks(group);
        }
        
        Complete();
    }
}
