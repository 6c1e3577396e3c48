/*
 * Checks the layout of a screen by walking the visual tree below a root element. Each visible
 * child's worldBound is compared with the root's bound and with the rectangles of its earlier
 * in-flow siblings, and each problem found becomes an Issue. Report turns that list into a
 * markdown table, and Overlay draws a coloured, numbered frame for each issue. Both use the same
 * list index for numbering, so table rows and frames match, and both look up their caption or
 * colour by Kind.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.Client
{
    /// <summary>
    /// Линтер вёрстки для dev-прогона (-devLint): обходит дерево экрана по прямоугольникам
    /// элементов и собирает замечания — вне панели, наложение соседей, текст не помещается,
    /// видимый элемент с содержимым нулевого размера.
    /// </summary>
    public static class UiLinter
    {
        /// <summary>
        /// Captions and Colors each hold an entry for every value, and a value missing from either
        /// makes Report or Overlay throw KeyNotFoundException.
        /// </summary>
        public enum Kind { OutsidePanel, Overlap, TextOverflow, ZeroSize }

        /// <summary>Замечание: путь к элементу, вид, прямоугольник в координатах панели.</summary>
        public sealed class Issue
        {
            public string Path;
            public Kind Kind;
            public Rect Rect;
        }

        private static readonly Dictionary<Kind, string> Captions = new Dictionary<Kind, string>
        {
            { Kind.OutsidePanel, "вне панели" },
            { Kind.Overlap, "наложение соседей" },
            { Kind.TextOverflow, "текст не помещается" },
            { Kind.ZeroSize, "нулевой размер" }
        };

        private static readonly Dictionary<Kind, Color> Colors = new Dictionary<Kind, Color>
        {
            { Kind.OutsidePanel, new Color(1f, 0.2f, 0.2f) },
            { Kind.Overlap, new Color(1f, 0.6f, 0.1f) },
            { Kind.TextOverflow, new Color(1f, 0.9f, 0.1f) },
            { Kind.ZeroSize, new Color(0.3f, 0.7f, 1f) }
        };

        public static IReadOnlyList<Issue> Lint(VisualElement root)
        {
            var issues = new List<Issue>();
            // The root's own bound serves as the panel; the root itself is never checked, only its
            // descendants, and every path starts with the root's type name.
            Visit(root, root.worldBound, root.GetType().Name, false, issues);
            return issues;
        }

        private static void Visit(VisualElement e, Rect panel, string path, bool collapsed,
                                  List<Issue> issues)
        {
            // Holds the rectangles of earlier in-flow siblings only, so overlap is tested among
            // siblings and never across tree levels.
            var flow = new List<Rect>();
            foreach (var child in e.Children())
            {
                // A child with display none is skipped together with its whole subtree.
                if (child.resolvedStyle.display == DisplayStyle.None) continue;
                var r = child.worldBound;
                string p = path + " > " + Name(child);
                bool zero = r.width <= 0f || r.height <= 0f;
                // Reported only on the outermost zero-size element: its descendants get collapsed
                // = true, so one collapsed container gives one issue rather than one per child. An
                // empty zero-size element, such as a spacer, is never reported.
                if (zero && !collapsed && HasContent(child))
                    issues.Add(new Issue { Path = p, Kind = Kind.ZeroSize, Rect = r });
                // Half a pixel of tolerance for rounding: with a panel xMax of 1920, a child
                // ending at 1920.4 passes and one ending at 1920.6 is flagged.
                if (!zero && (r.xMin < panel.xMin - 0.5f || r.yMin < panel.yMin - 0.5f
                              || r.xMax > panel.xMax + 0.5f || r.yMax > panel.yMax + 0.5f))
                    issues.Add(new Issue { Path = p, Kind = Kind.OutsidePanel, Rect = r });
                if (!zero && child is TextElement t && !string.IsNullOrEmpty(t.text) && !Fits(t, r))
                    issues.Add(new Issue { Path = p, Kind = Kind.TextOverflow, Rect = r });
                bool absolute = child.style.position.value == Position.Absolute;
                if (!zero && !absolute)
                {
                    // Strict comparisons mean edges that merely touch do not count: r.xMin = 100
                    // and o.xMax = 100 is no overlap. The break gives at most one Overlap issue
                    // per child, however many siblings it covers.
                    foreach (var o in flow)
                        if (r.xMin < o.xMax && o.xMin < r.xMax && r.yMin < o.yMax && o.yMin < r.yMax)
                        {
                            issues.Add(new Issue { Path = p, Kind = Kind.Overlap, Rect = r });
                            break;
                        }
                    // Added only after the test, so the child is never compared with itself, while
                    // later siblings are compared with it; absolute children are neither tested
                    // nor recorded.
                    flow.Add(r);
                }
                // Once an ancestor has zero size, collapsed stays true for the whole subtree.
                Visit(child, panel, p, collapsed || zero, issues);
            }
        }

        private static bool HasContent(VisualElement e) =>
            e.childCount > 0 || e is TextElement t && !string.IsNullOrEmpty(t.text);

        /// <summary>Оценка без вёрстки текста: средний знак ~0.55 кегля, строка ~1.3 кегля.</summary>
        private static bool Fits(TextElement t, Rect r)
        {
            // Reads the inline font size; when it is unset (0), 12 is assumed.
            float size = t.style.fontSize.value.value > 0f ? t.style.fontSize.value.value : 12f;
            var lines = t.text.Split('\n');
            int longest = 0;
            foreach (var line in lines) longest = Mathf.Max(longest, line.Length);
            // Example at size 20: a 10-character line needs 10 × 20 × 0.55 = 110 px of width, and
            // two lines need 2 × 20 × 1.3 = 52 px of height, each with 1 px of slack.
            return longest * size * 0.55f <= r.width + 1f && lines.Length * size * 1.3f <= r.height + 1f;
        }

        private static string Name(VisualElement e)
        {
            // Builds Type#name.class1.class2[index]; the index within the parent tells apart
            // siblings that share type and classes.
            var sb = new StringBuilder(e.GetType().Name);
            if (!string.IsNullOrEmpty(e.name)) sb.Append('#').Append(e.name);
            foreach (var cls in e.GetClasses()) sb.Append('.').Append(cls);
            if (e.parent != null) sb.Append('[').Append(e.parent.IndexOf(e)).Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// Whole numbers in the invariant culture, for example "12, 40, 300×24".
        /// </summary>
        private static string Format(Rect r) => string.Format(CultureInfo.InvariantCulture,
            "{0:0}, {1:0}, {2:0}×{3:0}", r.x, r.y, r.width, r.height);

        /// <summary>Раздел markdown-отчёта по одному экрану на одном разрешении.</summary>
        public static string Report(string spec, Vector2Int resolution, IReadOnlyList<Issue> issues)
        {
            var sb = new StringBuilder();
            sb.AppendLine($"## {spec} — {resolution.x}×{resolution.y}").AppendLine();
            // An empty list gives just the heading and one sentence, with no table.
            if (issues.Count == 0) return sb.AppendLine("Замечаний нет.").ToString();
            sb.AppendLine($"Замечаний: {issues.Count}").AppendLine();
            sb.AppendLine("| # | Вид | Элемент | Прямоугольник |").AppendLine("|---|---|---|---|");
            for (int i = 0; i < issues.Count; i++)
                sb.AppendLine($"| {i + 1} | {Captions[issues[i].Kind]} | `{issues[i].Path}` | {Format(issues[i].Rect)} |");
            return sb.ToString();
        }

        /// <summary>Слой поверх экрана: рамка с номером замечания вокруг каждого элемента.</summary>
        public static VisualElement Overlay(IReadOnlyList<Issue> issues, VisualElement root)
        {
            var layer = new VisualElement { name = "ui-lint-overlay", pickingMode = PickingMode.Ignore };
            layer.style.position = Position.Absolute;
            layer.style.left = layer.style.top = layer.style.right = layer.style.bottom = 0;
            // Issue rectangles are in world coordinates; subtracting the root's origin places the
            // frames correctly when the layer's parent starts at the root's origin.
            var origin = root.worldBound.position;
            for (int i = 0; i < issues.Count; i++)
            {
                var r = issues[i].Rect;
                var box = new VisualElement { pickingMode = PickingMode.Ignore };
                box.style.position = Position.Absolute;
                box.style.left = r.x - origin.x;
                box.style.top = r.y - origin.y;
                // A 4-px minimum keeps zero-size issues visible: a 0 × 30 rect becomes a 4 × 30
                // frame.
                box.style.width = Mathf.Max(r.width, 4f);
                box.style.height = Mathf.Max(r.height, 4f);
                var c = Colors[issues[i].Kind];
                box.style.borderLeftColor = box.style.borderRightColor = c;
                box.style.borderTopColor = box.style.borderBottomColor = c;
                box.style.borderLeftWidth = box.style.borderRightWidth = 2;
                box.style.borderTopWidth = box.style.borderBottomWidth = 2;
                var number = new Label((i + 1).ToString()) { pickingMode = PickingMode.Ignore };
                number.style.color = c;
                box.Add(number);
                layer.Add(box);
            }
            return layer;
        }
    }
}
