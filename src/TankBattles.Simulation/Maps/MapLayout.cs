using System.Collections.Generic;
using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    /// <summary>Точка спавна: позиция и направление корпуса.</summary>
    public struct SpawnPoint
    {
        public Vector3 Position;
        public float Yaw;
    }

    /// <summary>Зона захвата: круг с центром на поверхности земли.</summary>
    public struct BaseZone
    {
        public int Team; // 0 — нейтральная, 1 и 2 — команды
        public Vector3 Center;
        public float Radius;
    }

    /// <summary>Точки для эффекта горящего объекта.</summary>
    public struct FirePoint
    {
        public Vector3 Position;
        public float Scale;
        public bool Flames;
    }

    /// <summary>
    /// То, что остаётся от построенной карты: спавны, базы и очаги огня для матча.
    /// </summary>
    public sealed class MapLayout
    {
        public GameObject Root;
        public string Name;
        public float HalfSize;

        public readonly List<SpawnPoint>[] Spawns = { new List<SpawnPoint>(), new List<SpawnPoint>() };
        public readonly List<BaseZone> Bases = new List<BaseZone>();
        public readonly List<FirePoint> Fires = new List<FirePoint>();

        public const string BorderName = "Border";

        public SpawnPoint SpawnFor(int team, int index)
        {
            var list = Spawns[Mathf.Clamp(team - 1, 0, 1)];
            return list[index % list.Count];
        }
    }
}
