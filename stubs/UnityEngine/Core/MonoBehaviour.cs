// Stand-in for Unity's engine (UnityEngine.MonoBehaviour and coroutine yield types): scripts with messages and coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool running;
        internal bool started;

        internal void AwakeAndEnable()
        {
            if (!awoken)
            {
                awoken = true;
                EngineLoop.behaviours.Add(this);
                Lifecycle.Send(this, "Awake");
            }
            if (m_Enabled && !running && !destroyed && m_GameObject.activeInHierarchy)
            {
                running = true;
                Lifecycle.Send(this, "OnEnable");
                if (!started)
                    EngineLoop.startQueue.Add(this);
            }
        }

        internal void Disable()
        {
            if (!running)
                return;
            running = false;
            Lifecycle.Send(this, "OnDisable");
        }

        internal void EnabledChanged()
        {
            if (!awoken || destroyed || m_GameObject.isAsset || !m_GameObject.activeInHierarchy)
                return;
            if (m_Enabled)
                AwakeAndEnable();
            else
                Disable();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Lifecycle.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!awoken || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine();
            coroutine.owner = this;
            coroutine.routine = routine;
            coroutine.methodName = methodName;
            EngineLoop.coroutines.Add(coroutine);
            EngineLoop.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopCoroutine(string methodName)
        {
            Stop(c => c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Stop(c => true);
        }

        void Stop(System.Predicate<Coroutine> match)
        {
            foreach (Coroutine c in EngineLoop.coroutines)
            {
                if (c.owner == this && match(c))
                    c.done = true;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        // What the routine waits for after its last step.
        internal int stepFrame;
        internal double resumeAt;
        internal bool endOfFrame;
        internal object waitFor;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }
}
