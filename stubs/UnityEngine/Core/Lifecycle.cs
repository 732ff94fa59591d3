// Stand-in for Unity's engine: how messages (Awake, OnEnable, ...) reach scripts, and activation of a hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        // A parameterless instance method of any visibility, declared by the type or one of its bases.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method != null)
                Invoke(target, method);
        }

        // Like Unity, an exception in a script is logged and the engine goes on.
        internal static void Invoke(object target, MethodInfo method)
        {
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // The object just became active in the hierarchy: Awake (first time) and OnEnable, parents first.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && go.activeInHierarchy)
                    mb.AwakeAndEnable();
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.m_GameObject.activeInHierarchy)
                    Activate(child.m_GameObject);
            }
        }

        // The object just became inactive in the hierarchy: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.Disable();
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                    Deactivate(child.m_GameObject);
            }
        }
    }
}
