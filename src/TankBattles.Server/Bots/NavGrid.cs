using System;
using System.Collections.Generic;
using TankBattles.Simulation;
using UnityEngine;

namespace TankBattles.Server.Bots
{
    /// <summary>
    /// Ground the machine could actually stand on, in flat arrays. Built once per match by casting
    /// down over the whole plane and keeping, per cell, the lowest flat surface on which a
    /// machine-sized box touches nothing but ground.
    ///
    /// Every cell carries the height the tank rides at there (so routing checks the same terrain
    /// motion does), only the largest connected region survives (so no path leads into a cut-off
    /// clearing), and a clearance field records how far each cell sits from any blocker — that is
    /// what the planner pays to keep machines off tree lines and rock walls.
    /// </summary>
    public sealed class NavGrid
    {
        public const float DefaultCell = 2f;
        public const float MaxSlopeDeg = 30f;
        public const float Step        = 0.4f;
        public const float MachineHalfWidth = 1.7f;
        private const float BoxBottom = 0.5f;
        private const float BoxTop    = 2.6f;
        public const int ClearanceCells = 3;

        public readonly int Size;
        public readonly float Cell;
        public readonly float HalfSize;

        // Four straight neighbours first, then the four diagonals, which cost slightly more.
        private static readonly int[]   Dx = { 1, -1, 0, 0, 1, 1, -1, -1 };
        private static readonly int[]   Dz = { 0, 0, 1, -1, 1, -1, 1, -1 };
        private static readonly float[] StepCost = { 1f, 1f, 1f, 1f, 1.4142f, 1.4142f, 1.4142f, 1.4142f };

        private readonly bool[]  _walk;     // reachable by motion
        private readonly float[] _height;   // metres the hull rides at
        private readonly byte[]  _clear;    // 0..3 — ring of free cells

        public float BuildMs      { get; private set; }
        public int WalkableCount  { get; private set; }

        private NavGrid(float halfSize, float cell)
        {
            HalfSize = halfSize;
            Cell     = cell;
            Size     = Mathf.CeilToInt(halfSize * 2f / cell);
            _walk    = new bool[Size * Size];
            _height  = new float[Size * Size];
            _clear   = new byte[Size * Size];
        }

        public static NavGrid Build(float halfSize, float cell = DefaultCell)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            var grid = new NavGrid(halfSize, cell);

            const int bufLen = 16;
            // Everything but Ignore Raycast, Water, UI and layer 8.
            const int layers = GameLayers.WorldMask;
            var hits = new RaycastHit[bufLen];
            var touched = new Collider[bufLen];
            float maxNy = Mathf.Cos(MaxSlopeDeg * Mathf.Deg2Rad);

            // A cell stands if a box the size of the machine, from BoxBottom to BoxTop above the
            // ground, overlaps nothing but ground — 3.4 m across, so a single raycast that happens
            // to pass beside a thin trunk does not count as walkable clearance.
            Vector3 probe = new Vector3(MachineHalfWidth, (BoxTop - BoxBottom) * 0.5f, MachineHalfWidth);

            for (int z = 0; z < grid.Size; z++)
            for (int x = 0; x < grid.Size; x++)
            {
                int i = z * grid.Size + x;
                Vector2 xz = grid.CenterXZ(x, z);
                int n = Physics.RaycastNonAlloc(new Vector3(xz.x, 300f, xz.y), Vector3.down, hits, 400f,
                                                layers, QueryTriggerInteraction.Ignore);

                float nearest = float.PositiveInfinity;
                bool found = false;

                for (int h = 0; h < n; h++)
                {
                    RaycastHit hit = hits[h];
                    if (hit.normal.y < maxNy) continue;
                    if (hit.point.y >= nearest) continue;

                    // Does the footprint at this candidate ground fit between the obstacles?
                    Vector3 rideAt = hit.point + hit.normal * ((BoxBottom + BoxTop) * 0.5f);
                    int ncol = Physics.OverlapBoxNonAlloc(rideAt, probe, touched,
                                                          Quaternion.FromToRotation(Vector3.up, hit.normal), layers,
                                                          QueryTriggerInteraction.Ignore);
                    bool blocked = false;
                    for (int j = 0; j < ncol && !blocked; j++)
                        blocked = !VehicleSim.GroundColliders.Contains(touched[j]) && !(touched[j] is TerrainCollider);
                    if (blocked) continue;

                    nearest = hit.point.y;
                    found = true;
                }

                grid._walk[i]   = found;
                grid._height[i] = found ? nearest : 0f;
            }

            grid.KeepLargestRegion();
            grid.ComputeClearance();

            sw.Stop();
            grid.BuildMs = (float)sw.Elapsed.TotalMilliseconds;
            return grid;
        }

