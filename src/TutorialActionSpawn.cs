/*
 * Ensures Count entities exist at the configured position, or instantiates Count prefab copies
 * there, optionally recording them as the owner's targets. Prefab instances go into a static pool
 * keyed by the root stage controller and are destroyed when it stops. The step completes within
 * Begin.
 */
using System;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Спавнит сущность. Если target = true то сущность записывается в список
/// </summary>
public class TutorialActionSpawn : Mimenia.SDK.Tutorial.TutorialAction
{
    public const string Name = "Entities/Spawn";

    /// <summary>
    /// Количество сущностей, которые должны быть на карте.
    /// </summary>
    [Tooltip("Количество сущностей, которые должны быть на карте.")]
    public byte Count = 1;

    public Option SpawnType;

    public bool SetTarget;

    /// <summary>
    /// Записывать существующие сущности в Target.
    /// </summary>
    public bool SetTargetExisting;

    [DatabaseEntryFilter]
    public EntityData Entity;

    public GameObject Object;

    [VectorPositioner]
    public Vector3 Position;

    /// <summary>
    /// Holds prefab instances per root controller; an entry is removed in RootOnStop once its
    /// objects are destroyed.
    /// </summary>
    private static Dictionary<ITutorialStageController, List<GameObject>> SpawnPool = new Dictionary<ITutorialStageController, List<GameObject>>();

    public enum Option
    {
        Entity,
        GameObject
    }

    protected override void Begin()
    {
        Vector3 position = Position;

        // SetTarget replaces the old targets rather than adding to them.
        if (SetTarget)
        {
            Owner.Targets.Clear();
            Owner.UITargets.Clear();
        }

        switch (SpawnType)
        {
            case Option.Entity:
            {
                List<EntityBase> entities = Mimenia.SDK.Player.Current.Entities.GetEntities(Entity);

                // Creates only the shortfall: with Count 3 and one entity present, i runs 2 then
                // 1, spawning two; if enough exist, nothing is created.
                for (int i = Count - 1; i >= entities.Count; i--)
                {
                    EntityBase entity = EntityBase.Create(Entity, position);

                    if (SetTarget)
                    {
                        Owner.Targets.Add(entity);
                    }

                    entity.ViewObjectCreate();
                }

                foreach (EntityBase entity in entities)
                {
                    // Entities without a parent are placed at the configured position, while those
                    // with a parent get the default placement.
                    if (entity.Parent == null)
                    {
                        entity.ViewObjectCreate(position);
                    }
                    else
                    {
                        entity.ViewObjectCreate();
                    }

                    if (SetTargetExisting)
                    {
                        Owner.Targets.Add(entity);
                    }
                }


            }
            break;

            case Option.GameObject:
            {
                // Removing before adding keeps the handler from being registered twice when
                // several spawn steps share one root.
                Root.OnStopEvent -= RootOnStop;
                Root.OnStopEvent += RootOnStop;

                var list = SpawnPool.GetOrNew(Root);

                // Unlike the entity case, this always creates Count instances, regardless of any
                // already spawned.
                for (int i = Count - 1; i >= 0; i--)
                {
                    GameObject instance = UnityEngine.Object.Instantiate(Object);
                    instance.transform.position = position;

                    list.Add(instance);

                    if (SetTarget)
                    {
                        Owner.UITargets.Add(instance);
                    }
                }
            }
            break;
        }

        // Camera restrictions are recomputed because the target lists changed.
        if (SetTarget || SetTargetExisting)
        {
            GameCamera.UpdateRestrictions();
        }

        Complete();
    }

    static void RootOnStop(ITutorialStageController _tutorialStageController)
    {
        // Unhooking first means each registration triggers cleanup only once.
        _tutorialStageController.OnStopEvent -= RootOnStop;

        var objects = SpawnPool.GetOrDefault(_tutorialStageController);

        if (objects == null)
        {
            return;
        }

        foreach (var gameObject in objects)
        {
            // Instances may already have been destroyed elsewhere, so Unity-null entries are
            // skipped.
            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        SpawnPool.Remove(_tutorialStageController);
    }
}
