/*
 * Builds the hangar interface on UI Toolkit. UiKit is a static factory that tags new elements with
 * style class names, formats numbers, clocks, tiers and vehicle titles, and lazily generates
 * procedural textures that it caches in static fields. ResourceIcon draws coin or star icons as
 * vectors on each mesh regeneration. UiKitPreview assembles a fixed showcase screen: it starts
 * from UiKit.Screen, so the backdrop texture is generated the first time the showcase is built,
 * then adds 9-slice panels, buttons, cards and a progress bar loaded from Resources.
 */
using System.Collections.Generic;
using System.Globalization;
using TankBattles.Shared.Content;
using UnityEngine;
using UnityEngine.UIElements;

namespace TankBattles.Client.UI
{
    /// <summary>
    /// Общие элементы и константы внешнего вида игры. Палитра:
    /// мутный бронзовый металл, выгоревшая сталь, охра ресурсов, алый призыв «В БОЙ!».
    /// </summary>
    public static class UiKit
    {
        /// <summary>
        /// Each texture property builds its texture on first read through ??, stores it in the
        /// static field below and returns that cached instance afterwards, so every caller shares
        /// one Texture2D.
        /// </summary>
        public static Texture2D TitleGradient => _titleGradient ?? (_titleGradient = VerticalGradient(new Color32(194, 187, 159, 255), new Color32(154, 146, 118, 255), 32));
        private static Texture2D _titleGradient;

        public static Texture2D BattleGradient => _battleGradient ?? (_battleGradient = VerticalGradient(new Color32(212, 55, 46, 255), new Color32(126, 18, 16, 255), 64));
        private static Texture2D _battleGradient;

        /// <summary>Верхняя панель ангара: чёрный с тёплым свечением от центра.</summary>
        public static Texture2D TopbarGradient => _topbarGradient ?? (_topbarGradient = HorizontalGlow(new Color32(10, 8, 6, 250), new Color32(78, 31, 12, 250), 256));
        private static Texture2D _topbarGradient;

        /// <summary>Полупрозрачное вертикальное затемнение: плотнее сверху, прозрачнее снизу.</summary>
        public static Texture2D HeaderShade => _headerShade ?? (_headerShade = VerticalGradient(new Color32(12, 10, 8, 200), new Color32(12, 10, 8, 80), 64));
        private static Texture2D _headerShade;

        /// <summary>Лёгкое затемнение слева, плавно исчезающее вправо.</summary>
        public static Texture2D CrewShade => _crewShade ?? (_crewShade = HorizontalFade(new Color32(16, 13, 10, 180), new Color32(16, 13, 10, 0), 128));
        private static Texture2D _crewShade;

        /// <summary>Текстура ангара для фона экрана: нейтральный тёмный
        /// металл без единого бликового круга, только очень мягкое ровное затемнение от углов
        /// и тёплый тлеющий блик снизу — страница не должна иметь смыслового центра.</summary>
        public static Texture2D Backdrop => _backdrop ?? (_backdrop = MakeBackdrop(512, 288));
        private static Texture2D _backdrop;

        /// <summary>
        /// The index equals the tier, so Roman[7] is "VII"; slot 0 is the empty string, so tier 0
        /// yields no numeral.
        /// </summary>
        private static readonly string[] Roman = { "", "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X" };

        /// <summary>Подложка экрана: текстура ангара, растянутая на весь экран.</summary>
        public static VisualElement Screen()
        {
            var screen = new VisualElement();
            screen.AddToClassList("screen");
            // Reading Backdrop here generates the 512×288 texture the first time any screen is
            // built.
            screen.style.backgroundImage = Backdrop;
            // Cover scales the image to fill the element while keeping its aspect ratio and crops
            // the overflow, so no bars appear at any screen shape.
            screen.style.backgroundSize = new BackgroundSize(BackgroundSizeType.Cover);
            return screen;
        }

