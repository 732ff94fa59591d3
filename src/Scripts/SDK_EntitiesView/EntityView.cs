/*
 * Sits on each entity's scene object, linking back to its EntityBase and lazily creating anchor
 * transforms. Awake caches Transform and the initial scale, which the other members rely on.
 */
using Mimenia.SDK.Entities;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Entity view base class.
/// </summary>
[SelectionBase]
public class EntityView : MonoBehaviour, IEntityView
{
	[System.NonSerialized]
	public EntityBase Entity;

	[System.NonSerialized]
	public Transform Transform;
	public Vector3 BaseScale { get; private set; }

	[System.NonSerialized]
	Transform bubbleNode;

	public Transform BubbleNode
	{
		get
		{
			if (bubbleNode != null) return bubbleNode;

			// Created once through Bubbles, using the scale captured in Awake.
			return bubbleNode = Bubbles.GetBubbleNode(Transform, null, BaseScale);
		}
	}

	[System.NonSerialized]
	Transform childNode;
	public Transform ChildNode
	{
		get
		{
			// Built on first access and cached; EntityBase places child entities' views under it.
			if (childNode == null)
			{
				childNode = new GameObject("childs").transform;
				var parent = Transform;
				childNode.SetParent(parent, false);
				childNode.transform.localScale = Vector3.one;
				childNode.transform.localRotation = Quaternion.identity;

				if (Transform.childCount > 0)
				{
					childNode.SetParent(Transform.GetChild(0), true);
				}
			}

			return childNode;
		}
	}

	#region Interfaces

	IEntityView[] viewInterfaces;

	public IEntityView[] ViewInterfaces
	{
		// Gathered once; GetComponentsInChildren also returns this component, so EntityBase calls
		// Init on it too.
		get { return viewInterfaces ?? (viewInterfaces = GetComponentsInChildren<IEntityView>()); }
	}

	#endregion Interfaces

	protected virtual void Awake()
	{
		Transform = gameObject.transform;
		BaseScale = Transform.localScale;
	}

	protected virtual void Start() { }

	public virtual void Init(EntityBase _base, EntityData _data)
	{
	}
}
