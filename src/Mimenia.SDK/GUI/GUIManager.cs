/*
 * Scene singleton that manages windows and deferred calls. In Awake it instantiates the window
 * prefabs listed by resource path under the canvas, initializes them and hides them. Windows are
 * looked up by type. Queued calls run in FIFO order once no blocking window is open and, if
 * requested, no mouse button is held and the camera has no restrictions. The queue is retried on
 * every enqueue and every Update. Open windows are tracked in WindowBase.Opened, which is cleared
 * in Awake.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    public class GUIManager : MonoBehaviour
    {
        /// <summary>
        /// Each flag set to true means that condition does not block the call.
        /// </summary>
        class QueuedCall
        {
            public Action Callback;
            public bool IgnoreDrag;
            public bool IgnorePopup;
            public bool IgnoreRestrictions;
        }

        /// <summary>
        /// Assigned in Awake; Instance returns this same field.
        /// </summary>
        public static GUIManager Instanse;

        public static GUIManager Instance
        {
            get { return Instanse; }
        }

        public static event Action<WindowBase> OnWindowOpened;

        public static event Action<WindowBase> OnWindowClosed;

        [SerializeField]
        Canvas canvas;

        [SerializeField]
        List<string> windows = new List<string>();

        readonly List<WindowBase> all = new List<WindowBase>();

        readonly List<QueuedCall> queue = new List<QueuedCall>();

        public Canvas Canvas
        {
            get { return canvas; }
        }

        void Awake()
        {
            Instanse = this;
            // Clearing the static set at scene start stops windows from an earlier scene from
            // counting as open.
            WindowBase.Opened.Clear();

            foreach (string path in windows)
            {
                var window = Instantiate(Resources.Load<GameObject>(path)).GetComponent<WindowBase>();
                window.transform.SetParent(canvas.transform, false);
                // Names the window after the last path segment; for example, "Windows/Shop"
                // becomes "Shop".
                window.name = path.Substring(path.LastIndexOf('/') + 1);
                all.Add(window);
            }

            // A second pass, so every window exists before any Init runs; each window is then
            // hidden.
            foreach (var window in all)
            {
                window.Init();
                window.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            RunQueue();
        }

        public T GetWindow<T>() where T : WindowBase
        {
            return (T)GetWindow(typeof(T));
        }

        public WindowBase GetWindow(Type type)
        {
            // An exact type match wins; otherwise the first window assignable to the type is used,
            // or null if there is none.
            WindowBase assignable = null;
            foreach (var window in all)
            {
                if (window.GetType() == type)
                    return window;
                if (assignable == null && type.IsInstanceOfType(window))
                    assignable = window;
            }
            return assignable;
        }

        public T OpenWindow<T>() where T : WindowBase
        {
            var window = GetWindow<T>();
            window.Open();
            return window;
        }

        public T OpenWindowQueued<T>() where T : WindowBase
        {
            var window = GetWindow<T>();
            // The window is returned at once, even though Open may run on a later frame.
            CallInQueue(window.Open);
            return window;
        }

        public void CallInQueue(Action callback, bool ignoreDrag = true, bool ignorePopup = true, bool ignoreRestrictions = true)
        {
            queue.Add(new QueuedCall { Callback = callback, IgnoreDrag = ignoreDrag, IgnorePopup = ignorePopup, IgnoreRestrictions = ignoreRestrictions });
            // Runs right away, so the call executes now if nothing blocks it.
            RunQueue();
        }

        void RunQueue()
        {
            while (queue.Count > 0)
            {
                var call = queue[0];
                // A blocked head call stops the loop, so later calls never overtake it.
                if (AnyWindowsOpened(call.IgnoreDrag, call.IgnorePopup))
                    return;
                if (!call.IgnoreRestrictions && GameCamera.GetRestrictions() != GameCamera.Restrictions.None)
                    return;

                // Removed before the call runs, so a callback that queues more work re-enters
                // RunQueue without running itself again.
                queue.RemoveAt(0);
                call.Callback();
            }
        }

        public bool AnyWindowsOpened(bool ignoreDrag, bool ignorePopup)
        {
            // A held left mouse button counts as blocking unless ignoreDrag is set.
            if (!ignoreDrag && Input.GetMouseButton(0))
                return true;

            foreach (var window in WindowBase.Opened)
            {
                // Any open non-popup window blocks; popups block only when ignorePopup is false.
                if (!ignorePopup || (window.Settings & WindowBase.WindowSettings.Popup) == 0)
                    return true;
            }
            return false;
        }

        public void CloseAllWindows(bool includePopups = true)
        {
            // Iterates over a copy so the open set can change while windows close.
            foreach (var window in WindowBase.Opened.ToArray())
            {
                // ManualCloseOnly windows are never closed here.
                if ((window.Settings & WindowBase.WindowSettings.ManualCloseOnly) != 0)
                    continue;
                if (!includePopups && (window.Settings & WindowBase.WindowSettings.Popup) != 0)
                    continue;
                window.Close();
            }
        }

        public static bool IsWindowOpened<T>() where T : WindowBase
        {
            foreach (var window in WindowBase.Opened)
            {
                if (window is T)
                    return true;
            }
            return false;
        }

        public static void SetupRewardList(Text[] labels, Image[] icons, List<Item> rewards)
        {
            // The labels drive the loop. Icons may be fewer, and rewards beyond the label count
            // are not shown. Example: three labels and two rewards hide the third label.
            for (int i = 0; i < labels.Length; i++)
            {
                bool used = rewards != null && i < rewards.Count;
                labels[i].gameObject.SetActive(used);
                if (i < icons.Length)
                    icons[i].gameObject.SetActive(used);
                if (!used)
                    continue;

                labels[i].text = rewards[i].Count.ToString();
                if (i < icons.Length)
                    icons[i].sprite = rewards[i].Data.icon;
            }
        }

        internal static void RaiseWindowOpened(WindowBase window)
        {
            if (OnWindowOpened != null)
                OnWindowOpened(window);
        }

        internal static void RaiseWindowClosed(WindowBase window)
        {
            if (OnWindowClosed != null)
                OnWindowClosed(window);
        }
    }
}
