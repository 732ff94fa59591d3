// Stand-in for Unity's engine: Object.Instantiate, a deep copy of a hierarchy with its serialized field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (component != null)
                go = component.gameObject;
            if (go != null)
            {
                GameObject root = CopyHierarchy(go, null, map);
                root.name = go.name + "(Clone)";
                root.transform.m_LocalPosition = go.transform.position;
                root.transform.m_LocalRotation = go.transform.rotation;
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    Component source = pair.Key as Component;
                    if (source != null)
                    {
                        Component copy = (Component)pair.Value;
                        copy.hideFlags = source.hideFlags;
                        if (source is Behaviour)
                            ((Behaviour)copy).m_Enabled = ((Behaviour)source).m_Enabled;
                        CopyFields(source, copy, map);
                    }
                }
                if (root.activeSelf)
                    Lifecycle.Activate(root);
                return component != null ? map[component] : root;
            }
            Object clone = (Object)NewInstance(original.GetType());
            CopyFields(original, clone, map);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            Transform t = source.transform is RectTransform ? copy.transform.MakeRectTransform() : copy.transform;
            t.m_LocalPosition = source.transform.m_LocalPosition;
            t.m_LocalRotation = source.transform.m_LocalRotation;
            t.m_LocalScale = source.transform.m_LocalScale;
            map[source.transform] = t;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.children.Add(t);
            }
            for (int i = 1; i < source.components.Count; i++)
            {
                Component c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
                c.m_GameObject = copy;
                copy.components.Add(c);
                map[source.components[i]] = c;
            }
            foreach (Transform child in source.transform.children)
                CopyHierarchy(child.m_GameObject, t, map);
            return copy;
        }

        static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static void CopyFields(object source, object copy, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in Serialization.Fields(source.GetType(), false))
            {
                if (Serialization.IsSerializable(field.FieldType))
                    field.SetValue(copy, CopyValue(field.GetValue(source), map));
            }
        }

        // Objects inside the cloned hierarchy are remapped to their copies; other objects are kept.
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null field stays null in the copy. Unity's serializer has no null for fields of
            // plain [Serializable] classes and gives the clone a new default instance instead.
            if (value == null)
                return null;
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string)
                return value;
            IList source = value as IList;
            if (source != null)
            {
                IList list = type.IsArray ? Array.CreateInstance(type.GetElementType(), source.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < source.Count; i++)
                {
                    if (type.IsArray)
                        list[i] = CopyValue(source[i], map);
                    else
                        list.Add(CopyValue(source[i], map));
                }
                return list;
            }
            object copy = NewInstance(type);
            CopyFields(value, copy, map);
            return copy;
        }
    }

    // Unity's serialization rules, as far as copying and prefab files need them.
    internal static class Serialization
    {
        // Fields the engine keeps itself (Object, Component, Behaviour, MonoBehaviour, Transform) are left out.
        // Script fields count when public or [SerializeField]; the engine stand-in's own types count with all their fields.
        internal static List<FieldInfo> Fields(Type type, bool onlyMarked)
        {
            List<FieldInfo> result = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false) || (engineType && !onlyMarked))
                        result.Add(field);
                }
            }
            return result;
        }

        internal static bool IsSerializable(Type type)
        {
            // Every value type counts as serializable here, so a struct without [Serializable] is
            // still copied. Unity's serializer takes only primitives, enums, its own structs and
            // structs marked [Serializable].
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                return true;
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(type.GetGenericArguments()[0]);
            return type.IsClass && !type.IsGenericType && !typeof(Delegate).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
