// Stand-in for the Unity engine: Input System devices (UnityEngine.InputSystem, Unity 6 API), limited to the members TankBattles calls.
// The state comes from injection (UnityStandIn.InputInjection) and is applied at the start of each frame.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        None = 0, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu,
        Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock, NumLock, PrintScreen, ScrollLock, Pause,
        NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus, NumpadPeriod, NumpadEquals,
        Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    public abstract class InputDevice
    {
    }

    public sealed class Keyboard : InputDevice
    {
        /// <summary>
        /// The Input System leaves Keyboard.current null while no keyboard is present. This stub
        /// builds one keyboard when the type is first used, so code that checks for a missing
        /// device never takes that branch.
        /// </summary>
        static readonly Keyboard s_Current = new Keyboard();
        /// <summary>Never null.</summary>
        public static Keyboard current => s_Current;

        readonly KeyControl[] keys;

        Keyboard()
        {
            var values = (Key[])Enum.GetValues(typeof(Key));
            keys = new KeyControl[values.Length];
            foreach (var k in values) keys[(int)k] = new KeyControl(k);
            // wasPressedThisFrame turns true when either key of a pair goes down, even if the
            // other key was already held. Unity's combined control reports a press only on the
            // frame its value changes from released to pressed.
            ctrlKey = new ButtonControl(() => InputState.IsDown(Key.LeftCtrl) || InputState.IsDown(Key.RightCtrl),
                                        () => InputState.WentDown(Key.LeftCtrl) || InputState.WentDown(Key.RightCtrl));
            shiftKey = new ButtonControl(() => InputState.IsDown(Key.LeftShift) || InputState.IsDown(Key.RightShift),
                                         () => InputState.WentDown(Key.LeftShift) || InputState.WentDown(Key.RightShift));
            altKey = new ButtonControl(() => InputState.IsDown(Key.LeftAlt) || InputState.IsDown(Key.RightAlt),
                                       () => InputState.WentDown(Key.LeftAlt) || InputState.WentDown(Key.RightAlt));
        }

        /// <summary>
        /// Key.None gives the any-input control that KeyControl builds for it, where the Input
        /// System's indexer throws.
        /// </summary>
        public KeyControl this[Key key] => keys[(int)key];

        /// <summary>Either Ctrl key.</summary>
        public ButtonControl ctrlKey { get; }
        public ButtonControl shiftKey { get; }
        public ButtonControl altKey { get; }

        public KeyControl leftShiftKey => this[Key.LeftShift];
        public KeyControl rightShiftKey => this[Key.RightShift];
        public KeyControl escapeKey => this[Key.Escape];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl numpadEnterKey => this[Key.NumpadEnter];
        public KeyControl tabKey => this[Key.Tab];
        public KeyControl leftArrowKey => this[Key.LeftArrow];
        public KeyControl rightArrowKey => this[Key.RightArrow];
        public KeyControl aKey => this[Key.A];
        public KeyControl dKey => this[Key.D];
        public KeyControl fKey => this[Key.F];
        public KeyControl rKey => this[Key.R];
        public KeyControl sKey => this[Key.S];
        public KeyControl tKey => this[Key.T];
        public KeyControl wKey => this[Key.W];
        public KeyControl digit4Key => this[Key.Digit4];
        public KeyControl digit5Key => this[Key.Digit5];
        public KeyControl f3Key => this[Key.F3];
    }

    public abstract class Pointer : InputDevice
    {
        /// <summary>Movement injected since the last frame.</summary>
        public DeltaControl delta { get; } = new DeltaControl(() => InputState.mouseDelta);
    }

    public sealed class Mouse : Pointer
    {
        /// <summary>
        /// Never null, unlike the Input System's Mouse.current when no mouse is present.
        /// </summary>
        static readonly Mouse s_Current = new Mouse();
        /// <summary>Never null.</summary>
        public static Mouse current => s_Current;

        Mouse() { }

        /// <summary>Scroll injected since the last frame.</summary>
        public DeltaControl scroll { get; } = new DeltaControl(() => InputState.mouseScroll);
        public ButtonControl leftButton { get; } = new ButtonControl(() => InputState.IsButtonDown(0), () => InputState.ButtonWentDown(0));
        public ButtonControl rightButton { get; } = new ButtonControl(() => InputState.IsButtonDown(1), () => InputState.ButtonWentDown(1));
    }

    /// <summary>Injected input and the per-frame device state derived from it.</summary>
    internal static class InputState
    {
        static readonly object gate = new object();
        // injected since the last frame
        static readonly HashSet<int> injectedDown = new HashSet<int>();
        static readonly HashSet<int> injectedTapped = new HashSet<int>(); // pressed and released between frames
        static Vector2 pendingDelta, pendingScroll, pendingPosition;
        // this frame
        static readonly HashSet<int> down = new HashSet<int>();
        static readonly HashSet<int> wentDown = new HashSet<int>();
        static readonly HashSet<int> wentUp = new HashSet<int>();
        internal static Vector2 mouseDelta, mouseScroll, mousePosition;

        const int MouseBase = 10000;

        static int Id(Key k) => (int)k;
        static int ButtonId(int b) => MouseBase + b;

        internal static bool IsDown(Key k) => down.Contains(Id(k));
        internal static bool WentDown(Key k) => wentDown.Contains(Id(k));
        internal static bool WentUp(Key k) => wentUp.Contains(Id(k));
        internal static bool IsButtonDown(int b) => down.Contains(ButtonId(b));
        internal static bool ButtonWentDown(int b) => wentDown.Contains(ButtonId(b));
        internal static bool AnyDown => down.Count > 0;
        internal static bool AnyWentDown => wentDown.Count > 0;

        internal static void Press(int id, bool pressed)
        {
            lock (gate)
            {
                if (pressed) injectedDown.Add(id);
                else if (injectedDown.Remove(id) && !down.Contains(id)) injectedTapped.Add(id);
            }
        }

        internal static void PressKey(Key k, bool pressed) => Press(Id(k), pressed);
        internal static void PressButton(int b, bool pressed) => Press(ButtonId(b), pressed);

        /// <summary>Frame step 2: the injected state becomes this frame's state; edges are the changes since last frame.</summary>
        internal static void BeginFrame()
        {
            lock (gate)
            {
                wentDown.Clear(); wentUp.Clear();
                foreach (var id in injectedDown) if (!down.Contains(id)) wentDown.Add(id);
                foreach (var id in down) if (!injectedDown.Contains(id)) wentUp.Add(id);
                foreach (var id in injectedTapped) { wentDown.Add(id); wentUp.Add(id); }
                injectedTapped.Clear();
                down.Clear();
                foreach (var id in injectedDown) down.Add(id);
                mouseDelta = pendingDelta; mouseScroll = pendingScroll; mousePosition = pendingPosition;
                pendingDelta = Vector2.zero; pendingScroll = Vector2.zero;
            }
        }

        internal static void Reset()
        {
            lock (gate)
            {
                injectedDown.Clear(); injectedTapped.Clear(); down.Clear(); wentDown.Clear(); wentUp.Clear();
                pendingDelta = pendingScroll = pendingPosition = Vector2.zero;
                mouseDelta = mouseScroll = mousePosition = Vector2.zero;
            }
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public abstract class InputControl<TValue> where TValue : struct
    {
        public abstract TValue ReadValue();
    }

    public class ButtonControl : InputControl<float>
    {
        readonly Func<bool> pressed, wentDown, wentUp;

        internal ButtonControl(Func<bool> pressed, Func<bool> wentDown, Func<bool> wentUp = null)
        {
            this.pressed = pressed; this.wentDown = wentDown; this.wentUp = wentUp ?? (() => false);
        }

        /// <summary>Held in the current frame.</summary>
        public bool isPressed => pressed();
        /// <summary>True only on the frame of the down-edge.</summary>
        public bool wasPressedThisFrame => wentDown();
        public override float ReadValue() => pressed() ? 1f : 0f;
    }

    public sealed class KeyControl : ButtonControl
    {
        /// <summary>
        /// For Key.None the control is true while any injected key or mouse button is down, or went
        /// down this frame. Mouse buttons share the same sets as keys. The Input System has no
        /// KeyControl for Key.None.
        /// </summary>
        internal KeyControl(Key key)
            : base(key == Key.None ? () => InputState.AnyDown : () => InputState.IsDown(key),
                   key == Key.None ? () => InputState.AnyWentDown : () => InputState.WentDown(key),
                   () => InputState.WentUp(key))
        {
            keyCode = key;
        }

        public Key keyCode { get; }
    }

    public class Vector2Control : InputControl<Vector2>
    {
        readonly Func<Vector2> read;
        internal Vector2Control(Func<Vector2> read) { this.read = read; }
        public override Vector2 ReadValue() => read();
    }

    public sealed class DeltaControl : Vector2Control
    {
        internal DeltaControl(Func<Vector2> read) : base(read) { }
    }
}