        /// <summary>Бронзовый металлический прямоугольник с выемкой под заголовок и областью для содержимого.</summary>
        public static VisualElement Window(string title, out VisualElement body, out Label titleLabel)
        {
            // The title plate and its label are added first and the body second; WindowFooter
            // appends after them, so a footer always ends up last.
            var window = new VisualElement();
            window.AddToClassList("window");
            var titlePlate = new VisualElement();
            titlePlate.AddToClassList("window__title");
            titleLabel = new Label(title);
            titleLabel.AddToClassList("window__title-label");
            titlePlate.Add(titleLabel);
            window.Add(titlePlate);
            // The body is handed back through out, so callers fill the content area without
            // querying by class name.
            body = new VisualElement();
            body.AddToClassList("window__body");
            window.Add(body);
            return window;
        }

        /// <summary>
        /// Same as the three-argument form, discarding the title label for callers that never
        /// retitle the window.
        /// </summary>
        public static VisualElement Window(string title, out VisualElement body) => Window(title, out body, out _);

        /// <summary>Нижняя лента окна под основное содержимое; повторный вызов возвращает ту же ленту.</summary>
        public static VisualElement WindowFooter(VisualElement window)
        {
            // Q searches the window's subtree for the first element with the footer class, so a
            // repeat call returns the existing footer instead of adding a second one.
            var existing = window.Q(className: "window__footer");
            if (existing != null) return existing;
            var footer = new VisualElement();
            footer.AddToClassList("window__footer");
            window.Add(footer);
            return footer;
        }

        public static Button Button(string text, System.Action onClick, params string[] classes)
        {
            // The click handler is bound through the Button constructor; "btn" is always added
            // first, then extra classes in the order given.
            var button = new Button(onClick) { text = text };
            button.AddToClassList("btn");
            foreach (var c in classes) button.AddToClassList(c);
            return button;
        }

        public static Label Label(string text, params string[] classes)
        {
            var label = new Label(text);
            foreach (var c in classes) label.AddToClassList(c);
            return label;
        }

        public static VisualElement Row(params string[] classes)
        {
            var row = new VisualElement();
            // Row and Col differ only in their base class name; any layout direction comes from
            // the stylesheet, not from code here.
            row.AddToClassList("row");
            foreach (var c in classes) row.AddToClassList(c);
            return row;
        }

        public static VisualElement Col(params string[] classes)
        {
            var col = new VisualElement();
            col.AddToClassList("col");
            foreach (var c in classes) col.AddToClassList(c);
            return col;
        }

        public static VisualElement Spacer()
        {
            var s = new VisualElement();
            s.AddToClassList("spacer");
            return s;
        }

        /// <summary>Заголовок + полевой ввод в одной группе; оба элемента добавляются в <paramref name="parent"/>.</summary>
        public static TextField Field(VisualElement parent, string label, string value = "", bool password = false, int maxLength = 64)
        {
            // The caption label is added to the parent before the input, so it precedes the field
            // in the parent's flow.
            parent.Add(Label(label, "field-label"));
            // A null value becomes an empty string; maxLength defaults to 64 characters.
            var field = new TextField { value = value ?? "", isPasswordField = password, maxLength = maxLength };
            parent.Add(field);
            return field;
        }

        public static void SetVisible(VisualElement element, bool visible)
        {
            // Visibility is expressed only by toggling the hidden class: false adds it, true
            // removes it.
            element.EnableInClassList("hidden", !visible);
        }

        public static string TierRoman(int tier)
        {
            // Tiers 0 to 10 map through the table; anything else, such as 12 or -1, falls back to
            // its decimal digits.
            return tier >= 0 && tier < Roman.Length ? Roman[tier] : tier.ToString();
        }

        /// <summary>
        /// Enum values outside the three cases give an empty string rather than throwing.
        /// </summary>
        public static string ClassBadge(VehicleClass cls) => cls switch
        {
            VehicleClass.Light => "ЛТ",
            VehicleClass.Medium => "СТ",
            VehicleClass.Heavy => "ТТ",
            _ => "",
        };

        public static string ClassName(VehicleClass cls) => cls switch
        {
            VehicleClass.Light => "лёгкий танк",
            VehicleClass.Medium => "средний танк",
            VehicleClass.Heavy => "тяжёлый танк",
            _ => "",
        };

