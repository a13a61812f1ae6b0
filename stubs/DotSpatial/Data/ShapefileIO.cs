// Stand-in for DotSpatial (DotSpatial.Data): reading and writing shapefiles (.shp/.shx/.dbf/.prj/.cpg) with NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using DotSpatial.Projections;
using DotSpatial.Topology;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Nts = NetTopologySuite.Geometries;
using EsriShapefile = NetTopologySuite.IO.Esri.Shapefile;

namespace DotSpatial.Data
{
    internal static class ShapefileIO
    {
        /// <summary>The code page of the .dbf files written here (GBK, so that Chinese names fit the 10-byte field names).</summary>
        static Encoding Gbk
        {
            get
            {
                try { return Encoding.GetEncoding(936); }
                catch (Exception) { return Encoding.UTF8; }
            }
        }

        public static Shapefile Read(string fileName)
        {
            var options = new ShapefileReaderOptions();
            string dbf = Path.ChangeExtension(fileName, ".dbf");
            // No .cpg and no language driver id in the .dbf: the local (Chinese) code page is taken.
            if (!File.Exists(Path.ChangeExtension(fileName, ".cpg")) && File.Exists(dbf) && LanguageDriverId(dbf) == 0)
                options.Encoding = Gbk;

            using (var reader = EsriShapefile.OpenRead(fileName, options))
            {
                var fs = reader.ShapeType.IsPolygon() ? new PolygonShapefile() : new Shapefile();
                fs.FeatureType = ToFeatureType(reader.ShapeType);
                fs.CoordinateType = reader.ShapeType.HasZ() ? CoordinateType.Z : reader.ShapeType.HasM() ? CoordinateType.M : CoordinateType.Regular;
                fs.Filename = Path.GetFullPath(fileName);
                fs.Name = Path.GetFileNameWithoutExtension(fileName);
                if (!string.IsNullOrWhiteSpace(reader.Projection)) fs.Projection = ProjectionInfo.FromEsriString(reader.Projection);

                var fields = reader.Fields;
                for (int i = 0; i < fields.Count; i++) fs.DataTable.Columns.Add(fields[i].Name, ColumnType(fields[i]));

                while (reader.Read(out bool deleted))
                {
                    if (deleted) continue;
                    var f = new Feature(ToGeometry(reader.Geometry, fs.FeatureType));
                    f.DataRow = fs.DataTable.NewRow();
                    for (int i = 0; i < fields.Count; i++) f.DataRow[i] = fields[i].Value ?? DBNull.Value;
                    fs.Features.Add(f);
                }
                fs.DataTable.AcceptChanges();
                fs.UpdateExtent();
                return fs;
            }
        }

        public static void Write(FeatureSet fs, string fileName, bool overwrite)
        {
            if (!overwrite && File.Exists(fileName)) throw new IOException("File exists: " + fileName);
            var dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            foreach (var ext in new[] { ".shp", ".shx", ".dbf", ".prj", ".cpg" })
                if (File.Exists(Path.ChangeExtension(fileName, ext))) File.Delete(Path.ChangeExtension(fileName, ext));

            FeatureType type = fs.FeatureType;
            if (type == FeatureType.Unspecified && fs.Features.Count > 0) type = fs.Features[0].FeatureType;
            bool z = fs.CoordinateType == CoordinateType.Z || fs.Features.Any(f => f.Coordinates.Any(c => !double.IsNaN(c.Z)));
            Encoding enc = Gbk;

            var columns = fs.DataTable.Columns.Cast<DataColumn>().ToList();
            var names = new HashSet<string>();
            var fields = columns.Select(c => MakeField(c, fs.DataTable, enc, names)).ToArray();
            var options = new ShapefileWriterOptions(ToShapeType(type, z), fields)
            {
                Encoding = enc,
                Projection = fs.Projection?.ToEsriString(),
            };
            using (var writer = EsriShapefile.OpenWrite(fileName, options))
            {
                foreach (var f in fs.Features)
                {
                    writer.Geometry = ToNts(f, type, z);
                    for (int i = 0; i < columns.Count; i++)
                    {
                        object v = f.DataRow != null && f.DataRow.Table.Columns.Contains(columns[i].ColumnName)
                            ? f.DataRow[columns[i].ColumnName] : null;
                        writer.Fields[i].Value = ToFieldValue(v, fields[i]);
                    }
                    writer.Write();
                }
            }
            // The writer puts the file length into the headers only after a record: an empty file holds its 100-byte header (50 words).
            if (fs.Features.Count == 0)
                foreach (var ext in new[] { ".shp", ".shx" })
                    using (var s = File.OpenWrite(Path.ChangeExtension(fileName, ext))) { s.Position = 24; s.Write(new byte[] { 0, 0, 0, 50 }, 0, 4); }
        }

        static byte LanguageDriverId(string dbf)
        {
            using (var s = File.OpenRead(dbf))
            {
                if (s.Length < 32) return 0;
                s.Position = 29;
                return (byte)s.ReadByte();
            }
        }

