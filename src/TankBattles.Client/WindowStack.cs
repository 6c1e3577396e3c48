using System;
using System.Collections.Generic;
using UnityEngine.UIElements;

namespace TankBattles.Client
{
    /// <summary>Открытые окна поверх экрана, по порядку открытия: Esc закрывает верхнее.</summary>
    public sealed class WindowStack
    {
        private readonly List<(VisualElement element, Action close)> _entries = new List<(VisualElement, Action)>();

        public int Count => _entries.Count;

        /// <summary>Положить окно наверх; повторное открытие переносит его наверх.</summary>
        public void Push(VisualElement element, Action close)
        {
            Remove(element);
            _entries.Add((element, close));
        }

        public void Remove(VisualElement element)
        {
            _entries.RemoveAll(e => e.element == element);
        }

        /// <summary>Снять верхнее окно и закрыть его. false — окон нет.</summary>
        public bool CloseTop()
        {
            if (_entries.Count == 0) return false;
            var top = _entries[_entries.Count - 1];
            _entries.RemoveAt(_entries.Count - 1);
            top.close?.Invoke();
            return true;
        }

        /// <summary>Забыть все окна, не закрывая их: экран со всеми окнами уходит целиком.</summary>
        public void Clear() => _entries.Clear();
    }
}
