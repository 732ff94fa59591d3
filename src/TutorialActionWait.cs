/*
 * Completes after Seconds, optionally hiding the owner's targets for that time and restoring them
 * when the step ends.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using System.Collections.Generic;

public class TutorialActionWait : TutorialAction
{
    public const string Name = "Misc/Wait";
    /// <summary>
    /// Удаляет Targets на время ожидания.
    /// </summary>
    public bool TemporaryRemoveTargets;
    public float Seconds;

    private List<EntityBase> targets;
    private List<UnityEngine.GameObject> uiTargets;

    protected override void Begin()
    {
        if (TemporaryRemoveTargets)
        {
            // The copies are taken before clearing, because the owner's lists are cleared in
            // place.
            targets = new List<EntityBase>(Owner.Targets);
            uiTargets = new List<UnityEngine.GameObject>(Owner.UITargets);
            Owner.Targets.Clear();
            Owner.UITargets.Clear();
            GameCamera.UpdateRestrictions();
        }

        CompleteDelayed(Seconds);
    }

    protected override void End()
    {
        if (TemporaryRemoveTargets)
        {
            // Any targets added during the wait stay, and the saved ones are appended after them.
            Owner.Targets.AddRange(targets);
            Owner.UITargets.AddRange(uiTargets);
            targets = null;
            uiTargets = null;
            GameCamera.UpdateRestrictions();
        }
    }
}
