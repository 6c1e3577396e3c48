// Stand-in for the UnityEngine.UIElements style value types (Unity 6 API), limited to the members TankBattles calls.
// Plain stand-in: the values are stored, never drawn; only sizes and positions feed the zero-or-explicit layout rect.
using UnityEngine;

namespace UnityEngine.UIElements
{
    /// <summary>
    /// Unlike Unity's StyleLength, which also carries a StyleKeyword such as Auto, None or Initial,
    /// this stub only records whether a value was assigned, and the layout rectangle reads isSet to
    /// tell an explicit size from an unset one.
    /// </summary>
    public struct StyleLength
    {
        private readonly Length _value;
        internal readonly bool isSet;
        public StyleLength(Length v) { _value = v; isSet = true; }
        public StyleLength(float v) : this(new Length(v, LengthUnit.Pixel)) { }
        public static implicit operator StyleLength(float v) => new StyleLength(v);
        public Length value => _value;
        public static implicit operator StyleLength(Length v) => new StyleLength(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleFloat
    {
        private readonly float _value;
        internal readonly bool isSet;
        public StyleFloat(float v) { _value = v; isSet = true; }
        public float value => _value;
        public static implicit operator StyleFloat(float v) => new StyleFloat(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleInt
    {
        private readonly int _value;
        internal readonly bool isSet;
        public StyleInt(int v) { _value = v; isSet = true; }
        public int value => _value;
        public static implicit operator StyleInt(int v) => new StyleInt(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleColor
    {
        private readonly Color _value;
        internal readonly bool isSet;
        public StyleColor(Color v) { _value = v; isSet = true; }
        public Color value => _value;
        public static implicit operator StyleColor(Color v) => new StyleColor(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleBackground
    {
        private readonly Texture2D _value;
        internal readonly bool isSet;
        public StyleBackground(Texture2D v) { _value = v; isSet = true; }
        public Texture2D value => _value;
        public static implicit operator StyleBackground(Texture2D v) => new StyleBackground(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleBackgroundSize
    {
        private readonly BackgroundSize _value;
        internal readonly bool isSet;
        public StyleBackgroundSize(BackgroundSize v) { _value = v; isSet = true; }
        public BackgroundSize value => _value;
        public static implicit operator StyleBackgroundSize(BackgroundSize v) => new StyleBackgroundSize(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleScale
    {
        private readonly Scale _value;
        internal readonly bool isSet;
        public StyleScale(Scale v) { _value = v; isSet = true; }
        public Scale value => _value;
        public static implicit operator StyleScale(Scale v) => new StyleScale(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleTranslate
    {
        private readonly Translate _value;
        internal readonly bool isSet;
        public StyleTranslate(Translate v) { _value = v; isSet = true; }
        public Translate value => _value;
        public static implicit operator StyleTranslate(Translate v) => new StyleTranslate(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleRotate
    {
        private readonly Rotate _value;
        internal readonly bool isSet;
        public StyleRotate(Rotate v) { _value = v; isSet = true; }
        public Rotate value => _value;
        public static implicit operator StyleRotate(Rotate v) => new StyleRotate(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleTransformOrigin
    {
        private readonly TransformOrigin _value;
        internal readonly bool isSet;
        public StyleTransformOrigin(TransformOrigin v) { _value = v; isSet = true; }
        public TransformOrigin value => _value;
        public static implicit operator StyleTransformOrigin(TransformOrigin v) => new StyleTransformOrigin(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleFont
    {
        private readonly Font _value;
        internal readonly bool isSet;
        public StyleFont(Font v) { _value = v; isSet = true; }
        public Font value => _value;
        public static implicit operator StyleFont(Font v) => new StyleFont(v);
        public override string ToString() => isSet ? System.Convert.ToString(_value) : "unset";
    }

    public struct StyleEnum<T> where T : struct, System.IConvertible
    {
        private readonly T _value;
        internal readonly bool isSet;
        public StyleEnum(T v) { _value = v; isSet = true; }
        public T value => _value;
        public static implicit operator StyleEnum<T>(T v) => new StyleEnum<T>(v);
        public override string ToString() => isSet ? _value.ToString() : "unset";
    }

    public enum LengthUnit { Pixel, Percent }

    public struct Length
    {
        public Length(float value, LengthUnit unit) { this.value = value; this.unit = unit; }
        public float value { get; }
        public LengthUnit unit { get; }
        public static Length Percent(float value) => new Length(value, LengthUnit.Percent);
        public static implicit operator Length(float value) => new Length(value, LengthUnit.Pixel);
        public override string ToString() => unit == LengthUnit.Percent ? value + "%" : value + "px";
    }

    /// <summary>
    /// Only degrees exist in this stub, while Unity's AngleUnit also has Gradian, Radian and Turn.
    /// </summary>
    public enum AngleUnit { Degree }

    public struct Angle
    {
        public Angle(float value, AngleUnit unit) { this.value = value; this.unit = unit; }
        public float value { get; }
        public AngleUnit unit { get; }
        public static Angle Degrees(float value) => new Angle(value, AngleUnit.Degree);
        public override string ToString() => value + "deg";
    }

    public struct Scale
    {
        public Scale(Vector3 scale) { value = scale; }
        public Vector3 value { get; }
    }

    public struct Translate
    {
        public Translate(Length x, Length y) { this.x = x; this.y = y; }
        public Length x { get; }
        public Length y { get; }
    }

    public struct Rotate
    {
        public Rotate(Angle angle) { this.angle = angle; }
        public Angle angle { get; }
    }

    public struct TransformOrigin
    {
        public TransformOrigin(Length x, Length y) { this.x = x; this.y = y; }
        public Length x { get; }
        public Length y { get; }
    }

    /// <summary>
    /// Unity's BackgroundSizeType also has Contain and Length, and this stub has only Cover.
    /// </summary>
    public enum BackgroundSizeType { Cover }

    public struct BackgroundSize
    {
        public BackgroundSize(BackgroundSizeType sizeType) { this.sizeType = sizeType; }
        public BackgroundSizeType sizeType { get; }
    }

    public enum Align { Auto, FlexStart, Center, FlexEnd, Stretch }
    public enum DisplayStyle { Flex, None }
    /// <summary>
    /// Unity's FlexDirection is Column, ColumnReverse, Row, RowReverse, so Row is 2 there but 1
    /// here; only the names match, not the numeric values.
    /// </summary>
    public enum FlexDirection { Column, Row }
    /// <summary>
    /// Unity's Justify also has FlexEnd, SpaceBetween, SpaceAround and SpaceEvenly; the two values
    /// here keep Unity's numbers 0 and 1.
    /// </summary>
    public enum Justify { FlexStart, Center }
    public enum Position { Relative, Absolute }
    public enum WhiteSpace { Normal }
}
