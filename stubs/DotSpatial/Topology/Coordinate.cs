// Stand-in for DotSpatial (DotSpatial.Topology): Coordinate, FeatureType, CoordinateType.
using System;
using System.Globalization;

namespace DotSpatial.Topology
{
    public enum FeatureType { Unspecified, Point, Line, Polygon, MultiPoint }

    public enum CoordinateType { Regular, M, Z }

    public class Coordinate : ICloneable, IComparable<Coordinate>
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; } = double.NaN;
        public double M { get; set; } = double.NaN;

        public Coordinate() { }
        public Coordinate(double x, double y) { X = x; Y = y; }
        public Coordinate(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Coordinate(Coordinate c) { X = c.X; Y = c.Y; Z = c.Z; M = c.M; }

        public double Distance(Coordinate c)
        {
            double dx = X - c.X, dy = Y - c.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        public override bool Equals(object obj) => obj is Coordinate c && c.X == X && c.Y == Y;
        public override int GetHashCode() => X.GetHashCode() * 397 ^ Y.GetHashCode();
        public int CompareTo(Coordinate o) => X != o.X ? X.CompareTo(o.X) : Y.CompareTo(o.Y);
        public object Clone() => new Coordinate(this);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);

        internal NetTopologySuite.Geometries.Coordinate ToNts() =>
            double.IsNaN(Z) ? new NetTopologySuite.Geometries.Coordinate(X, Y) : new NetTopologySuite.Geometries.CoordinateZ(X, Y, Z);

        internal static Coordinate FromNts(NetTopologySuite.Geometries.Coordinate c) => new Coordinate(c.X, c.Y, c.Z);
    }
}
