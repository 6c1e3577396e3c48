/*
 * Hosts modal windows on a full-screen layer. Each window is centred inside its own backdrop, and
 * each backdrop is also registered with the shared WindowStack, so closing a window through Esc or
 * through this class goes through the same private Close. Open builds the backdrop and window,
 * registers them, and only then lets the caller fill the body. Confirm stacks a child dialog with
 * two footer buttons on top of it. The layer lets pointer events pass through while it is empty
 * and catches them while any window is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UIElements;

namespace TankBattles.Client.UI
{
    /// <summary>Слой модальных окон экрана: затемнение, окно с заголовком, стопка дочерних окон.</summary>
    public sealed class ModalLayer
    {
        private readonly WindowStack _windows;
        private readonly List<VisualElement> _open = new List<VisualElement>();

        public VisualElement Element { get; }

        public ModalLayer(WindowStack windows)
        {
            _windows = windows;
            // Starts out ignoring the pointer so an empty layer does not block clicks on the
            // screen beneath; Open switches picking on and Close switches it back off when the
            // last window goes.
            Element = new VisualElement { pickingMode = PickingMode.Ignore };
            Element.AddToClassList("modal-layer");
            Element.style.position = Position.Absolute;
            Element.style.left = Element.style.right = Element.style.top = Element.style.bottom = 0;
        }

        /// <summary>Открыть окно; <paramref name="child"/> = false сначала закрывает открытые. Возвращает само окно.</summary>
        public VisualElement Open(string title, Func<VisualElement, VisualElement> body, float width, bool child)
        {
            // A non-child window replaces everything open, while a child window is stacked above
            // the windows already there.
            if (!child) CloseAll();
            var backdrop = new VisualElement();
            backdrop.AddToClassList("modal-backdrop");
            backdrop.style.position = Position.Absolute;
            backdrop.style.left = backdrop.style.right = backdrop.style.top = backdrop.style.bottom = 0;
            backdrop.style.alignItems = Align.Center;
            backdrop.style.justifyContent = Justify.Center;
            var window = UiKit.Window(title, out var b);
            window.AddToClassList("modal");
            window.style.width = width;
            backdrop.Add(window);
            Element.Add(backdrop);
            Element.pickingMode = PickingMode.Position;
            // _open keeps opening order, so CloseTop and CloseAll always close the most recently
            // opened backdrop first.
            _open.Add(backdrop);
            // The stack's close action routes Esc through Close, which keeps _open, the stack and
            // the visual tree in step.
            _windows.Push(backdrop, () => Close(backdrop));
            // The body callback runs after the window is attached and registered; it may add to b
            // itself and return null.
            var content = body(b);
            if (content != null) b.Add(content);
            return window;
        }

        public void CloseAll()
        {
            while (_open.Count > 0) Close(_open[_open.Count - 1]);
        }

        public void CloseTop()
        {
            if (_open.Count > 0) Close(_open[_open.Count - 1]);
        }

        /// <summary>Подтверждение поверх открытых окон: «ок» закрывает его и выполняет действие.</summary>
        public void Confirm(string title, string text, string ok, Action onOk, string cancel)
        {
            // Opened as a child so the windows underneath stay open; window.parent is the backdrop
            // because Open adds the window straight into it.
            var window = Open(title, _ => UiKit.Label(text, "dialog-text"), 440, true);
            var backdrop = window.parent;
            var footer = UiKit.WindowFooter(window);
            // The dialog is closed before onOk runs, so the action never sees it still open.
            footer.Add(UiKit.Button(ok, () => { Close(backdrop); onOk?.Invoke(); }, "btn--footer", "btn--selected"));
            footer.Add(UiKit.Button(cancel, () => Close(backdrop), "btn--footer"));
        }

        private void Close(VisualElement backdrop)
        {
            // Removing a backdrop that is already gone leaves both lists unchanged.
            _open.Remove(backdrop);
            _windows.Remove(backdrop);
            backdrop.RemoveFromHierarchy();
            if (_open.Count == 0) Element.pickingMode = PickingMode.Ignore;
        }
    }
}
