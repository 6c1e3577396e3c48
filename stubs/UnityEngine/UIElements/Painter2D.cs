// Stand-in for UnityEngine.UIElements.Painter2D and MeshGenerationContext (Unity 6 API), limited to the members
// TankBattles calls. Plain stand-in: nothing is tessellated or drawn; the painter records its state changes, path
// commands and Stroke/Fill calls, and the element keeps the last recording until its next repaint
// (UnityStandIn.UiInput.Painted reads it).
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace UnityEngine.UIElements
{
    public enum LineCap { Butt, Round }
    public enum LineJoin { Miter, Bevel, Round }
    public enum ArcDirection { Clockwise, CounterClockwise }
    public enum FillRule { NonZero, OddEven }

    public class MeshGenerationContext
    {
        internal MeshGenerationContext() { painter2D = new Painter2D(); }

        public Painter2D painter2D { get; }
    }

    public class Painter2D
    {
        private Color _strokeColor = Color.white, _fillColor = Color.white;
        private float _lineWidth = 1f;
        private LineCap _lineCap = LineCap.Butt;
        private LineJoin _lineJoin = LineJoin.Miter;

        internal readonly List<PaintCommand> commands = new List<PaintCommand>();

        /// <summary>
        /// Each call, even one setting a property to the value it already has, appends one command,
        /// so the recording keeps every call in order; Unity's Painter2D instead turns these calls
        /// into mesh geometry.
        /// </summary>
        private void Record(string op, params object[] args) => commands.Add(new PaintCommand(op, args));

        public Color strokeColor { get => _strokeColor; set { _strokeColor = value; Record(nameof(strokeColor), value); } }
        public Color fillColor { get => _fillColor; set { _fillColor = value; Record(nameof(fillColor), value); } }
        public float lineWidth { get => _lineWidth; set { _lineWidth = value; Record(nameof(lineWidth), value); } }
        public LineCap lineCap { get => _lineCap; set { _lineCap = value; Record(nameof(lineCap), value); } }
        public LineJoin lineJoin { get => _lineJoin; set { _lineJoin = value; Record(nameof(lineJoin), value); } }

        public void BeginPath() => Record(nameof(BeginPath));
        public void ClosePath() => Record(nameof(ClosePath));
        public void MoveTo(Vector2 pos) => Record(nameof(MoveTo), pos);
        public void LineTo(Vector2 pos) => Record(nameof(LineTo), pos);

        public void Arc(Vector2 center, float radius, Angle startAngle, Angle endAngle, ArcDirection direction = ArcDirection.Clockwise)
            => Record(nameof(Arc), center, radius, startAngle, endAngle, direction);

        public void BezierCurveTo(Vector2 p1, Vector2 p2, Vector2 p3) => Record(nameof(BezierCurveTo), p1, p2, p3);
        public void QuadraticCurveTo(Vector2 p1, Vector2 p2) => Record(nameof(QuadraticCurveTo), p1, p2);
        public void Stroke() => Record(nameof(Stroke));
        public void Fill(FillRule fillRule = FillRule.NonZero) => Record(nameof(Fill), fillRule);
    }
}
