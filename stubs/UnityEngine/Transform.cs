// Stand-in for Unity's Transform and RectTransform: a parent/child hierarchy with local position
// and scale (rotation only about z, kept for Rotate). Part of the plain Unity stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        [SerializeField] private Vector3 m_LocalEuler;

        internal void CopyPlacement(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalScale = other.m_LocalScale;
            m_Parent = other.m_Parent;
            children.AddRange(other.children);
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(other)] = this;
            foreach (Transform c in children) c.m_Parent = this;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// A root transform always gives 0 in this stub, whereas Unity gives its place among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.children.IndexOf(this); }
        public void SetAsLastSibling() { MoveSibling(true); }
        public void SetAsFirstSibling() { MoveSibling(false); }

        private void MoveSibling(bool last)
        {
            // Root transforms stay where they are in this stub, whereas Unity reorders them among
            // the scene's roots.
            if (m_Parent == null) return;
            m_Parent.children.Remove(this);
            if (last) m_Parent.children.Add(this); else m_Parent.children.Insert(0, this);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPos = position;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            Engine.Reparent(this, newParent);
            if (worldPositionStays)
            {
                position = worldPos;
                Vector3 ps = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive != isActive) Engine.ActivationChanged(gameObject, isActive);
        }

        private static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalEuler; } set { m_LocalEuler = value; } }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 position
        {
            // The world position applies the parent's lossy scale but ignores rotation, unlike
            // Unity, so a rotated parent does not swing its children around. lossyScale above
            // ignores rotation in the same way.
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition); }
            set
            {
                if (m_Parent == null) { m_LocalPosition = value; return; }
                Vector3 ps = m_Parent.lossyScale, d = value - m_Parent.position;
                m_LocalPosition = new Vector3(Div(d.x, ps.x), Div(d.y, ps.y), Div(d.z, ps.z));
            }
        }

        public void Rotate(Vector3 eulers) { m_LocalEuler += eulers; }

        /// <summary>Finds a descendant by a path of child names, inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal bool PathEndsWith(string path)
        {
            Transform t = this;
            string[] parts = path.TrimStart('/').Split('/');
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i]) return false;
                t = t.m_Parent;
            }
            return !path.StartsWith("/") || t == null;
        }

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) yield break;
            yield return gameObject;
            foreach (Transform c in children.ToList())
            {
                foreach (GameObject g in c.Subtree(includeInactive)) yield return g;
            }
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    /// <summary>
    /// UI placement: the anchored position is the local position, as with centred anchors and
    /// pivot.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
    }
}
