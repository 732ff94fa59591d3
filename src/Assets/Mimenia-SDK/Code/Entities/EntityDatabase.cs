/*
 * Loads the entity catalogue once from the Resources text asset "Databases/Entities". It maps each
 * EntityData id to its resource path and builds the list of default world entities. Lookups load
 * the EntityData asset again by path on each call. GetProducer searches the entries for the entity
 * whose job queue lists a given product.
 */
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Prime31;
using UnityEngine;

namespace Mimenia.SDK
{
    public class EntityDatabase
    {
        static EntityDatabase _instance;
        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        public static EntityDatabase instance { get { return _instance ?? (_instance = new EntityDatabase(Resources.Load<TextAsset>("Databases/Entities").text)); } }

        readonly Dictionary<int, string> paths = new Dictionary<int, string>();
        public readonly List<EntitiesController.EntityDefault> Defaults = new List<EntitiesController.EntityDefault>();

        EntityDatabase(string _json)
        {
            var data = (JsonObject)Json.decode(_json);
            foreach (var path in JSONHelper.Get<JsonArray>(data, "entities", null))
            {
                // Each asset is loaded to read its id; if two assets share an id, the later path
                // replaces the earlier one.
                paths[Resources.Load<EntityData>((string)path).id] = (string)path;
            }
            foreach (JsonObject entry in JSONHelper.Get<JsonArray>(data, "defaults", null))
            {
                var position = JSONHelper.Get<JsonArray>(entry, "position", null);
                Defaults.Add(new EntitiesController.EntityDefault
                {
                    ID = (ushort)(EntityID.DefaultFlag | JSONHelper.Get(entry, "id", 0)),
                    Entity = JSONHelper.Get(entry, "entity", 0),
                    Position = new Vector3(position[0].Cast(0f), position[1].Cast(0f), position[2].Cast(0f))
                });
            }
        }

        public EntityData this[int _id]
        {
            get
            {
                string path;
                // An unknown id gives null instead of throwing.
                return paths.TryGetValue(_id, out path) ? Resources.Load<EntityData>(path) : null;
            }
        }

        public EntityData GetProducer(int _itemId)
        {
            // Dictionary key order is unspecified, so if several entities make the item, which one
            // is returned is not fixed.
            foreach (var id in paths.Keys)
            {
                var settings = this[id].GetSettings<ComponentJobQueueSettings>();
                if (settings != null && settings.Products.Contains(_itemId)) return this[id];
            }
            return null;
        }
    }
}
