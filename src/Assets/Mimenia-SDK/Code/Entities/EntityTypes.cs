using System;

namespace Mimenia.SDK.Entities
{
    /// <summary>
    /// What kind of producer or map object an entity is.
    /// </summary>
    public enum EntityCategory : byte
    {
        None = 0,
        Farm,
        Factory,
        Yard,
        Animal,
        Plant,
        Storage,
        Port,
        Trader,
        NPC,
        Road,
        Daily,
        Ancient,
        Builder,
    }

    /// <summary>
    /// State of an entity, set by its component data by priority.
    /// </summary>
    public enum EntityState : byte
    {
        NONE = 0,
        IDLE,
        PRODUCE,
        STATIC,
    }

    public enum EntityType : byte
    {
        None = 0,
    }

    public class EntityLevelData
    {
    }

    /// <summary>
    /// Entity ids: the high bit marks an entity placed on the map by default.
    /// </summary>
    public static class EntityID
    {
        public const ushort DefaultFlag = 0x8000;

        public static bool GetDefault(ushort _id) { return (_id & DefaultFlag) != 0; }
        public static ushort GetID(ushort _id) { return (ushort)(_id & ~DefaultFlag); }
    }

    /// <summary>
    /// Null-safe invoke used by EntityBase (plain statics, not extensions: the global Extensions class has those).
    /// </summary>
    public static class Extensions
    {
        public static void Execute<T>(Action<T> _action, T _arg)
        {
            if (_action != null) _action(_arg);
        }

        public static void Execute<T1, T2>(Action<T1, T2> _action, T1 _arg1, T2 _arg2)
        {
            if (_action != null) _action(_arg1, _arg2);
        }
    }

    public interface IEntityView
    {
        void Init(EntityBase _entity, EntityData _data);
    }
}
