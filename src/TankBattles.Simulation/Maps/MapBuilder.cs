using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    /// <summary>
    /// Строит карту по id и возвращает её раскладку.
    /// </summary>
    public static class MapBuilder
    {
        public static MapLayout Build(string mapId, Transform parent, bool visuals, string mode = "standard")
        {
            if (mapId == "himmelsdorf")
                return HimmelsdorfMap.Build(parent, visuals, mode);
            return PolygonMap.Build(parent, visuals, mode);
        }

        /// <summary>Где стоят зоны захвата под режим матча.</summary>
        public static (int Team, Vector2 At)[] BasesFor(string mode, Vector2 base1, Vector2 base2, Vector2 neutral) => mode switch
        {
            "encounter" => new[] { (0, neutral) },
            "assault" => new[] { (1, base1) },
            _ => new[] { (1, base1), (2, base2) },
        };
    }
}
