// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour (Unity 6 API), limited to the members TankBattles calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None = 0, InstanceID = 1 }

    /// <summary>Base of every engine object. A destroyed object compares equal to null ("fake null").</summary>
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_Dying; // destruction in progress (OnDestroy running)

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Destroys the object once Time.time has advanced by <paramref name="t"/> seconds (at a frame end).</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        /// <summary>Live components (or GameObjects) of type T on active objects, in creation order.</summary>
        public static T[] FindObjectsByType<T>() where T : Object => Engine.FindAll<T>();
        /// <summary>
        /// The sort mode is ignored: results always come back in the stub's creation order, while
        /// Unity sorts them by instance ID when InstanceID is asked for.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Engine.FindAll<T>();

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Only GameObjects and components can be copied here, and anything else throws
            // NotSupportedException, whereas Unity can also clone other objects such as
            // ScriptableObjects and materials.
            if (src == null) throw new NotSupportedException("The stand-in instantiates GameObjects only.");
            var copy = Engine.CloneHierarchy(src, parent, worldPositionStays);
            if (original is GameObject) return copy as T;
            // a component was passed: return the matching component of the copy
            int idx = src.components.IndexOf((Component)(object)original);
            return copy.components[idx] as T;
        }

    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform m_Transform;
        bool m_ActiveSelf = true;
        int m_Layer;

        public GameObject(string name)
        {
            this.name = name;
            Engine.RegisterGameObject(this);
            m_Transform = (Transform)AddComponent(typeof(Transform));
        }

        public Transform transform => m_Transform;

        /// <summary>
        /// Any int is stored as the layer here, while Unity rejects values outside 0 to 31.
        /// </summary>
        public int layer { get => m_Layer; set { m_Layer = value; Transform.Touch(); } }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.parentInternal)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Transform.Touch();
            bool now = activeInHierarchy;
            if (!was && now) Engine.OnBecameActive(this);
            else if (was && !now) Engine.OnBecameInactive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (m_Destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            if (type == typeof(Transform) && m_Transform != null) return m_Transform;
            var c = (Component)Activator.CreateInstance(type, nonPublic: true);
            c.m_GameObject = this;
            components.Add(c);
            Engine.RegisterComponent(c);
            c.OnStandInAttach();
            Engine.AfterAttach(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (!c.m_Destroyed && c is T t) return t;
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        /// <summary>Depth-first from this object; inactive objects are skipped unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(m_Transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            var go = t.gameObject;
            if (go.m_Destroyed) return;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (!c.m_Destroyed && c is T x) list.Add(x);
            for (int i = 0; i < t.children.Count; i++) Collect(t.children[i], includeInactive, list);
        }

    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public override string name
        {
            get => m_GameObject != null ? m_GameObject.name : base.name;
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public string tag { get => m_GameObject?.tag; set { if (m_GameObject != null) m_GameObject.tag = value; } }

        public T GetComponent<T>() => m_GameObject != null ? m_GameObject.GetComponent<T>() : default;
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Stand-in hook: called right after AddComponent attached the component to its GameObject, before Awake.</summary>
        internal virtual void OnStandInAttach() { }

        /// <summary>Stand-in hook: called when the component is destroyed (directly or with its GameObject), after OnDestroy.</summary>
        internal virtual void OnStandInDestroy() { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Transform.Touch();
            }
        }

    }
}
