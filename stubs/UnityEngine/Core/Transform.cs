// Stand-in for the Unity engine: Transform (Unity 6 API), limited to the members TankBattles calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Local position, rotation and scale relative to the parent; world values compose through the chain.</summary>
    public class Transform : Component, IEnumerable
    {
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Stamp of the last pose, parent, activity or layer change anywhere (physics refreshes its cache on change).</summary>
        internal static long s_ChangeStamp = 1;
        /// <summary>Stamp of the last change of this transform's own local pose or parent.</summary>
        internal long m_LocalStamp = 1;

        internal static void Touch() => s_ChangeStamp++;
        void Changed() { m_LocalStamp = ++s_ChangeStamp; }

        /// <summary>The newest change stamp on the chain from this transform to the root: changes when the world pose may have changed.</summary>
        internal long poseStamp
        {
            get
            {
                long s = 0;
                for (var t = this; t != null; t = t.m_Parent) if (t.m_LocalStamp > s) s = t.m_LocalStamp;
                return s;
            }
        }

        internal Transform parentInternal => m_Parent;

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>A direct child by name ("a/b" walks down).</summary>
        public Transform Find(string n)
        {
            var cur = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in cur.children) if (c.gameObject.name == part) { found = c; break; }
                if (found == null) return null;
                cur = found;
            }
            return cur;
        }

        /// <summary>
        /// Enumerates a copy of the child list taken when the loop starts. Children that are
        /// reparented or detached inside a foreach are still visited, in their original order.
        /// Unity's enumerator reads the live children by index, so there a removal shifts the later
        /// children down and one of them is skipped.
        /// </summary>
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            for (var a = p; a != null; a = a.m_Parent) if (a == this) return; // no cycles
            Vector3 wp = default, ws = default; Quaternion wr = default;
            if (worldPositionStays) { wp = position; wr = rotation; ws = lossyScale; }
            bool wasActive = gameObject.activeInHierarchy;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                var ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalPosition = p != null ? p.InverseTransformPoint(wp) : wp;
                m_LocalRotation = p != null ? Quaternion.Inverse(p.rotation) * wr : wr;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Changed();
            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive) Engine.OnBecameActive(gameObject);
            else if (wasActive && !nowActive) Engine.OnBecameInactive(gameObject);
        }

        internal void DetachForDestroy()
        {
            m_Parent?.children.Remove(this);
            m_Parent = null;
            Changed();
        }

        static float Div(float a, float b) => b != 0f ? a / b : 0f;

        public Vector3 localPosition { get => m_LocalPosition; set { m_LocalPosition = value; Changed(); } }
        public Quaternion localRotation { get => m_LocalRotation; set { m_LocalRotation = value.normalized; Changed(); } }
        public Vector3 localScale { get => m_LocalScale; set { m_LocalScale = value; Changed(); } }

        public Vector3 position
        {
            get => m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition;
            set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; Changed(); }
        }

        public Quaternion rotation
        {
            get => m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation;
            set { m_LocalRotation = (m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value).normalized; Changed(); }
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>World scale, ignoring skew from rotated non-uniform parents.</summary>
        public Vector3 lossyScale => m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.rotation = rotation;
            this.position = position;
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent != null ? m_Parent.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = m_Parent != null ? m_Parent.InverseTransformPoint(p) : p;
            v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        /// <summary>Rotation only.</summary>
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent != null ? m_Parent.localToWorldMatrix * m : m;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

    }
}
