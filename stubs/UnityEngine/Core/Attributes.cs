// Stand-in for the Unity engine: script attributes (Unity 6 API), limited to the ones TankBattles uses. Markers only.
using System;

namespace UnityEngine
{
    /// <summary>Marks a private field as set by the scene (the host program assigns it by reflection).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
