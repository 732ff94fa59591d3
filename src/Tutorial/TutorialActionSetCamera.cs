/*
 * Switches the active game camera to one found under a target, or back to the game camera's own.
 */
using UnityEngine;
using Mimenia.SDK.Tutorial;
public class TutorialActionSetCamera : TutorialAction
{
	public enum Mode
	{
		Set = 0,
		Reset = 1,
	}

	public new const string Name = "Camera/ChangeCamera";

	public Mode SetMode;

	protected override void Begin()
	{
		switch (SetMode)
		{
		case Mode.Set:
			// Entity views are searched first, then UI targets; the first Camera found anywhere in
			// their children wins. If none is found, the active camera is left as it was.
			foreach (Mimenia.SDK.Entities.EntityBase target in Owner.Targets)
			{
				if (target.ViewObject == null)
				{
					continue;
				}
				Camera entityCamera = target.ViewObject.GetComponentInChildren<Camera>();
				if (entityCamera != null)
				{
					GameCamera.instance.CameraActive = entityCamera;
					Complete();
					return;
				}
			}
			foreach (GameObject uiTarget in Owner.UITargets)
			{
				Camera uiCamera = uiTarget.GetComponentInChildren<Camera>();
				if (uiCamera != null)
				{
					GameCamera.instance.CameraActive = uiCamera;
					Complete();
					return;
				}
			}
			break;
		case Mode.Reset:
			// Reset ignores the targets completely.
			GameCamera.instance.CameraActive = GameCamera.instance.camera;
			break;
		}
		Complete();
	}
}