        /// <summary>Test/tool constructor: copies one already-built height/walk pair.</summary>
        public static NavGrid FromArrays(float halfSize, float cell, bool[] walk, float[] height)
        {
            var grid = new NavGrid(halfSize, cell);
            Array.Copy(walk, grid._walk, grid._walk.Length);
            if (height != null) Array.Copy(height, grid._height, grid._height.Length);
            grid.KeepLargestRegion();
            grid.ComputeClearance();
            return grid;
        }

        /// <summary>
        /// Only the largest connected component survives, where straight neighbours are linked if
        /// the height step between them can be climbed: a clearing under a canopy or a raised pad
        /// is flat ground that the rest of the map cannot reach.
        /// </summary>
        private void KeepLargestRegion()
        {
            int[] id = new int[_walk.Length];
            var sizes = new List<int> { 0 };
            var q = new Queue<int>();

            for (int i = 0; i < _walk.Length; i++)
            {
                if (!_walk[i] || id[i] != 0) continue;
                int comp = sizes.Count, size = 0;
                id[i] = comp;
                q.Enqueue(i);
                while (q.Count > 0)
                {
                    int c = q.Dequeue();
                    size++;
                    for (int d = 0; d < 4; d++)
                    {
                        int j = Neighbor(c, d);
                        if (j < 0 || !_walk[j] || id[j] != 0 || !Linked(c, j)) continue;
                        id[j] = comp;
                        q.Enqueue(j);
                    }
                }
                sizes.Add(size);
            }

            int best = 0;
            for (int i = 1; i < sizes.Count; i++) if (sizes[i] > sizes[best]) best = i;

            WalkableCount = 0;
            for (int i = 0; i < _walk.Length; i++)
            {
                _walk[i] = _walk[i] && id[i] == best;
                if (_walk[i]) WalkableCount++;
            }
        }

        /// <summary>
        /// Ring count of free cells between each cell and the nearest blocker or map edge, to the
        /// cap of <see cref="ClearanceCells"/>.
        /// </summary>
        private void ComputeClearance()
        {
            var q = new Queue<int>();
            for (int i = 0; i < _clear.Length; i++)
            {
                int x = i % Size, z = i / Size;
                bool free = _walk[i] && x > 0 && z > 0 && x < Size - 1 && z < Size - 1;
                _clear[i] = free ? (byte)ClearanceCells : (byte)0;
                if (!free) q.Enqueue(i);
            }
            while (q.Count > 0)
            {
                int c = q.Dequeue();
                int next = _clear[c] + 1;
                if (next >= ClearanceCells) continue;
                for (int d = 0; d < 8; d++)
                {
                    int j = Neighbor(c, d);
                    if (j >= 0 && _clear[j] > next)
                    {
                        _clear[j] = (byte)next;
                        q.Enqueue(j);
                    }
                }
            }
        }

        // ------------------------------------------------------------------ queries

        public Vector2 CenterXZ(int x, int z) => new Vector2(-HalfSize + (x + 0.5f) * Cell,
                                                             -HalfSize + (z + 0.5f) * Cell);
        public Vector3 Center(int i) => new Vector3(-HalfSize + (i % Size + 0.5f) * Cell,
                                                    _height[i],
                                                    -HalfSize + (i / Size + 0.5f) * Cell);
        public int IndexOf(Vector3 p)
        {
            int x = Mathf.Clamp(Mathf.FloorToInt((p.x + HalfSize) / Cell), 0, Size - 1);
            int z = Mathf.Clamp(Mathf.FloorToInt((p.z + HalfSize) / Cell), 0, Size - 1);
            return z * Size + x;
        }
        public bool Walkable(int i)  => i >= 0 && i < _walk.Length && _walk[i];
        public bool Walkable(Vector3 p) => Walkable(IndexOf(p));
        public int Clearance(int i)  => _clear[i];
        public float HeightAt(int i) => _height[i];

        private int Neighbor(int i, int d)
        {
            int x = i % Size + Dx[d], z = i / Size + Dz[d];
            return x < 0 || z < 0 || x >= Size || z >= Size ? -1 : z * Size + x;
        }

        private bool Linked(int a, int b)
        {
            float flat = (a % Size != b % Size && a / Size != b / Size) ? Cell * 1.4142f : Cell;
            float climb = Mathf.Abs(_height[a] - _height[b]);
            return climb <= flat * Mathf.Tan(MaxSlopeDeg * Mathf.Deg2Rad) + Step;
        }

