// Stand-in for the UnityEngine.UIElements event system (Unity 6 API), limited to the members TankBattles calls.
// Events are dispatched synchronously through the element tree: trickle-down from the root to the target's parent,
// both kinds of callback at the target, then bubbling back up to the root; StopPropagation ends the walk and
// e.target stays the original element. An event sent while another is being dispatched waits until that one ends.
// Plain stand-in: there is no hit-testing (rects are mostly zero), input arrives through UnityStandIn.UiInput.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UIElements
{
    public delegate void EventCallback<in TEventType>(TEventType evt);

    public enum TrickleDown { NoTrickleDown = 0, TrickleDown = 1 }

    public interface IEventHandler { }

    public abstract class CallbackEventHandler : IEventHandler
    {
        private sealed class Entry
        {
            public Type type;
            public Delegate callback;
            public bool trickle;
            public Action<EventBase> invoke;
        }

        private List<Entry> _callbacks;

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase<TEventType>, new()
        {
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            _callbacks ??= new List<Entry>();
            bool trickle = useTrickleDown == TrickleDown.TrickleDown;
            foreach (var x in _callbacks)
                if (x.type == typeof(TEventType) && x.trickle == trickle && x.callback.Equals(callback)) return;
            _callbacks.Add(new Entry { type = typeof(TEventType), callback = callback, trickle = trickle, invoke = e => callback((TEventType)e) });
        }

        /// <summary>Sends the event through the panel this element is attached to; a detached element gets nothing.</summary>
        internal void SendEvent(EventBase e)
        {
            if (this is VisualElement ve && ve.panel != null) EventDispatch.Send(e, ve);
        }

        internal void InvokeCallbacks(EventBase e, bool trickle)
        {
            if (_callbacks == null) return;
            foreach (var x in _callbacks.ToArray())
            {
                if (x.trickle != trickle || x.type != e.GetType()) continue;
                Panel.Invoke(() => x.invoke(e));
            }
        }

        /// <summary>The element's own behaviour for an event that reaches it (Button, Toggle).</summary>
        internal virtual void ExecuteDefaultAction(EventBase e) { }
    }

    public abstract class EventBase
    {
        public IEventHandler target { get; internal set; }
        internal bool isPropagationStopped;
        internal virtual bool bubbles => true;
        internal virtual bool tricklesDown => true;

        public void StopPropagation() { isPropagationStopped = true; }
    }

    public abstract class EventBase<T> : EventBase where T : EventBase<T>, new() { }

    public abstract class PointerEventBase<T> : EventBase<T> where T : PointerEventBase<T>, new()
    {
        public int pointerId { get; internal set; }
        public int button { get; internal set; }
        public int clickCount { get; internal set; }
        public Vector3 position { get; internal set; }
        public Vector3 localPosition { get; internal set; }
    }

    public sealed class PointerDownEvent : PointerEventBase<PointerDownEvent> { }
    public sealed class PointerMoveEvent : PointerEventBase<PointerMoveEvent> { }
    public sealed class PointerUpEvent : PointerEventBase<PointerUpEvent> { }
    public sealed class ClickEvent : PointerEventBase<ClickEvent> { }

    public sealed class PointerEnterEvent : PointerEventBase<PointerEnterEvent>
    {
        internal override bool bubbles => false;
        internal override bool tricklesDown => false;
    }

    public sealed class PointerLeaveEvent : PointerEventBase<PointerLeaveEvent>
    {
        internal override bool bubbles => false;
        internal override bool tricklesDown => false;
    }

    public sealed class WheelEvent : EventBase<WheelEvent>
    {
        public Vector3 delta { get; internal set; }
    }

    public abstract class KeyboardEventBase<T> : EventBase<T> where T : KeyboardEventBase<T>, new()
    {
        public KeyCode keyCode { get; internal set; }
    }

    public sealed class KeyDownEvent : KeyboardEventBase<KeyDownEvent> { }

    public sealed class NavigationMoveEvent : EventBase<NavigationMoveEvent> { }

    public sealed class ChangeEvent<T> : EventBase<ChangeEvent<T>>
    {
        public T newValue { get; internal set; }
    }

    public interface ICustomStyle
    {
        bool TryGetValue(CustomStyleProperty<Color> property, out Color value);
    }

    public struct CustomStyleProperty<T>
    {
        public CustomStyleProperty(string propertyName) { }
    }

    /// <summary>Sent when the stylesheet resolves; with no stylesheet it is never sent, and no custom property resolves.</summary>
    public sealed class CustomStyleResolvedEvent : EventBase<CustomStyleResolvedEvent>
    {
        private sealed class NoCustomStyle : ICustomStyle
        {
            public bool TryGetValue(CustomStyleProperty<Color> property, out Color value) { value = default; return false; }
        }

        internal override bool bubbles => false;
        internal override bool tricklesDown => false;
        public ICustomStyle customStyle { get; } = new NoCustomStyle();
    }

    /// <summary>Pointer capture: the captured pointer's move and up events go to the capturing element.</summary>
    public static class PointerCaptureHelper
    {
        public static void CapturePointer(this IEventHandler handler, int pointerId)
        {
            if (handler is VisualElement ve && ve.panel is Panel p) p.capture[pointerId] = ve;
        }

        public static void ReleasePointer(this IEventHandler handler, int pointerId)
        {
            if (handler is VisualElement ve && ve.panel is Panel p && p.capture.TryGetValue(pointerId, out var c) && c == ve)
                p.capture.Remove(pointerId);
        }
    }

    internal static class EventDispatch
    {
        private static readonly Queue<(EventBase e, VisualElement target)> pending = new Queue<(EventBase, VisualElement)>();
        private static bool dispatching;

        internal static void Send(EventBase e, VisualElement target)
        {
            pending.Enqueue((e, target));
            if (dispatching) return;
            dispatching = true;
            try
            {
                while (pending.Count > 0)
                {
                    var (ev, t) = pending.Dequeue();
                    Dispatch(ev, t);
                }
            }
            finally { dispatching = false; }
        }

        private static void Dispatch(EventBase e, VisualElement target)
        {
            e.target = target;
            var path = new List<VisualElement>();
            for (var p = target.parent; p != null; p = p.parent) path.Add(p);   // parent .. root
            if (e.tricklesDown)
                for (int i = path.Count - 1; i >= 0 && !e.isPropagationStopped; i--)
                    path[i].InvokeCallbacks(e, true);
            if (!e.isPropagationStopped)
            {
                target.InvokeCallbacks(e, true);
                target.InvokeCallbacks(e, false);
                target.ExecuteDefaultAction(e);
            }
            if (e.bubbles)
                for (int i = 0; i < path.Count && !e.isPropagationStopped; i++)
                {
                    path[i].InvokeCallbacks(e, false);
                    if (!e.isPropagationStopped) path[i].ExecuteDefaultAction(e);
                }
        }
    }
}
