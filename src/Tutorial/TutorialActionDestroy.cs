/*
 * Destroys the stage's targets, either at once or after shrinking them for about a second. With
 * FirstTargetOnly set, only one target is removed: the first entity, or a non-UI UI target if no
 * entity qualifies. The coroutine takes copies of both target lists and then destroys those
 * copies.
 */
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;

public class TutorialActionDestroy : TutorialAction {
    public const string Name = "Entities/Destroy";

    public bool FirstTargetOnly = true;

    public bool UseAnimation = true;

    protected override void Begin() {
        if (!UseAnimation) {
            DestroyTargets(Owner.Targets, Owner.UITargets);
            Complete();
        } else {
            // With FirstTargetOnly, the first entity with a view object is picked, and the UI
            // targets are used only if no entity was picked.
            var trans = new List<Transform>(Owner.Targets.Count + Owner.UITargets.Count);
            foreach (var target in Owner.Targets) {
                if (target == null || target.ViewObject == null)
                    continue;
                trans.Add(target.ViewObjectTransform);
                if (FirstTargetOnly) {
                    break;
                }
            }
            if (!FirstTargetOnly || trans.Count == 0)
                foreach (var target in Owner.UITargets) {
                    if (target == null || target.transform is RectTransform)
                        continue;
                    trans.Add(target.transform);
                    if (FirstTargetOnly) {
                        break;
                    }
                }

            if (trans.Count >= 0)
                StartCoroutine(routine(trans));
            else
                Complete();
        }
    }

    IEnumerator routine(List<Transform> _targets) {
            // The lists are copied before any wait, so later changes to Owner's targets do not
            // change what is destroyed.
            var entities = Owner.Targets.ToArray();
            var uiTargets = Owner.UITargets.ToArray();
            
            yield return null;
            
            var time = 0f;
            while (time < 1f) {
                for (var i = _targets.Count - 1; i >= 0; i--) {
                    var target = _targets[i];
                    if (target != null)
                        target.localScale *= 1f - 0.05f*Time.deltaTime*60f;
                }
                time += Time.deltaTime;
                yield return null;
            }

            DestroyTargets(entities, uiTargets);

            Complete();
        }


    /// <summary>
    /// Entities are handled before UI targets, so with FirstTargetOnly the first non-null entity is
    /// destroyed and no UI target is touched.
    /// </summary>
    void DestroyTargets(IList<EntityBase> _entities, IList<GameObject> _uiTargets) {
        foreach (var target in _entities) {
            if (target == null)
                continue;
            target.Destroy(false, true);
            if (FirstTargetOnly)
                return;
        }

        foreach (var target in _uiTargets) {
            // UI elements with a RectTransform are never destroyed here.
            if (target == null || target.transform is RectTransform)
                continue;
            Destroy(target);
            if (FirstTargetOnly)
                return;
        }
    }
}