        static FeatureType ToFeatureType(ShapeType t) =>
            t.IsPoint() ? FeatureType.Point : t.IsMultiPoint() ? FeatureType.MultiPoint :
            t.IsPolyLine() ? FeatureType.Line : t.IsPolygon() ? FeatureType.Polygon : FeatureType.Unspecified;

        static ShapeType ToShapeType(FeatureType t, bool z)
        {
            switch (t)
            {
                case FeatureType.Point: return z ? ShapeType.PointZM : ShapeType.Point;
                case FeatureType.MultiPoint: return z ? ShapeType.MultiPointZM : ShapeType.MultiPoint;
                case FeatureType.Line: return z ? ShapeType.PolyLineZM : ShapeType.PolyLine;
                case FeatureType.Polygon: return z ? ShapeType.PolygonZM : ShapeType.Polygon;
            }
            throw new InvalidOperationException("A feature set without a feature type cannot be saved.");
        }

        /// <summary>Single parts stay single (a one-part polyline is a LineString); an empty shape becomes an empty geometry.</summary>
        static IBasicGeometry ToGeometry(Nts.Geometry g, FeatureType type)
        {
            if (g == null || g.IsEmpty)
            {
                switch (type)
                {
                    case FeatureType.Point: return new Topology.Point();
                    case FeatureType.MultiPoint: return new MultiPoint(new Coordinate[0]);
                    case FeatureType.Line: return new LineString(new Coordinate[0]);
                    default: return new Topology.Polygon(new Coordinate[0]);
                }
            }
            if (g is Nts.MultiLineString && g.NumGeometries == 1 || g is Nts.MultiPolygon && g.NumGeometries == 1)
                g = g.GetGeometryN(0);
            return Topology.Geometry.FromNts(g);
        }

        static Nts.Geometry ToNts(IFeature f, FeatureType type, bool z)
        {
            if (f.BasicGeometry == null || f.Coordinates.Count == 0) return null;
            var g = Topology.Geometry.NtsOf(f.BasicGeometry);
            var fac = g.Factory;
            if (type == FeatureType.MultiPoint && g is Nts.Point p) return fac.CreateMultiPoint(new[] { p });
            // A point record is written with its own ordinates: under a Z type each point carries Z (0 where it has none) and M.
            if (z && g is Nts.Point pz) return fac.CreatePoint(new Nts.CoordinateZM(pz.X, pz.Y, pz.Coordinate.Z, double.NaN));
            if (type == FeatureType.Line && g is Nts.LineString l) return fac.CreateMultiLineString(new[] { l });
            if (type == FeatureType.Polygon && g is Nts.Polygon pg) return fac.CreateMultiPolygon(new[] { pg });
            return g;
        }

        static Type ColumnType(DbfField f)
        {
            switch (f)
            {
                case DbfNumericInt32Field _: return typeof(int);
                case DbfNumericInt64Field _: return typeof(long);
                case DbfLogicalField _: return typeof(bool);
                case DbfDateField _: return typeof(DateTime);
                case DbfCharacterField _: return typeof(string);
            }
            return typeof(double);
        }

        static DbfField MakeField(DataColumn c, DataTable table, Encoding enc, HashSet<string> names)
        {
            string name = UniqueName(c.ColumnName, enc, names);
            switch (Type.GetTypeCode(c.DataType))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32:
                    return new DbfNumericInt32Field(name);
                case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                    return new DbfNumericInt64Field(name);
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return new DbfNumericDoubleField(name);
                case TypeCode.Boolean:
                    return new DbfLogicalField(name, 1);
                case TypeCode.DateTime:
                    return new DbfDateField(name, 8);
            }
            int len = 1;
            foreach (DataRow r in table.Rows)
                if (r.RowState != DataRowState.Deleted && r[c] != DBNull.Value)
                    len = Math.Max(len, enc.GetByteCount(Convert.ToString(r[c])));
            return new DbfCharacterField(name, Math.Min(len, 254));
        }

        /// <summary>A dBASE field name: at most 10 bytes in the file's code page, not cut inside a character, unique.</summary>
        static string UniqueName(string name, Encoding enc, HashSet<string> names)
        {
            string n = name;
            while (enc.GetByteCount(n) > 10) n = n.Substring(0, n.Length - 1);
            for (int i = 1; !names.Add(n.ToUpperInvariant()); i++)
            {
                string suffix = i.ToString();
                n = name;
                while (enc.GetByteCount(n) + suffix.Length > 10) n = n.Substring(0, n.Length - 1);
                n += suffix;
            }
            return n;
        }

        static object ToFieldValue(object v, DbfField field)
        {
            if (v == null || v == DBNull.Value) return null;
            switch (field)
            {
                case DbfNumericInt32Field _: return Convert.ToInt32(v);
                case DbfNumericInt64Field _: return Convert.ToInt64(v);
                case DbfNumericDoubleField _: return Convert.ToDouble(v);
                case DbfLogicalField _: return Convert.ToBoolean(v);
                case DbfDateField _: return Convert.ToDateTime(v);
            }
            return Convert.ToString(v);
        }
    }
}
