// Stand-in for Unity's engine: the EventSystem's input module. The host and the tests click and drag through EngineInput;
// the pointer events go to the components of the object (or its nearest parent with a handler), as Unity sends them.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class EngineInput
    {
        // Raised by Click with the hit object, before any pointer event is sent. A listener that removes the object
        // from the list blocks the click (the SDK camera hands this list to its OnClickUI listeners).
        public static event Action<PointerEventData, List<RaycastResult>> OnPointerClick;

        // The object under the pointer during a gesture (a touch: nothing once it is released).
        public static GameObject PointerObject { get; private set; }

        // Pointer down, up and click on the object (no effect on an object that is not active in the hierarchy).
        public static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            PointerEventData data = new PointerEventData();
            MoveTo(data, go);
            data.eligibleForClick = true;
            data.pointerPress = GetEventHandler<IPointerDownHandler>(go) ?? GetEventHandler<IPointerClickHandler>(go);
            List<RaycastResult> results = new List<RaycastResult> { data.pointerCurrentRaycast };
            if (OnPointerClick != null)
            {
                OnPointerClick(data, results);
            }
            if (!results.Exists(result => result.gameObject == go))
            {
                PointerObject = null;
                return;
            }
            Press(data);
            Release(data, go);
        }

        // Pointer down on `from` (one frame passes with the button held there), begin drag, the pointer moves onto `to`
        // (drag, and one frame passes with the button held there, for code that polls the pointer), then release: drop onto
        // `to` and end drag.
        public static void Drag(GameObject from, GameObject to)
        {
            if (from == null || !from.activeInHierarchy)
            {
                return;
            }
            PointerEventData data = new PointerEventData();
            MoveTo(data, from);
            data.eligibleForClick = true;
            data.pointerPress = GetEventHandler<IPointerDownHandler>(from) ?? GetEventHandler<IPointerClickHandler>(from);
            data.pointerDrag = GetEventHandler<IDragHandler>(from);
            Press(data);
            EngineLoop.Frame(0f);
            if (data.pointerDrag != null)
            {
                Execute<IBeginDragHandler>(data.pointerDrag, handler => handler.OnBeginDrag(data));
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    Execute<IPointerUpHandler>(data.pointerPress, handler => handler.OnPointerUp(data));
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                }
            }
            MoveTo(data, to);
            if (data.dragging)
            {
                Execute<IDragHandler>(data.pointerDrag, handler => handler.OnDrag(data));
            }
            EngineLoop.Frame(0f);
            Release(data, to);
        }

        public static void Reset()
        {
            PointerObject = null;
            Input.mousePosition = Vector3.zero;
            Input.mouseButton = false;
        }

        private static void MoveTo(PointerEventData data, GameObject go)
        {
            data.position = go.transform.position;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = go };
            Input.mousePosition = go.transform.position;
            PointerObject = go;
        }

        private static void Press(PointerEventData data)
        {
            Input.mouseButton = true;
            Execute<IPointerDownHandler>(data.pointerPress, handler => handler.OnPointerDown(data));
        }

        private static void Release(PointerEventData data, GameObject over)
        {
            Input.mouseButton = false;
            Execute<IPointerUpHandler>(data.pointerPress, handler => handler.OnPointerUp(data));
            GameObject clickHandler = GetEventHandler<IPointerClickHandler>(over);
            if (clickHandler != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                Execute<IPointerClickHandler>(clickHandler, handler => handler.OnPointerClick(data));
            }
            else if (data.pointerDrag != null && data.dragging)
            {
                Execute<IDropHandler>(GetEventHandler<IDropHandler>(over), handler => handler.OnDrop(data));
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            if (data.pointerDrag != null && data.dragging)
            {
                Execute<IEndDragHandler>(data.pointerDrag, handler => handler.OnEndDrag(data));
            }
            data.pointerDrag = null;
            data.dragging = false;
            PointerObject = null;
        }

        // The object itself or its nearest parent with a handler of that kind.
        private static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (go == null)
            {
                return null;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        // Handlers on disabled behaviours get nothing, as in Unity.
        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> handlers = new List<T>();
            foreach (T handler in go.GetComponents<T>())
            {
                Behaviour behaviour = handler as Behaviour;
                if (behaviour == null || behaviour.isActiveAndEnabled)
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }

        private static void Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null)
            {
                return;
            }
            foreach (T handler in Handlers<T>(go))
            {
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
