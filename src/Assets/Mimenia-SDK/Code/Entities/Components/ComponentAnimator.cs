/*
 * Gives an entity a per-entity wrapper for its view's Animator. Bool parameters are stored in a
 * dictionary and pushed again whenever a view becomes enabled. The Animator reference is held only
 * between OnViewEnable and OnViewDisable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public class ComponentAnimator : ComponentBase
    {
        public override iComponentData MakeData(EntityBase _entity) { return new ComponentAnimatorData(_entity); }
    }

    public class ComponentAnimatorData : ComponentData
    {
        /// <summary>
        /// Keeps the last value for each bool hash, so a view created later starts in the same
        /// animation state.
        /// </summary>
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        Animator animator;

        public ComponentAnimatorData(EntityBase _entity) : base(_entity, null) { }

        public void SetBool(int _hash, bool _value)
        {
            bools[_hash] = _value;
            if (animator != null) animator.SetBool(_hash, _value);
        }

        public void SetTrigger(int _hash)
        {
            // Triggers are not stored, so a trigger fired while no view is attached is dropped.
            if (animator != null) animator.SetTrigger(_hash);
        }

        public void SetTrigger(string _name)
        {
            SetTrigger(Animator.StringToHash(_name));
        }

        public override void OnViewEnable(EntityView _view)
        {
            // Takes the first Animator found among the view's children. If the view has none, the
            // stored bools wait for the next view.
            animator = _view.GetComponentInChildren<Animator>();
            if (animator == null) return;
            foreach (var pair in bools)
            {
                animator.SetBool(pair.Key, pair.Value);
            }
        }

        public override void OnViewDisable() { animator = null; }

        public override string NameShort() { return "an"; }
    }
}
