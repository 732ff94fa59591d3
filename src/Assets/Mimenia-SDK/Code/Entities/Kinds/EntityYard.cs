/*
 * A pen entity that owns a list of animals and gives them a walk area. Animals join through
 * UnitAdd, and any destroyed entity is removed from the list through OnEntityDestroy. GetPath
 * creates a UnitPath child with a flat collider the size of the yard when the view has none.
 * Destroy detaches every animal before removing the yard.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public class EntityYard : EntityBase
    {
        public readonly List<EntityAnimal> Units = new List<EntityAnimal>();

        /// <summary>
        /// The "unit" value gives an EntityData id; the default -1 normally gives null.
        /// </summary>
        public EntityData UnitType { get { return EntityDatabase.instance[(int)FilterValues.GetValue(EntityData, "unit", -1)]; } }
        public int MaxUnits { get { return (int)FilterValues.GetValue(EntityData, "max", 1); } }
        /// <summary>
        /// Width maps to x and height to depth, both defaulting to 2.
        /// </summary>
        public Vector2 YardSize { get { return new Vector2(FilterValues.GetValue(EntityData, "width", 2), FilterValues.GetValue(EntityData, "height", 2)); } }

        protected override void Init()
        {
            base.Init();
            OnEntityDestroy += OnAnyDestroy;
        }

        void OnAnyDestroy(EntityBase _entity, bool _isClearing)
        {
            // Non-animal entities cast to null, which is not in the list, so nothing is removed.
            Units.Remove(_entity as EntityAnimal);
        }

        public void UnitAdd(EntityAnimal _animal, bool _placeInside)
        {
            // Nothing stops the same animal from being added twice.
            Units.Add(_animal);
            _animal.Yard = this;
            // The animal is moved to the yard's position only when asked and when the yard has a
            // view.
            if (_placeInside && ViewObject != null)
            {
                _animal.ViewObjectWorldPosition = ViewObjectWorldPosition;
            }
        }

        public UnitPath GetPath()
        {
            // Without a view there is no path.
            if (ViewObject == null) return null;
            var path = ViewObject.GetComponentInChildren<UnitPath>();
            if (path == null)
            {
                path = new GameObject("Path").AddComponent<UnitPath>();
                path.transform.SetParent(ViewObjectTransform, false);
                var size = YardSize;
                // The collider has zero height and covers the yard's width and depth.
                path.gameObject.AddComponent<BoxCollider>().size = new Vector3(size.x, 0f, size.y);
            }
            return path;
        }

        public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
        {
            // Unsubscribes first so the base destroy cannot call back into this yard.
            OnEntityDestroy -= OnAnyDestroy;
            foreach (var animal in Units) animal.Yard = null;
            Units.Clear();
            base.Destroy(_isClearing, _removeViewObject);
        }
    }
}
