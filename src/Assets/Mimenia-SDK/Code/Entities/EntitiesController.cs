/*
 * Holds the live entities of a player's world, assigns their IDs, and starts them and runs their
 * job queues each frame. It also saves and rebuilds the whole set. On load it destroys the current
 * entities, recreates the database defaults, then the saved entities, and then creates the view
 * objects for all of them.
 */
using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public class EntitiesController : PlayerStored
    {
        public const string NameShort = "ent", NameFull = "Entities";

        [Serializable]
        public class EntityDefault
        {
            public ushort ID;
            public int Entity;
            public Vector3 Position { get; set; }
        }

        readonly List<EntityBase> entities = new List<EntityBase>();
        /// <summary>
        /// Entities waiting for their Start call, which Update makes on its next run.
        /// </summary>
        readonly List<EntityBase> starts = new List<EntityBase>();

        public Transform Transform { get { return transform; } }

        public void AddEntity(EntityBase _entity)
        {
            // ID 0 means unassigned. The lowest free ID from 1 upward is used: with 1, 2 and 4
            // taken, the entity gets 3.
            if (_entity.ID == 0)
            {
                ushort id = 1;
                while (GetEntityByID(id) != null) id++;
                _entity.ID = id;
            }
            entities.Add(_entity);
        }

        public void RemoveEntity(EntityBase _entity, bool _isClearing)
        {
            entities.Remove(_entity);
            starts.Remove(_entity);
        }

        public void RegisterStart(EntityBase _entity) { starts.Add(_entity); }

        public EntityBase GetEntityByID(ushort _id) { return entities.Find(_e => _e.ID == _id); }

        public List<T> GetEntities<T>() where T : EntityBase
        {
            var result = new List<T>();
            foreach (var entity in entities)
            {
                var typed = entity as T;
                if (typed != null) result.Add(typed);
            }
            return result;
        }

        public List<EntityBase> GetEntities(EntityData _data) { return entities.FindAll(_e => _e.EntityData == _data); }
        public List<EntityBase> GetEntities(EntityCategory _category) { return entities.FindAll(_e => _e.EntityData.Category == _category); }

        /// <summary>
        /// Only the first recipe's item is tested, and any shared tag bit is a match: a mask of
        /// 0b0110 matches a TagMask of 0b0100.
        /// </summary>
        public List<EntityBase> GetEntities(EntityCategory _category, int _itemTagMask)
        {
            return entities.FindAll(_e =>
            {
                var settings = _e.GetSettings<ComponentJobQueueSettings>();
                return _e.EntityData.Category == _category && settings != null && settings.RecipeList.Count > 0 && (settings.RecipeList[0].Item.Data.TagMask & _itemTagMask) > 0;
            });
        }

        public EntityBase GetEntity(EntityData _data) { return entities.Find(_e => _e.EntityData == _data); }
        public T GetEntity<T>() where T : EntityBase { return (T)entities.Find(_e => _e is T); }

        public int storageCount()
        {
            int count = 0;
            foreach (var entity in entities)
            {
                var jobs = entity.GetData<ComponentJobQueueData>();
                if (jobs != null) count += jobs.StoredCount();
            }
            return count;
        }

        void Update()
        {
            // The pending list is copied and cleared before the Start calls, so entities
            // registered during a Start wait until the next frame.
            if (starts.Count > 0)
            {
                var list = starts.ToArray();
                starts.Clear();
                foreach (var entity in list) entity.Start();
            }
            // Loops over a copy and checks membership, so an entity removed by an earlier update
            // in the same pass is skipped.
            foreach (var entity in entities.ToArray())
            {
                var jobs = entities.Contains(entity) ? entity.GetData<ComponentJobQueueData>() : null;
                if (jobs != null) jobs.Update();
            }
        }

        public override JsonObject Serialize()
        {
            var list = new JsonArray();
            foreach (var entity in entities)
            {
                entity.BeforeSerialize();
                list.Add(entity.Serialize());
            }
            return new JsonObject { { "e", list } };
        }

        public override void Deserialize(JsonObject _data)
        {
            // Existing entities are destroyed with _isClearing true before the saved state is
            // rebuilt.
            foreach (var entity in entities.ToArray()) entity.Destroy(true);
            starts.Clear();

            var database = EntityDatabase.instance;
            foreach (var entry in database.Defaults)
            {
                // Defaults are created first, each at its configured position with its flagged ID.
                var entity = EntityBase.Create(database[entry.Entity], entry.Position, entry.ID, this);
                entity.Defaults = entry;
            }
            foreach (JsonObject json in JSONHelper.Get(_data, "e", new JsonArray()))
            {
                var entity = EntityBase.Create(json, this);
                // Entries for which Create returns null are skipped.
                if (entity != null) entity.AfterDeserialize(json);
            }
            // Views are created only after every entity exists.
            foreach (var entity in entities.ToArray()) entity.ViewObjectCreate();
            Map.a = true;
        }
    }
}
