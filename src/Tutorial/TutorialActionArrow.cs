/*
 * Points the tutorial's floating GUI at the stage's targets, either as a single arrow or as a hand
 * gesture moving between targets, and then completes at once. Everything shown earlier for the
 * stage is hidden first, so the Hide mode, which has no case of its own, only clears. The two
 * target lists on Owner are walked in an order set by the mode, and null entries are skipped
 * throughout.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionArrow : TutorialAction {
    public enum Mode : byte { FirstEntity, FirstUI, UI2Entity, Entity2UI, Hide, UIs, Entities }

    public const string Name = "Misc/Arrow";
    public Mode    ArrowMode;
    public Vector3 Side = Vector3.zero;
    public float ArrowRotation;

    protected override void Begin() {
        // Any floating GUI left from an earlier arrow action for this stage is removed before the
        // new one is drawn.
        FloatingGUI.Hide(Root);

        switch (ArrowMode) {
                case Mode.FirstEntity:
                    foreach (var target in Owner.Targets) {
                        if (target == null)
                            continue;
                        FloatingGUI.ArrowShow(Root, target.ViewObjectTransform, Side, ArrowRotation);
                        // This break leaves only the foreach, so the arrow is placed on the first
                        // non-null entity and no other.
                        break;
                    }
                    break;
                case Mode.FirstUI:
                    foreach (var target in Owner.UITargets) {
                        if (target == null)
                            continue;
                        FloatingGUI.ArrowShow(Root, target.transform, Side, ArrowRotation);
                        break;
                    }
                    break;
                case Mode.UI2Entity:
                    foreach (var target in Owner.UITargets) {
                        if (target == null)
                            continue;
                        // The hand gesture starts at the first non-null UI target, and each
                        // non-null entity target is then added as a further step.
                        FloatingGUI.HandBegin(Root, target.transform, Easing.easeInOutBack);
                        break;
                    }
                    foreach (var target in Owner.Targets) {
                        if (target == null)
                            continue;
                        FloatingGUI.HandAppend(Root, target.ViewObjectTransform, Easing.easeInOutCirc);
                    }
                    break;
                case Mode.Entity2UI:
                    foreach (var target in Owner.Targets) {
                        if (target == null)
                            continue;
                        // Mirror of UI2Entity: the gesture starts at the first entity and then
                        // visits every non-null UI target.
                        FloatingGUI.HandBegin(Root, target.ViewObjectTransform, Easing.easeInOutBack);
                        break;
                    }
                    foreach (var target in Owner.UITargets) {
                        if (target == null)
                            continue;
                        FloatingGUI.HandAppend(Root, target.transform);
                    }
                    break;
                case Mode.Entities:
                    foreach (var target in Owner.Targets) {
                        if (target == null)
                            continue;
                        // HandAppend is called without a HandBegin here, so the steps are added
                        // without a separate starting point.
                        FloatingGUI.HandAppend(Root, target.ViewObjectTransform, Easing.easeInOutCirc);
                    }
                    break;
                case Mode.UIs:
                    foreach (var target in Owner.UITargets) {
                        if (target == null)
                            continue;
                        FloatingGUI.HandAppend(Root, target.transform, Easing.easeInOutBack);
                    }
                    break;
        }
        
        Complete();
    }

    /// <summary>
    /// Sets the mode, side and rotation together and returns this action so calls can be chained;
    /// the defaults are FirstEntity, a zero side and no rotation.
    /// </summary>
    public TutorialActionArrow Set(Mode _arrowMode = Mode.FirstEntity, Vector3 _side = new Vector3(), float _rotation = 0f) {
        ArrowMode = _arrowMode;
        Side = _side;
        ArrowRotation = _rotation;
        return this;
    }
}