        private bool CanStep(int i, int d, out int j)
        {
            j = Neighbor(i, d);
            if (j < 0 || !_walk[j] || !Linked(i, j)) return false;
            // No clipping a corner: both straight cells beside a diagonal step must be walkable.
            if (d >= 4)
            {
                int a = Neighbor(i, d == 4 || d == 5 ? 0 : 1);
                int b = Neighbor(i, d == 4 || d == 6 ? 2 : 3);
                if (a < 0 || b < 0 || !_walk[a] || !_walk[b]) return false;
            }
            return true;
        }

        private float Penalty(int j) => _clear[j] < ClearanceCells ? (ClearanceCells - _clear[j]) * DensityPenalty : 0f;
        private const float DensityPenalty = 0.6f;

        /// <summary>The cell itself if walkable, else the nearest walkable one by ring — 40 cells is 80 m on the default grid.</summary>
        public int NearestWalkable(Vector3 p, int maxRadius = 40)
        {
            int i = IndexOf(p);
            if (_walk[i]) return i;
            int x = i % Size, z = i / Size;
            for (int ring = 1; ring <= maxRadius; ring++)
            {
                int best = -1;
                float bestD = float.PositiveInfinity;
                for (int dz = -ring; dz <= ring; dz++)
                for (int dx = -ring; dx <= ring; dx++)
                {
                    if (Math.Abs(dx) != ring && Math.Abs(dz) != ring) continue;
                    int cx = x + dx, cz = z + dz;
                    if (cx < 0 || cz < 0 || cx >= Size || cz >= Size) continue;
                    int c = cz * Size + cx;
                    if (!_walk[c]) continue;
                    float d = dx * dx + dz * dz;
                    if (d < bestD) { bestD = d; best = c; }
                }
                if (best >= 0) return best;
            }
            return -1;
        }

        /// <summary>
        /// Whether the straight line from a to b, sampled every half cell, stays on walkable cells
        /// with at least the given clearance and with climbable steps between them.
        /// </summary>
        public bool StraightLine(Vector3 a, Vector3 b, int minClearance = 1)
        {
            var dir = new Vector2(b.x - a.x, b.z - a.z);
            float len = dir.magnitude;
            int steps = Mathf.Max(1, Mathf.CeilToInt(len / (Cell * 0.5f)));
            int last = IndexOf(a);
            for (int s = 1; s <= steps; s++)
            {
                float t = s / (float)steps;
                int c = IndexOf(new Vector3(a.x + dir.x * t, 0f, a.z + dir.y * t));
                if (c == last) continue;
                if (!_walk[c] || _clear[c] < minClearance) return false;
                if (!Linked(last, c)) return false;
                last = c;
            }
            return true;
        }

        // ------------------------------------------------------------------ fields

        /// <summary>
        /// One Dijkstra from the goal: which cells reach it, and what each one costs. Built once
        /// per goal move, so all machines heading there share one search.
        /// </summary>
        public Field BuildField(Vector3 goal)
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            int g = NearestWalkable(goal, 60);
            var cost = new float[_walk.Length];
            for (int i = 0; i < cost.Length; i++) cost[i] = float.PositiveInfinity;

            if (g >= 0)
            {
                var open = new MinHeap(4096);
                cost[g] = 0f;
                open.Push(g, 0f);
                while (open.Count > 0)
                {
                    open.Pop(out int c, out float f);
                    if (f > cost[c]) continue;
                    for (int d = 0; d < 8; d++)
                    {
                        if (!CanStep(c, d, out int j)) continue;
                        float v = f + StepCost[d] + Penalty(j);
                        if (v < cost[j]) { cost[j] = v; open.Push(j, v); }
                    }
                }
            }

