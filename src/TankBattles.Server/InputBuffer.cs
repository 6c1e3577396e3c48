using System.Collections.Generic;
using TankBattles.Shared.Battle;

namespace TankBattles.Server
{
    /// <summary>
    /// Per-player jitter buffer: inputs queue by sequence number and the server consumes them in
    /// order. When nothing usable is queued, or a gap appears while the buffer is shallow, the
    /// buffer repeats instead of consuming. Depth is kept around 2..6.
    /// </summary>
    public sealed partial class InputBuffer
    {
        public const int MaxPending = 32;
        public const int TargetDepth = 2;
        public const int MaxDepth = 6;
        public const int NeutralAfterStarvedTicks = 10;

        private readonly SortedDictionary<uint, InputCommand> _pending =
            new SortedDictionary<uint, InputCommand>();
        private InputCommand _last;
        private int _starvedInRow;

        public uint LastProcessed { get; private set; }
        public int Depth => _pending.Count;

        /// <summary>
        /// Adaptive trim: every TrimWindowTicks the buffer discards (window minimum - TargetDepth)
        /// commands, never going below TargetDepth, so sustained excess depth is dropped while a
        /// window that ran shallow at any point trims nothing.
        /// </summary>
        public const int TrimWindowTicks = 50;      // ~1 s at 50 Hz
        private int _windowMin = int.MaxValue;
        private int _windowTicks;
        public int Starved { get; private set; }
        /// <summary>Times a command was discarded by the adaptive trim.</summary>
        public int Trimmed { get; private set; }

        public void Add(List<InputCommand> commands)
        {
            foreach (var c in commands)
            {
                if (c.Seq <= LastProcessed) continue;
                if (_pending.ContainsKey(c.Seq)) continue;
                if (_pending.Count >= MaxPending) return;
                _pending[c.Seq] = c;
            }
        }

        public InputCommand Next()
        {
            while (_pending.Count > MaxDepth) Pop();
            _windowMin = System.Math.Min(_windowMin, _pending.Count);
            /* Adaptive trim: once per window, drop the depth that stayed above the floor
             * for the whole window. */
            if (++_windowTicks >= TrimWindowTicks)
            {
                for (int i = _windowMin - TargetDepth; i > 0 && _pending.Count > TargetDepth; i--)
                { Pop(); Trimmed++; }
                _windowTicks = 0;
                _windowMin = int.MaxValue;
            }
            if (_pending.Count == 0)
                return Repeat();
            var first = First();
            if (first.Key != LastProcessed + 1 && LastProcessed != 0
                && _pending.Count < TargetDepth)
                return Repeat();
            return Pop();
        }

        private InputCommand Pop()
        {
            var first = First();
            _pending.Remove(first.Key);
            _starvedInRow = 0;
            LastProcessed = first.Key;
            _last = first.Value;
            return _last;
        }

        private KeyValuePair<uint, InputCommand> First()
        {
            using var e = _pending.GetEnumerator();
            e.MoveNext();
            return e.Current;
        }
    }
}
