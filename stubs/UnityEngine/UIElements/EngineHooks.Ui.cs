// Part of the Unity stand-in (not Unity): the UI Toolkit side of the frame loop's hooks (see Core/Engine.cs).
namespace UnityEngine
{
    internal static partial class EngineHooks
    {
        static partial void UiUpdate() => UIElements.Panel.UpdateAll();
        static partial void EngineReset() => UIElements.Panel.ResetAll();
    }
}
