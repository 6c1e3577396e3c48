// Stand-in for UnityEngine.UIElements.VisualElement and its tree (Unity 6 API), limited to the members TankBattles calls.
// Plain stand-in: nothing is drawn and no layout engine is rebuilt. An element's layout rectangle comes only from its
// explicit style position and size (width/height in px or % of the parent, or left+right / top+bottom on an absolute
// element); everything else stays zero. The panel root is (0, 0, Screen.width, Screen.height).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UIElements
{
    public enum PickingMode { Position, Ignore }

    public class Focusable : CallbackEventHandler
    {
        internal bool focusable;   // false for plain elements; buttons and fields set it

        public virtual void Focus()
        {
            // Like Unity's canGrabFocus: attached, displayed, enabled and focusable.
            var ve = this as VisualElement;
            var fc = ve?.focusController;
            // Unlike Unity, moving focus here sends no FocusOut, Blur, FocusIn or Focus events;
            // the controller's field is simply overwritten.
            if (fc != null && focusable && ve.IsDisplayedInHierarchy() && ve.enabledInHierarchy) fc.focusedElement = this;
        }

        public virtual void Blur()
        {
            var fc = (this as VisualElement)?.focusController;
            // Blurring here only clears the controller's field, and, unlike Unity, no BlurEvent or
            // FocusOutEvent is sent.
            if (fc != null && fc.focusedElement == this) fc.focusedElement = null;
        }
    }

    public class VisualElement : Focusable
    {
        private readonly List<VisualElement> _children = new List<VisualElement>();
        private readonly HashSet<string> _classes = new HashSet<string>();
        private readonly List<string> _classOrder = new List<string>();
        private readonly InlineStyle _style = new InlineStyle();
        private ResolvedStyle _resolved;
        private Scheduler _scheduler;
        private bool _enabledSelf = true;
        internal Panel _panel;          // set on the root of a panel only
        internal bool repaintDirty = true;
        internal Painter2D lastPainter;

        public VisualElement() { }

        // ---- tree ----
        public VisualElement parent { get; private set; }
        public virtual VisualElement contentContainer => this;
        internal IReadOnlyList<VisualElement> hierarchyChildren => _children;

        public void Add(VisualElement child)
        {
            if (child == null) throw new ArgumentNullException(nameof(child));
            var target = contentContainer;
            if (target != this) { target.Add(child); return; }
            HierarchyInsert(_children.Count, child);
        }

        public void Insert(int index, VisualElement element)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            var target = contentContainer;
            if (target != this) { target.Insert(index, element); return; }
            HierarchyInsert(index, element);
        }

        public void RemoveAt(int index)
        {
            var target = contentContainer;
            if (target != this) { target.RemoveAt(index); return; }
            HierarchyRemoveAt(index);
        }

        public void Clear()
        {
            var target = contentContainer;
            if (target != this) { target.Clear(); return; }
            while (_children.Count > 0) HierarchyRemoveAt(_children.Count - 1);
        }

        public void RemoveFromHierarchy()
        {
            if (parent != null) parent.HierarchyRemoveAt(parent._children.IndexOf(this));
        }

        public VisualElement this[int index] => contentContainer == this ? _children[index] : contentContainer[index];
        public int childCount => contentContainer == this ? _children.Count : contentContainer.childCount;
        public int IndexOf(VisualElement element) => contentContainer == this ? _children.IndexOf(element) : contentContainer.IndexOf(element);
        public IEnumerable<VisualElement> Children() => contentContainer == this ? _children.ToArray() : contentContainer.Children();

        internal void HierarchyInsert(int index, VisualElement child)
        {
            if (child == this || IsDescendantOf(child)) throw new ArgumentException("Cannot add an element to itself or its descendant");
            if (child.parent == this && _children.IndexOf(child) < index) index--;
            child.RemoveFromHierarchy();
            _children.Insert(index, child);
            child.parent = this;
            if (panel != null) child.OnAttached();
        }

        private void HierarchyRemoveAt(int index)
        {
            var child = _children[index];
            var oldPanel = child.panel as Panel;
            _children.RemoveAt(index);
            child.parent = null;
            oldPanel?.OnDetached(child);
        }

        private bool IsDescendantOf(VisualElement ancestor)
        {
            for (var p = parent; p != null; p = p.parent) if (p == ancestor) return true;
            return false;
        }

        internal void OnAttached()
        {
            repaintDirty = true;
            foreach (var c in _children) c.OnAttached();
        }

        // ---- identity and classes ----
        public string name { get; set; }
        public string tooltip { get; set; }
        public PickingMode pickingMode { get; set; } = PickingMode.Position;

        public void AddToClassList(string className)
        {
            if (_classes.Add(className)) _classOrder.Add(className);
        }

        public void RemoveFromClassList(string className)
        {
            if (_classes.Remove(className)) _classOrder.Remove(className);
        }

        public void EnableInClassList(string className, bool enable)
        {
            if (enable) AddToClassList(className); else RemoveFromClassList(className);
        }

        public bool ClassListContains(string cls) => _classes.Contains(cls);
        public IEnumerable<string> GetClasses() => _classOrder.ToArray();

        // ---- enabled state ----
        public void SetEnabled(bool value) { _enabledSelf = value; }
        public bool enabledInHierarchy
        {
            get
            {
                for (var e = this; e != null; e = e.parent) if (!e._enabledSelf) return false;
                return true;
            }
        }

        // ---- styles ----
        public IStyle style => _style;
        public IResolvedStyle resolvedStyle => _resolved ?? (_resolved = new ResolvedStyle(this));

        // ---- panel, focus, scheduling ----
        public IPanel panel
        {
            get
            {
                var e = this;
                while (e.parent != null) e = e.parent;
                return e._panel;
            }
        }

        public FocusController focusController => (panel as Panel)?.focusController;
        public IVisualElementScheduler schedule => _scheduler ?? (_scheduler = new Scheduler(this));

        // ---- geometry (explicit style sizes only, see the top of the file) ----
        public Rect layout
        {
            get
            {
                if (_panel != null && parent == null) return new Rect(0, 0, Screen.width, Screen.height);
                if (resolvedStyle.display == DisplayStyle.None) return new Rect(0, 0, 0, 0);
                float pw = 0, ph = 0;
                if (parent != null) { var pr = parent.layout; pw = pr.width; ph = pr.height; }
                bool absolute = _style.position.isSet && _style.position.value == Position.Absolute;
                Axis(pw, _style.width, _style.left, _style.right, absolute, out float x, out float w);
                Axis(ph, _style.height, _style.top, _style.bottom, absolute, out float y, out float h);
                return new Rect(x, y, w, h);
            }
        }

        private static void Axis(float parentSize, StyleLength size, StyleLength start, StyleLength end, bool absolute, out float pos, out float len)
        {
            bool known = size.isSet;
            len = known ? Resolve(size.value, parentSize) : 0f;
            if (!known && absolute && start.isSet && end.isSet)
            {
                len = parentSize - Resolve(start.value, parentSize) - Resolve(end.value, parentSize);
                known = true;
            }
            if (start.isSet) pos = Resolve(start.value, parentSize);
            else if (absolute && end.isSet && known) pos = parentSize - Resolve(end.value, parentSize) - len;
            else pos = 0f;
        }

        private static float Resolve(Length l, float parentSize) => l.unit == LengthUnit.Percent ? parentSize * l.value / 100f : l.value;

        private static float Px(StyleLength l) => l.isSet && l.value.unit == LengthUnit.Pixel ? l.value.value : 0f;
        private static float Px(StyleFloat f) => f.isSet ? f.value : 0f;

        public Rect contentRect
        {
            get
            {
                var r = layout;
                float w = r.width - Px(_style.paddingLeft) - Px(_style.paddingRight) - Px(_style.borderLeftWidth) - Px(_style.borderRightWidth);
                float h = r.height - Px(_style.paddingTop) - Px(_style.paddingBottom) - Px(_style.borderTopWidth) - Px(_style.borderBottomWidth);
                // Unity offsets contentRect by the left and top border and padding, so its origin
                // is not (0, 0) when those are set; here the origin is always (0, 0), and
                // percentage paddings count as zero, where Unity resolves them against the
                // element's width.
                return new Rect(0, 0, Math.Max(0f, w), Math.Max(0f, h));
            }
        }

        /// <summary>The layout rectangle in panel coordinates (zero-sized like layout, see the top of the file).</summary>
        public Rect worldBound
        {
            get
            {
                var r = layout;
                var o = PanelOrigin();
                // Unity's worldBound applies the element's and its ancestors' scale, translate and
                // rotate styles; here those styles are ignored and only the summed layout origins
                // from PanelOrigin are used.
                return new Rect(o.x, o.y, r.width, r.height);
            }
        }

        /// <summary>The element's top-left corner in panel coordinates (sum of the layout origins).</summary>
        internal Vector2 PanelOrigin()
        {
            float x = 0, y = 0;
            for (var e = this; e != null; e = e.parent) { var r = e.layout; x += r.x; y += r.y; }
            return new Vector2(x, y);
        }

        internal bool IsDisplayedInHierarchy()
        {
            for (var e = this; e != null; e = e.parent) if (e.resolvedStyle.display == DisplayStyle.None) return false;
            return true;
        }

        // ---- drawing (recorded, never rasterised) ----
        public Action<MeshGenerationContext> generateVisualContent { get; set; }
        public void MarkDirtyRepaint() { repaintDirty = true; }

        public override string ToString() => GetType().Name + (string.IsNullOrEmpty(name) ? "" : " #" + name);
    }

    public interface IPanel { }

    public class FocusController
    {
        internal FocusController() { }
        public Focusable focusedElement { get; internal set; }
        /// <summary>
        /// Empty in this stub, whereas in Unity it tells the focus controller to ignore the event,
        /// so that the event neither changes the focused element nor triggers focus events.
        /// </summary>
        public void IgnoreEvent(EventBase evt) { }
    }

    public interface IVisualElementScheduledItem
    {
        VisualElement element { get; }
    }

    public interface IVisualElementScheduler
    {
        IVisualElementScheduledItem Execute(Action updateEvent);
    }

    internal sealed class Scheduler : IVisualElementScheduler
    {
        private readonly VisualElement _owner;
        public Scheduler(VisualElement owner) { _owner = owner; }
        public IVisualElementScheduledItem Execute(Action updateEvent) => Panel.Schedule(_owner, updateEvent);
    }

    internal sealed class ScheduledItem : IVisualElementScheduledItem
    {
        public VisualElement element { get; set; }
        public Action action;
        public long createdInUpdate;
    }

    /// <summary>A runtime panel: owns the root, focus, pointer capture and the UI update (scheduler, repaint).</summary>
    internal sealed class Panel : IPanel
    {
        internal static readonly List<Panel> all = new List<Panel>();
        private static readonly List<ScheduledItem> scheduled = new List<ScheduledItem>();
        private static long updateCount;

        public VisualElement visualTree { get; }
        public FocusController focusController { get; } = new FocusController();
        internal readonly Dictionary<int, VisualElement> capture = new Dictionary<int, VisualElement>();

        public Panel()
        {
            visualTree = new VisualElement { name = "rootVisualElement" };
            visualTree._panel = this;
            all.Add(this);
        }

        internal void Dispose()
        {
            all.Remove(this);
            visualTree._panel = null;
            focusController.focusedElement = null;
            capture.Clear();
        }

        internal void OnDetached(VisualElement subtreeRoot)
        {
            if (focusController.focusedElement is VisualElement f && (f == subtreeRoot || Contains(subtreeRoot, f)))
                focusController.focusedElement = null;
            foreach (var id in new List<int>(capture.Keys))
                if (capture[id] == subtreeRoot || Contains(subtreeRoot, capture[id])) capture.Remove(id);
        }

        private static bool Contains(VisualElement ancestor, VisualElement e)
        {
            for (var p = e.parent; p != null; p = p.parent) if (p == ancestor) return true;
            return false;
        }

        internal static IVisualElementScheduledItem Schedule(VisualElement owner, Action action)
        {
            var item = new ScheduledItem { element = owner, action = action, createdInUpdate = updateCount };
            scheduled.Add(item);
            return item;
        }

        /// <summary>The UI update of a frame: due scheduled items, then generateVisualContent of dirty elements.</summary>
        internal static void UpdateAll()
        {
            long current = ++updateCount;
            var due = new List<ScheduledItem>();
            foreach (var item in scheduled)
                if (item.createdInUpdate < current && item.element.panel != null) due.Add(item);
            foreach (var item in due)
            {
                scheduled.Remove(item);
                Invoke(item.action);
            }
            foreach (var p in all.ToArray()) Repaint(p.visualTree);
        }

        /// <summary>A fresh scene (tests): every panel is dropped with its pending scheduled items.</summary>
        internal static void ResetAll()
        {
            foreach (var p in all.ToArray()) p.Dispose();
            scheduled.Clear();
        }

        private static void Repaint(VisualElement e)
        {
            if (e.resolvedStyle.display == DisplayStyle.None) return;
            if (e.repaintDirty)
            {
                e.repaintDirty = false;
                if (e.generateVisualContent != null)
                {
                    var ctx = new MeshGenerationContext();
                    e.lastPainter = ctx.painter2D;
                    foreach (Action<MeshGenerationContext> d in e.generateVisualContent.GetInvocationList())
                        Invoke(() => d(ctx));
                }
            }
            var children = e.hierarchyChildren;
            for (int i = 0; i < children.Count; i++) Repaint(children[i]);
        }

        internal static void Invoke(Action a)
        {
            try { a(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }

    /// <summary>Query helpers (UQueryExtensions): search an element and its descendants depth-first.</summary>
    public static class UQueryExtensions
    {
        public static VisualElement Q(this VisualElement e, string name = null, string className = null) => Q<VisualElement>(e, name, className);

        public static T Q<T>(this VisualElement e, string name = null, string className = null) where T : VisualElement
        {
            foreach (var x in Walk(e))
                if (x is T t && Matches(x, name, className)) return t;
            return null;
        }

        public static UQueryBuilder<T> Query<T>(this VisualElement e, string name = null, string className = null) where T : VisualElement
            => new UQueryBuilder<T>(e, name, className);

        internal static bool Matches(VisualElement x, string name, string className)
            => (name == null || x.name == name) && (className == null || x.ClassListContains(className));

        internal static IEnumerable<VisualElement> Walk(VisualElement e)
        {
            yield return e;
            foreach (var c in e.hierarchyChildren.ToArrayCopy())
                foreach (var d in Walk(c)) yield return d;
        }

        private static VisualElement[] ToArrayCopy(this IReadOnlyList<VisualElement> list)
        {
            var a = new VisualElement[list.Count];
            for (int i = 0; i < a.Length; i++) a[i] = list[i];
            return a;
        }
    }

    public struct UQueryBuilder<T> where T : VisualElement
    {
        private readonly VisualElement _root;
        private readonly string _name, _className;

        internal UQueryBuilder(VisualElement root, string name, string className)
        {
            _root = root; _name = name; _className = className;
        }

        public List<T> ToList()
        {
            var list = new List<T>();
            foreach (var x in UQueryExtensions.Walk(_root))
                if (x is T t && UQueryExtensions.Matches(x, _name, _className)) list.Add(t);
            return list;
        }

        public T First()
        {
            foreach (var x in UQueryExtensions.Walk(_root))
                if (x is T t && UQueryExtensions.Matches(x, _name, _className)) return t;
            return null;
        }
    }
}
