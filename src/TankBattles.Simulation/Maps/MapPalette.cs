/*
 * Loads a fixed set of materials from Resources under "Maps/Materials" into one palette, then uses
 * it to hang a built mesh under a GameObject with real materials in place of index numbers. Load
 * must fill Materials before Attach is called, because Attach looks up every entry of mb.Materials
 * by position in that array. The five ground materials sit in their own fields, so Attach cannot
 * reach them through an index.
 */
using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    /// <summary>
    /// Единая палитра карты: 30 материалов раскладки + 5 грунтов.
    ///
    /// Индекс в <see cref="Names"/> = индекс материала в mesh.
    /// </summary>
    public sealed class MapPalette
    {
        /// <summary>
        /// Filled by Load in the same order as Names, so slot i holds the asset named Names[i].
        /// </summary>
        public Material[] Materials;
        public Material Cobble, Grass, HillGrass, Ballast, Yard;

        /// <summary>Индексы материалов в <see cref="Names"/>.</summary>
        public const int MatRail = 12, MatSleepers = 13, MatStationWall = 14, MatIron = 15,
            MatGlassRoof = 16, MatConcrete = 17, MatWagon = 18, MatFlatcar = 19, MatTank = 20,
            MatCrate = 21, MatCastleStone = 22, MatMonument = 23, MatBronze = 24, MatGravel = 25,
            MatBark = 26, MatFoliage = 27, MatFlagTeam1 = 28, MatFlagTeam2 = 29;

        /// <summary>
        /// Order matters: the Mat constants point into this array (for example MatRail = 12 is
        /// "Rail"), so inserting or moving a name shifts every later index.
        /// </summary>
        public static readonly string[] Names =
        {
            "PlasterA", "PlasterB", "PlasterC", "PlasterD", "BrickA", "BrickB", "RoofRed", "RoofDark", "Stone", "Trim",
            "GroundFloor", "Firewall", "Rail", "Sleepers", "StationWall", "Iron", "GlassRoof", "Concrete",
            "Wagon", "Flatcar", "TankCar", "Crate", "CastleStone", "Monument", "Bronze", "Gravel", "Bark", "Foliage",
            "FlagTeam1", "FlagTeam2",
        };

        public static readonly string[] GroundNames = { "Cobble", "Grass", "HillGrass", "Ballast", "Yard" };

        public static MapPalette Load()
        {
            // The array is sized from Names so every index has a slot; Resources.Load returns null
            // for a missing asset, which leaves that slot null.
            var palette = new MapPalette { Materials = new Material[Names.Length] };
            for (var i = 0; i < Names.Length; i++)
                palette.Materials[i] = Resources.Load<Material>("Maps/Materials/" + Names[i]);
            palette.Cobble = Resources.Load<Material>("Maps/Materials/Cobble");
            palette.Grass = Resources.Load<Material>("Maps/Materials/Grass");
            palette.HillGrass = Resources.Load<Material>("Maps/Materials/HillGrass");
            palette.Ballast = Resources.Load<Material>("Maps/Materials/Ballast");
            palette.Yard = Resources.Load<Material>("Maps/Materials/Yard");
            return palette;
        }

        /// <summary>Вешает собранный mesh дочерним объектом на go; индексы материалов переводит в палитру.</summary>
        public void Attach(GameObject go, MeshBuilder mb, string name)
        {
            // An empty builder produces no child object at all, so callers may pass builders that
            // received no geometry.
            if (mb.VertexCount == 0)
                return; // пустой mesh не вешаем
            var mesh = mb.ToMesh(name);
            var child = new GameObject(name + " mesh");
            // With worldPositionStays set to false, the child takes the parent's frame, so mesh
            // vertices are read in go's local space.
            child.transform.SetParent(go.transform, false);
            child.AddComponent<MeshFilter>().sharedMesh = mesh;
            var r = child.AddComponent<MeshRenderer>();
            var src = mb.Materials;
            var mats = new Material[src.Length];
            // Each builder index is mapped to a palette material by position; src = {12, 17} gives
            // Rail then Concrete as the renderer's first and second materials, and an index
            // outside 0..29 throws.
            for (var i = 0; i < src.Length; i++)
                mats[i] = Materials[src[i]];
            r.sharedMaterials = mats;
        }
    }
}
