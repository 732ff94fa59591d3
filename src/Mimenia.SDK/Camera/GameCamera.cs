/*
 * Moves the game camera and routes pointer clicks. LateUpdate glides the camera toward a target,
 * either a fixed point set by Show or the position of a followed transform, read each frame, and
 * raises onCameraReach on arrival. Clicks come from EngineInput: taps on UI go to OnClickUI, and
 * taps in the world pass through OnClick and the OnClickEntity redirects on their way to a
 * MapObject or an OnTap receiver. Static blocks and permissions, kept per owner object, combine
 * into the current restrictions, which filter UI hits and limit map taps to allowed targets. Every
 * change to either table recomputes those restrictions through UpdateRestrictions.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameCamera : MonoBehaviour
{
    /// <summary>
    /// A flags enum, so one block can cover UI and Map together and UpdateRestrictions can combine
    /// all owners with bitwise or.
    /// </summary>
    [Flags]
    public enum Restrictions
    {
        None = 0,
        UI = 1,
        Map = 2,
        Everything = UI | Map
    }

    public enum ZoomLevel
    {
        Close,
        Normal
    }

    /// <summary>
    /// Handlers receive the dragged transform by ref; Update starts it at null on each frame.
    /// </summary>
    public delegate void ObjectDragHandler(ref Transform draggedObject);

    class Permission
    {
        public Restrictions Restrictions;
        public IEnumerable<EntityBase> Targets;
        public IEnumerable<GameObject> UITargets;
    }

    public static GameCamera instance;

    /// <summary>
    /// Blocked areas per owner; repeated Block calls by the same owner add up.
    /// </summary>
    static readonly Dictionary<object, Restrictions> blocks = new Dictionary<object, Restrictions>();

    /// <summary>
    /// Exemptions per owner, each with the entities and UI roots it still lets through.
    /// </summary>
    static readonly Dictionary<object, Permission> permissions = new Dictionary<object, Permission>();

    /// <summary>
    /// The blocked areas minus the permitted ones, cached by UpdateRestrictions and read by
    /// PointerClick.
    /// </summary>
    static Restrictions current;

    static readonly List<EntityBase> allowedTargets = new List<EntityBase>();

    static readonly List<GameObject> allowedUITargets = new List<GameObject>();

    public static event Action<List<RaycastResult>, PointerEventData> OnClickUI;

    public static event Action<Transform> OnClick;

    /// <summary>
    /// Each handler may replace the clicked transform; PointerClick chains them and passes false as
    /// the second argument.
    /// </summary>
    public static event Func<Transform, bool, Transform> OnClickEntity;

    public event Action onCameraReach;

    public event ObjectDragHandler onTryObjectDrag;

    public event Action onDragEnd;

    [SerializeField]
    Camera mainCamera;

    [SerializeField]
    float speed = 20f;

    Camera cameraActive;

    Transform following;

    Vector3 target;

    bool moving;

    bool pressed;

    bool worldDrag;

    public float zoom { get; private set; }

    public new Camera camera
    {
        get { return mainCamera; }
    }

    public Camera CameraActive
    {
        get { return cameraActive; }
        set
        {
            if (cameraActive != null)
                cameraActive.enabled = false;
            cameraActive = value;
            cameraActive.enabled = true;
        }
    }

    void Awake()
    {
        instance = this;
        // These tables are static and keep their contents after this camera is gone, so a new
        // camera starts by clearing owners left from an earlier one.
        blocks.Clear();
        permissions.Clear();
        UpdateRestrictions();
        cameraActive = mainCamera;
        target = transform.position;
        zoom = 0.5f;
        // Unsubscribed in OnDestroy, so that the static event does not go on calling a destroyed
        // camera.
        EngineInput.OnPointerClick += PointerClick;
    }

    void OnDestroy()
    {
        EngineInput.OnPointerClick -= PointerClick;
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (!pressed)
                worldDrag = EngineInput.PointerObject == null || EngineInput.PointerObject.GetComponentInParent<Canvas>() == null;
            pressed = true;
            Transform dragged = null;
            if (worldDrag && onTryObjectDrag != null)
                onTryObjectDrag(ref dragged);
        }
        else if (pressed)
        {
            // Releasing ends the press; onDragEnd is raised only for presses that started in the
            // world.
            pressed = false;
            if (worldDrag && onDragEnd != null)
                onDragEnd();
        }
    }

    void LateUpdate()
    {
        if (following != null)
        {
            // A followed transform that moves starts the glide again, even after the camera had
            // arrived.
            if (target != following.position)
                moving = true;
            target = following.position;
        }

        if (!moving)
            return;

        // Moves at most speed units per second; with speed 20, a point 10 units away is reached
        // after half a second.
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        // Snaps to the target once it is within 0.01 units (0.0001 squared), so rounding cannot
        // leave the camera short, then raises onCameraReach.
        if ((transform.position - target).sqrMagnitude < 0.0001f)
        {
            transform.position = target;
            moving = false;
            if (onCameraReach != null)
                onCameraReach();
        }
    }

    #region Moving

    public void Follow(Transform t)
    {
        following = t;
        target = t.position;
        moving = true;
    }

    public void StopFollow()
    {
        following = null;
    }

    public void MoveTo(Vector3 pos)
    {
        // Jumps straight to the point, with no glide and no onCameraReach.
        transform.position = pos;
        target = pos;
        moving = false;
    }

    public void Show(Vector3 worldPos)
    {
        following = null;
        target = worldPos;
        moving = true;
    }

    public void ShowInstant(Vector3 worldPos)
    {
        following = null;
        MoveTo(worldPos);
    }

    public void Zoom(ZoomLevel z, bool instant = false)
    {
        // Only the stored zoom value changes: 0 for Close and 0.5 for Normal.
        zoom = z == ZoomLevel.Close ? 0f : 0.5f;
    }

    #endregion

    #region Pointer

    public Vector3 ScreenPointToNavCoord()
    {
        return ScreenPointToNavCoord(Input.mousePosition);
    }

    public Vector3 ScreenPointToNavCoord(Vector3 screenPoint)
    {
        // Keeps the x and z of the given point and sets y to 0, with no projection through the
        // camera.
        return new Vector3(screenPoint.x, 0f, screenPoint.z);
    }

    public GameObject GetScreenPointObject()
    {
        return EngineInput.PointerObject;
    }

    public GameObject[] GetScreenPointObjects()
    {
        var pointed = EngineInput.PointerObject;
        return pointed == null ? new GameObject[0] : new[] { pointed };
    }

    void PointerClick(PointerEventData data, List<RaycastResult> results)
    {
        // A click that hit nothing is ignored.
        if (results.Count == 0)
            return;

        var clicked = results[0].gameObject;
        // The topmost hit decides the route: if it lies under a Canvas, the click counts as UI and
        // never reaches the map.
        if (clicked.GetComponentInParent<Canvas>() != null)
        {
            if ((current & Restrictions.UI) != 0)
                results.RemoveAll(result => !IsAllowed(result.gameObject));
            if (OnClickUI != null)
                OnClickUI(results, data);
            return;
        }

        var clickedTransform = clicked.transform;
        if (OnClick != null)
            OnClick(clickedTransform);

        if (OnClickEntity != null)
        {
            foreach (Func<Transform, bool, Transform> redirect in OnClickEntity.GetInvocationList())
                clickedTransform = redirect(clickedTransform, false);
        }

        var mapObject = clickedTransform.GetComponentInParent<MapObject>();
        // Under a Map restriction, after the redirects a tap must land on a MapObject whose entity
        // is an allowed target; otherwise the results are emptied and the tap goes no further.
        if ((current & Restrictions.Map) != 0 && (mapObject == null || !allowedTargets.Contains(mapObject.data.Entity)))
        {
            results.Clear();
            return;
        }

        // The tapped object gets the tap: a view's own MapObject, or the OnTap of a tappable part of it (a crate, a bubble).
        if (mapObject != null && mapObject.transform == clickedTransform)
            mapObject.OnTap();
        else
            clickedTransform.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);
    }

    static bool IsAllowed(GameObject uiObject)
    {
        foreach (var allowed in allowedUITargets)
        {
            // IsChildOf is also true for the root itself, so allowing a panel allows the panel and
            // everything under it; roots that have been destroyed are skipped.
            if (allowed != null && uiObject.transform.IsChildOf(allowed.transform))
                return true;
        }
        return false;
    }

    #endregion

    #region Restrictions

    public static void Block(object owner, Restrictions r)
    {
        Restrictions blocked;
        blocks.TryGetValue(owner, out blocked);
        // TryGetValue leaves blocked at None for a new owner, so the bitwise or starts from
        // nothing.
        blocks[owner] = blocked | r;
        UpdateRestrictions();
    }

    public static void Unblock(object owner)
    {
        blocks.Remove(owner);
        UpdateRestrictions();
    }

    public static void Allow(object owner, Restrictions permissions, IEnumerable<EntityBase> targets = null, IEnumerable<GameObject> uiTargets = null)
    {
        // Replaces any earlier permission from the same owner instead of merging with it.
        GameCamera.permissions[owner] = new Permission { Restrictions = permissions, Targets = targets, UITargets = uiTargets };
        UpdateRestrictions();
    }

    public static void Allow(object owner, Restrictions permissions, IEnumerable<EntityBase> targets, GameObject uiTarget)
    {
        // The single uiTarget is wrapped in an array even when it is null; IsAllowed skips null
        // entries.
        Allow(owner, permissions, targets, new[] { uiTarget });
    }

    public static void Disallow(object owner)
    {
        permissions.Remove(owner);
        UpdateRestrictions();
    }

    public static void UpdateRestrictions()
    {
        // Recomputed from scratch each time. Blocks of UI|Map plus a permission for Map leave
        // current at UI, so map taps go through unchecked while UI hits are filtered. A permission
        // with None and a list of targets keeps Map blocked but lets taps on those targets
        // through.
        Restrictions blocked = Restrictions.None;
        foreach (var r in blocks.Values)
            blocked |= r;

        Restrictions permitted = Restrictions.None;
        allowedTargets.Clear();
        allowedUITargets.Clear();
        foreach (var permission in permissions.Values)
        {
            permitted |= permission.Restrictions;
            if (permission.Targets != null)
                allowedTargets.AddRange(permission.Targets);
            if (permission.UITargets != null)
                allowedUITargets.AddRange(permission.UITargets);
        }

        current = blocked & ~permitted;
    }

    public static Restrictions GetRestrictions()
    {
        return current;
    }

    #endregion
}

public static class PauseRestrictions
{
    /// <summary>
    /// Pausing for a window restricts map taps only.
    /// </summary>
    public const GameCamera.Restrictions Window = GameCamera.Restrictions.Map;
}
