// Stand-in for the Unity engine: its control surface (not Unity API). Keyboard and mouse injection for the host and tests;
// the injected state becomes Keyboard.current / Mouse.current state at the start of the next frame.
using UnityEngine;
using UnityEngine.InputSystem;

namespace UnityStandIn
{
    public static class InputInjection
    {
        /// <summary>Holds a key down from the next frame on (wasPressedThisFrame is true on that frame only).</summary>
        public static void Press(Key key) => InputState.PressKey(key, true);
        public static void Release(Key key) => InputState.PressKey(key, false);

        /// <summary>Press and release: the next frame sees the key down for one frame.</summary>
        public static void Tap(Key key) { Press(key); Release(key); }

        /// <summary>Mouse buttons: 0 left, 1 right, 2 middle.</summary>
        public static void PressMouse(int button) => InputState.PressButton(button, true);
        public static void ReleaseMouse(int button) => InputState.PressButton(button, false);

        /// <summary>Releases everything.</summary>
        public static void Clear() => InputState.Reset();
    }
}