            sw.Stop();
            return new Field(g, cost) { BuildMs = (float)sw.Elapsed.TotalMilliseconds };
        }

        /// <summary>
        /// A route from a position to the field's goal, as cell centres at ride height — walked
        /// downhill from "from" until the goal or the cell where that runs out. No A* per bot: the
        /// descent was fixed at the field build, so following it is a table lookup per cell.
        /// </summary>
        public bool FollowField(Field field, Vector3 from, List<Vector3> path, int maxCells)
        {
            path.Clear();
            int c = IndexOf(from);
            if (!field.Reaches(c))
            {
                c = NearestReached(field, from);
                if (c < 0) return false;
            }
            path.Add(Center(c));

            for (int guard = 0; guard < maxCells && c != field.Goal; guard++)
            {
                int best = -1;
                float bestC = field.Cost[c];
                for (int d = 0; d < 8; d++)
                {
                    if (CanStep(c, d, out int j) && field.Cost[j] < bestC)
                    {
                        bestC = field.Cost[j];
                        best = j;
                    }
                }
                if (best < 0) break;
                c = best;
                path.Add(Center(c));
            }
            return true;
        }

        private int NearestReached(Field field, Vector3 p)
        {
            int i = IndexOf(p), x = i % Size, z = i / Size;
            for (int ring = 1; ring <= 12; ring++)
            {
                for (int dz = -ring; dz <= ring; dz++)
                for (int dx = -ring; dx <= ring; dx++)
                {
                    if (Math.Abs(dx) != ring && Math.Abs(dz) != ring) continue;
                    int cx = x + dx, cz = z + dz;
                    if (cx < 0 || cz < 0 || cx >= Size || cz >= Size) continue;
                    int c = cz * Size + cx;
                    if (field.Reaches(c)) return c;
                }
            }
            return -1;
        }

        /// <summary>Nodes the last <see cref="FindPath"/> search expanded.</summary>
        public int LastExpanded { get; private set; }

        public sealed class Field
        {
            public readonly int Goal;
            public readonly float[] Cost;
            public float BuildMs;

            public Field(int goal, float[] cost) { Goal = goal; Cost = cost; }
            public bool Reaches(int i) => i >= 0 && i < Cost.Length && !float.IsPositiveInfinity(Cost[i]);
        }

        // ------------------------------------------------------------------ A*

        public bool FindPath(Vector3 from, Vector3 to, List<Vector3> path, int maxExpand = 6000)
        {
            path.Clear();
            int start = NearestWalkable(from, 6);
            int goal  = NearestWalkable(to, 20);
            if (start < 0 || goal < 0) return false;

            int n = _walk.Length;
            var g = _g ?? (_g = new float[n]);
            var cameFrom = _from ?? (_from = new int[n]);
            var seen = _stamp ?? (_stamp = new int[n]);
            var open = _open ?? (_open = new MinHeap(4096));
            open.Clear();
            _search++;

            int gx = goal % Size, gz = goal / Size;
            // Octile distance to the goal, in cells.
            float H(int cell)
            {
                int ax = Math.Abs(cell % Size - gx), az = Math.Abs(cell / Size - gz);
                return Math.Max(ax, az) + 0.4142f * Math.Min(ax, az);
            }
            seen[start] = _search; g[start] = 0f; cameFrom[start] = -1;
            open.Push(start, H(start));

            int best = start; float bestH = H(start);
            int expanded = 0;

            while (open.Count > 0 && expanded < maxExpand)
            {
                open.Pop(out int current, out float f);
                float cur = g[current];
                if (f > cur + H(current) + 1e-3f) continue;   // stale entry
                expanded++;

                if (current == goal) { best = goal; break; }
                float h = H(current);
                if (h < bestH) { bestH = h; best = current; }

                for (int d = 0; d < 8; d++)
                {
                    if (!CanStep(current, d, out int next)) continue;
                    float ng = cur + StepCost[d] + Penalty(next);
                    if (seen[next] == _search && ng >= g[next]) continue;
                    seen[next] = _search;
                    g[next] = ng;
                    cameFrom[next] = current;
                    open.Push(next, ng + H(next));
                }
            }
            LastExpanded = expanded;

            // Rebuild.
            int node = best;
            while (node >= 0) { path.Add(Center(node)); node = cameFrom[node]; }
            path.Reverse();   // nearest walkable start cell first
            return true;
        }

        private float[] _g;
        private int[] _from;
        private int[] _stamp;
        private int _search;
        private MinHeap _open;

        // Simple binary min-heap of (cell, key).
        private sealed class MinHeap
        {
            private int[] _items;
            private float[] _keys;
            public int Count { get; private set; }

            public MinHeap(int capacity) { _items = new int[capacity]; _keys = new float[capacity]; }
            public void Clear() => Count = 0;

            public void Push(int item, float key)
            {
                if (Count == _items.Length)
                {
                    Array.Resize(ref _items, Count * 2);
                    Array.Resize(ref _keys, Count * 2);
                }
                int i = Count++;
                while (i > 0)
                {
                    int p = (i - 1) >> 1;
                    if (_keys[p] <= key) break;
                    _items[i] = _items[p]; _keys[i] = _keys[p];
                    i = p;
                }
                _items[i] = item; _keys[i] = key;
            }

            public void Pop(out int item, out float key)
            {
                item = _items[0]; key = _keys[0];
                int last = --Count;
                int moved = _items[last]; float movedKey = _keys[last];
                int i = 0;
                while (true)
                {
                    int l = 2 * i + 1;
                    if (l >= Count) break;
                    int r = l + 1;
                    int c = (r < Count && _keys[r] < _keys[l]) ? r : l;
                    if (_keys[c] >= movedKey) break;
                    _items[i] = _items[c]; _keys[i] = _keys[c];
                    i = c;
                }
                _items[i] = moved; _keys[i] = movedKey;
            }
        }
    }
}
