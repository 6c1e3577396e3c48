using System.Collections.Generic;
using TankBattles.Shared.Protocol;
using UnityEngine;

namespace TankBattles.Server.Bots
{
    /// <summary>
    /// A map as the bot commander sees it: the navigation grid, the bases and the lanes.
    /// </summary>
    public sealed class BotMap
    {
        public NavGrid Nav;
        public string Mode = BattleModes.Standard;
        public readonly List<Base> Bases = new List<Base>();
        public readonly List<Lane> Lanes = new List<Lane>();

        public sealed class Base
        {
            public int Team;
            public Vector3 Center;
            public float Radius;
            public NavGrid.Field Field;

            // Capture state.
            public int CapturingTeam;
            public float Points;
        }

        public sealed class Lane
        {
            public int Team;
            public Vector3 Point;
            public NavGrid.Field Field;
        }
    }
}
