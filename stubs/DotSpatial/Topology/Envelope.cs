// Stand-in for DotSpatial (DotSpatial.Topology): IEnvelope and Envelope.
using System;

namespace DotSpatial.Topology
{
    public interface IEnvelope
    {
        double MinX { get; set; }
        double MinY { get; set; }
        double MaxX { get; set; }
        double MaxY { get; set; }
        double Width { get; }
        double Height { get; }
        bool IsNull { get; }
        Coordinate Center();
        void ExpandBy(double dx, double dy);
        void ExpandToInclude(Coordinate c);
        bool Intersects(IEnvelope other);
        bool Contains(Coordinate c);
    }

    public class Envelope : IEnvelope
    {
        public double MinX { get; set; } = double.NaN;
        public double MinY { get; set; } = double.NaN;
        public double MaxX { get; set; } = double.NaN;
        public double MaxY { get; set; } = double.NaN;

        public Envelope() { }
        public Envelope(double x1, double x2, double y1, double y2)
        {
            MinX = Math.Min(x1, x2); MaxX = Math.Max(x1, x2);
            MinY = Math.Min(y1, y2); MaxY = Math.Max(y1, y2);
        }
        public Envelope(Coordinate a, Coordinate b) : this(a.X, b.X, a.Y, b.Y) { }

        public bool IsNull => double.IsNaN(MinX);
        public double Width => IsNull ? 0 : MaxX - MinX;
        public double Height => IsNull ? 0 : MaxY - MinY;
        public Coordinate Center() => new Coordinate((MinX + MaxX) / 2, (MinY + MaxY) / 2);

        public void ExpandBy(double dx, double dy)
        {
            MinX -= dx; MaxX += dx; MinY -= dy; MaxY += dy;
        }

        public void ExpandToInclude(Coordinate c)
        {
            if (IsNull) { MinX = MaxX = c.X; MinY = MaxY = c.Y; return; }
            MinX = Math.Min(MinX, c.X); MaxX = Math.Max(MaxX, c.X);
            MinY = Math.Min(MinY, c.Y); MaxY = Math.Max(MaxY, c.Y);
        }

        public bool Intersects(IEnvelope o) =>
            !IsNull && !o.IsNull && o.MinX <= MaxX && o.MaxX >= MinX && o.MinY <= MaxY && o.MaxY >= MinY;

        public bool Contains(Coordinate c) => !IsNull && c.X >= MinX && c.X <= MaxX && c.Y >= MinY && c.Y <= MaxY;

        internal static Envelope FromNts(NetTopologySuite.Geometries.Envelope e) =>
            e.IsNull ? new Envelope() : new Envelope(e.MinX, e.MaxX, e.MinY, e.MaxY);
    }
}
