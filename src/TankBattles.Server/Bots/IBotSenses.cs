using TankBattles.Shared.Content;
using UnityEngine;

namespace TankBattles.Server.Bots
{
    /// <summary>
    /// What a bot may know about the other vehicles in the world: one contact per slot, queried
    /// on behalf of an observing slot, plus a line-of-fire check.
    /// </summary>
    public interface IBotSenses
    {
        int SlotCount { get; }
        int TeamOf(byte slot);
        bool TryGet(byte observer, byte slot, out BotContact contact);
        bool ClearShot(Vector3 from, Vector3 to);
    }

    /// <summary>
    /// What one chassis looks like to an observing bot right now.
    /// </summary>
    public struct BotContact
    {
        public byte Slot;
        public int Team;

        public bool Alive;
        /// <summary>The chassis position as the observer knows it.</summary>
        public Vector3 Position;
        public Quaternion Rotation;
        /// <summary>World-space linear velocity, m/s.</summary>
        public Vector3 Velocity;
        public VehicleDef Def;

        public float Radius;
    }
}
