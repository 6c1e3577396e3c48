using System;
using System.Numerics;

namespace TankBattles.Shared.Combat
{
    /// <summary>
    /// Грань корпуса или башни: уравнение плоскости (n, d — n·p = d, нормаль смотрит наружу),
    /// выпуклый многоугольник на ней и толщина (мм).
    /// </summary>
    public sealed class ArmorFace
    {
        public Vector3 Normal;
        /// <summary>d = n·p для любой точки плоскости.</summary>
        public float Offset;
        public Vector3[] Polygon;
        public float Thickness;
        public string Name;
        /// <summary>Вложенные зоны грани со своими толщинами и именами.</summary>
        public ArmorPatch[] Patches;

        public float SignedDistance(Vector3 p) => Vector3.Dot(Normal, p) - Offset;

        /// <summary>Толщина в точке: первая зона, содержащая точку, иначе толщина самой грани.</summary>
        public float ThicknessAt(Vector3 p, out string name, out bool inZone)
        {
            if (Patches != null)
            {
                foreach (var z in Patches)
                    if (z.Contains(p)) { name = z.Name; inZone = true; return z.Thickness; }
            }
            name = Name;
            inZone = false;
            return Thickness;
        }
    }

    /// <summary>Бронепластина грани: выпуклый контур и нормаль его плоскости.</summary>
    public sealed class ArmorPatch
    {
        public string Name;
        public float Thickness;
        public Vector3 Normal;
        public Vector3[] Polygon;

        public bool Contains(Vector3 p)
        {
            int n = Polygon.Length;
            for (int i = 0; i < n; i++)
            {
                var a = Polygon[i];
                var b = Polygon[(i + 1) % n];
                if (Vector3.Dot(p - a, Vector3.Cross(b - a, Normal)) > 1e-6f) return false;
            }
            return true;
        }
    }
}
