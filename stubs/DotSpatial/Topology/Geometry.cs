// Stand-in for DotSpatial (DotSpatial.Topology): the geometries; their operations are computed by NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using Nts = NetTopologySuite.Geometries;

namespace DotSpatial.Topology
{
    public interface IBasicGeometry
    {
        IList<Coordinate> Coordinates { get; }
        FeatureType FeatureType { get; }
        string GeometryType { get; }
        int NumGeometries { get; }
        int NumPoints { get; }
        IBasicGeometry GetBasicGeometryN(int index);
        IEnvelope Envelope { get; }
    }

    public interface IGeometry : IBasicGeometry
    {
        double Area { get; }
        double Length { get; }
        bool IsEmpty { get; }
        Point Centroid { get; }
        double Distance(IBasicGeometry other);
        bool Intersects(IBasicGeometry other);
        bool Contains(IBasicGeometry other);
        IGeometry Buffer(double distance);
        IGeometry Union(IBasicGeometry other);
        IGeometry Intersection(IBasicGeometry other);
    }

    public abstract class Geometry : IGeometry
    {
        internal static readonly Nts.GeometryFactory Factory = new Nts.GeometryFactory();

        public abstract IList<Coordinate> Coordinates { get; }
        public abstract FeatureType FeatureType { get; }
        public virtual string GeometryType => GetType().Name;
        public virtual int NumGeometries => 1;
        public int NumPoints => Coordinates.Count;
        public virtual IBasicGeometry GetBasicGeometryN(int index) => this;
        internal abstract Nts.Geometry ToNts();

        public IEnvelope Envelope => Topology.Envelope.FromNts(ToNts().EnvelopeInternal);
        public double Area => ToNts().Area;
        public double Length => ToNts().Length;
        public bool IsEmpty => Coordinates.Count == 0;
        public Point Centroid => new Point(Coordinate.FromNts(ToNts().Centroid.Coordinate));
        public double Distance(IBasicGeometry other) => ToNts().Distance(NtsOf(other));
        public bool Intersects(IBasicGeometry other) => ToNts().Intersects(NtsOf(other));
        public bool Contains(IBasicGeometry other) => ToNts().Contains(NtsOf(other));
        public IGeometry Buffer(double distance) => FromNts(ToNts().Buffer(distance));
        public IGeometry Union(IBasicGeometry other) => FromNts(ToNts().Union(NtsOf(other)));
        public IGeometry Intersection(IBasicGeometry other) => FromNts(ToNts().Intersection(NtsOf(other)));

        /// <summary>Well-known text, as NetTopologySuite's WKTReader reads it.</summary>
        public override string ToString() => IO.WktWriter.Write(this);

        internal static Nts.Coordinate[] NtsCoords(IEnumerable<Coordinate> cs) => cs.Select(c => c.ToNts()).ToArray();

        internal static List<Coordinate> FromNtsCoords(IEnumerable<Nts.Coordinate> cs) => cs.Select(Coordinate.FromNts).ToList();

        /// <summary>The NetTopologySuite geometry of any DotSpatial geometry or feature.</summary>
        public static Nts.Geometry NtsOf(IBasicGeometry g)
        {
            if (g is Geometry geo) return geo.ToNts();
            if (g is Data.IFeature f) return NtsOf(f.BasicGeometry);
            throw new ArgumentException("unknown geometry " + g);
        }

        public static Geometry FromNts(Nts.Geometry g)
        {
            switch (g)
            {
                case Nts.Point p: return p.IsEmpty ? new Point() : new Point(Coordinate.FromNts(p.Coordinate));
                case Nts.LinearRing r: return new LinearRing(FromNtsCoords(r.Coordinates));
                case Nts.LineString l: return new LineString(FromNtsCoords(l.Coordinates));
                case Nts.Polygon p:
                    return new Polygon(new LinearRing(FromNtsCoords(p.Shell.Coordinates)),
                        p.Holes.Select(h => new LinearRing(FromNtsCoords(h.Coordinates))).ToArray());
                case Nts.MultiPoint mp: return new MultiPoint(FromNtsCoords(mp.Coordinates));
                case Nts.MultiLineString ml: return new MultiLineString(ml.Geometries.Select(x => (LineString)FromNts(x)));
                case Nts.MultiPolygon mpo: return new MultiPolygon(mpo.Geometries.Select(x => (Polygon)FromNts(x)));
                case Nts.GeometryCollection gc: return new GeometryCollection(gc.Geometries.Select(FromNts));
            }
            throw new ArgumentException("unknown geometry " + g.GeometryType);
        }
    }

    public class Point : Geometry
    {
        readonly List<Coordinate> _coords = new List<Coordinate>();

        public Point() { }
        public Point(double x, double y) : this(new Coordinate(x, y)) { }
        public Point(Coordinate c) { _coords.Add(c); }

