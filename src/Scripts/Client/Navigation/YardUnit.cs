/*
 * Moves an animal unit inside its yard, reading its size and speed from the entity's data and
 * avoiding only the other units of the same yard.
 */
using System.Collections.Generic;
using Mimenia.SDK;
using UnityEngine;

public class YardUnit : Unit {
    protected new Collider collider;
    [SerializeField]
    protected float               speed = 1f;

    protected override void Awake() {
        base.Awake();

        collider = GetComponent<Collider>();
        if (appearancePrefab != null)
            SetupAppearance();
    }

    public void Set(Vector3 yardCenter, float yardWidth, float yardHeight) {
    }
    #region Overrides of Unit

    /// <summary>
    /// The half size is half of the entity's "size" value; for example, size 2 gives 1, and a unit
    /// without a View gives 0.25.
    /// </summary>
    protected override float GetHalfSize() {
        var size = 0.5f;
        if (View != null)
            size = FilterValues.GetValue(View.Entity.EntityData, "size", size);
        return size * 0.5f;
    }

    protected override float GetSpeed() {
        var speed = 1f;
        if (View != null)
            speed = FilterValues.GetValue(View.Entity.EntityData, "speed", speed);
        return speed;
    }
    
    /// <summary>
    /// Builds a new list from the yard's entities on each call, so the result lists only the units
    /// in this animal's yard.
    /// </summary>
    protected override List<Unit> GetOthers() {
        var yard = ((EntityAnimal)View.Entity).Yard;
        var lst = new List<Unit>(yard.Units.Count);
        foreach (var entity in yard.Units) {
            lst.Add(entity.unit);
        }

        return lst;
    }
    #endregion
}
