/*
 * Slides the camera from where it is to a fixed position over Duration seconds, after stopping any
 * follow, then snaps it exactly to the position and completes.
 */
using System.Collections;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionCameraMoveAt : TutorialAction {
    public const string Name = "Camera/MoveAt";

    public Vector3 CameraTransformPosition;
    public float Duration;

    protected override void Begin() {
        GameCamera.instance.StopFollow();
        StartCoroutine(Mover());
    }

    protected override void End() {
        StopAllCoroutines();
    }

    IEnumerator Mover() {
        var trans = GameCamera.instance.transform;
        var startPos = trans.position;

        float progress = 0f;
        
        do {
            // Progress grows by deltaTime/Duration and stops at 1; for example, Duration 2 at 0.02
            // s per frame takes 100 frames.
            progress = Mathf.Min(progress + Time.deltaTime / Duration, 1f);
            GameCamera.instance.MoveTo(Vector3.Lerp(startPos, CameraTransformPosition, progress));
            yield return null;
        } while ((trans.position - CameraTransformPosition).sqrMagnitude > 0.25f);
        yield return null;
        GameCamera.instance.MoveTo(CameraTransformPosition);
        Complete();
    }
}
