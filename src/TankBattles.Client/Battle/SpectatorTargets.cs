/*
 * Picks which ally a spectator follows. Allies are copied into a shared list, sorted ordinally by
 * name and then by id, and the current id is looked up in it. An unknown current id yields the
 * ally nearest the anchor; otherwise the index moves by step, wrapping around.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Выбор цели для наблюдателя: союзники упорядочены по имени (затем по id),
    /// переключение шагом вперёд/назад по кругу.
    /// </summary>
    public static class SpectatorTargets
    {
        public const byte None = 255;

        /// <summary>
        /// Scratch list reused across calls to avoid allocating; its contents are replaced on each
        /// call.
        /// </summary>
        private static readonly List<(byte Id, string Name, Vector3 Pos)> Ordered =
            new List<(byte, string, Vector3)>();

        /// <summary>step 0 — оставить текущую цель; если текущая не среди союзников — ближайший к
        /// <paramref name="anchor"/>.</summary>
        public static byte Pick(IReadOnlyList<(byte Id, string Name, Vector3 Pos)> allies, byte current,
            int step, Vector3 anchor)
        {
            if (allies == null || allies.Count == 0) return None;
            Ordered.Clear();
            Ordered.AddRange(allies);
            Ordered.Sort((a, b) =>
            {
                // Null names sort as empty strings.
                int byName = string.CompareOrdinal(a.Name ?? "", b.Name ?? "");
                return byName != 0 ? byName : a.Id.CompareTo(b.Id);
            });
            int index = Ordered.FindIndex(a => a.Id == current);
            if (index < 0)
            {
                int nearest = 0;
                for (int i = 1; i < Ordered.Count; i++)
                    if ((Ordered[i].Pos - anchor).sqrMagnitude < (Ordered[nearest].Pos - anchor).sqrMagnitude)
                        nearest = i;
                return Ordered[nearest].Id;
            }
            if (step == 0) return current;
            int n = Ordered.Count;
            // The double modulo keeps negative steps in range: with n = 3, index 0 and step -1
            // give (-1 % 3 + 3) % 3 = 2.
            index = ((index + step) % n + n) % n;
            return Ordered[index].Id;
        }
    }
}
