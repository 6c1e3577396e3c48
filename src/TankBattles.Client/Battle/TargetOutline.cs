using System.Collections.Generic;
using UnityEngine;

namespace TankBattles.Client.Battle
{
    /// <summary>
    /// Контур цели: одна подсвеченная машина за раз. Set заменяет прежнюю, Clear снимает
    /// (и забывает рендереры). Проход контура читает владельца, рендереры и цвет.
    /// </summary>
    public static class TargetOutline
    {
        public static readonly Color Enemy = new Color(0.95f, 0.22f, 0.12f, 1f);

        public static object Owner { get; private set; }
        public static IReadOnlyList<Renderer> Renderers { get; private set; }
        public static Color Color { get; private set; }

        public static void Set(object owner, IReadOnlyList<Renderer> renderers, Color color)
        {
            Owner = owner;
            Renderers = renderers;
            Color = color;
        }

        public static void Clear()
        {
            Owner = null;
            Renderers = null;
        }
    }
}