        public Coordinate Coordinate => _coords.Count > 0 ? _coords[0] : null;
        public double X { get => Coordinate.X; set => Coordinate.X = value; }
        public double Y { get => Coordinate.Y; set => Coordinate.Y = value; }
        public double Z { get => Coordinate.Z; set => Coordinate.Z = value; }
        public override IList<Coordinate> Coordinates => _coords;
        public override FeatureType FeatureType => FeatureType.Point;
        internal override Nts.Geometry ToNts() =>
            _coords.Count == 0 ? Factory.CreatePoint() : Factory.CreatePoint(_coords[0].ToNts());

        public override bool Equals(object obj) => obj is Point p && Equals(p.Coordinate, Coordinate);
        public override int GetHashCode() => Coordinate?.GetHashCode() ?? 0;
    }

    public class LineString : Geometry
    {
        protected readonly List<Coordinate> Coords;

        public LineString(IEnumerable<Coordinate> coordinates) { Coords = coordinates.ToList(); }

        public override IList<Coordinate> Coordinates => Coords;
        public override FeatureType FeatureType => FeatureType.Line;
        public bool IsClosed => Coords.Count > 1 && Coords[0].Equals(Coords[Coords.Count - 1]);
        internal override Nts.Geometry ToNts() => Factory.CreateLineString(NtsCoords(Coords));
    }

    public class LinearRing : LineString
    {
        public LinearRing(IEnumerable<Coordinate> coordinates) : base(coordinates)
        {
            if (Coords.Count > 0 && !IsClosed) Coords.Add(new Coordinate(Coords[0]));
        }

        internal Nts.LinearRing ToNtsRing()
        {
            var cs = Coords.ToList();
            if (cs.Count > 0 && !cs[0].Equals(cs[cs.Count - 1])) cs.Add(cs[0]);
            return Factory.CreateLinearRing(NtsCoords(cs));
        }

        internal override Nts.Geometry ToNts() => ToNtsRing();
    }

    public class Polygon : Geometry
    {
        public Polygon(IEnumerable<Coordinate> shell) : this(new LinearRing(shell)) { }
        public Polygon(LinearRing shell) : this(shell, new LinearRing[0]) { }
        public Polygon(LinearRing shell, LinearRing[] holes) { Shell = shell; Holes = holes ?? new LinearRing[0]; }

        public LinearRing Shell { get; }
        public LinearRing[] Holes { get; }

        /// <summary>The shell's own list when there are no holes (so edits reach the polygon), else all rings.</summary>
        public override IList<Coordinate> Coordinates =>
            Holes.Length == 0 ? Shell.Coordinates : Shell.Coordinates.Concat(Holes.SelectMany(h => h.Coordinates)).ToList();
        public override FeatureType FeatureType => FeatureType.Polygon;
        internal override Nts.Geometry ToNts() =>
            Factory.CreatePolygon(Shell.ToNtsRing(), Holes.Select(h => h.ToNtsRing()).ToArray());
    }

    public class GeometryCollection : Geometry
    {
        protected readonly List<Geometry> Parts;

        public GeometryCollection(IEnumerable<Geometry> parts) { Parts = parts.ToList(); }

        public override IList<Coordinate> Coordinates => Parts.SelectMany(p => p.Coordinates).ToList();
        public override FeatureType FeatureType => Parts.Count > 0 ? Parts[0].FeatureType : FeatureType.Unspecified;
        public override int NumGeometries => Parts.Count;
        public override IBasicGeometry GetBasicGeometryN(int index) => Parts[index];
        public Geometry this[int index] => Parts[index];
        internal override Nts.Geometry ToNts() => Factory.CreateGeometryCollection(Parts.Select(p => p.ToNts()).ToArray());
    }

    public class MultiPoint : GeometryCollection
    {
        public MultiPoint(IEnumerable<Coordinate> points) : base(points.Select(c => new Point(c))) { }

        public override FeatureType FeatureType => FeatureType.MultiPoint;
        internal override Nts.Geometry ToNts() => Factory.CreateMultiPoint(Parts.Select(p => (Nts.Point)p.ToNts()).ToArray());
    }

    public class MultiLineString : GeometryCollection
    {
        public MultiLineString(IEnumerable<LineString> lines) : base(lines) { }

        public override FeatureType FeatureType => FeatureType.Line;
        internal override Nts.Geometry ToNts() =>
            Factory.CreateMultiLineString(Parts.Select(p => Factory.CreateLineString(NtsCoords(p.Coordinates))).ToArray());
    }

    public class MultiPolygon : GeometryCollection
    {
        public MultiPolygon(IEnumerable<Polygon> polygons) : base(polygons) { }

        public override FeatureType FeatureType => FeatureType.Polygon;
        internal override Nts.Geometry ToNts() => Factory.CreateMultiPolygon(Parts.Select(p => (Nts.Polygon)p.ToNts()).ToArray());
    }
}
