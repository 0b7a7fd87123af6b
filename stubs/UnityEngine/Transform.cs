// Stand-in for the Unity engine's Transform and RectTransform: the hierarchy (parent, ordered
// children, sibling indexes, Find) and local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        /// <summary>
        /// Unity's Transform.parent can also be assigned. Here it is read-only, so SetParent is the
        /// only public way to move a transform.
        /// </summary>
        public Transform parent
        {
            get { return parentField; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Unity's Find also takes a slash-separated path and searches down through it. This stub
        /// compares the whole string against the names of direct children only and gives null when
        /// none matches.
        /// </summary>
        public Transform Find(string n)
        {
            return children.Find(c => c.name == n);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            AttachTo(p);
            if (worldPositionStays)
            {
                Quaternion parentRot = p == null ? Quaternion.identity : p.rotation;
                Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
                m_LocalRotation = Quaternion.Inverse(parentRot) * rot;
                m_LocalScale = Div(scale, parentScale);
                position = pos;
            }
            gameObject.AwakeAll();
        }

        internal void AttachTo(Transform p)
        {
            if (parentField != null)
                parentField.children.Remove(this);
            parentField = p;
            if (p != null)
                p.children.Add(this);
        }

        internal void TakePlaceOf(Transform old)
        {
            parentField = old.parentField;
            if (parentField != null)
                parentField.children[parentField.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children)
                c.parentField = this;
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
        }

        /// <summary>
        /// For a transform with no parent, Unity gives and sets its place among the scene's root
        /// objects. Here a root always reports 0, and SetSiblingIndex on a root does nothing.
        /// </summary>
        public int GetSiblingIndex()
        {
            return parentField == null ? 0 : parentField.children.IndexOf(this);
        }

        /// <summary>
        /// Removes then inserts, as Unity orders siblings.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentField == null)
                return;
            List<Transform> siblings = parentField.children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentField)
                if (t == p)
                    return true;
            return false;
        }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentField == null ? m_LocalScale : Vector3.Scale(parentField.lossyScale, m_LocalScale); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? m_LocalRotation : parentField.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentField == null ? m_LocalPosition : parentField.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 local)
        {
            return position + rotation * Vector3.Scale(lossyScale, local);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            return Div(Quaternion.Inverse(rotation) * (world - position), lossyScale);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            double half = angle * System.Math.PI / 360.0;
            float s = (float)System.Math.Sin(half);
            Vector3 a = axis / axis.magnitude;
            m_LocalRotation = m_LocalRotation * new Quaternion(a.x * s, a.y * s, a.z * s, (float)System.Math.Cos(half));
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }

    /// <summary>
    /// A Transform with anchors and offsets in its parent's rectangle.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }
}
