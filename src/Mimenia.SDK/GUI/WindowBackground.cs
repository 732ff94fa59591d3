/*
 * Keeps one shadow image that dims the screen behind windows, shared through a static instance set
 * in Awake. Windows call Show or ShowTransparent to display it in the dark or the clear colour and
 * become its owner; only the owning window can hide it. The helper class tells which window
 * settings skip the dark background.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.GUI
{
    public class WindowBackground : MonoBehaviour
    {
        static WindowBackground instance;

        [SerializeField]
        Image shadow;

        [SerializeField]
        Color darkColor = new Color(0f, 0f, 0f, 0.6f);

        [SerializeField]
        Color transparentColor = new Color(0f, 0f, 0f, 0f);

        WindowBase owner;

        void Awake()
        {
            instance = this;
            shadow.gameObject.SetActive(false);
        }

        public static void Show(bool show, WindowBase owner)
        {
            // Calls made before any WindowBackground has woken do nothing.
            if (instance != null)
                instance.Set(show, owner, instance.darkColor);
        }

        public static void ShowTransparent(WindowBase owner)
        {
            if (instance != null)
                instance.Set(true, owner, instance.transparentColor);
        }

        /// <summary>
        /// Showing always takes ownership, even from another window. Hiding acts only when newOwner
        /// is the current owner, so if window A closes after window B showed the shadow, the shadow
        /// stays up for B.
        /// </summary>
        void Set(bool show, WindowBase newOwner, Color color)
        {
            if (show)
            {
                owner = newOwner;
                shadow.color = color;
                shadow.gameObject.SetActive(true);
            }
            else if (owner == newOwner)
            {
                owner = null;
                shadow.gameObject.SetActive(false);
            }
        }
    }

    public static class _WindowssHelper
    {
        public static bool IsHideDarkBack(WindowBase.WindowSettings settings)
        {
            // For example, Popup combined with ManualCloseOnly gives true, while ManualCloseOnly
            // alone gives false.
            return (settings & (WindowBase.WindowSettings.Popup | WindowBase.WindowSettings.Secondary)) != 0;
        }
    }
}
