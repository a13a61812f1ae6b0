/*
 * Builds contour lines and filled bands from scattered samples. The samples are interpolated by
 * inverse-distance weighting onto a grid over the given bounds, and each grid cell gets a centre
 * node and is split into four triangles. Lines come from linear crossings on the triangle edges,
 * merged per level. Bands come from clipping the triangles between consecutive levels and unioning
 * the pieces per band. Both are intersected with the catchment polygons from areaShapeFile and
 * saved beside it through Save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Topology;
using NetTopologySuite.Operation.Linemerge;
using NetTopologySuite.Operation.OverlayNG;
using Nts = NetTopologySuite.Geometries;

namespace AlbeTro
{
    /// <summary>
    /// 等值线：离散点按反距离权重插值到规则网格，追踪给定值的等值线，生成相邻等值之间的等值面，
    /// 用流域面裁剪后写入流域文件所在目录的 isoline.shp（线，字段 value）和 isoline_polygon.shp（面，字段 min、max）。
    /// 坐标为经纬度（WGS84）：流域面读入后换算到 WGS84，结果再换算回流域的坐标系，并复制流域的 .prj。
    /// </summary>
    public class AlbeTroContour
    {
        public Map _map = null;

        /// <summary>
        /// One factory builds every NTS geometry in this class.
        /// </summary>
        private readonly Nts.GeometryFactory factory = new Nts.GeometryFactory();

        /// <summary>
        /// 从文本读取离散点：每行 x,y,值（或 编号,x,y,值），不是数字的行（如标题行）跳过。
        /// </summary>
        public bool CreateIsoline(string areaShapeFile, string csvFile, int rowCount, int colCount, double left, double bottom, double right, double top, double[] isolineValues)
        {
            List<double[]> points = new List<double[]>();
            foreach (string line in File.ReadAllLines(csvFile))
            {
                // Four or more fields means the first is an id: "7,116.3,39.9,12.5" gives k = 1, x
                // 116.3, y 39.9, value 12.5, while "116.3,39.9,12.5" gives k = 0.
                string[] items = line.Split(new char[] { ',', '\t' });
                int k = items.Length >= 4 ? 1 : 0;
                double[] p = new double[3];
                // Parsing uses the invariant culture, so the decimal point must be '.'; any line
                // with an unparsable field, such as a header, is dropped silently.
                if (items.Length < 3 || !double.TryParse(items[k], NumberStyles.Float, CultureInfo.InvariantCulture, out p[0])
                    || !double.TryParse(items[k + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out p[1])
                    || !double.TryParse(items[k + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out p[2]))
                    continue;
                points.Add(p);
            }
            // Transposes the samples into the 3×N layout that the other overload and Idw read.
            double[,] data = new double[3, points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                data[0, i] = points[i][0];
                data[1, i] = points[i][1];
                data[2, i] = points[i][2];
            }
            return CreateIsoline(areaShapeFile, data, rowCount, colCount, left, bottom, right, top, isolineValues);
        }

        /// <summary>
        /// data 第 0 行为 x，第 1 行为 y，第 2 行为值，每列一个点。
        /// </summary>
        public bool CreateIsoline(string areaShapeFile, double[,] data, int rowCount, int colCount, double left, double bottom, double right, double top, double[] isolineValues)
        {
            try
            {
                if (data == null || data.GetLength(1) == 0)
                {
                    MsgBox.Show("没有离散点数据", Msg.Warning);
                    return false;
                }
                if (isolineValues == null || isolineValues.Length == 0)
                {
                    MsgBox.Show("请提供需要显示等值线上的值", Msg.Warning);
                    return false;
                }
                // Duplicates are removed and the levels sorted ascending, which Band, Clip and the
                // min/max fields rely on.
                double[] levels = isolineValues.Distinct().OrderBy(v => v).ToArray();

                // 流域面，换算到 WGS84
                Shapefile area = Shapefile.OpenFile(areaShapeFile);
                ProjectionInfo prj = area.Projection;
                ProjectionInfo wgs84 = KnownCoordinateSystems.Geographic.World.WGS1984;
                // Reprojection happens only when the shapefile has a projection; otherwise its
                // coordinates are used as they are.
                if (prj != null)
                    area.Reproject(wgs84);
                List<Nts.Geometry> areaPolygons = new List<Nts.Geometry>();
                foreach (IFeature feature in area.Features)
                {
                    for (int n = 0; n < feature.NumGeometries; n++)
                    {
                        DotSpatial.Topology.Polygon p = feature.GetBasicGeometryN(n) as DotSpatial.Topology.Polygon;
                        if (p != null)
                            areaPolygons.Add(factory.CreatePolygon(Ring(p.Shell.Coordinates), p.Holes.Select(h => Ring(h.Coordinates)).ToArray()));
                    }
                }
                if (areaPolygons.Count == 0)
                {
                    MsgBox.Show("当前文件不是多边形的Shape文件!", Msg.Error);
                    return false;
                }
                // The union dissolves all catchment parts into one clipping geometry.
                Nts.Geometry catchment = factory.BuildGeometry(areaPolygons).Union();

                // 网格结点（rowCount 行 y 方向，colCount 列 x 方向）和每个网格中心，中心值取四角平均
                rowCount = Math.Max(rowCount, 2);
                colCount = Math.Max(colCount, 2);
                int nodes = rowCount * colCount;
                int cells = (rowCount - 1) * (colCount - 1);
                double[] px = new double[nodes + cells], py = new double[nodes + cells], pv = new double[nodes + cells];
                for (int r = 0; r < rowCount; r++)
                {
                    for (int c = 0; c < colCount; c++)
                    {
                        // Ids are row-major and both bounds are included: left 0, right 3 and
                        // colCount 4 give x = 0, 1, 2, 3.
                        int id = r * colCount + c;
                        px[id] = left + c * (right - left) / (colCount - 1);
                        py[id] = bottom + r * (top - bottom) / (rowCount - 1);
                        pv[id] = Idw(data, px[id], py[id]);
                    }
                }
                // 每个网格分成以中心为公共顶点的 4 个三角形（与 marching squares 用中心值判别鞍点相同）
                List<int[]> triangles = new List<int[]>();
                List<int[]> cellCorners = new List<int[]>();
                for (int r = 0; r < rowCount - 1; r++)
                {
                    for (int c = 0; c < colCount - 1; c++)
                    {
                        // The corners run counter-clockwise from bottom-left: a (r,c), b (r,c+1),
                        // d (r+1,c+1), e (r+1,c).
                        int a = r * colCount + c, b = a + 1, d = a + colCount + 1, e = a + colCount;
                        int m = nodes + r * (colCount - 1) + c;
                        px[m] = (px[a] + px[b]) / 2;
                        py[m] = (py[a] + py[e]) / 2;
                        pv[m] = (pv[a] + pv[b] + pv[d] + pv[e]) / 4;
                        cellCorners.Add(new int[] { a, b, d, e });
                        // Each cell appends its four triangles consecutively, so cell i owns
                        // triangles 4i..4i+3; the band loop indexes them that way.
                        triangles.Add(new int[] { a, b, m });
                        triangles.Add(new int[] { b, d, m });
                        triangles.Add(new int[] { d, e, m });
                        triangles.Add(new int[] { e, a, m });
                    }
                }

                string dir = Path.GetDirectoryName(areaShapeFile);

                // 等值线：每个三角形内值等于 level 的线段，连接成折线后裁剪
                FeatureSet lineFs = new FeatureSet(FeatureType.Line);
                lineFs.DataTable.Columns.Add("value", typeof(double));
                foreach (double level in levels)
                {
                    LineMerger merger = new LineMerger();
                    foreach (int[] t in triangles)
                    {
                        List<Nts.Coordinate> cs = new List<Nts.Coordinate>();
                        // Cross treats a vertex equal to the level as above it, so a triangle that
                        // straddles the level yields exactly two crossings, and an edge whose ends
                        // both equal the level yields none.
                        Cross(t[0], t[1], level, px, py, pv, cs);
                        Cross(t[1], t[2], level, px, py, pv, cs);
                        Cross(t[2], t[0], level, px, py, pv, cs);
                        // A segment whose two crossings coincide has zero length and is dropped.
                        if (cs.Count == 2 && !cs[0].Equals2D(cs[1]))
                            merger.Add(factory.CreateLineString(cs.ToArray()));
                    }
                    // LineMerger joins segments that share endpoints into longer polylines, which
                    // works because Cross gives bit-identical points on shared edges.
                    foreach (Nts.Geometry merged in merger.GetMergedLineStrings())
                    {
                        // Clipping can split a line into several parts; parts that are not
                        // LineStrings are skipped.
                        Nts.Geometry clipped = merged.Intersection(catchment);
                        for (int k = 0; k < clipped.NumGeometries; k++)
                        {
                            Nts.LineString ls = clipped.GetGeometryN(k) as Nts.LineString;
                            if (ls == null || ls.IsEmpty)
                                continue;
                            IFeature f = lineFs.AddFeature(new DotSpatial.Topology.LineString(Coords(ls.Coordinates)));
                            f.DataRow["value"] = level;
                        }
                    }
                }
                Save(lineFs, Path.Combine(dir, "isoline.shp"), areaShapeFile, prj, wgs84);

                // 等值面：第 b 个面为 levels[b-1] 到 levels[b] 之间（两端为网格最小、最大值）
                int bandCount = levels.Length + 1;
                List<Nts.Geometry>[] pieces = new List<Nts.Geometry>[bandCount];
                for (int b = 0; b < bandCount; b++)
                    pieces[b] = new List<Nts.Geometry>();
                for (int i = 0; i < cellCorners.Count; i++)
                {
                    int[] q = cellCorners[i];
                    int b0 = Band(pv[q[0]], levels);
                    // If all four corners share a band, the centre, being their average, lies in
                    // that band too, so the whole cell goes in as one quad without clipping.
                    if (q.All(id => Band(pv[id], levels) == b0))
                    {
                        pieces[b0].Add(Piece(q.Select(id => new double[] { px[id], py[id], pv[id] }).ToList()));
                        continue;
                    }
                    for (int j = 4 * i; j < 4 * i + 4; j++)
                    {
                        List<double[]> tri = triangles[j].Select(id => new double[] { px[id], py[id], pv[id] }).ToList();
                        // A triangle adds a piece to every band from its lowest vertex band to its
                        // highest.
                        int bmin = tri.Min(p => Band(p[2], levels)), bmax = tri.Max(p => Band(p[2], levels));
                        for (int b = bmin; b <= bmax; b++)
                        {
                            List<double[]> poly = tri;
                            // The piece is cut to values ≥ the lower level and then ≤ the upper
                            // one: a triangle valued 5, 15, 25 with levels {10, 20} keeps its
                            // 10–20 part for band 1.
                            if (b > 0)
                                poly = Clip(poly, levels[b - 1], true);
                            if (b < levels.Length)
                                poly = Clip(poly, levels[b], false);
                            // A triangle that only touches a band can clip down to fewer than
                            // three vertices.
                            if (poly.Count >= 3)
                                pieces[b].Add(Piece(poly));
                        }
                    }
                }
                // 相邻小块的公共边按同一精度（范围的百万分之一）取整后合并，几乎重合的点取整到一起，不留细缝
                Nts.PrecisionModel pm = new Nts.PrecisionModel(1e6 / Math.Max(right - left, top - bottom));
                FeatureSet polygonFs = new FeatureSet(FeatureType.Polygon);
                polygonFs.DataTable.Columns.Add("min", typeof(double));
                polygonFs.DataTable.Columns.Add("max", typeof(double));
                for (int b = 0; b < bandCount; b++)
                {
                    // Zero-area slivers left by clipping are dropped before the union.
                    List<Nts.Geometry> valid = pieces[b].Where(g => g.Area > 0).ToList();
                    if (valid.Count == 0)
                        continue;
                    // Union under the precision model snaps nearly shared edges together before
                    // clipping to the catchment.
                    Nts.Geometry band = UnaryUnionNG.Union(factory.BuildGeometry(valid), pm).Intersection(catchment);
                    for (int k = 0; k < band.NumGeometries; k++)
                    {
                        Nts.Polygon p = band.GetGeometryN(k) as Nts.Polygon;
                        if (p == null || p.IsEmpty)
                            continue;
                        DotSpatial.Topology.LinearRing[] holes = p.Holes.Select(h => new DotSpatial.Topology.LinearRing(Coords(h.Coordinates))).ToArray();
                        IFeature f = polygonFs.AddFeature(new DotSpatial.Topology.Polygon(new DotSpatial.Topology.LinearRing(Coords(p.Shell.Coordinates)), holes));
                        // The outer bands have no bounding level, so the grid minimum or maximum
                        // is stored, cell centres included.
                        f.DataRow["min"] = b > 0 ? levels[b - 1] : pv.Min();
                        f.DataRow["max"] = b < levels.Length ? levels[b] : pv.Max();
                    }
                }
                Save(polygonFs, Path.Combine(dir, "isoline_polygon.shp"), areaShapeFile, prj, wgs84);
                return true;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
                return false;
            }
        }

        /// <summary>
        /// 反距离平方加权；与某点重合时取该点的值。
        /// </summary>
        private static double Idw(double[,] data, double x, double y)
        {
            // Each sample is weighted by 1/d²: values 10 at distance 1 and 20 at distance 2 give
            // (10 + 20/4) / (1 + 1/4) = 12.
            double sw = 0, sv = 0;
            for (int i = 0; i < data.GetLength(1); i++)
            {
                double dx = data[0, i] - x, dy = data[1, i] - y;
                double d2 = dx * dx + dy * dy;
                // The cutoff is on the squared distance, so it matches points within 1e-12 units.
                if (d2 < 1e-24)
                    return data[2, i];
                sw += 1 / d2;
                sv += data[2, i] / d2;
            }
            return sv / sw;
        }

        /// <summary>
        /// 值所在的等值面序号：小于等于它的等值个数。
        /// </summary>
        private static int Band(double v, double[] levels)
        {
            int b = 0;
            // A linear scan where a value equal to a level falls into the band above: v = 10 with
            // levels {10, 20} gives 1.
            while (b < levels.Length && levels[b] <= v)
                b++;
            return b;
        }

        /// <summary>
        /// 边 a-b 两端在 level 两侧时加入交点。总是从编号小的一端插值，相邻三角形在公共边上得到同一个点。
        /// </summary>
        private static void Cross(int a, int b, double level, double[] px, double[] py, double[] pv, List<Nts.Coordinate> cs)
        {
            if ((pv[a] >= level) == (pv[b] >= level))
                return;
            // Example: pv[a] = 4, pv[b] = 8 and level 6 give t = 0.5, the midpoint. Working from
            // the smaller index keeps the floating-point result independent of edge direction.
            int p = Math.Min(a, b), q = Math.Max(a, b);
            double t = (level - pv[p]) / (pv[q] - pv[p]);
            cs.Add(new Nts.Coordinate(px[p] + t * (px[q] - px[p]), py[p] + t * (py[q] - py[p])));
        }

        /// <summary>
        /// 多边形（顶点为 x, y, 值）按值裁剪：above 为真时保留值 &gt;= t 的部分，否则保留 &lt;= t 的部分。
        /// </summary>
        private static List<double[]> Clip(List<double[]> poly, double t, bool above)
        {
            List<double[]> res = new List<double[]>();
            for (int i = 0; i < poly.Count; i++)
            {
                // One pass over the edges, each vertex paired with its successor and the last
                // wrapping to the first; inside vertices are kept and a crossing point is inserted
                // where an edge changes side.
                double[] a = poly[i], b = poly[(i + 1) % poly.Count];
                bool ina = above ? a[2] >= t : a[2] <= t;
                bool inb = above ? b[2] >= t : b[2] <= t;
                if (ina)
                    res.Add(a);
                if (ina != inb)
                {
                    // 总是从坐标小的一端插值，相邻小块在公共边上得到同一个点（否则合并后留下细缝）
                    double[] p = a, q = b;
                    // The endpoint with the smaller x, then the smaller y, is used as the
                    // interpolation origin.
                    if (b[0] < a[0] || (b[0] == a[0] && b[1] < a[1]))
                    {
                        p = b;
                        q = a;
                    }
                    double s = (t - p[2]) / (q[2] - p[2]);
                    // The new vertex carries exactly t as its value, so the second Clip call
                    // against the other level counts it as inside.
                    res.Add(new double[] { p[0] + s * (q[0] - p[0]), p[1] + s * (q[1] - p[1]), t });
                }
            }
            return res;
        }

        private Nts.Geometry Piece(List<double[]> poly)
        {
            List<Nts.Coordinate> cs = poly.Select(p => new Nts.Coordinate(p[0], p[1])).ToList();
            // The first point is repeated to close the ring, as NTS polygons require.
            cs.Add(cs[0]);
            return factory.CreatePolygon(cs.ToArray());
        }

        private Nts.LinearRing Ring(IList<Coordinate> cs)
        {
            List<Nts.Coordinate> list = cs.Select(c => new Nts.Coordinate(c.X, c.Y)).ToList();
            // A closing point is added only when needed, so rings that are already closed get no
            // duplicate.
            if (!list[0].Equals2D(list[list.Count - 1]))
                list.Add(list[0]);
            return factory.CreateLinearRing(list.ToArray());
        }

        private static List<Coordinate> Coords(Nts.Coordinate[] cs)
        {
            return cs.Select(c => new Coordinate(c.X, c.Y)).ToList();
        }

        /// <summary>
        /// 结果从 WGS84 换算回流域的坐标系后保存，并复制流域的 .prj。
        /// </summary>
        private static void Save(FeatureSet fs, string fileName, string areaShapeFile, ProjectionInfo prj, ProjectionInfo wgs84)
        {
            if (prj != null)
            {
                // Features were built in WGS84 coordinates, so they are tagged WGS84 before
                // reprojecting back to the catchment system.
                fs.Projection = wgs84;
                fs.Reproject(prj);
            }
            fs.SaveAs(fileName, true);
            string areaPrj = Path.ChangeExtension(areaShapeFile, ".prj");
            if (File.Exists(areaPrj))
                File.Copy(areaPrj, Path.ChangeExtension(fileName, ".prj"), true);
        }
    }
}
