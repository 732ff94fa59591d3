// Stand-in for Unity's engine (UnityEngine.Events.UnityEvent*): not Unity; run-time listener lists, and persistent calls as a prefab file gives them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Run-time listeners belong to one event object: a clone starts with none, as in Unity.
        [NonSerialized]
        private List<Delegate> listeners = new List<Delegate>();

        private List<Delegate> Listeners
        {
            get { return listeners ?? (listeners = new List<Delegate>()); }
        }

        // Persistent calls (Unity's serialized m_PersistentCalls): a public parameterless method by name on the target's components.
        public List<PersistentCall> calls = new List<PersistentCall>();

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in calls)
            {
                if (call.target == null) continue;
                foreach (Component component in call.target.GetComponents<Component>())
                {
                    System.Reflection.MethodInfo method = component.GetType().GetMethod(call.method, Type.EmptyTypes);
                    if (method == null) continue;
                    method.Invoke(component, null);
                    break;
                }
            }
        }

        protected void AddCall(Delegate call)
        {
            Listeners.Add(call);
        }

        // Removes every listener equal to the call (same target and method).
        protected void RemoveCall(Delegate call)
        {
            Listeners.RemoveAll(listener => listener.Equals(call));
        }

        // A copy: listeners added or removed while invoking take effect on the next Invoke.
        protected Delegate[] GetCalls()
        {
            return Listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate call in GetCalls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }
    }

    [Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string method;
    }
}
