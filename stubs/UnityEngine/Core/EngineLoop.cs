// Stand-in for Unity's engine: the player loop. The host and the tests drive the game through EngineLoop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static double now;
        static int frameCount;

        // One frame: Start for new behaviours, coroutines, Update, LateUpdate, end-of-frame coroutines, pending Destroys.
        public static void Frame(float deltaTime)
        {
            frameCount++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            RunStarts();
            Physics2DStep.Step(deltaTime);
            // Coroutines resume here, before Update. Unity resumes coroutines waiting on yield
            // null or WaitForSeconds after Update and before LateUpdate. So a coroutine here sees
            // what Update set in the previous frame, not in the current one.
            RunCoroutines(false);
            SendToAll("Update");
            SendToAll("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
        }

        public static void Run(float seconds, float step = 0.1f)
        {
            int frames = (int)Math.Ceiling(seconds / step - 0.001);
            for (int i = 0; i < frames; i++)
                Frame(step);
        }

        // Quitting the game: OnApplicationQuit to every behaviour, then the scene is torn down.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed)
                    Lifecycle.Send(mb, "OnApplicationQuit");
            }
            Reset();
        }

        // Destroys every scene object at once and clears the engine's static state.
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.destroyed && go.transform.m_Parent == null)
                    DestroyNow(go);
            }
            sceneObjects.Clear();
            behaviours.Clear();
            startQueue.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            now = 0;
            frameCount = 0;
            Time.deltaTime = 0f;
            Resources.ClearCache();
            PlayerPrefs.ClearCache();
            UnityEngine.EventSystems.EngineInput.Reset();
        }

        internal static void Register(GameObject go)
        {
            sceneObjects.Add(go);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] queued = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in queued)
                {
                    if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        Lifecycle.Send(mb, "Start");
                    }
                }
            }
        }

        static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    Lifecycle.Send(mb, message);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.endOfFrame == endOfFrame && (endOfFrame || c.stepFrame != frameCount) && Ready(c))
                    Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c)
        {
            Coroutine inner = c.waitFor as Coroutine;
            if (inner != null)
                return inner.done;
            CustomYieldInstruction custom = c.waitFor as CustomYieldInstruction;
            if (custom != null)
                return !custom.keepWaiting;
            return now >= c.resumeAt - 0.0001;
        }

        // Runs the routine up to its next yield and notes what it waits for.
        internal static void Step(Coroutine c)
        {
            c.stepFrame = frameCount;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            object yielded = c.routine.Current;
            WaitForSeconds wait = yielded as WaitForSeconds;
            c.resumeAt = wait != null ? now + wait.m_Seconds : 0;
            c.endOfFrame = yielded is WaitForEndOfFrame;
            c.waitFor = yielded is Coroutine || yielded is CustomYieldInstruction ? yielded : null;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, double>(obj, now + delay));
        }

        // Destroys called meanwhile (from OnDestroy) join the same pass.
        static void RunDestroys()
        {
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                KeyValuePair<Object, double> pending = pendingDestroys[i];
                if (pending.Value <= now + 0.0001)
                {
                    pendingDestroys.RemoveAt(i--);
                    DestroyNow(pending.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                if (!go.isAsset && go.activeInHierarchy)
                    Lifecycle.Deactivate(go);
                Transform parent = go.transform.m_Parent;
                if (parent != null)
                    parent.children.Remove(go.transform);
                go.transform.m_Parent = null;
                DestroyTree(go);
            }
            else if (component is Transform)
                Debug.LogError("Can't destroy Transform component of '" + component.name + "'.");
            else if (component != null)
            {
                DestroyComponent(component);
                component.m_GameObject.components.Remove(component);
            }
            else
                obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.m_GameObject);
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            go.destroyed = true;
            sceneObjects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.destroyed)
            {
                mb.Disable();
                mb.StopAllCoroutines();
                if (mb.awoken)
                    Lifecycle.Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // Scene objects (not prefab assets) of a type: GameObjects or components, inactive ones when asked.
        internal static List<Object> SceneObjects(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in sceneObjects)
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
                    continue;
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                        result.Add(c);
                }
            }
            return result;
        }
    }
}
