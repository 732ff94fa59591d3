/*
 * Shows an arrow prefab beside the world object that the current tutorial stage's floating GUI
 * points at. The static Handles map keeps one active action per stage controller (Root), and a
 * newer action for the same Root removes the older one's subscriptions and arrow. Begin completes
 * at once; after that the arrow is driven by FloatingGUI visibility events through
 * CheckVisibility, and OnRootStop tears it down when the stage stops. Hiding is delayed by a short
 * coroutine so that a quick hide and show does not destroy and respawn the arrow.
 */
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionArrowPrefab : TutorialAction {
    public const string Name = "Misc/ArrowPrefab";

    [Tooltip("Если оставить пустым - отключает спавн префаба.")]
    public GameObject Prefab;

    /// <summary>
    /// One entry per stage controller; Begin replaces an existing entry, and
    /// Clear(ITutorialStageController) removes it.
    /// </summary>
    private static Dictionary<ITutorialStageController, TutorialActionArrowPrefab> Handles
            = new Dictionary<ITutorialStageController, TutorialActionArrowPrefab>();

    private GameObject existing;
    /// <summary>
    /// Non-null while a delayed removal is pending, so that a second removal is not started on top
    /// of it.
    /// </summary>
    private Coroutine  destroyRoutine;

    protected override void Begin() {
        if (Prefab == null) {
            // Если присланный префаб - null, то предполагается, что для этой стадии не нужен показ префаба.
            Clear(Root);
            Complete();
            return;
        }

        TutorialActionArrowPrefab action;
        if (Handles.TryGetValue(Root, out action)) {
            FloatingGUI.OnVisibility -= action.CheckVisibility;
            Root.OnStopEvent -= action.OnRootStop;
            Clear(action);
            Handles.Remove(Root);
        }

        Root.OnStopEvent += OnRootStop;

        FloatingGUI.OnVisibility += CheckVisibility;

        Handles.Add(Root, this);

        // The action completes at once, while the arrow keeps following visibility events until
        // the stage stops or a later action replaces it.
        Complete();
    }

    private void CheckVisibility(FloatingElement _floatingElement, bool _isVisible) {
        // Check if visibility update is for my elements
        if (FloatingGUI.FindOwner(_floatingElement) != Root) {
            return;
        }

        if (_isVisible) {
            // Show
            var target = _floatingElement.GetTarget(_transform => !(_transform is RectTransform));
            if (target == null || target.GetComponent<Rigidbody>()) {
                if (existing != null && destroyRoutine == null) {
                    destroyRoutine = StartCoroutine(DestroyTimeout());
                }
                return;
            }

            if (destroyRoutine != null) {
                StopCoroutine(destroyRoutine);
            }

            destroyRoutine = null;

            if (existing == null) {
                existing = Instantiate(Prefab);
                TweenScaleMulti.Begin(existing.gameObject, 0.75f, existing.transform.localScale,
                                 new[] {Vector3.one * 0.05f, Vector3.one * 1.1f, Vector3.one});
            }

            // The offset moves the arrow to a corner of the object's footprint; for example, a
            // MapSize of (2,1,4) adds (1,0,-2), which gives (0.9,0,-2.1).
            var offset = new Vector3(-0.1f, 0f, -0.1f);

            var mapObject = target.GetComponent<MapObject>();
            if (mapObject == null) {
                var boxCollider = target.GetComponentInChildren<BoxCollider>();
                if (boxCollider != null) {
                    offset += Vector3.Scale(boxCollider.size, new Vector3(0.5f, 0f, -0.5f));
                }
            } else {
                offset += Vector3.Scale(mapObject.data.MapSize, new Vector3(0.5f, 0f, -0.5f));
            }

            existing.transform.position = target.position + offset;
        } else if (existing != null && destroyRoutine == null) {
            destroyRoutine = StartCoroutine(DestroyTimeout());
        }
    }

    private static void Clear(ITutorialStageController _root) {
        TutorialActionArrowPrefab action;
        if (Handles.TryGetValue(_root, out action)) {
            FloatingGUI.OnVisibility -= action.CheckVisibility;
            _root.OnStopEvent -= action.OnRootStop;
            Clear(action);
            Handles.Remove(_root);
        }
    }

    private static void Clear(TutorialActionArrowPrefab _handle) {
        if (_handle != null && _handle.existing != null) {
            DestroyAnimated(_handle.existing);
            _handle.existing = null;
        }
    }

    /// <summary>
    /// The 0.1 s wait lets a show event that arrives in the meantime stop this coroutine and keep
    /// the arrow.
    /// </summary>
    private IEnumerator DestroyTimeout() {
        yield return new WaitForSeconds(0.1f);
        
        DestroyAnimated(existing);

        existing = null;
    }

    private static void DestroyAnimated(GameObject _obj) {
        if (_obj == null)
            return;

        TweenScaleMulti.Begin(_obj, 0.75f, _obj.transform.localScale,
                         new[] {Vector3.one, Vector3.one * 1.1f, Vector3.one * 0.05f});
        // The object is destroyed after the same 0.75 s that the shrink tween runs.
        Destroy(_obj, 0.75f);
    }

    void OnRootStop(ITutorialStageController _tutorialStageController) {
        Root.OnStopEvent -= OnRootStop;
        Clear(Root);
        FloatingGUI.OnVisibility -= CheckVisibility;

        Complete();
    }
}
