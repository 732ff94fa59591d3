/*
 * Places short-lived bubble widgets above scene objects. GetBubbleNode finds or creates a child
 * named "BubbleNode" one unit above the holder. ShowCustom moves the given bubbles under a new
 * BubbleGroup on that node. ShowIcon builds one clickable IconBubble this way and can schedule its
 * removal. Hide destroys groups, either at once or after a delay.
 */
using System;
using UnityEngine;

public static class Bubbles
{
    const string NodeName = "BubbleNode";

    public static Transform GetBubbleNode(Transform target, Transform parent = null, Vector3 scale = default(Vector3))
    {
        // When no parent is given, the node hangs under the target itself.
        var holder = parent != null ? parent : target;
        // An existing node is found by name and reused, so repeated calls do not stack nodes.
        for (int i = 0; i < holder.childCount; i++)
        {
            if (holder.GetChild(i).name == NodeName)
                return holder.GetChild(i);
        }

        var node = new GameObject(NodeName).transform;
        node.SetParent(holder, false);
        node.localPosition = Vector3.up;
        // Applies the reciprocal scale to cancel the holder's scale; for example, (2, 2, 2) gives
        // (0.5, 0.5, 0.5). Any zero component, including the default (0, 0, 0), skips this step
        // and avoids a division by zero.
        if (scale.x != 0f && scale.y != 0f && scale.z != 0f)
            node.localScale = new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z);
        node.gameObject.AddComponent<BubbleNode>();
        return node;
    }

    public static void ShowIcon(Transform node, Sprite icon, float lifeTime, Action onClick)
    {
        var bubble = new GameObject("IconBubble").AddComponent<IconBubble>();
        bubble.Set(icon);
        bubble.onClick = onClick;

        var group = ShowCustom(node, new Bubble[] { bubble });
        // A lifeTime of zero or less keeps the bubble until Hide is called.
        if (lifeTime > 0f)
            Hide(group, lifeTime);
    }

    public static Bubble BPrefab(GameObject prefab)
    {
        // Returns null when the prefab's root has no Bubble component.
        return UnityEngine.Object.Instantiate(prefab).GetComponent<Bubble>();
    }

    public static BubbleGroup ShowCustom(Transform node, Bubble[] bubbles)
    {
        var group = new GameObject("BubbleGroup").AddComponent<BubbleGroup>();
        group.transform.SetParent(node, false);
        group.bubbles = bubbles;
        foreach (var bubble in bubbles)
            bubble.transform.SetParent(group.transform, false);
        return group;
    }

    public static void Hide(Transform target)
    {
        // GetComponentsInChildren without arguments skips inactive groups, so hidden groups are
        // left in place.
        foreach (var group in target.GetComponentsInChildren<BubbleGroup>())
            Hide(group, 0f);
    }

    public static void Hide(BubbleGroup group, float time)
    {
        // A delay of zero destroys the group at the end of the current frame.
        UnityEngine.Object.Destroy(group.gameObject, time);
    }
}
