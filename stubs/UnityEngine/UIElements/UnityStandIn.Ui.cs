// Control surface of the UI Toolkit stand-in (not part of Unity): input injection for tests and the host.
// Injected input goes through the same dispatch path as the callbacks the game registers (RegisterCallback,
// RegisterValueChangedCallback, Button.clicked). Targets are named, not hit-tested,
// since layout rects are mostly zero: an element with pickingMode Ignore hands the event to its nearest picking
// ancestor, and a disabled element (or one under a disabled ancestor) or a detached one receives nothing.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

namespace UnityStandIn
{
    /// <summary>One recorded Painter2D call: a state change, a path command, Stroke or Fill.</summary>
    public sealed class PaintCommand
    {
        public PaintCommand(string name, object[] args) { Name = name; Args = args; }
        public string Name { get; }
        public object[] Args { get; }
        public override string ToString() => Name + "(" + string.Join(", ", Args) + ")";
    }

    /// <summary>Input injection into the UI Toolkit panels (tests and host).</summary>
    public static class UiInput
    {
        /// <summary>The root of the most recently created live panel (the UIDocument's), or null.</summary>
        private static VisualElement Root => Panel.all.Count > 0 ? Panel.all[Panel.all.Count - 1].visualTree : null;

        /// <summary>The focused element of the root's panel, or null.</summary>
        private static Focusable Focused => Root?.focusController?.focusedElement;

        /// <summary>Clicks an element: PointerDown, PointerUp, then ClickEvent (which runs Button.clicked and flips a Toggle).
        /// Returns false when the element is detached or disabled.</summary>
        public static bool Click(VisualElement element, int button = 0, int clickCount = 1, Vector2? position = null, int pointerId = 0)
        {
            var target = Pick(element);
            if (target == null) return false;
            var pos = position ?? Center(target);
            Send(new PointerDownEvent(), target, pos, button, clickCount, pointerId, null);
            Send(new PointerUpEvent(), Captured(target, pointerId), pos, button, clickCount, pointerId, null);
            if (target.panel == null || !target.enabledInHierarchy) return true;
            Send(new ClickEvent(), target, pos, button, clickCount, pointerId, null);
            return true;
        }

        /// <summary>Focuses the field and types: the value grows by the text (up to maxLength), then ChangeEvent.</summary>
        public static bool Type(TextField field, string text)
        {
            if (Pick(field) != field) return false;
            field.Focus();
            var value = field.value + text;
            if (field.maxLength >= 0 && value.Length > field.maxLength) value = value.Substring(0, field.maxLength);
            field.value = value;
            return true;
        }

        /// <summary>Sends KeyDownEvent to the focused element, else the root (trickle-down and bubbling).</summary>
        private static bool KeyDown(KeyCode keyCode)
        {
            var target = Focused as VisualElement ?? Root;
            if (target == null || !target.enabledInHierarchy) return false;
            var e = new KeyDownEvent { keyCode = keyCode };
            target.SendEvent(e);
            return true;
        }

        /// <summary>A key stroke as Unity's player sees it: the Input System key is tapped (pressed at the next frame
        /// start, released the frame after), and KeyDownEvent with the matching KeyCode (Enter: Return, NumpadEnter:
        /// KeypadEnter) goes to the focused element, else the root; an arrow key also sends NavigationMoveEvent.</summary>
        public static bool Key(Key key)
        {
            InputInjection.Tap(key);
            bool sent = KeyDown(ToKeyCode(key));
            if (key >= UnityEngine.InputSystem.Key.LeftArrow && key <= UnityEngine.InputSystem.Key.DownArrow) NavigationMove();
            return sent;
        }

        private static KeyCode ToKeyCode(Key key)
        {
            var name = key.ToString();
            name = key == UnityEngine.InputSystem.Key.Enter ? "Return" : key == UnityEngine.InputSystem.Key.NumpadEnter ? "KeypadEnter"
                : name.StartsWith("Digit") ? "Alpha" + name.Substring(5) : name.EndsWith("Ctrl") ? name.Replace("Ctrl", "Control") : name;
            return System.Enum.TryParse<KeyCode>(name, out var code) ? code : KeyCode.None;
        }

        /// <summary>Sends NavigationMoveEvent to the focused element, else the root.</summary>
        private static void NavigationMove()
        {
            var target = Focused as VisualElement ?? Root;
            if (target != null && target.enabledInHierarchy) target.SendEvent(new NavigationMoveEvent());
        }

        public static bool PointerDown(VisualElement element, Vector2 position, int button = 0, int pointerId = 0, Vector2? localPosition = null)
            => SendPointer(new PointerDownEvent(), element, position, button, pointerId, localPosition, false);

        public static bool PointerMove(VisualElement element, Vector2 position, int button = -1, int pointerId = 0, Vector2? localPosition = null)
            => SendPointer(new PointerMoveEvent(), element, position, button, pointerId, localPosition, true);

        public static bool PointerUp(VisualElement element, Vector2 position, int button = 0, int pointerId = 0, Vector2? localPosition = null)
            => SendPointer(new PointerUpEvent(), element, position, button, pointerId, localPosition, true);

        public static bool Wheel(VisualElement element, Vector2 delta)
        {
            var target = Pick(element);
            if (target == null) return false;
            target.SendEvent(new WheelEvent { delta = new Vector3(delta.x, delta.y, 0f) });
            return true;
        }

        /// <summary>The Painter2D calls recorded by the element's last generateVisualContent run (empty if none ran).</summary>
        public static IReadOnlyList<PaintCommand> Painted(VisualElement element)
            => element.lastPainter != null ? element.lastPainter.commands : (IReadOnlyList<PaintCommand>)new PaintCommand[0];

        private static bool SendPointer<T>(PointerEventBase<T> e, VisualElement element, Vector2 position, int button, int pointerId, Vector2? local, bool capturable)
            where T : PointerEventBase<T>, new()
        {
            var target = Pick(element);
            if (capturable && element?.panel is Panel p && p.capture.TryGetValue(pointerId, out var c)) target = c;
            if (target == null) return false;
            Send(e, target, position, button, 0, pointerId, local);
            return true;
        }

        private static void Send<T>(PointerEventBase<T> e, VisualElement target, Vector2 position, int button, int clickCount, int pointerId, Vector2? local)
            where T : PointerEventBase<T>, new()
        {
            var l = local ?? position - target.PanelOrigin();
            e.position = new Vector3(position.x, position.y, 0f);
            e.localPosition = new Vector3(l.x, l.y, 0f);
            e.button = button;
            e.clickCount = clickCount;
            e.pointerId = pointerId;
            target.SendEvent(e);
        }

        private static VisualElement Captured(VisualElement target, int pointerId)
            => target.panel is Panel p && p.capture.TryGetValue(pointerId, out var c) ? c : target;

        /// <summary>The element that receives pointer input aimed at <paramref name="element"/>, or null.</summary>
        private static VisualElement Pick(VisualElement element)
        {
            var e = element;
            while (e != null && e.pickingMode == PickingMode.Ignore) e = e.parent;
            if (e == null || e.panel == null || !e.enabledInHierarchy) return null;
            return e;
        }

        private static Vector2 Center(VisualElement e)
        {
            var r = e.layout;
            return e.PanelOrigin() + new Vector2(r.width / 2f, r.height / 2f);
        }
    }
}
