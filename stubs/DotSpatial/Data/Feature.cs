// Stand-in for DotSpatial (DotSpatial.Data): IFeature, Feature, the feature list that keeps the set's DataTable in step, Shape.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using DotSpatial.Topology;

namespace DotSpatial.Data
{
    public interface IFeature : IBasicGeometry, ICloneable
    {
        IBasicGeometry BasicGeometry { get; set; }
        new IList<Coordinate> Coordinates { get; set; }
        DataRow DataRow { get; set; }
        int Fid { get; }
        IFeatureSet ParentFeatureSet { get; }
        double Area();
        double Length();
        IFeature Copy();
    }

    public class Feature : IFeature
    {
        IBasicGeometry _geometry;

        public Feature() { }
        public Feature(IBasicGeometry geometry) { _geometry = geometry; }
        public Feature(Coordinate point) { _geometry = new Point(point); }
        public Feature(FeatureType type, IEnumerable<Coordinate> coordinates) { _geometry = Make(type, coordinates); }
        public Feature(Shape shape) { _geometry = shape.ToGeometry(); }

        internal static IBasicGeometry Make(FeatureType type, IEnumerable<Coordinate> cs)
        {
            switch (type)
            {
                case FeatureType.Point: return new Point(cs.First());
                case FeatureType.MultiPoint: return new MultiPoint(cs);
                case FeatureType.Line: return new LineString(cs);
                case FeatureType.Polygon: return new Polygon(cs);
            }
            throw new ArgumentException("feature type " + type);
        }

        public IBasicGeometry BasicGeometry { get => _geometry; set => _geometry = value; }

        /// <summary>The geometry's own coordinates; setting them rebuilds the geometry with the same feature type.</summary>
        public IList<Coordinate> Coordinates
        {
            get => _geometry?.Coordinates ?? new List<Coordinate>();
            set => _geometry = Make(FeatureType, value);
        }

        public FeatureType FeatureType =>
            _geometry?.FeatureType ?? (ParentFeatureSet != null ? ParentFeatureSet.FeatureType : FeatureType.Unspecified);
        public string GeometryType => _geometry?.GeometryType;
        public int NumGeometries => _geometry?.NumGeometries ?? 0;
        public int NumPoints => Coordinates.Count;
        public IBasicGeometry GetBasicGeometryN(int index) => _geometry.GetBasicGeometryN(index);
        public IEnvelope Envelope => _geometry?.Envelope ?? new Envelope();
        public double Area() => Topology.Geometry.NtsOf(_geometry).Area;
        public double Length() => Topology.Geometry.NtsOf(_geometry).Length;

        public DataRow DataRow { get; set; }
        public int Fid { get; internal set; } = -1;
        public IFeatureSet ParentFeatureSet { get; internal set; }

        /// <summary>A feature with a copy of the geometry and the same attribute values, in no set.</summary>
        public IFeature Copy()
        {
            var f = new Feature(Topology.Geometry.FromNts(Topology.Geometry.NtsOf(_geometry)));
            if (DataRow != null)
            {
                f.DataRow = DataRow.Table.NewRow();
                f.DataRow.ItemArray = DataRow.ItemArray;
            }
            return f;
        }

        public object Clone() => Copy();
        public override string ToString() => _geometry?.ToString() ?? "";
    }

    /// <summary>The features of a set. Adding a feature gives it a row of the set's DataTable; removing drops the row.</summary>
    public class FeatureList : Collection<IFeature>
    {
        readonly FeatureSet _owner;

        internal FeatureList(FeatureSet owner) { _owner = owner; }

        protected override void InsertItem(int index, IFeature item)
        {
            base.InsertItem(index, item);
            Attach(item, index);
            Renumber(index);
        }

        protected override void SetItem(int index, IFeature item)
        {
            Detach(this[index]);
            base.SetItem(index, item);
            Attach(item, index);
            Renumber(index);
        }

        protected override void RemoveItem(int index)
        {
            Detach(this[index]);
            base.RemoveItem(index);
            Renumber(index);
        }

        protected override void ClearItems()
        {
            foreach (var f in this) if (f is Feature ft) { ft.ParentFeatureSet = null; ft.Fid = -1; }
            base.ClearItems();
            _owner.DataTable.Rows.Clear();
        }

        void Attach(IFeature item, int index)
        {
            DataTable table = _owner.DataTable;
            DataRow old = item.DataRow;
            if (old == null || old.Table != table || old.RowState != DataRowState.Detached && table.Rows.IndexOf(old) >= 0 && !IsFree(old))
            {
                DataRow row = table.NewRow();
                if (old != null)
                    foreach (DataColumn c in old.Table.Columns)
                        if (table.Columns.Contains(c.ColumnName) && !table.Columns[c.ColumnName].AutoIncrement)
                            row[c.ColumnName] = old[c];
                item.DataRow = row;
            }
            if (item.DataRow.RowState == DataRowState.Detached)
                table.Rows.InsertAt(item.DataRow, Math.Min(index, table.Rows.Count));
            if (item is Feature f) f.ParentFeatureSet = _owner;
        }

        // A row already in the table that no other feature of this list holds (rows added to the table before the feature).
        bool IsFree(DataRow row)
        {
            int n = 0;
            foreach (var f in this) if (f.DataRow == row) n++;
            return n <= 1;
        }

        void Detach(IFeature item)
        {
            if (item.DataRow != null && item.DataRow.Table == _owner.DataTable && item.DataRow.RowState != DataRowState.Detached)
                _owner.DataTable.Rows.Remove(item.DataRow);
            if (item is Feature f) { f.ParentFeatureSet = null; f.Fid = -1; }
        }

        void Renumber(int from)
        {
            for (int i = from; i < Count; i++) if (this[i] is Feature f) f.Fid = i;
        }
    }

    public class PartRange
    {
        public PartRange(FeatureType type) { FeatureType = type; }
        public FeatureType FeatureType { get; }
        public int NumVertices { get; set; }
    }

    public class ShapeRange
    {
        public ShapeRange(FeatureType type) { FeatureType = type; }
        public FeatureType FeatureType { get; }
        public List<PartRange> Parts { get; } = new List<PartRange>();
    }

    /// <summary>Vertices (x,y interleaved) split into parts; Feature(Shape) turns it into a geometry.</summary>
    public class Shape
    {
        public Shape(FeatureType type) { Range = new ShapeRange(type); }
        public ShapeRange Range { get; }
        public double[] Vertices { get; set; }

        internal IBasicGeometry ToGeometry()
        {
            var parts = new List<List<Coordinate>>();
            int v = 0;
            var counts = Range.Parts.Count > 0 ? Range.Parts.Select(p => p.NumVertices) : new[] { Vertices.Length / 2 };
            foreach (int n in counts)
            {
                var part = new List<Coordinate>();
                for (int i = 0; i < n; i++, v++) part.Add(new Coordinate(Vertices[2 * v], Vertices[2 * v + 1]));
                parts.Add(part);
            }
            switch (Range.FeatureType)
            {
                case FeatureType.Point: return new Point(parts[0][0]);
                case FeatureType.MultiPoint: return new MultiPoint(parts.SelectMany(p => p));
                case FeatureType.Line:
                    return parts.Count == 1 ? (IBasicGeometry)new LineString(parts[0]) : new MultiLineString(parts.Select(p => new LineString(p)));
                default:
                    return new Polygon(new LinearRing(parts[0]), parts.Skip(1).Select(p => new LinearRing(p)).ToArray());
            }
        }
    }
}
