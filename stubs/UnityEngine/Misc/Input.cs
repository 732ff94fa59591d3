// Stand-in for Unity's engine (UnityEngine.Input, RectTransformUtility): not Unity; EngineInput sets the pointer during a gesture.
namespace UnityEngine
{
    public static class Input
    {
        internal static bool mouseButton;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseButton;
        }
    }

    public static class RectTransformUtility
    {
        // Screen points are world points here (no projection), so the point only goes into the rectangle's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
