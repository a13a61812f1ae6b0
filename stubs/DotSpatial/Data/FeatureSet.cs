// Stand-in for DotSpatial (DotSpatial.Data): IDataSet, IFeatureSet, FeatureSet, Shapefile; shapefiles go through NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DotSpatial.Projections;
using DotSpatial.Topology;

namespace DotSpatial.Data
{
    public interface IDataSet
    {
        string Filename { get; set; }
        string Name { get; set; }
        ProjectionInfo Projection { get; set; }
        Extent Extent { get; }
        void Close();
    }

    public interface IAttributeSource
    {
        DataColumn[] GetColumns();
    }

    public interface IFeatureSet : IDataSet, IAttributeSource
    {
        FeatureType FeatureType { get; set; }
        CoordinateType CoordinateType { get; set; }
        FeatureList Features { get; }
        DataTable DataTable { get; set; }
        bool IndexMode { get; set; }
        bool AttributesPopulated { get; set; }
        double[] Vertex { get; }
        List<ShapeRange> ShapeIndices { get; set; }
        IFeature AddFeature(IBasicGeometry geometry);
        void AddFid();
        void InitializeVertices();
        void InvalidateVertices();
        /// <summary>Raised by InvalidateVertices: the features changed, so layers drawing them redraw.</summary>
        event EventHandler VerticesInvalidated;
        void UpdateExtent();
        void Reproject(ProjectionInfo targetProjection);
        void Save();
        void SaveAs(string fileName, bool overwrite);
    }

    public class FeatureSet : IFeatureSet
    {
        Extent _extent;
        double[] _vertex;
        List<ShapeRange> _shapeIndices;

        public FeatureSet() : this(FeatureType.Unspecified) { }
        public FeatureSet(FeatureType featureType)
        {
            FeatureType = featureType;
            DataTable = new DataTable();
            Features = new FeatureList(this);
        }

        public FeatureType FeatureType { get; set; }
        public CoordinateType CoordinateType { get; set; }
        public FeatureList Features { get; }
        public DataTable DataTable { get; set; }
        public string Filename { get; set; }
        public string Name { get; set; }
        public ProjectionInfo Projection { get; set; }
        public bool IndexMode { get; set; }
        public bool AttributesPopulated { get; set; } = true;

        public IFeature AddFeature(IBasicGeometry geometry)
        {
            var f = new Feature(geometry);
            Features.Add(f);
            return f;
        }

        public DataColumn[] GetColumns() => DataTable.Columns.Cast<DataColumn>().ToArray();

        /// <summary>Adds an integer FID column (if missing) holding each feature's index.</summary>
        public void AddFid()
        {
            if (!DataTable.Columns.Contains("FID")) DataTable.Columns.Add("FID", typeof(int));
            for (int i = 0; i < Features.Count; i++) Features[i].DataRow["FID"] = i;
        }

        public Extent Extent
        {
            get { if (_extent == null) UpdateExtent(); return _extent; }
        }

        public void UpdateExtent()
        {
            var env = new Envelope();
            foreach (var f in Features)
                foreach (var c in f.Coordinates) env.ExpandToInclude(c);
            _extent = env.IsNull ? new Extent() : new Extent(env);
        }

        /// <summary>All vertices, x and y interleaved, in feature order.</summary>
        public double[] Vertex
        {
            get { if (_vertex == null) InitializeVertices(); return _vertex; }
        }

        public void InitializeVertices()
        {
            _vertex = Features.SelectMany(f => f.Coordinates).SelectMany(c => new[] { c.X, c.Y }).ToArray();
            UpdateExtent();
        }

        public void InvalidateVertices() { _vertex = null; _extent = null; _shapeIndices = null; VerticesInvalidated?.Invoke(this, EventArgs.Empty); }
        public event EventHandler VerticesInvalidated;

        /// <summary>For each feature its parts and their vertex counts; rebuilt from the features after it is set to null.</summary>
        public List<ShapeRange> ShapeIndices
        {
            get
            {
                if (_shapeIndices == null)
                    _shapeIndices = Features.Select(f =>
                    {
                        var r = new ShapeRange(f.FeatureType);
                        for (int i = 0; i < f.NumGeometries; i++)
                            r.Parts.Add(new PartRange(f.FeatureType) { NumVertices = f.GetBasicGeometryN(i).Coordinates.Count });
                        return r;
                    }).ToList();
                return _shapeIndices;
            }
            set => _shapeIndices = value;
        }

        /// <summary>Reprojects every coordinate in place from Projection to the target, which becomes the Projection.</summary>
        public void Reproject(ProjectionInfo targetProjection)
        {
            if (Projection != null && targetProjection != null)
            {
                var cs = Features.SelectMany(f => f.Coordinates).Distinct(ReferenceComparer.Instance).ToList();
                var xy = new double[cs.Count * 2];
                for (int i = 0; i < cs.Count; i++) { xy[2 * i] = cs[i].X; xy[2 * i + 1] = cs[i].Y; }
                Projections.Reproject.ReprojectPoints(xy, null, Projection, targetProjection, 0, cs.Count);
                for (int i = 0; i < cs.Count; i++) { cs[i].X = xy[2 * i]; cs[i].Y = xy[2 * i + 1]; }
            }
            Projection = targetProjection;
            InvalidateVertices();
        }

        public void Close() { }

        public void Save() => SaveAs(Filename, true);

        public void SaveAs(string fileName, bool overwrite)
        {
            ShapefileIO.Write(this, fileName, overwrite);
            Filename = fileName;
            if (string.IsNullOrEmpty(Name)) Name = System.IO.Path.GetFileNameWithoutExtension(fileName);
        }

        public static IFeatureSet Open(string fileName) => OpenFile(fileName);

        public static IFeatureSet OpenFile(string fileName) => ShapefileIO.Read(fileName);

        sealed class ReferenceComparer : IEqualityComparer<Coordinate>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Coordinate a, Coordinate b) => ReferenceEquals(a, b);
            public int GetHashCode(Coordinate c) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(c);
        }
    }

    /// <summary>A feature set read from (or to be written as) an ESRI shapefile.</summary>
    public class Shapefile : FeatureSet
    {
        public Shapefile() { }
        public Shapefile(FeatureType featureType) : base(featureType) { }

        public static new Shapefile OpenFile(string fileName) => ShapefileIO.Read(fileName);
    }

    public class PolygonShapefile : Shapefile
    {
        public PolygonShapefile() : base(FeatureType.Polygon) { }
    }
}