        public static string VehicleTitle(string vehicleId)
        {
            var v = Catalog.FindVehicle(vehicleId);
            // A found vehicle gives numeral, two spaces, then name, so tier 7 gives "VII  "
            // followed by the name; otherwise the raw id is shown, or a dash when the id is null.
            return v != null ? TierRoman(v.Tier) + "  " + v.Name : vehicleId ?? "—";
        }

        public static string MapName(string mapId)
        {
            // A map the catalog does not find falls back to its id, so the label is never left
            // empty when an id exists.
            return Catalog.FindMap(mapId)?.Name ?? mapId;
        }

        public static string FormatNumber(long value)
        {
            // The invariant culture groups digits with commas, which are then turned into spaces:
            // 1234567 becomes "1,234,567" and then "1 234 567", and -1500 becomes "-1 500".
            return value.ToString("#,0", CultureInfo.InvariantCulture).Replace(",", " ");
        }

        public static string FormatClock(float seconds)
        {
            // Seconds round up, so the clock shows 00:00 only when time is gone: 59.2 gives 60 and
            // "01:00", 0.4 gives "00:01", and negative input clamps to "00:00". Minutes are not
            // capped, so 6000 seconds gives "100:00".
            int total = Mathf.Max(0, Mathf.CeilToInt(seconds));
            return $"{total / 60:00}:{total % 60:00}";
        }

        public static List<string> MapIds()
        {
            var ids = new List<string>();
            // Ids are copied into a fresh list, so callers can change the result without touching
            // Catalog.Maps.
            foreach (var map in Catalog.Maps) ids.Add(map.Id);
            return ids;
        }

        private static Texture2D VerticalGradient(Color32 top, Color32 bottom, int height)
        {
            // A one-pixel-wide strip; Clamp with Bilinear lets stretching blend the few rows into
            // a smooth ramp without wrapping edge colours into each other.
            var tex = new Texture2D(1, height, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp, filterMode = FilterMode.Bilinear };
            // Row 0 is the bottom row of a Unity texture, so it gets the bottom colour and row
            // height-1 the top; with height 32, row 16 sits 16/31 ≈ 0.52 of the way to the top
            // colour.
            for (int i = 0; i < height; i++) tex.SetPixel(0, i, Color.Lerp(bottom, top, i / (float)(height - 1)));
            // No mipmaps are built, and makeNoLongerReadable drops the CPU-side copy, so pixels
            // cannot be read or changed after this call.
            tex.Apply(false, true);
            return tex;
        }

        private static Texture2D HorizontalGlow(Color32 edge, Color32 center, int width)
        {
            var tex = new Texture2D(width, 1, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp, filterMode = FilterMode.Bilinear };
            for (int i = 0; i < width; i++)
            {
                // t is a triangle, 0 at both ends and 1 in the middle; squaring it before
                // smoothstep keeps the glow narrow. At width 256, i=64 gives t ≈ 0.50, t² ≈ 0.25
                // and a blend of about 0.16 toward the centre colour.
                float t = 1f - Mathf.Abs(i / (float)(width - 1) * 2f - 1f);
                tex.SetPixel(i, 0, Color.Lerp(edge, center, Mathf.SmoothStep(0f, 1f, t * t)));
            }
            tex.Apply(false, true);
            return tex;
        }

        private static Texture2D HorizontalFade(Color32 left, Color32 right, int width)
        {
            var tex = new Texture2D(width, 1, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp, filterMode = FilterMode.Bilinear };
            for (int i = 0; i < width; i++)
                tex.SetPixel(i, 0, Color.Lerp(left, right, Mathf.SmoothStep(0f, 1f, i / (float)(width - 1))));
            tex.Apply(false, true);
            return tex;
        }

