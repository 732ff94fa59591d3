/*
 * Base for every window. It handles opening and closing, the shared list of open windows, the dark
 * background and notices to GUIManager. Open asks the CanOpen handlers, closes other windows
 * unless it is a popup itself, activates the object, runs BeforeShow, ShowShadow and OnShow, and
 * then records the window as opened. Close marks the window as closing, releases the background
 * and runs OnHide; one frame later AnimatorFinish deactivates the object and records it as closed.
 * Subclasses hook in through OnShow, OnHide and the other virtual steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    public class WindowBase : MonoBehaviour
    {
        [Flags]
        public enum WindowSettings
        {
            None = 0,
            /// <summary>
            /// A popup closes no other window when it opens, is not closed when another window
            /// opens, and gets no dark background.
            /// </summary>
            Popup = 1,
            /// <summary>
            /// In this class, Secondary only skips the dark background; another window's Open still
            /// closes a Secondary window.
            /// </summary>
            Secondary = 2,
            /// <summary>
            /// Another window's Open leaves a window with this flag open.
            /// </summary>
            ManualCloseOnly = 4
        }

        public WindowSettings Settings;

        [SerializeField]
        protected Animator animator;

        /// <summary>
        /// MarkOpened and MarkClosed keep this list in step with each window's opened flag, so a
        /// window appears in it at most once.
        /// </summary>
        protected internal static List<WindowBase> Opened = new List<WindowBase>();

        protected const float AnimationTime = 0.3f;

        protected bool isLoading;

        protected bool isClosing;

        /// <summary>
        /// Only MarkOpened and MarkClosed change this flag.
        /// </summary>
        bool opened;

        // a window that has begun closing no longer counts as opened: Open brings it back
        public bool IsOpened { get { return opened && !isClosing; } }

        public event Action OnThisClosed;

        /// <summary>
        /// Open asks every handler in turn, and the first one that returns false cancels the Open.
        /// </summary>
        public event Func<bool> CanOpen;

        protected virtual void Awake()
        {
        }

        public virtual void Init()
        {
        }

        public virtual void Open()
        {
            if (IsOpened)
                return;

            if (CanOpen != null)
            {
                // The handlers are called one by one because invoking the event directly would
                // return only the last handler's result.
                foreach (Func<bool> canOpen in CanOpen.GetInvocationList())
                {
                    if (!canOpen())
                        return;
                }
            }

            if ((Settings & WindowSettings.Popup) == 0)
            {
                // The loop runs over a copy, so it stays valid if a Close changes Opened straight
                // away.
                foreach (var window in Opened.ToArray())
                {
                    // For example, opening a plain window closes an open Secondary window but
                    // leaves Popup and ManualCloseOnly windows open.
                    if (window != this && (window.Settings & (WindowSettings.Popup | WindowSettings.ManualCloseOnly)) == 0)
                        window.Close();
                }
            }

            // The object is activated before OnShow, so subclasses work on an active hierarchy.
            // BeforeShow clears isClosing, so a FinishClosing still pending from an earlier Close
            // no longer deactivates the window.
            gameObject.SetActive(true);
            BeforeShow();
            ShowShadow();
            OnShow();

            // OnShow may have closed the window again
            if (gameObject.activeSelf)
                MarkOpened();
        }

        public virtual void Open(EntityBase entity)
        {
            Open();
        }

        public virtual void Close()
        {
            // Returns when a close is already running, or when the window is neither opened nor
            // active. An active window that never reached MarkOpened can still be closed.
            if (isClosing || (!IsOpened && !gameObject.activeSelf))
                return;

            isClosing = true;
            // The shadow is released only if this window owns it.
            WindowBackground.Show(false, this);
            OnHide();
            // the close animation ends on a later frame
            GUIManager.Instanse.StartCoroutine(FinishClosing());
        }

        IEnumerator FinishClosing()
        {
            yield return null;
            AnimatorFinish();
        }

        public virtual void ShowShadow()
        {
            if (!_WindowssHelper.IsHideDarkBack(Settings))
                WindowBackground.Show(true, this);
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }

        public virtual void AnimatorFinish()
        {
            // Only a close that is still pending finishes here. An Open made since the Close has
            // cleared isClosing, so the reopened window stays visible.
            if (isClosing)
                BeforeClose();
        }

        /// <summary>
        /// The object is deactivated before MarkClosed, so OnThisClosed listeners and GUIManager
        /// already see the window hidden.
        /// </summary>
        protected virtual void BeforeClose()
        {
            isClosing = false;
            gameObject.SetActive(false);
            MarkClosed();
        }

        protected void BeforeShow()
        {
            isClosing = false;
            // In Unity UI the last sibling draws on top, so the window just opened covers the
            // windows opened before it.
            transform.SetAsLastSibling();
        }

        protected void MarkOpened()
        {
            // This guard keeps repeated Open calls from adding the window to Opened twice or
            // raising the opened notice again.
            if (opened)
                return;

            opened = true;
            Opened.Add(this);
            GUIManager.RaiseWindowOpened(this);
        }

        protected void MarkClosed()
        {
            // Closing a window that is not opened neither touches the list nor raises any event.
            if (!opened)
                return;

            opened = false;
            Opened.Remove(this);
            // OnThisClosed runs before GUIManager hears of the close.
            if (OnThisClosed != null)
                OnThisClosed();
            GUIManager.RaiseWindowClosed(this);
        }

        protected static T GetElement<T>() where T : WindowBase
        {
            return GUIManager.Instanse.GetWindow<T>();
        }

        /// <summary>
        /// After one frame, moves icon along x to sit one character before the first place value
        /// appears in text, taking every character as 14 units wide and the text as centred on its
        /// transform. For example, with the 8-character "Cost 100" and value "100" at index 5, x =
        /// textX + (5 - 4) * 14 - 14 = textX. If value does not appear, the icon stays where it is.
        /// </summary>
        protected IEnumerator PlaceBeforeText(Text text, string value, Transform icon)
        {
            yield return null;

            int index = text.text.IndexOf(value, StringComparison.Ordinal);
            if (index < 0)
                yield break;

            const float charWidth = 14f;
            Vector3 position = icon.localPosition;
            position.x = text.transform.localPosition.x + (index - text.text.Length * 0.5f) * charWidth - charWidth;
            icon.localPosition = position;
        }
    }
}
