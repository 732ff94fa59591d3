/*
 * Declares the entity enums, the ID helpers that mark default entities with the top bit of a
 * 16-bit ID, delegate helpers that invoke only when a delegate is set, and the view initialisation
 * interface.
 */
using System;

namespace Mimenia.SDK.Entities
{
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

    public static class EntityID
    {
        /// <summary>
        /// This is the top bit of a ushort, which leaves 15 bits for the ID itself.
        /// </summary>
        public const ushort DefaultFlag = 0x8000;

        public static bool GetDefault(ushort _id) { return (_id & DefaultFlag) != 0; }
        /// <summary>
        /// Clears the flag: 0x8005 gives 5.
        /// </summary>
        public static ushort GetID(ushort _id) { return (ushort)(_id & ~DefaultFlag); }
    }

    public static class Extensions
    {
        /// <summary>
        /// Does nothing when the delegate is null, so an event with no subscribers is skipped.
        /// </summary>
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
