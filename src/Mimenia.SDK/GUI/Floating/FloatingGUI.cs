/*
 * Tutorial pointers, an arrow or a hand, created as FloatingElement objects. Each element is
 * registered against the tutorial stage controller that made it. Hide(owner) destroys only that
 * owner's elements. OnVisibility tells listeners when an element is shown or removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FloatingGUI
{
    /// <summary>
    /// Destroyed elements compare equal to null under Unity's overloaded ==, but their keys stay
    /// here, so Hide and SetActive check for null.
    /// </summary>
    static readonly Dictionary<FloatingElement, ITutorialStageController> owners = new Dictionary<FloatingElement, ITutorialStageController>();

    public static event Action<FloatingElement, bool> OnVisibility;

    public static void ArrowShow(ITutorialStageController owner, Transform target, Vector3 side = default(Vector3), float rotation = 0f)
    {
        // Create registers the element with its owner before it is positioned and shown.
        var arrow = Create(owner, "Arrow");
        arrow.side = side;
        arrow.transform.rotation = Quaternion.Euler(0f, 0f, rotation);
        arrow.Append(target, null);
        Show(arrow);
    }

    public static void HandBegin(ITutorialStageController owner, Transform from, Func<float, float, float, float> ease = null)
    {
        var hand = Create(owner, "Hand");
        hand.Append(from, ease);
        Show(hand);
    }

    public static void HandAppend(ITutorialStageController owner, Transform to, Func<float, float, float, float> ease = null)
    {
        FloatingElement hand = null;
        // Finds this owner's element named "Hand"; if there are several, the last one enumerated
        // wins. If there are none, a new hand starts at `to`.
        foreach (var pair in owners)
        {
            if (pair.Key != null && pair.Value == owner && pair.Key.name == "Hand")
                hand = pair.Key;
        }

        if (hand == null)
            HandBegin(owner, to, ease);
        else
            hand.Append(to, ease);
    }

    public static void Hide(ITutorialStageController owner)
    {
        // Iterates over a copy of the keys so entries can be removed during the loop.
        foreach (var element in new List<FloatingElement>(owners.Keys))
        {
            if (owners[element] != owner)
                continue;

            owners.Remove(element);
            // The entry is removed even if its object is already destroyed; only live elements
            // raise the event and are destroyed.
            if (element == null)
                continue;

            if (OnVisibility != null)
                OnVisibility(element, false);
            UnityEngine.Object.Destroy(element.gameObject);
        }
    }

    public static void SetActive()
    {
        // Reactivates every live element, whatever its owner, and drops entries whose objects are
        // gone.
        foreach (var element in new List<FloatingElement>(owners.Keys))
        {
            if (element == null)
                owners.Remove(element);
            else
                element.gameObject.SetActive(true);
        }
    }

    public static ITutorialStageController FindOwner(FloatingElement element)
    {
        ITutorialStageController owner;
        // Returns null for an element that is not registered.
        return owners.TryGetValue(element, out owner) ? owner : null;
    }

    static FloatingElement Create(ITutorialStageController owner, string name)
    {
        var element = new GameObject(name).AddComponent<FloatingElement>();
        // Each call adds a new component, so the key is never a duplicate.
        owners.Add(element, owner);
        return element;
    }

    static void Show(FloatingElement element)
    {
        if (OnVisibility != null)
            OnVisibility(element, true);
    }
}
