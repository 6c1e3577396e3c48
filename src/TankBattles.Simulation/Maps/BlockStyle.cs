using UnityEngine;

namespace TankBattles.Simulation.Maps
{
    // Per-type style knobs for building blocks (floors, enterable depth, density, palette).
    public struct BlockStyle
    {
        public int FloorsMin, FloorsMax;
        public float Depth;       // room ring thickness; 0 = solid structure
        public float LotMin, LotMax;
        public int Palette;
        public float Ruins;       // share of lots that are bombed-out shells
        public float FiringPoints; // share of useful ground-floor wall lengths given a firing point
        public static BlockStyle Ring(float depth, int fmin, int fmax, int palette = 2)
            => new() { Depth = depth, FloorsMin = fmin, FloorsMax = fmax, LotMin = 8, LotMax = 15, Palette = palette, Ruins = RuinShare(palette), FiringPoints = 0.08f };
        public static BlockStyle Solid(int fmin, int fmax, int palette = 2, float lotMin = 8, float lotMax = 15)
            => new() { Depth = 0, FloorsMin = fmin, FloorsMax = fmax, LotMin = lotMin, LotMax = lotMax, Palette = palette, Ruins = RuinShare(palette), FiringPoints = 0.06f };
        // Palette 3 gets a smaller share of ruins than every other palette.
        private static float RuinShare(int palette) => palette == 3 ? 0.15f : 0.34f;
    }
}
