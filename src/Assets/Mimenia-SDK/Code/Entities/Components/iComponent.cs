/*
 * Defines the entity component model. A ComponentBase is a ScriptableObject asset that creates one
 * ComponentData per entity through MakeData and may expose shared settings. ComponentData keeps
 * its owning entity and those settings. It gives empty defaults for state, view, destroy and save
 * hooks, so subclasses override only the hooks they need.
 */
using Prime31;
using UnityEngine;

namespace Mimenia.SDK.Entities
{
    public interface iComponent
    {
        iComponentData MakeData(EntityBase _entity);
    }

    public interface iComponentSettings
    {
    }

    public interface iComponentData
    {
        void OnStateChanged(byte _state);
        int GetPriority();
        void OnViewEnable(EntityView _view);
        void OnViewDisable();
        void Destroy();
        JsonObject Serialize();
        void Deserialize(JsonObject _data);
        string NameShort();
        iComponentSettings GetSettings { get; }
    }

    public abstract class ComponentBase : ScriptableObject, iComponent
    {
        public abstract iComponentData MakeData(EntityBase _entity);
        public virtual iComponentSettings GetSettings { get { return null; } }
    }

    public abstract class ComponentData : iComponentData
    {
        public EntityBase Entity { get; private set; }
        readonly iComponentSettings settings;

        /// <summary>
        /// This constructor leaves Entity and the settings null.
        /// </summary>
        protected ComponentData() { }

        protected ComponentData(EntityBase _entity, iComponentSettings _settings)
        {
            Entity = _entity;
            settings = _settings;
        }

        public iComponentSettings GetSettings { get { return settings; } }
        public virtual void OnStateChanged(byte _state) { }
        public virtual int GetPriority() { return 0; }
        public virtual void OnViewEnable(EntityView _view) { }
        public virtual void OnViewDisable() { }
        public virtual void Destroy() { }
        /// <summary>
        /// Returning null means the component has nothing to save.
        /// </summary>
        public virtual JsonObject Serialize() { return null; }
        public virtual void Deserialize(JsonObject _data) { }
        /// <summary>
        /// The default is the type name; subclasses return short keys such as "an" or "jq".
        /// </summary>
        public virtual string NameShort() { return GetType().Name; }
    }

    public class ComponentConveyorData : ComponentData
    {
    }
}
