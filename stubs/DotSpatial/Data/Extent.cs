// Stand-in for DotSpatial (DotSpatial.Data): Extent, ExtentArgs and the IEnvelope/Extent conversions.
using System;
using DotSpatial.Topology;

namespace DotSpatial.Data
{
    public class Extent : ICloneable
    {
        public double MinX { get; set; }
        public double MinY { get; set; }
        public double MaxX { get; set; }
        public double MaxY { get; set; }

        public Extent() { MinX = MinY = MaxX = MaxY = double.NaN; }
        public Extent(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX; MinY = minY; MaxX = maxX; MaxY = maxY;
        }
        public Extent(IEnvelope env) : this(env.MinX, env.MinY, env.MaxX, env.MaxY) { }

        /// <summary>The left edge; setting it moves the box and keeps its width.</summary>
        public double X { get => MinX; set { double w = Width; MinX = value; MaxX = value + w; } }
        /// <summary>The top edge; setting it moves the box and keeps its height.</summary>
        public double Y { get => MaxY; set { double h = Height; MaxY = value; MinY = value - h; } }
        public double Width => MaxX - MinX;
        public double Height => MaxY - MinY;
        public bool IsEmpty() => double.IsNaN(MinX) || double.IsNaN(MaxX);
        public Coordinate Center => new Coordinate((MinX + MaxX) / 2, (MinY + MaxY) / 2);

        public bool Contains(Coordinate c) => c.X >= MinX && c.X <= MaxX && c.Y >= MinY && c.Y <= MaxY;
        public bool Intersects(Extent e) => e.MinX <= MaxX && e.MaxX >= MinX && e.MinY <= MaxY && e.MaxY >= MinY;

        public void ExpandToInclude(Extent e)
        {
            if (e == null || e.IsEmpty()) return;
            if (IsEmpty()) { MinX = e.MinX; MinY = e.MinY; MaxX = e.MaxX; MaxY = e.MaxY; return; }
            MinX = Math.Min(MinX, e.MinX); MinY = Math.Min(MinY, e.MinY);
            MaxX = Math.Max(MaxX, e.MaxX); MaxY = Math.Max(MaxY, e.MaxY);
        }

        public IEnvelope ToEnvelope() => new Envelope(MinX, MaxX, MinY, MaxY);
        public object Clone() => new Extent(MinX, MinY, MaxX, MaxY);
        public override string ToString() => $"X[{MinX}, {MaxX}] Y[{MinY}, {MaxY}]";
    }

    public static class EnvelopeExt
    {
        public static Extent ToExtent(this IEnvelope env) => new Extent(env);
    }

    public class ExtentArgs : EventArgs
    {
        public ExtentArgs(Extent value) { Extent = value; }
        public Extent Extent { get; }
    }
}
