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
        public Button() : this(null) { }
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
        void SetValueWithoutNotify(T newValue);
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

        public static bool UnregisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            if (control is CallbackEventHandler handler)
            {
                handler.UnregisterCallback(callback);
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

        public virtual TValueType value
        {
            get => _value;
            set
            {
                var newValue = Coerce(value);
                if (EqualityComparer<TValueType>.Default.Equals(_value, newValue)) return;
                var previous = _value;
                _value = newValue;
                var evt = new ChangeEvent<TValueType> { previousValue = previous, newValue = newValue };
                SendEvent(evt);
            }
        }

        public virtual void SetValueWithoutNotify(TValueType newValue) { _value = Coerce(newValue); }

        internal virtual TValueType Coerce(TValueType v) => v;
    }

    public abstract class TextInputBaseField<TValueType> : BaseField<TValueType>
    {
        protected TextInputBaseField(string label) : base(label) { }
        public int maxLength { get; set; } = -1;
        public bool isPasswordField { get; set; }
        public bool isReadOnly { get; set; }
    }

    public class TextField : TextInputBaseField<string>
    {
        public TextField() : this(null) { }
        public TextField(string label) : base(label) { SetValueWithoutNotify(""); }

        internal override string Coerce(string v) => v ?? "";
    }

    public class Toggle : BaseField<bool>
    {
        public Toggle() : this(null) { }
        public Toggle(string label) : base(label) { }

        public string text { get; set; }

        internal override void ExecuteDefaultAction(EventBase e)
        {
            if (e is ClickEvent c && c.button == 0 && enabledInHierarchy) value = !value;
        }
    }

    public enum SliderDirection { Horizontal, Vertical }

    public class Slider : BaseField<float>
    {
        public Slider() : this(null) { }

        public Slider(string label, float start = 0f, float end = 10f, SliderDirection direction = SliderDirection.Horizontal, float pageSize = 0f)
            : base(label)
        {
            lowValue = start;
            highValue = end;
            this.direction = direction;
            this.pageSize = pageSize;
            SetValueWithoutNotify(start);
        }

        public float lowValue { get; set; }
        public float highValue { get; set; }
        public SliderDirection direction { get; set; }
        public float pageSize { get; set; }

        internal override float Coerce(float v)
        {
            float lo = Math.Min(lowValue, highValue), hi = Math.Max(lowValue, highValue);
            return v < lo ? lo : v > hi ? hi : v;
        }
    }

    public abstract class PopupField<T> : BaseField<T>
    {
        protected PopupField(string label) : base(label) { }
    }

    public class DropdownField : PopupField<string>
    {
        private List<string> _choices = new List<string>();

        public DropdownField() : this(null) { }
        public DropdownField(string label) : base(label) { }

        public DropdownField(List<string> choices, int defaultIndex, Func<string, string> formatSelectedValueCallback = null, Func<string, string> formatListItemCallback = null)
            : this(null, choices, defaultIndex, formatSelectedValueCallback, formatListItemCallback) { }

        public DropdownField(string label, List<string> choices, int defaultIndex, Func<string, string> formatSelectedValueCallback = null, Func<string, string> formatListItemCallback = null)
            : base(label)
        {
            _choices = choices ?? new List<string>();
            if (defaultIndex >= 0 && defaultIndex < _choices.Count) SetValueWithoutNotify(_choices[defaultIndex]);
        }

        public List<string> choices
        {
            get => _choices;
            set => _choices = value ?? new List<string>();
        }

        /// <summary>The position of the value in <see cref="choices"/>, -1 when it is not there.</summary>
        public int index
        {
            get => value == null ? -1 : _choices.IndexOf(value);
            set => this.value = value >= 0 && value < _choices.Count ? _choices[value] : null;
        }
    }

    public class EnumField : BaseField<Enum>
    {
        public EnumField() : this(null, null) { }
        public EnumField(Enum defaultValue) : this(null, defaultValue) { }
        public EnumField(string label, Enum defaultValue = null) : base(label) { SetValueWithoutNotify(defaultValue); }

        public void Init(Enum defaultValue) { SetValueWithoutNotify(defaultValue); }
    }

    public enum ScrollViewMode { Vertical, Horizontal, VerticalAndHorizontal }
    public enum ScrollerVisibility { Auto, AlwaysVisible, Hidden }

    public class ScrollView : VisualElement
    {
        private readonly VisualElement _content;
        private Vector2 _scrollOffset;

        public ScrollView() : this(ScrollViewMode.Vertical) { }

        public ScrollView(ScrollViewMode scrollViewMode)
        {
            mode = scrollViewMode;
            _content = new VisualElement { name = "unity-content-container" };
            HierarchyInsert(0, _content);
        }

        public ScrollViewMode mode { get; set; }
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
