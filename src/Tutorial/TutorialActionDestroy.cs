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
            var lst1 = Owner.Targets.ToArray();
            var lst2 = Owner.UITargets.ToArray();
            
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

            DestroyTargets(lst1, lst2);

            Complete();
        }


    void DestroyTargets(IList<EntityBase> _lst1, IList<GameObject> _lst2) {
        foreach (var target in _lst1) {
            if (target == null)
                continue;
            target.Destroy(false, true);
            if (FirstTargetOnly)
                return;
        }

        foreach (var target in _lst2) {
            if (target == null || target.transform is RectTransform)
                continue;
            Destroy(target);
            if (FirstTargetOnly)
                return;
        }
    }
}
