// Stand-in for DotSpatial (DotSpatial.Symbology): point symbols, point/line/polygon/raster/label symbolizers, drawn with GDI+.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DotSpatial.Symbology
{
    public interface ISymbol
    {
        Color Color { get; set; }
        /// <summary>
        /// Size is one number used for both width and height in this stub, whereas DotSpatial's
        /// symbols take a two-dimensional Size2D.
        /// </summary>
        double Size { get; set; }
        void Draw(Graphics g, PointF p);
    }

    public enum PointShape { Ellipse, Rectangle, Triangle, Diamond }

    public class SimpleSymbol : ISymbol
    {
        public Color Color { get; set; } = Color.Red;
        public double Size { get; set; } = 6;
        public PointShape PointShape { get; set; } = PointShape.Ellipse;

        public SimpleSymbol() { }
        public SimpleSymbol(Color color, PointShape shape, double size) { Color = color; PointShape = shape; Size = size; }

        public void Draw(Graphics g, PointF p)
        {
            float r = (float)Size / 2;
            using (var b = new SolidBrush(Color))
            {
                switch (PointShape)
                {
                    case PointShape.Rectangle: g.FillRectangle(b, p.X - r, p.Y - r, 2 * r, 2 * r); break;
                    case PointShape.Triangle: g.FillPolygon(b, new[] { new PointF(p.X, p.Y - r), new PointF(p.X + r, p.Y + r), new PointF(p.X - r, p.Y + r) }); break;
                    case PointShape.Diamond: g.FillPolygon(b, new[] { new PointF(p.X, p.Y - r), new PointF(p.X + r, p.Y), new PointF(p.X, p.Y + r), new PointF(p.X - r, p.Y) }); break;
                    default: g.FillEllipse(b, p.X - r, p.Y - r, 2 * r, 2 * r); break;
                }
            }
            g.DrawEllipse(Pens.Black, p.X - r, p.Y - r, 2 * r, 2 * r);
        }
    }

    /// <summary>A character of a font (symbol fonts), drawn centred on the point; Size is in pixels.</summary>
    public class CharacterSymbol : ISymbol
    {
        public char Character { get; set; } = 'A';
        public string FontFamilyName { get; set; } = "Arial";
        public Color Color { get; set; } = Color.Black;
        public double Size { get; set; } = 12;

        public CharacterSymbol() { }
        public CharacterSymbol(char character, string fontFamilyName, Color color, double size)
        {
            Character = character; FontFamilyName = fontFamilyName; Color = color; Size = size;
        }

        public void Draw(Graphics g, PointF p)
        {
            using (var f = new Font(FontFamilyName, (float)Math.Max(1, Size), GraphicsUnit.Pixel))
            using (var b = new SolidBrush(Color))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(Character.ToString(), f, b, p, sf);
        }
    }

    public interface IFeatureSymbolizer
    {
        Color GetFillColor();
        void SetFillColor(Color color);
    }

    public abstract class FeatureSymbolizer : IFeatureSymbolizer
    {
        public abstract Color GetFillColor();
        public abstract void SetFillColor(Color color);

        static int _next;
        static readonly Color[] Palette = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.DarkOrange, Color.MediumPurple, Color.Goldenrod, Color.Teal, Color.SaddleBrown };
        internal static Color NextColor() => Palette[_next++ % Palette.Length];
    }

    public class PointSymbolizer : FeatureSymbolizer
    {
        public IList<ISymbol> Symbols { get; set; } = new List<ISymbol>();

        public PointSymbolizer() { Symbols.Add(new SimpleSymbol(NextColor(), PointShape.Ellipse, 6)); }

        public override Color GetFillColor() => Symbols.Count > 0 ? Symbols[0].Color : Color.Empty;
        public override void SetFillColor(Color color) { foreach (var s in Symbols) s.Color = color; }
        public void SetSize(double size) { foreach (var s in Symbols) s.Size = size; }

        internal void Draw(Graphics g, PointF p, Color? overrideColor)
        {
            foreach (var s in Symbols)
            {
                if (overrideColor == null) { s.Draw(g, p); continue; }
                var keep = s.Color; s.Color = overrideColor.Value;
                try { s.Draw(g, p); } finally { s.Color = keep; }
            }
        }
    }

    public class LineSymbolizer : FeatureSymbolizer
    {
        public Color Color { get; set; } = NextColor();
        public double Width { get; set; } = 1.5;

        public override Color GetFillColor() => Color;
        public override void SetFillColor(Color color) { Color = color; }
        public void SetWidth(double width) { Width = width; }

        internal Pen CreatePen(Color? overrideColor) =>
            new Pen(overrideColor ?? Color, (float)Width) { LineJoin = LineJoin.Round, StartCap = LineCap.Round, EndCap = LineCap.Round };
    }

    public class PolygonSymbolizer : FeatureSymbolizer
    {
        public Color FillColor { get; set; } = Color.FromArgb(160, NextColor());
        public Color OutlineColor { get; set; } = Color.DimGray;
        public double OutlineWidth { get; set; } = 1;

        public override Color GetFillColor() => FillColor;
        public override void SetFillColor(Color color) { FillColor = color; }
        public void SetOutline(Color color, double width) { OutlineColor = color; OutlineWidth = width; }
    }

    /// <summary>How the raster's values are shown: as its own image, with an opacity.</summary>
    public class RasterSymbolizer
    {
        /// <summary>
        /// Only an opacity is kept in this stub, while DotSpatial's raster symbolizer also carries
        /// a colour scheme and shaded-relief settings.
        /// </summary>
        public float Opacity { get; set; } = 1f;
    }

    public class LabelSymbolizer
    {
        public string FontFamily { get; set; } = "Microsoft YaHei";
        public float FontSize { get; set; } = 9f;
        public Color FontColor { get; set; } = Color.Black;
        public Color HaloColor { get; set; } = Color.White;
        public bool HaloEnabled { get; set; } = true;
    }
}
