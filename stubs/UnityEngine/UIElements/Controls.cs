// Stand-in for the UnityEngine.UIElements controls (Unity 6 API), limited to the members TankBattles calls.
// Plain stand-in: controls keep their values and send ChangeEvent only on a real change; they have no internal
// child elements (ScrollView's contentContainer aside), draw nothing and take no layout beyond explicit style sizes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UIElements
{
    public class TextElement : VisualElement
    {
        public virtual string text { get; set; } = "";
        public bool enableRichText { get; set; } = true;
    }

    public class Label : TextElement
    {
        public Label() : this(string.Empty) { }
        public Label(string text) { this.text = text; }
    }

    public class Button : TextElement
    {
        public Button(Action clickEvent)
        {
            focusable = true;
            if (clickEvent != null) clicked += clickEvent;
        }

        public event Action clicked;

        internal override void ExecuteDefaultAction(EventBase e)
        {
            if (e is ClickEvent c && c.button == 0 && enabledInHierarchy) clicked?.Invoke();
        }
    }

    public interface INotifyValueChanged<T>
    {
        T value { get; set; }
    }

    public static class INotifyValueChangedExtensions
    {
        public static bool RegisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            if (control is CallbackEventHandler handler)
            {
                handler.RegisterCallback(callback);
                return true;
            }
            return false;
        }
    }

    public abstract class BaseField<TValueType> : VisualElement, INotifyValueChanged<TValueType>
    {
        private TValueType _value;

        protected BaseField(string label)
        {
            this.label = label;
            focusable = true;
        }

        public string label { get; set; }

        public TValueType value
        {
            get => _value;
            set
            {
                var newValue = Coerce(value);
                if (EqualityComparer<TValueType>.Default.Equals(_value, newValue)) return;
                _value = newValue;
                // The ChangeEvent carries only newValue in this stub, while Unity's ChangeEvent
                // also carries previousValue.
                SendEvent(new ChangeEvent<TValueType> { newValue = newValue });
            }
        }

        internal void SetValueWithoutNotify(TValueType newValue) { _value = Coerce(newValue); }

        internal virtual TValueType Coerce(TValueType v) => v;
    }

    public abstract class TextInputBaseField<TValueType> : BaseField<TValueType>
    {
        protected TextInputBaseField(string label) : base(label) { }
        public int maxLength { get; set; } = -1;
        public bool isPasswordField { get; set; }
    }

    public class TextField : TextInputBaseField<string>
    {
        public TextField() : base(null) { SetValueWithoutNotify(""); }

        internal override string Coerce(string v) => v ?? "";
    }

    public class Toggle : BaseField<bool>
    {
        public Toggle(string label) : base(label) { }

        internal override void ExecuteDefaultAction(EventBase e)
        {
            if (e is ClickEvent c && c.button == 0 && enabledInHierarchy) value = !value;
        }
    }

    public enum SliderDirection { Horizontal, Vertical }

    public class Slider : BaseField<float>
    {
        /// <summary>
        /// direction and pageSize are ignored in this stub, while Unity keeps them as the slider's
        /// direction and pageSize properties.
        /// </summary>
        public Slider(string label, float start = 0f, float end = 10f, SliderDirection direction = SliderDirection.Horizontal, float pageSize = 0f)
            : base(label)
        {
            _low = start;
            _high = end;
            SetValueWithoutNotify(start);
        }

        /// <summary>
        /// The range is fixed at construction in this stub, while Unity exposes lowValue and
        /// highValue as settable properties.
        /// </summary>
        private readonly float _low, _high;

        internal override float Coerce(float v)
        {
            float lo = Math.Min(_low, _high), hi = Math.Max(_low, _high);
            return v < lo ? lo : v > hi ? hi : v;
        }
    }

    public abstract class PopupField<T> : BaseField<T>
    {
        protected PopupField(string label) : base(label) { }
    }

    public class DropdownField : PopupField<string>
    {
        private readonly List<string> _choices;

        /// <summary>
        /// Both format callbacks are ignored in this stub, while Unity uses them to format the
        /// shown value and the list items. The choices list is used directly, so later changes to
        /// it change what index finds.
        /// </summary>
        public DropdownField(List<string> choices, int defaultIndex, Func<string, string> formatSelectedValueCallback = null, Func<string, string> formatListItemCallback = null)
            : base(null)
        {
            _choices = choices ?? new List<string>();
            if (defaultIndex >= 0 && defaultIndex < _choices.Count) SetValueWithoutNotify(_choices[defaultIndex]);
        }

        /// <summary>The position of the value in the choices, -1 when it is not there.</summary>
        public int index
        {
            get => value == null ? -1 : _choices.IndexOf(value);
            set => this.value = value >= 0 && value < _choices.Count ? _choices[value] : null;
        }
    }

    public class EnumField : BaseField<Enum>
    {
        public EnumField(Enum defaultValue) : base(null) { SetValueWithoutNotify(defaultValue); }
    }

    public enum ScrollViewMode { Vertical, Horizontal, VerticalAndHorizontal }
    public enum ScrollerVisibility { Auto, AlwaysVisible, Hidden }

    public class ScrollView : VisualElement
    {
        private readonly VisualElement _content;
        private Vector2 _scrollOffset;

        /// <summary>
        /// scrollViewMode is ignored in this stub, while Unity keeps it as the ScrollView's mode.
        /// </summary>
        public ScrollView(ScrollViewMode scrollViewMode)
        {
            _content = new VisualElement { name = "unity-content-container" };
            HierarchyInsert(0, _content);
        }

        public override VisualElement contentContainer => _content;
        public ScrollerVisibility horizontalScrollerVisibility { get; set; }
        public ScrollerVisibility verticalScrollerVisibility { get; set; }

        /// <summary>Clamped per axis to [0, content size - viewport size]: 0 unless both have explicit sizes.</summary>
        public Vector2 scrollOffset
        {
            get => _scrollOffset;
            set
            {
                var view = layout;
                var content = _content.layout;
                float maxX = Math.Max(0f, content.width - view.width), maxY = Math.Max(0f, content.height - view.height);
                _scrollOffset = new Vector2(Clamp(value.x, maxX), Clamp(value.y, maxY));
            }
        }

        private static float Clamp(float v, float max) => float.IsNaN(v) || v < 0f ? 0f : v > max ? max : v;
    }
}
