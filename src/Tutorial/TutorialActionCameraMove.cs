/*
 * Points the camera at the stage's first entity target or, if there is none, at its first non-UI
 * UI target, then follows it and zooms. If there is no usable target, the action completes without
 * moving. Each branch of Begin completes right away, and OnReach also unsubscribes and completes
 * when the camera reports that it has arrived.
 */
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionCameraMove : TutorialAction {
    public const string Name        = "Camera/Move";
    public const string Description = "Двигает камеру к цели.";

    public GameCamera.ZoomLevel Zoom;

    public bool Instant;

    protected override void Begin() {
        GameCamera.instance.onCameraReach += OnReach;

        if (Owner.Targets.Count > 0) {
            DoMove(Owner.Targets[0].ViewObjectTransform);
            Complete();
        } else if (Owner.UITargets.Count > 0 && !(Owner.UITargets[0].transform is RectTransform)) {
            DoMove(Owner.UITargets[0].transform);
            Complete();
        } else {
            Complete();
        }
    }

    private void OnReach() {
        GameCamera.instance.onCameraReach -= OnReach;
        Complete();
    }

    private void DoMove(Transform _transform) {
        if (Instant) {
            // With Instant, the camera jumps to the target before following and zooming without
            // animation.
            GameCamera.instance.ShowInstant(_transform.position);
        }
        GameCamera.instance.Follow(_transform);
        GameCamera.instance.Zoom(Zoom, Instant);
    }
}
