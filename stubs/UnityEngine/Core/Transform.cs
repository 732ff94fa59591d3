// Stand-in for Unity's engine (UnityEngine.Transform, UnityEngine.RectTransform): the hierarchy and its spaces.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent || (parent != null && parent.IsChildOf(this)))
                return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            GameObject go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            if (m_Parent != null)
                m_Parent.children.Remove(this);
            m_Parent = parent;
            if (parent != null)
                parent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (go.isAsset || go.destroyed)
                return;
            bool nowActive = go.activeInHierarchy;
            if (!wasActive && nowActive)
                Lifecycle.Activate(go);
            else if (wasActive && !nowActive)
                Lifecycle.Deactivate(go);
        }

        public void SetAsLastSibling()
        {
            // A root transform keeps its place in this stub; Unity would move it last among the
            // scene's root objects.
            if (m_Parent == null)
                return;
            m_Parent.children.Remove(this);
            m_Parent.children.Add(this);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (t == parent)
                    return true;
            }
            return false;
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Divide(p.x, m_LocalScale.x), Divide(p.y, m_LocalScale.y), Divide(p.z, m_LocalScale.z));
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 origin = InverseTransformPoint(Vector3.zero);
                Vector3 x = InverseTransformPoint(new Vector3(1f, 0f, 0f)) - origin;
                Vector3 y = InverseTransformPoint(new Vector3(0f, 1f, 0f)) - origin;
                Vector3 z = InverseTransformPoint(new Vector3(0f, 0f, 1f)) - origin;
                // Only the 3x3 rotation and scale part is filled here, and the translation entries
                // and m33 are never set; Unity's matrix also holds the translation.
                Matrix4x4 m = new Matrix4x4();
                m.m00 = x.x; m.m01 = y.x; m.m02 = z.x;
                m.m10 = x.y; m.m11 = y.y; m.m12 = z.y;
                m.m20 = x.z; m.m21 = y.z; m.m22 = z.z;
                return m;
            }
        }

        static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        // Unity swaps a Transform for a RectTransform when a UI component needs one.
        internal RectTransform MakeRectTransform()
        {
            RectTransform rect = this as RectTransform;
            if (rect != null)
                return rect;
            rect = new RectTransform();
            rect.m_GameObject = m_GameObject;
            rect.m_LocalPosition = m_LocalPosition;
            rect.m_LocalRotation = m_LocalRotation;
            rect.m_LocalScale = m_LocalScale;
            rect.m_Parent = m_Parent;
            rect.children = children;
            if (m_Parent != null)
                m_Parent.children[m_Parent.children.IndexOf(this)] = rect;
            foreach (Transform child in children)
                child.m_Parent = rect;
            m_GameObject.components[0] = rect;
            return rect;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            // Width and height here are sizeDelta alone, and the anchors are ignored. Unity adds
            // the parent's size times the anchor span, so the two agree only when anchorMin equals
            // anchorMax.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        // Anchors are taken as the parent's pivot: the anchored position is the local position.
        public Vector2 anchoredPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }
    }
}
