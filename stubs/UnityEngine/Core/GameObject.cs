// Stand-in for Unity's engine (UnityEngine.GameObject): components, activation, hierarchy lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // A prefab asset (from Resources.Load): not in the scene, never gets messages.
        internal bool isAsset;

        /// <summary>
        /// Any int is stored. Unity accepts only layers 0 to 31 and logs an error for any other
        /// value.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            Transform t = new Transform();
            t.m_GameObject = this;
            components.Add(t);
            if (!asset)
                EngineLoop.Register(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            // A destroyed object only records the new flag and sends no messages. Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (isAsset || destroyed)
                return;
            bool nowActive = activeInHierarchy;
            if (!wasActive && nowActive)
                Lifecycle.Activate(this);
            else if (wasActive && !nowActive)
                Lifecycle.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentQuiet(componentType);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !isAsset && activeInHierarchy)
                mb.AwakeAndEnable();
            return c;
        }

        // Adds the component and what [RequireComponent] names, without any message.
        internal Component AddComponentQuiet(Type componentType)
        {
            if (componentType == typeof(Transform))
                return transform;
            if (componentType == typeof(RectTransform))
                return transform.MakeRectTransform();
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && !needed.IsAbstract && !needed.IsInterface && GetComponent(needed) == null)
                        AddComponent(needed);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            components.Add(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                    result.Add((T)(object)c);
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy)
                    continue;
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // Depth first, this object first; inactive objects only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(includeInactive, result);
            return result.ToArray();
        }

        void CollectInChildren<T>(bool includeInactive, List<T> result)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in components)
            {
                if (c is T)
                    result.Add((T)(object)c);
            }
            foreach (Transform child in transform.children)
                child.m_GameObject.CollectInChildren(includeInactive, result);
        }

        // Active objects by name or by hierarchy path "A/B/C" ("/A/B/C": A is a root object).
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.sceneObjects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1])
                    continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.m_Parent != null && t.m_Parent.name == parts[i - 1])
                {
                    t = t.m_Parent;
                    i--;
                }
                if (i == 0 && (!rooted || t.m_Parent == null))
                    return go;
            }
            return null;
        }
    }
}
