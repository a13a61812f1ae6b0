/*
 * Converts in-memory point, line and polygon lists to and from DotSpatial shapefiles and plain
 * text files, and reprojects single points between WGS84 longitude/latitude and a metric system.
 * The Point2Shape, Line2Shape, Line2ShapeEx and Polygon2Shape writers build a new FeatureSet with
 * attribute columns, add one feature per item with attributes matched by column index, save the
 * shapefile, and then copy a .prj file next to it. The batch methods instead append to a feature
 * set the caller owns: they reproject each WGS84 coordinate into that set's projection, fill an
 * empty FID with the lowest free number, and leave saving to the caller. The readers return null
 * when the file is missing or an error occurs. Most public methods catch their own exceptions and
 * report failure through a bool with a message, or through a null result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Topology;
using System.Data;
using DotSpatial.Projections;

namespace AlbeTro
{
    /// <summary>
    /// Shape文件
    /// </summary>
    public class WelvaFenClass
    {
        /// <summary>
        /// 复制坐标系信息
        /// </summary>
        /// <param name="shpFile"></param>
        /// <param name="projectionFile"></param>
        static private void CopyProjection(string shpFile, string projectionFile)
        {
            try
            {
                // The .prj path is the shapefile path with its extension swapped, so
                // "data/pipes.shp" gives "data/pipes.prj". Every error here is swallowed, so a
                // failed copy never changes the true result that the writers return.
                string newfile = Path.ChangeExtension(shpFile, ".prj");
                if (File.Exists(projectionFile))
                {
                    // An existing .prj is overwritten, so the file takes the projection it is
                    // saved with. Missing source files are skipped silently.
                    File.Copy(projectionFile, newfile, true);
                }
            }
            catch { }
        }
        /// <summary>
        /// 点数据保存为SHP，需要提供属性列的列名
        /// </summary>
        /// <returns></returns>
        static public bool Point2Shape(string filename, string projection, List<string> columnNameList, List<WelvaFenPoint> list, out string msg, bool objFlag = false)
        {
            // The columns are typed by substrings of their names. A name containing OBJECTID
            // becomes int or string depending on objFlag, and the three pipe-size names become
            // float. Every other column keeps the default DataColumn type, which is string.
            msg = string.Empty;
            try
            {
                FeatureSet featureSet = new FeatureSet(FeatureType.Point);
                for (int i = 0; i < columnNameList.Count; i++)
                {
                    DataColumn dataColumn = new DataColumn();
                    dataColumn.ColumnName = columnNameList[i];
                    if (dataColumn.ColumnName.Contains("OBJECTID"))
                    {
                        //关联属性ID,可作为图形和数据库表关联关系
                        //在上游计算好索引编号的情况下设置为int
                        if (objFlag)
                        {
                            dataColumn.DataType = typeof(int);
                        }
                        else
                        {
                            dataColumn.DataType = typeof(string);
                        }

                    }
                    else if ((dataColumn.ColumnName.Contains("口径")) || ((dataColumn.ColumnName.Contains("管长"))) || (dataColumn.ColumnName.Contains("管径")))
                    {
                        //floar类型
                        dataColumn.DataType = typeof(float);
                    }
                    featureSet.DataTable.Columns.Add(dataColumn);
                }

                // Coordinates are written as given, with no reprojection, unlike the batch
                // methods. Attribute j of each point comes from Attributes[j]. A point with fewer
                // attributes than there are columns throws here, and because SaveAs comes after
                // the loop, no file is written in that case.
                for (int i = 0; i < list.Count; i++)
                {
                    Coordinate coordinate = new Coordinate(list[i].X, list[i].Y, list[i].Z);
                    DotSpatial.Topology.Point p = new DotSpatial.Topology.Point(coordinate);
                    IFeature f = featureSet.AddFeature(p);

                    //填充属性
                    for (int j = 0; j < columnNameList.Count; j++)
                    {
                        f.DataRow[j] = list[i].Attributes[j];
                    }
                }
                // SaveAs is called with overwrite set to true, so an existing shapefile at this
                // path is replaced before the projection file is copied beside it.
                featureSet.SaveAs(filename, true);
                CopyProjection(filename, projection);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure while building or saving the shapefile ends up here. The exception
                // text is returned through msg and the method returns false, so callers must check
                // the result.
                msg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 米转WGS84经纬度
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] Meter2LonLat(double x, double y)
        {
            try
            {
                // ReprojectPoints changes the xy array in place, reading only the first point
                // (startIndex 0, count 1), so xy[0] and xy[1] come back converted. The third slot
                // stays 0 and is returned along with them. The separate z array holds one
                // elevation value of 0.
                double[] xy = new double[] { x, y, 0 };
                double[] z = new double[1];
                ProjectionInfo prjInfoSource = AlbeTroOverviewPad.WebMercProj;//米制坐标系
                ProjectionInfo prjInfoDest = KnownCoordinateSystems.Geographic.World.WGS1984;//WGS经纬坐标系
                Reproject.ReprojectPoints(xy, z, prjInfoSource, prjInfoDest, 0, 1);
                return xy;
            }
            catch (Exception ex)
            {
                // Any projection failure returns null instead of an array, so callers that index
                // the result directly will throw.
                return null;
            }
        }
        /// <summary>
        /// 米转其他经纬度
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="prjInfoSource"></param>
        /// <returns></returns>
        static public double[] Meter2LonLat(double x, double y, ProjectionInfo prjInfoSource)
        {
            try
            {
                // Works like the parameterless overload, except that the caller chooses the metric
                // source system instead of the fixed Web Mercator setting.
                double[] xy = new double[] { x, y, 0 };
                double[] z = new double[1];
                ProjectionInfo prjInfoDest = KnownCoordinateSystems.Geographic.World.WGS1984;//WGS经纬坐标系
                Reproject.ReprojectPoints(xy, z, prjInfoSource, prjInfoDest, 0, 1);
                return xy;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 经纬度转米制坐标系
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        static public double[] LonLat2Meter(double x, double y)
        {
            try
            {
                // This is the reverse of Meter2LonLat. The input is read as WGS84 longitude in x
                // and latitude in y, and both values are replaced in place with metric
                // coordinates.
                double[] xy = new double[] { x, y, 0 };
                double[] z = new double[1];
                ProjectionInfo prjInfoSource = KnownCoordinateSystems.Geographic.World.WGS1984;//WGS经纬坐标系
                ProjectionInfo prjInfoDest = AlbeTroOverviewPad.WebMercProj;//米制坐标系
                Reproject.ReprojectPoints(xy, z, prjInfoSource, prjInfoDest, 0, 1);
                return xy;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 经纬度转米制坐标系
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="prjInfoDest"></param>
        /// <returns></returns>
        static public double[] LonLat2MeterEx(double x, double y, ProjectionInfo prjInfoDest)
        {
            try
            {
                // The target system is given by the caller. The batch methods pass
                // featureSet.Projection here, so the output lands in whatever system the layer
                // uses.
                double[] xy = new double[] { x, y, 0 };
                double[] z = new double[1];
                ProjectionInfo prjInfoSource = KnownCoordinateSystems.Geographic.World.WGS1984;//WGS经纬坐标系
                Reproject.ReprojectPoints(xy, z, prjInfoSource, prjInfoDest, 0, 1);
                return xy;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 批量点要素
        /// </summary>
        /// <returns></returns>
        static public bool BatchPoint2Shape(FeatureSet featureSet, List<WelvaFenPoint> list, out string msg)
        {
            // Features are appended to the caller's feature set and nothing is written to disk.
            // Each input X and Y is read as WGS84 longitude/latitude, while Z is copied through
            // without reprojection.
            msg = string.Empty;
            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // If reprojection fails, v is null and v[0] throws. The outer catch then
                    // returns false with the message, but the features already added in earlier
                    // iterations stay in featureSet.
                    double[] v = LonLat2MeterEx(list[i].X, list[i].Y, featureSet.Projection);
                    Coordinate coordinate = new Coordinate(v[0], v[1], list[i].Z);
                    DotSpatial.Topology.Point p = new DotSpatial.Topology.Point(coordinate);
                    IFeature f = featureSet.AddFeature(p);

                    //填充属性
                    for (int j = 0; j < featureSet.DataTable.Columns.Count; j++)
                    {
                        try
                        {
                            // A newly added row holds DBNull, whose ToString is empty, so an FID
                            // column is always filled by UniqueFId unless AddFeature has already
                            // set a value.
                            if (featureSet.DataTable.Columns[j].ColumnName == "FID")
                            {
                                //要素ID为该图层内自增的唯一ID
                                //若没传入，则自己创建一个唯一的FID
                                if (string.IsNullOrEmpty(f.DataRow[j].ToString()))
                                {
                                    f.DataRow[j] = UniqueFId(featureSet, j);
                                }
                                // As for lines, the FID is not taken from the attributes.
                                continue;
                            }

                            // Data columns are offset by two against the attribute list, so column
                            // 0 reads Attributes[2] and column 3 reads Attributes[5]. Each typed
                            // block below runs on its own, and a failed conversion only leaves
                            // that cell unset. Only Int32 is treated as an integer column here, so
                            // a column of any type not listed below, such as Int64, is left unset.
                            try
                            {
                                if (featureSet.DataTable.Columns[j].DataType == typeof(string))
                                {
                                    //string类型
                                    f.DataRow[j] = list[i].Attributes[j + 2];
                                }
                            }
                            catch { }
                            try
                            {
                                if (featureSet.DataTable.Columns[j].DataType == typeof(Int32))
                                {
                                    //Int型
                                    f.DataRow[j] = Convert.ToInt32(list[i].Attributes[j + 2]);
                                }
                            }
                            catch { }
                            try
                            {
                                // float and Single are the same .NET type, so the second test in
                                // this condition matches exactly the same columns as the first.
                                if (featureSet.DataTable.Columns[j].DataType == typeof(float) || (featureSet.DataTable.Columns[j].DataType == typeof(Single)))
                                {
                                    //float或者single
                                    f.DataRow[j] = Convert.ToSingle(list[i].Attributes[j + 2]);
                                }
                            }
                            catch
                            {

                            }
                            try
                            {
                                if (featureSet.DataTable.Columns[j].DataType == typeof(double))
                                {
                                    //double类型
                                    f.DataRow[j] = Convert.ToDouble(list[i].Attributes[j + 2]);
                                }
                            }
                            catch
                            {
                            }
                        }
                        catch{}
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the smallest non-negative integer not yet used in column k. For example, with
        /// existing values 0, 1 and 3 it returns 2. The search stops at the row count n, which is free
        /// when it is reached: n rows cannot hold all of 0..n. It returns -1 on error. Each
        /// candidate scans every row, so cost grows with rows times candidates.
        /// </summary>
        private static int UniqueFId(FeatureSet featureSet, int k)
        {
            // The candidate FID is compared as text against column k of every row, so a stored "3"
            // and a stored int 3 both count as taken. After each full pass over the rows, the scan
            // breaks on the first free value or at the row count.
            int j = 0;
            try
            {
                while(true)
                {
                    bool bl = false;
                    for (int i = 0; i < featureSet.DataTable.Rows.Count; i++)
                    {
                        // The loop does not break after a match, so every row is compared for each
                        // candidate value.
                        if (j.ToString() == featureSet.DataTable.Rows[i].ItemArray[k].ToString())
                        {
                            bl = true;
                        }
                    }
                    if (!bl)
                    {
                        break;
                    }
                    // Upper bound on the search: n rows hold at most n values, so with 0..n-1 all
                    // in use, n is free.
                    if (j == featureSet.DataTable.Rows.Count)
                    {
                        break;
                    }
                    j++;
                }
                return j;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 批量线要素
        /// </summary>
        /// <returns></returns>
        static public bool BatchLine2Shape(FeatureSet featureSet, List<WelvaFenLine> lineList, out string msg)
        {
            // Works like BatchPoint2Shape but with one feature per line. Every vertex is
            // reprojected from WGS84 into featureSet.Projection, and the attributes come from the
            // line's first point, not from the line itself.
            msg = string.Empty;
            try
            {
                for (int k = 0; k < lineList.Count; k++)
                {
                    WelvaFenLine line = lineList[k];
                    List<Coordinate> c = new List<Coordinate>();
                    for (int i = 0; i < line.Count; i++)
                    {
                        double[] v = LonLat2MeterEx(line[i].X, line[i].Y, featureSet.Projection);
                        Coordinate q = new Coordinate(v[0], v[1], line[i].Z);
                        c.Add(q);
                    }
                    // 面图层：首尾相连的点组成面
                    IBasicGeometry t = featureSet.FeatureType == FeatureType.Polygon ? (IBasicGeometry)new Polygon(new LinearRing(c)) : new LineString(c);

                    IFeature f = featureSet.AddFeature(t);

                    //填充属性
                    for (int j = 0; j < featureSet.DataTable.Columns.Count; j++)
                    {
                        try
                        {
                            // FID is filled with the lowest free value and never taken from the
                            // attributes. Columns whose names contain OBJECTID are skipped
                            // entirely, so they keep whatever AddFeature gave them.
                            if (featureSet.DataTable.Columns[j].ColumnName == "FID")
                            {
                                //要素ID为该图层内自增的唯一ID
                                //若没传入，则自己创建一个唯一的FID
                                if (string.IsNullOrEmpty(f.DataRow[j].ToString()))
                                {
                                    f.DataRow[j] = UniqueFId(featureSet, j);
                                }
                            }
                            else if (!featureSet.DataTable.Columns[j].ColumnName.Contains("OBJECTID"))
                            {
                                try
                                {
                                    // This uses the same two-slot offset as for points: column j
                                    // reads Attributes[j + 2] of the line's first vertex. A line
                                    // with no vertices throws inside these try blocks, and its
                                    // cells stay unset.
                                    if (featureSet.DataTable.Columns[j].DataType == typeof(string))
                                    {
                                        //string类型
                                        f.DataRow[j] = lineList[k][0].Attributes[j + 2];
                                    }
                                }
                                catch { }
                                try
                                {
                                    // Int64 columns are accepted alongside Int32, but the value is
                                    // converted with ToInt32, so any value outside the Int32 range
                                    // fails and leaves the cell unset.
                                    if (featureSet.DataTable.Columns[j].DataType == typeof(Int32)|| featureSet.DataTable.Columns[j].DataType == typeof(Int64))
                                    {
                                        //Int型
                                        f.DataRow[j] = Convert.ToInt32(lineList[k][0].Attributes[j + 2]);
                                    }
                                }
                                catch { }
                                try
                                {
                                    if (featureSet.DataTable.Columns[j].DataType == typeof(float) || (featureSet.DataTable.Columns[j].DataType == typeof(Single)))
                                    {
                                        //float或者single
                                        f.DataRow[j] = Convert.ToSingle(lineList[k][0].Attributes[j + 2]);
                                    }
                                }
                                catch
                                {

                                }
                                try
                                {
                                    if (featureSet.DataTable.Columns[j].DataType == typeof(double))
                                    {
                                        //double类型
                                        f.DataRow[j] = Convert.ToDouble(lineList[k][0].Attributes[j + 2]);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch { }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 批量面要素：每个面的点首尾相连后按线的方式加入面图层，属性取自第一个点
        /// </summary>
        static public bool BatchPolygon2Shape(FeatureSet featureSet, List<WelvaFenPolygon> polygonList, out string msg)
        {
            // Each ring is closed by appending its first point, so a polygon A,B,C is passed on as
            // A,B,C,A. Building the rings happens outside any try block, so an empty polygon
            // throws ArgumentOutOfRangeException to the caller instead of returning false.
            List<WelvaFenLine> rings = new List<WelvaFenLine>();
            foreach (WelvaFenPolygon poly in polygonList)
            {
                WelvaFenLine ring = new WelvaFenLine();
                ring.AddRange(poly);
                ring.Add(poly[0]);
                rings.Add(ring);
            }
            // Only the points are copied into the rings. A polygon's own Attribute and Attributes
            // are not carried over, so each face's attributes come from the first point's
            // Attributes.
            return BatchLine2Shape(featureSet, rings, out msg);
        }
        /// <summary>
        /// 线型数据保存为SHP，需要提供属性列的列名
        /// </summary>
        /// <returns></returns>
        static public bool Line2Shape(string filename, string projection, List<string> columnNameList, List<WelvaFenLine> lineList, out string msg)
        {
            // Columns are added by name only, which makes every one of them a string column.
            // Attribute j comes from Attributes[j] of the first point of each line, with no offset
            // and no reprojection.
            msg = string.Empty;
            try
            {
                FeatureSet featureSet = new FeatureSet(FeatureType.Line);
                for (int i = 0; i < columnNameList.Count; i++)
                {
                    featureSet.DataTable.Columns.Add(columnNameList[i]);
                }

                for (int k = 0; k < lineList.Count; k++)
                {
                    WelvaFenLine line = lineList[k];
                    List<Coordinate> c = new List<Coordinate>();
                    for (int i = 0; i < line.Count; i++)
                    {
                        Coordinate coordinate = new Coordinate(line[i].X, line[i].Y, line[i].Z);
                        c.Add(coordinate);
                    }
                    LineString t = new LineString(c);

                    IFeature f = featureSet.AddFeature(t);

                    //填充属性
                    for (int j = 0; j < columnNameList.Count; j++)
                    {
                        f.DataRow[j] = lineList[k][0].Attributes[j];
                    }
                }
                featureSet.SaveAs(filename, true);
                CopyProjection(filename, projection);
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 线型数据保存为SHP，不带属性列
        /// </summary>
        static public bool Line2Shape(string filename, string projection, List<WelvaFenLine> lineList, ref string msg)
        {
            // This overload writes geometry with no attribute columns. The ref msg is passed on as
            // the out argument, so it is always overwritten, with empty text on success.
            return Line2Shape(filename, projection, new List<string>(), lineList, out msg);
        }
        /// <summary>
        /// 线型数据保存为SHP，需要提供属性列的列名
        /// </summary>
        /// <returns></returns>
        static public bool Line2ShapeEx(string filename, string projection, List<string> columnNameList, List<WelvaFenLine> lineList, out string msg, bool objFlag = true)
        {
            // Same column typing as Point2Shape, but objFlag defaults to true here, so OBJECTID
            // columns are int unless the caller says otherwise.
            msg = string.Empty;
            try
            {
                FeatureSet featureSet = new FeatureSet(FeatureType.Line);
                for (int i = 0; i < columnNameList.Count; i++)
                {
                    DataColumn dataColumn = new DataColumn();
                    dataColumn.ColumnName = columnNameList[i];
                    if (dataColumn.ColumnName.Contains("OBJECTID"))
                    {
                        //关联属性ID,可作为图形和数据库表关联关系
                        //在上游计算好索引编号的情况下设置为int
                        if (objFlag)
                        {
                            dataColumn.DataType = typeof(int);
                        }
                        else
                        {
                            dataColumn.DataType = typeof(string);
                        }

                    }
                    else if ((dataColumn.ColumnName.Contains("口径")) || ((dataColumn.ColumnName.Contains("管长")))|| (dataColumn.ColumnName.Contains("管径")))
                    {
                        //floar类型
                        dataColumn.DataType = typeof(float);
                    }
                    featureSet.DataTable.Columns.Add(dataColumn);
                }

                for (int k = 0; k < lineList.Count; k++)
                {
                    WelvaFenLine line = lineList[k];
                    List<Coordinate> c = new List<Coordinate>();
                    for (int i = 0; i < line.Count; i++)
                    {
                        Coordinate coordinate = new Coordinate(line[i].X, line[i].Y, line[i].Z);
                        c.Add(coordinate);
                    }
                    LineString t = new LineString(c);

                    IFeature f = featureSet.AddFeature(t);

                    //填充属性
                    for (int j = 0; j < columnNameList.Count; j++)
                    {
                        // The attributes come from the line's own Attributes list instead of its
                        // first point. A line with fewer entries than columns throws, and then no
                        // file is saved.
                        f.DataRow[j] = lineList[k].Attributes[j];
                    }
                }
                featureSet.SaveAs(filename, true);
                CopyProjection(filename, projection);
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 面型数据保存为SHP，需要提供属性列的列名
        /// </summary>
        /// <returns></returns>
        static public bool Polygon2Shape(string filename, string projection, List<string> columnNameList, List<WelvaFenPolygon> polygonList, out string msg)
        {
            // Polygons are saved with their coordinates as given and with string-typed columns
            // named by the caller. Attribute j comes from Attributes[j] of each polygon's first
            // point.
            msg = string.Empty;
            try
            {
                FeatureSet featureSet = new FeatureSet(FeatureType.Polygon);
                for (int i = 0; i < columnNameList.Count; i++)
                {
                    featureSet.DataTable.Columns.Add(columnNameList[i]);
                }

                for (int k = 0; k < polygonList.Count; k++)
                {
                    List<Coordinate> c = new List<Coordinate>();
                    WelvaFenPolygon poly = polygonList[k];
                    // A polygon with fewer than three points cannot form a ring, so it is skipped
                    // without an error and its attributes are not written.
                    if (poly.Count < 3)
                    {
                        continue;
                    }
                    for (int i = 0; i < poly.Count; i++)
                    {
                        Coordinate coordinate = new Coordinate(poly[i].X, poly[i].Y, poly[i].Z);
                        c.Add(coordinate);
                    }
                    //添加第1个点
                    Coordinate coordinate1 = new Coordinate(poly[0].X, poly[0].Y, poly[0].Z);
                    c.Add(coordinate1);

                    LinearRing lr = new LinearRing(c);
                    Polygon p = new Polygon(lr);

                    IFeature f = featureSet.AddFeature(p);

                    //填充属性
                    for (int j = 0; j < columnNameList.Count; j++)
                    {
                        f.DataRow[j] = polygonList[k][0].Attributes[j];
                    }
                }
                featureSet.SaveAs(filename, true);
                CopyProjection(filename, projection);
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 从文本中读取点要素
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        static public List<WelvaFenPoint> ReadPointFromText(string filename)
        {
            try
            {
                // A missing file returns null, while a file that exists but is empty returns an
                // empty list.
                if (!File.Exists(filename)) return null;

                string[] texts = File.ReadAllLines(filename, Encoding.UTF8);

                List<WelvaFenPoint> pointList = new List<WelvaFenPoint>();
                for (int i = 0; i < texts.Length; i++)
                {
                    string line = texts[i];
                    double x = 0;
                    double y = 0;
                    double z = 0;
                    string kind = string.Empty;

                    // Tokens are split on single spaces. With three tokens the line is read as x,
                    // y, kind and Z stays 0; for example, "10 20 A" gives X=10, Y=20, Z=0 and Id
                    // "A". With four tokens the line is x, y, z, kind. Any other token count still
                    // adds a point, at 0,0,0 with an empty kind.
                    string[] words = line.Split(' ');
                    if (words.Length == 3)
                    {
                        x = DoubleFromString(words[0]);
                        y = DoubleFromString(words[1]);
                        kind = words[2];
                    }
                    else if (words.Length == 4)
                    {
                        x = DoubleFromString(words[0]);
                        y = DoubleFromString(words[1]);
                        z = DoubleFromString(words[2]);
                        kind = words[3];
                    }
                    pointList.Add(new WelvaFenPoint(kind, x, y, z));
                }

                return pointList;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 从Shap文件中读点坐标
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        static public List<WelvaFenPoint> ReadPointFromShape(string filename)
        {
            try
            {
                // Only point shapefiles produce points. A file of any other geometry type returns
                // an empty list, and a missing file returns null.
                if (!File.Exists(filename)) return null;

                List<WelvaFenPoint> pointList = new List<WelvaFenPoint>();
                IFeatureSet featureSet = FeatureSet.OpenFile(filename);
                if (featureSet.FeatureType == FeatureType.Point)
                {
                    // Vertex is a flat array of x,y pairs, so pair i is vertex i and is matched to
                    // attribute row i. Z is set to 0 because the flat array carries only X and Y.
                    double[] v = featureSet.Vertex;
                    for (int i = 0; i < v.Length / 2; i++)
                    {
                        WelvaFenPoint sp = new WelvaFenPoint();
                        sp.X = v[2 * i];
                        sp.Y = v[2 * i + 1];
                        sp.Z = 0;
                        string attr = string.Empty;
                        // Every column value is followed by a tab, leaving a trailing tab at the
                        // end. For example, the row values 5 and "A" become "5\tA\t", and this
                        // text is stored in Id.
                        for (int j = 0; j < featureSet.DataTable.Columns.Count; j++)
                        {
                            attr += featureSet.DataTable.Rows[i][j].ToString() + "\t";
                        }
                        sp.Id = attr;
                        pointList.Add(sp);
                    }
                }
                return pointList;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 从Shap文件中读取线数据
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        static public List<WelvaFenLine> ReadLineFromShape(string filename)
        {
            try
            {
                if (!File.Exists(filename)) return null;

                List<WelvaFenLine> lineList = new List<WelvaFenLine>();
                IFeatureSet featureSet = FeatureSet.OpenFile(filename);
                // Only features whose geometry is a LineString are read, and all others are
                // skipped. Row i of the attribute table is still matched to feature i, so the rows
                // stay aligned even when a feature is skipped.
                if (featureSet.FeatureType == FeatureType.Line)
                {
                    for (int i = 0; i < featureSet.Features.Count; i++)
                    {
                        LineString line = featureSet.Features[i].BasicGeometry as LineString;
                        if (line != null)
                        {
                            WelvaFenLine kline = new WelvaFenLine();
                            for (int j = 0; j < line.Coordinates.Count; j++)
                            {
                                WelvaFenPoint point = new WelvaFenPoint();
                                point.X = line.Coordinates[j].X;
                                point.Y = line.Coordinates[j].Y;
                                point.Z = line.Coordinates[j].Z;
                                kline.Add(point);
                            }
                            string attr = string.Empty;
                            for (int j = 0; j < featureSet.DataTable.Columns.Count; j++)
                            {
                                attr += featureSet.DataTable.Rows[i][j].ToString() + "\t";
                            }
                            // The tab-joined attribute text goes into the line's Attribute. The
                            // Attributes list and each vertex's Id are left empty.
                            kline.Attribute = attr;
                            lineList.Add(kline);
                        }
                    }
                }
                return lineList;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 从Shap文件中读取面数据
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        static public List<WelvaFenPolygon> ReadPolygonFromShape(string filename)
        {
            try
            {
                if (!File.Exists(filename)) return null;

                List<WelvaFenPolygon> polygonList = new List<WelvaFenPolygon>();
                IFeatureSet featureSet = FeatureSet.OpenFile(filename);
                if (featureSet.FeatureType == FeatureType.Polygon)
                {
                    for (int i = 0; i < featureSet.Features.Count; i++)
                    {
                        Polygon polygon = featureSet.Features[i].BasicGeometry as Polygon;
                        if (polygon != null)
                        {
                            WelvaFenPolygon poly = new WelvaFenPolygon();
                            // The vertices are copied in the order the polygon reports them,
                            // including the ring's closing point, which repeats the first one.
                            for (int j = 0; j < polygon.Coordinates.Count; j++)
                            {
                                WelvaFenPoint point = new WelvaFenPoint();
                                point.X = polygon.Coordinates[j].X;
                                point.Y = polygon.Coordinates[j].Y;
                                point.Z = polygon.Coordinates[j].Z;
                                poly.Add(point);
                            }
                            string attr = string.Empty;
                            for (int j = 0; j < featureSet.DataTable.Columns.Count; j++)
                            {
                                attr += featureSet.DataTable.Rows[i][j].ToString() + "\t";
                            }
                            // As with lines, the attribute row is stored as tab-joined text with a
                            // trailing tab. Attributes stays empty.
                            poly.Attribute = attr;
                            polygonList.Add(poly);
                        }
                    }
                }
                return polygonList;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 保存点坐标到文本
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="pointList"></param>
        /// <returns></returns>
        static public bool WritePointToText(string filename, List<WelvaFenPoint> pointList)
        {
            try
            {
                // A null or empty list returns false without creating or touching the file.
                if (pointList == null) return false;
                if (pointList.Count == 0) return false;
                List<string> texts = new List<string>();
                for (int i = 0; i < pointList.Count; i++)
                {
                    // A point without an Id gets its 1-based position in the list, so the third
                    // point writes "3". A NaN Z is written as "0".
                    string kind = string.IsNullOrEmpty(pointList[i].Id) ? (i + 1).ToString() : pointList[i].Id;
                    string z = double.IsNaN(pointList[i].Z) ? "0" : Format(pointList[i].Z);
                    // The fields are separated by tabs, and X, Y and Z are each right-aligned to
                    // 20 characters by Format.
                    string point = Format(pointList[i].X) + "\t"
                        + Format(pointList[i].Y) + "\t"
                        + z + "\t"
                        + kind;
                    texts.Add(point);
                }
                File.WriteAllLines(filename, texts.ToArray(), Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 保存线坐标到文本
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="lineList"></param>
        /// <returns></returns>
        static public bool WriteLineToText(string filename, List<WelvaFenLine> lineList)
        {
            try
            {
                if (lineList == null) return false;
                if (lineList.Count == 0) return false;
                List<string> texts = new List<string>();
                // index runs across all lines instead of restarting for each one. If the first
                // line has three points, the second line's first unnamed point is written with id
                // 4.
                int index = 0;
                for (int i = 0; i < lineList.Count; i++)
                {
                    WelvaFenLine line = lineList[i];
                    // Each line starts with a header such as "#LINE1 " followed by its Attribute
                    // text. The points come next as space-separated id, x, y and z, written with
                    // default ToString formatting and no padding.
                    texts.Add("#LINE" + (i + 1).ToString() + " " + line.Attribute);
                    for (int j = 0; j < line.Count; j++)
                    {
                        index++;
                        string id = string.IsNullOrEmpty(line[j].Id) ? index.ToString() : line[j].Id;
                        string z = double.IsNaN(line[j].Z) ? "0" : line[j].Z.ToString();
                        string point = id + " "
                            + line[j].X + " "
                            + line[j].Y + " "
                            + z;
                        texts.Add(point);
                    }
                }
                File.WriteAllLines(filename, texts.ToArray(), Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 面数据保存文本文件
        /// </summary>
        static public bool WritePolygonToText(string filename, List<WelvaFenPolygon> polygonList)
        {
            try
            {
                if (polygonList == null) return false;
                if (polygonList.Count == 0) return false;
                List<string> texts = new List<string>();
                // Uses the same layout as WriteLineToText, with "#POLYGON" headers and one point
                // counter shared by all polygons.
                int index = 0;
                for (int i = 0; i < polygonList.Count; i++)
                {
                    WelvaFenPolygon poly = polygonList[i];
                    texts.Add("#POLYGON" + (i + 1).ToString() + " " + poly.Attribute);
                    for (int j = 0; j < poly.Count; j++)
                    {
                        index++;
                        string id = string.IsNullOrEmpty(poly[j].Id) ? index.ToString() : poly[j].Id;
                        string z = double.IsNaN(poly[j].Z) ? "0" : poly[j].Z.ToString();
                        string point = id + " "
                            + poly[j].X + " "
                            + poly[j].Y + " "
                            + z;
                        texts.Add(point);
                    }
                }
                File.WriteAllLines(filename, texts.ToArray(), Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 从字符转为浮点型
        /// </summary>
        static public double DoubleFromString(string s)
        {
            try
            {
                if (string.IsNullOrEmpty(s))
                {
                    return 0;
                }
                return Convert.ToDouble(s);
            }
            catch
            {
                return 0;
            }
        }

        static public string Format(double d)
        {
            // The number is right-aligned in a 20-character field, so 1.5 becomes 17 spaces
            // followed by "1.5". Text that is already 20 characters or longer leaves count at zero
            // or below and is returned unchanged.
            string s = d.ToString();
            int count = 20 - s.Length;
            for (int i = 0; i < count; i++)
            {
                s = " " + s;
            }
            return s;
        }
    }
    /// <summary>
    /// 点图形
    /// </summary>
    public class WelvaFenPoint
    {
        public WelvaFenPoint(string id, double x, double y, double z)
        {
            // Attributes keeps the empty list created by its field initializer, so callers can add
            // to it without a null check.
            Id = id;
            X = x;
            Y = y;
            Z = z;
        }

        public WelvaFenPoint(string id, double x, double y, double z,List<string> attrList)
        {
            Id = id;
            X = x;
            Y = y;
            Z = z;
            // The caller's list object itself is stored, so later changes to that list show up in
            // this point.
            Attributes = attrList;
        }

        public WelvaFenPoint()
        {
            // The default point has an empty Id and sits at 0,0,0, which is the state the
            // shapefile readers fill in.
            Id = string.Empty;
            X = Y = Z = 0;
        }

        /// <summary>
        /// 属性
        /// </summary>
        public string Id;
        /// <summary>
        /// X坐标
        /// </summary>
        public double X;
        /// <summary>
        /// Y坐标
        /// </summary>
        public double Y;
        /// <summary>
        /// Z坐标
        /// </summary>
        public double Z;
        /// <summary>
        /// 属性列表
        /// </summary>
        public List<string> Attributes = new List<string>();
    }
    /// <summary>
    /// 线类型
    /// </summary>
    public class WelvaFenLine : List<WelvaFenPoint>
    {
        /// <summary>
        /// 属性
        /// </summary>
        public string Attribute = string.Empty;
        /// <summary>
        /// 属性列表
        /// </summary>
        public List<string> Attributes = new List<string>();
    }
    /// <summary>
    /// 面类型
    /// </summary>
    public class WelvaFenPolygon : List<WelvaFenPoint>
    {
        /// <summary>
        /// 属性
        /// </summary>
        public string Attribute = string.Empty;
        /// <summary>
        /// 属性列表
        /// </summary>
        public List<string> Attributes = new List<string>();
    }
}