        private static Texture2D MakeBackdrop(int w, int h)
        {
            var tex = new Texture2D(w, h, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp, filterMode = FilterMode.Bilinear };
            // The fixed seed makes the noise pattern identical every time the backdrop is
            // generated.
            var rng = new System.Random(1941);
            // Базовый тёмный металл ровный по всей площади; мягкое эллиптическое
            // затемнение к углам и тусклый тёплый отсвет снизу,
            // плюс лёгкий шум, чтобы поверхность не выглядела плоской.
            var metal = new Color(0.115f, 0.098f, 0.078f);
            var warm = new Color(0.200f, 0.110f, 0.050f);
            var pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    // u and v run from -0.5 to 0.5 across the texture, with 0 at its centre.
                    float u = x / (float)(w - 1) - 0.5f;
                    float v = y / (float)(h - 1) - 0.5f;
                    // The vignette is 1 at the centre and falls off elliptically, faster along v;
                    // at a corner (0.5, 0.5) it is 1 - (0.4 + 0.55) = 0.05.
                    float vignette = Mathf.Clamp01(1f - (u * u * 1.6f + v * v * 2.2f));
                    // A Gaussian peaking at v = 0.55, just past the last row (v = 0.5), where it
                    // still reaches about 0.53 at u = 0; it fades quickly toward rows with lower
                    // v.
                    float pool = Mathf.Exp(-(u * u * 6f + (v - 0.55f) * (v - 0.55f) * 14f)) * 0.55f;
                    // Per-pixel grey noise within ±0.011.
                    float n = (float)(rng.NextDouble() - 0.5) * 0.022f;
                    // Metal brightness ranges from 0.6 + 0.6 × 1 = 1.2 times at the centre down to
                    // about 0.63 times at the corners.
                    var c = metal * (0.6f + 0.6f * vignette) + warm * pool;
                    c += new Color(n, n, n);
                    // Scaling and adding colours also changes alpha, so it is forced back to fully
                    // opaque.
                    c.a = 1f;
                    // A row-major index, matching the order SetPixels expects.
                    pixels[y * w + x] = c;
                }
            tex.SetPixels(pixels);
            tex.Apply(false, true);
            return tex;
        }
    }

    /// <summary>Мелкая иконка ресурса; рисуется процедурно через Painter2D.</summary>
    public sealed class ResourceIcon : VisualElement
    {
        public enum Kind { Gold, Credits, FreeXp, VehicleXp }

        private readonly Kind _kind;

        public ResourceIcon(Kind kind)
        {
            _kind = kind;
            // Ignore lets pointer events pass through to the elements underneath, so the icon
            // never takes clicks meant for the button or label around it.
            pickingMode = PickingMode.Ignore;
            AddToClassList("resource-icon");
            // Draw runs whenever UI Toolkit regenerates this element's mesh, for example after a
            // resize, so the shape always follows contentRect.
            generateVisualContent += Draw;
        }

        private void Draw(MeshGenerationContext ctx)
        {
            var painter = ctx.painter2D;
            var rect = contentRect;
            var center = rect.center;
            // The radius is 42% of the shorter side; the star's points reach 1.1r, about 46%,
            // which still fits within the half-side of 50%.
            float r = Mathf.Min(rect.width, rect.height) * 0.42f;
            if (_kind == Kind.Gold || _kind == Kind.Credits)
            {
                // Gold and Credits share the coin shape, an outer disc with an inner disc of 0.72r
                // painted over it, and differ only in colours.
                var outer = _kind == Kind.Gold ? new Color32(138, 98, 20, 255) : new Color32(106, 106, 98, 255);
                var inner = _kind == Kind.Gold ? new Color32(232, 184, 58, 255) : new Color32(200, 200, 188, 255);
                painter.fillColor = outer;
                painter.BeginPath();
                painter.Arc(center, r, Angle.Degrees(0), Angle.Degrees(360));
                painter.Fill();
                painter.fillColor = inner;
                painter.BeginPath();
                painter.Arc(center, r * 0.72f, Angle.Degrees(0), Angle.Degrees(360));
                painter.Fill();
            }
            else
            {
                painter.fillColor = _kind == Kind.FreeXp ? new Color32(224, 168, 64, 255) : new Color32(216, 212, 196, 255);
                painter.BeginPath();
                for (int i = 0; i < 10; i++)
                {
                    // Ten vertices sit 36° apart starting at -90°; because y points down in UI
                    // space, the first point is straight up. Even indices use the outer radius and
                    // odd ones the inner, giving a five-pointed star.
                    float a = (-90f + i * 36f) * Mathf.Deg2Rad;
                    float rr = i % 2 == 0 ? r * 1.1f : r * 0.45f;
                    var p = center + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * rr;
                    if (i == 0) painter.MoveTo(p); else painter.LineTo(p);
                }
                painter.ClosePath();
                painter.Fill();
            }
        }
    }

    /// <summary>
    /// Витрина UI-кита для согласования внешнего вида: кнопки, карусель и полоса опыта
    /// на текстурах из Resources/UI/Kit.
    /// </summary>
    public static class UiKitPreview
    {
        private static Texture2D Tex(string name)
        {
            // The path is relative to a Resources folder; Resources.Load returns null when no such
            // asset exists.
            return Resources.Load<Texture2D>("UI/Kit/" + name);
        }

        private static void Slice(VisualElement e, string tex, int slice)
        {
            e.style.backgroundImage = Tex(tex);
            // The same inset on all four sides keeps the corners from stretching under 9-slice
            // scaling.
            e.style.unitySliceLeft = slice;
            e.style.unitySliceRight = slice;
            e.style.unitySliceTop = slice;
            e.style.unitySliceBottom = slice;
        }

        private static Label Text(string s, string font, int size, Color color)
        {
            var label = new Label(s);
            // If the font asset is absent, the label keeps its currently resolved font.
            label.style.unityFont = Resources.Load<Font>("Fonts/" + font) ?? label.resolvedStyle.unityFont;
            label.style.fontSize = size;
            label.style.color = color;
            label.style.unityTextAlign = TextAnchor.MiddleCenter;
            return label;
        }

        private static VisualElement KitButton(string text, string state, bool battle = false)
        {
            var btn = new VisualElement();
            // The texture name is prefix plus state, such as "BattlePressed" or "ButtonHover"; the
            // battle variant also uses slice 10 and a 240×58 size instead of slice 8 and 170×40.
            Slice(btn, (battle ? "Battle" : "Button") + state, battle ? 10 : 8);
            btn.style.width = battle ? 240 : 170;
            btn.style.height = battle ? 58 : 40;
            btn.style.marginRight = 12;
            btn.style.justifyContent = Justify.Center;
            var lbl = UiKit.Label(text, battle ? "kit-battle-text" : "kit-button-text");
            // In the pressed state the label shifts 1px down so the button reads as pushed in.
            if (state == "Pressed") lbl.style.translate = new Translate(0, 1);
            btn.Add(lbl);
            return btn;
        }

        public readonly struct VehicleClassGlyph
        {
            public readonly Hud.Glyph Glyph;
            public VehicleClassGlyph(Hud.Glyph g) { Glyph = g; }
        }

        private static VisualElement Card(string nation, string tier, string name, VehicleClassGlyph cls, bool selected)
        {
            var card = new VisualElement();
            // Any nation other than "ussr" gets the Germany card art.
            Slice(card, nation == "ussr" ? "CardUssr" : "CardGermany", 3);
            card.style.width = 160;
            card.style.height = 100;
            card.style.marginRight = 6;
            if (selected)
            {
                // A selected card gets a 2px border of one colour on all four sides; unselected
                // cards get no border.
                card.style.borderTopWidth = card.style.borderBottomWidth = card.style.borderLeftWidth = card.style.borderRightWidth = 2;
                card.style.borderTopColor = card.style.borderBottomColor = card.style.borderLeftColor = card.style.borderRightColor = (Color)new Color32(240, 176, 74, 255);
            }
            var head = new VisualElement { style = { flexDirection = FlexDirection.Row, alignItems = Align.Center, marginLeft = 6, marginTop = 4 } };
            head.Add(UiKit.Label(tier, "kit-card-tier"));
            head.Add(new Hud.HudIcon(cls.Glyph, new Color(0.95f, 0.92f, 0.82f), 14));
            card.Add(head);
            var nm = UiKit.Label(name, "kit-card-name");
            // Absolute positioning pins the name to the bottom-right corner regardless of the head
            // row's flow.
            nm.style.position = Position.Absolute;
            nm.style.right = 8;
            nm.style.bottom = 4;
            card.Add(nm);
            return card;
        }

        /// <summary>
        /// Everything here is fixed text and sizes; KitButton returns plain elements rather than
        /// Buttons, so nothing in the showcase reacts to clicks or data.
        /// </summary>
        public static VisualElement Build()
        {
            var screen = UiKit.Screen();
            screen.style.paddingLeft = 60;
            screen.style.paddingTop = 40;
            screen.Add(UiKit.Label("UI-КИТ АНГАРА — ЧЕРНОВИК НА УТВЕРЖДЕНИЕ", "kit-heading"));
            var win = new VisualElement();
            Slice(win, "PanelMetal", 14);
            win.style.width = 880;
            win.style.marginTop = 16;
            win.style.paddingBottom = 18;
            var title = new VisualElement();
            Slice(title, "WindowTitle", 10);
            title.style.height = 32;
            title.style.justifyContent = Justify.Center;
            title.style.paddingLeft = 22;
            title.Add(UiKit.Label("ОБСЛУЖИВАНИЕ · VII ИС", "kit-window-title"));
            win.Add(title);
            var body = new VisualElement();
            body.style.paddingLeft = 22;
            body.style.paddingTop = 14;
            body.Add(UiKit.Label("Кнопки: обычная · наведение · нажатая", "kit-caption"));
            var row = new VisualElement { style = { flexDirection = FlexDirection.Row, marginTop = 6 } };
            row.Add(KitButton("ИССЛЕДОВАНИЕ", "Normal"));
            row.Add(KitButton("ИССЛЕДОВАНИЕ", "Hover"));
            row.Add(KitButton("ИССЛЕДОВАНИЕ", "Pressed"));
            body.Add(row);
            body.Add(UiKit.Label("Главная кнопка", "kit-caption"));
            var battleRow = new VisualElement { style = { flexDirection = FlexDirection.Row, marginTop = 6 } };
            battleRow.Add(KitButton("В БОЙ!", "Normal", true));
            battleRow.Add(KitButton("В БОЙ!", "Hover", true));
            battleRow.Add(KitButton("В БОЙ!", "Pressed", true));
            body.Add(battleRow);
            body.Add(UiKit.Label("Карусель", "kit-caption"));
            var carousel = new VisualElement { style = { flexDirection = FlexDirection.Row, marginTop = 6 } };
            carousel.Add(Card("ussr", "V", "КВ", new VehicleClassGlyph(Hud.Glyph.ClassHeavy), false));
            carousel.Add(Card("ussr", "VII", "ИС", new VehicleClassGlyph(Hud.Glyph.ClassHeavy), true));
            carousel.Add(Card("germany", "V", "Pz.IV", new VehicleClassGlyph(Hud.Glyph.ClassMedium), false));
            carousel.Add(Card("germany", "VII", "Tiger", new VehicleClassGlyph(Hud.Glyph.ClassHeavy), false));
            body.Add(carousel);
            body.Add(UiKit.Label("Опыт машины: 50 400 / 74 000", "kit-caption"));
            var barBack = new VisualElement();
            Slice(barBack, "ProgressBack", 3);
            barBack.style.width = 420;
            barBack.style.height = 12;
            barBack.style.marginTop = 4;
            var barFill = new VisualElement();
            Slice(barFill, "ProgressFill", 3);
            // 68% matches the caption above, since 50 400 / 74 000 ≈ 0.681.
            barFill.style.width = Length.Percent(68);
            barFill.style.height = Length.Percent(100);
            barBack.Add(barFill);
            body.Add(barBack);
            win.Add(body);
            screen.Add(win);
            return screen;
        }
    }
}
