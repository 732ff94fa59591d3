// Stand-in for Unity's engine (UnityEngine.EventSystems.BaseEventData, PointerEventData, RaycastResult): not Unity; filled by EngineInput.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    /// <summary>
    /// No-argument here; Unity's constructor takes an EventSystem.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
