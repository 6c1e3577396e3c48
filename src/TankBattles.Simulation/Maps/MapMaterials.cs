/*
 * Loads the map's ground, building and team-flag materials by path from Resources into one object,
 * and shares a single built-in cube mesh across all callers.
 */
using TankBattles.Shared;
using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    /// <summary>
    /// Материалы полигона из Resources/Materials и общий куб-меш для коробок.
    /// </summary>
    public sealed class MapMaterials
    {
        public Material Ground, Sand, Asphalt;
        public Material Concrete, Brick, Plaster;
        public Material FlagTeam1, FlagTeam2;

        private static Mesh _cube;
        public static Mesh CubeMesh
        {
            get
            {
                // Fetched on first access and cached statically; Unity's null check also treats a
                // destroyed mesh as null, so it would be fetched again.
                if (_cube == null) _cube = Resources.GetBuiltinResource<Mesh>("Cube.fbx");
                return _cube;
            }
        }

        /// <summary>
        /// Resources.Load returns null for a missing path, and nothing here checks, so that field
        /// stays null.
        /// </summary>
        public static MapMaterials Load() => new MapMaterials
        {
            Ground = Resources.Load<Material>("Materials/Ground"),
            Sand = Resources.Load<Material>("Materials/Sand"),
            Asphalt = Resources.Load<Material>("Materials/Asphalt"),
            Concrete = Resources.Load<Material>("Materials/Concrete"),
            Brick = Resources.Load<Material>("Materials/Brick"),
            Plaster = Resources.Load<Material>("Materials/Plaster"),
            FlagTeam1 = Resources.Load<Material>("Materials/FlagTeam1"),
            FlagTeam2 = Resources.Load<Material>("Materials/FlagTeam2"),
        };
    }
}
