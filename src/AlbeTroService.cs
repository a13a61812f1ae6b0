/*
 * Static helpers for a DotSpatial map hosted in the SharpDevelop workbench: reprojecting one
 * point, loading shapefiles as map layers, meshing shapefile geometry into new shapefiles, and
 * finding the workbench pads. The two meshing methods read a shapefile and its .prj, pass vertices
 * to Triangle.NET, and write a new shapefile. That shapefile carries the same projection and two
 * integer columns, FeatureId and ElementId. Polygon input is meshed part by part inside its
 * outline and holes, while point and line input is pooled into one point set. The workbench
 * helpers all go through WorkbenchSingleton.Workbench and return null or do nothing when a pad or
 * view is absent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;

using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using System.Data;

namespace AlbeTro
{
    /// <summary>
    /// Has no fields, so no state is shared between calls and the methods need no particular call
    /// order.
    /// </summary>
    public static class AlbeTroService
    {
        #region 基础功能

        /// <summary>
        /// Reprojects one point from pFrom to pTo. It returns true with toX/toY set, or false if
        /// the reprojection throws. On failure the ref arguments keep whatever values the caller
        /// passed in.
        /// </summary>
        public static bool ConvertCoordinate(ProjectionInfo pFrom, double fromX, double fromY, ProjectionInfo pTo, ref double toX, ref double toY)
        {
            try
            {
                // Reproject.ReprojectPoints works on a flat x,y array and changes it in place, so
                // the input is copied into a two-element buffer and read back afterwards.
                double[] xy = new double[2];
                xy[0] = fromX;
                xy[1] = fromY;
                // The z array needs one entry per point; with numPoints = 1, a single element is
                // enough.
                double[] z = new double[1];
                z[0] = 1;
                int startIndex = 0;
                int numPoints = 1;
                // startIndex 0 and numPoints 1 convert only the pair at xy[0], xy[1].
                Reproject.ReprojectPoints(xy, z, pFrom, pTo, startIndex, numPoints);
                toX = xy[0];
                toY = xy[1];
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Finds the layer's projection from the .prj file beside its data file, so "roads.shp"
        /// leads to "roads.prj". It returns null when there is no layer, no dataset, no file name
        /// or no .prj. Errors thrown while opening the .prj are not caught here.
        /// </summary>
        public static ProjectionInfo GetLayerProjection(IMapFeatureLayer layer)
        {
            if (layer != null && layer.DataSet != null && !string.IsNullOrEmpty(layer.DataSet.Filename))
            {
                string prj = Path.ChangeExtension(layer.DataSet.Filename, ".prj");
                if (File.Exists(prj))
                {
                    return ProjectionInfo.Open(prj);
                }
            }
            return null;
        }

        /// <summary>
        /// Adds every .shp file found directly in dir as a map layer; subfolders are not searched.
        /// It returns false only when the directory does not exist or listing it throws.
        /// </summary>
        public static bool AddShapeFromDir(Map map, string dir)
        {
            try
            {
                if (Directory.Exists(dir))
                {
                    string[] strFiles = Directory.GetFiles(dir);
                    foreach (string strFile in strFiles)
                    {
                        // ToLower makes the extension test case-insensitive, so "A.SHP" is loaded
                        // too.
                        if (Path.GetExtension(strFile).ToLower() == ".shp")
                        {
                            // The result of AddShape is ignored. A file that fails to load is
                            // reported by AddShape itself, and the loop goes on to the next file,
                            // so this method can still return true.
                            AddShape(map, strFile);
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
                return false;
            }
        }

        /// <summary>
        /// Opens one shapefile and adds it as a new layer on map. It returns false if the file is
        /// missing or loading throws; in the second case the message is shown through MsgBox.
        /// </summary>
        public static bool AddShape(Map map, string filename)
        {
            try
            {
                // The wait cursor is set before any work, and the finally block restores the
                // default cursor on every path, including the early false return and exceptions.
                map.Cursor = Cursors.WaitCursor;
                if (File.Exists(filename))
                {
                    IFeatureSet fs = FeatureSet.OpenFile(filename);
                    map.Layers.Add(fs);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
                return false;
            }
            finally
            {
                map.Cursor = Cursors.Default;
            }

        }

        //一张三角网划分成多个三角形要素
        public static bool TriangleShapeFile(string inputFileName, string outputFileName, int minAngle = 30)
        {
            try
            {
                // Builds a triangle mesh from inputFileName and writes each triangle as a polygon
                // feature to outputFileName. minAngle is passed to Triangle.NET as the quality
                // constraint. It returns false on a missing or unreadable file, an unsupported
                // geometry type or any exception. In those cases the output may not be written at
                // all.
                if (!File.Exists(inputFileName)) return false;

                IFeatureSet fs = FeatureSet.OpenFile(inputFileName);

                if (fs == null) return false;

                ProjectionInfo prj = null;
                // The .prj path comes from lowercasing the whole path and swapping ".shp" for
                // ".prj"; the projection stays null when that file is not found.
                string strPrj = inputFileName.ToLower().Replace(".shp", ".prj");
                if (File.Exists(strPrj))
                {
                    prj = ProjectionInfo.Open(strPrj);
                }

                IMapFeatureLayer l = null;
                // Only point, multipoint, line and polygon inputs get a layer. Any other feature
                // type leaves l null, and the method returns false.
                if (fs.FeatureType == FeatureType.Point || fs.FeatureType == FeatureType.MultiPoint)
                {
                    l = new MapPointLayer(fs);
                }
                else if (fs.FeatureType == FeatureType.Line)
                {
                    l = new MapLineLayer(fs);
                }
                else if (fs.FeatureType == FeatureType.Polygon)
                {
                    l = new MapPolygonLayer(fs);
                }

                if (l == null) return false;

                FeatureLayer fl = l as FeatureLayer;
                // If this cast yields null, both branches are skipped: nothing is written, yet
                // true is returned.
                if (fl != null)
                {
                    if (fl.FeatureSet.FeatureType == FeatureType.Polygon)
                    {
                        TriangleNet.Topology.Otri otri = new TriangleNet.Topology.Otri();
                        // The output is always a polygon set. FeatureId holds the source feature's
                        // Fid plus one, and ElementId holds the triangle's number within its part.
                        var saveFs = new DotSpatial.Data.FeatureSet(FeatureType.Polygon);
                        saveFs.Projection = prj;
                        saveFs.DataTable.Columns.Add(new System.Data.DataColumn("FeatureId", typeof(int)));
                        saveFs.DataTable.Columns.Add(new System.Data.DataColumn("ElementId", typeof(int)));
                        int featureCount = fl.FeatureSet.Features.Count;
                        for (int i = 0; i < featureCount; i++)
                        {
                            // Each part of a multi-part feature is meshed on its own, so triangles
                            // never cross from one part to another.
                            for (int j = 0; j < fl.FeatureSet.Features[i].NumGeometries; j++)
                            {
                                IBasicGeometry geo = fl.FeatureSet.Features[i].GetBasicGeometryN(j);
                                // The contour is the part's shell; its holes are added as holes
                                // below (Coordinates would join all rings into one).
                                DotSpatial.Topology.Polygon part = (DotSpatial.Topology.Polygon)geo;
                                // The cast above throws for a part that is not a Polygon; the
                                // outer catch then turns that into a false result.
                                IList<Coordinate> coordlist = part.Shell.Coordinates;
                                TriangleNet.Geometry.Polygon geoPolygon = new TriangleNet.Geometry.Polygon(coordlist.Count);

                                List<TriangleNet.Geometry.Vertex> list_pt2da = new List<TriangleNet.Geometry.Vertex>();
                                // The loop stops one short because a shapefile ring repeats its
                                // first coordinate at the end. A square stored as 5 coordinates
                                // therefore gives 4 distinct vertices.
                                for (int k = 0; k < coordlist.Count - 1; k++)
                                {
                                    var geoTemp = coordlist[k];
                                    double x = geoTemp.X;
                                    double y = geoTemp.Y;
                                    TriangleNet.Geometry.Vertex v2d_temp = new TriangleNet.Geometry.Vertex(x, y);
                                    list_pt2da.Add(v2d_temp);
                                }

                                var con = new TriangleNet.Geometry.Contour(list_pt2da);
                                // The ring is added as a boundary constraint, so the mesh keeps to
                                // the polygon outline instead of filling its convex hull; each hole,
                                // less its closing point, is left out of the mesh.
                                geoPolygon.Add(con, false);
                                // Hole rings also drop their repeated closing coordinate; the true
                                // flag marks each one as a hole.
                                foreach (var hole in part.Holes)
                                    geoPolygon.Add(new TriangleNet.Geometry.Contour(hole.Coordinates.Take(hole.Coordinates.Count - 1).Select(h => new TriangleNet.Geometry.Vertex(h.X, h.Y))), true);
                                var cOptions = new TriangleNet.Meshing.ConstraintOptions();
                                var qOptions = new TriangleNet.Meshing.QualityOptions();
                                // MinimumAngle makes Triangle.NET add vertices until triangles
                                // meet the angle limit, so the output can have more vertices than
                                // the input ring.
                                qOptions.MinimumAngle = minAngle;
                                var mesh = geoPolygon.Triangulate(cOptions, qOptions);

                                // ElementId is k + 1 and starts again at 1 for every part. For a
                                // feature with two parts, both parts therefore have triangles
                                // numbered from 1.
                                for (int k = 0; k < mesh.Triangles.Count; k++)
                                {
                                    DotSpatial.Topology.Polygon regionPoint = null;
                                    List<Coordinate> list_coor = new List<Coordinate>();

                                    // The one otri is reused for every triangle. Org, Dest and
                                    // Apex give the triangle's three corners.
                                    otri.Triangle = mesh.Triangles.ElementAt(k);
                                    TriangleNet.Geometry.Vertex tempVv1 = otri.Org();
                                    TriangleNet.Geometry.Vertex tempVv2 = otri.Dest();
                                    TriangleNet.Geometry.Vertex tempVv3 = otri.Apex();

                                    list_coor.Add(new Coordinate(tempVv1.X, tempVv1.Y));
                                    list_coor.Add(new Coordinate(tempVv2.X, tempVv2.Y));
                                    list_coor.Add(new Coordinate(tempVv3.X, tempVv3.Y));

                                    // Only the three corners are passed; the polygon is built from
                                    // that list as it stands.
                                    regionPoint = new DotSpatial.Topology.Polygon(list_coor);
                                    var f = saveFs.AddFeature(regionPoint);
                                    f.DataRow["FeatureId"] = fl.FeatureSet.Features[i].Fid + 1;
                                    f.DataRow["ElementId"] = k + 1;
                                }
                            }
                        }

                        // All triangles are saved in one call at the end, overwriting any existing
                        // output file; an exception before this point means nothing is saved.
                        saveFs.SaveAs(outputFileName, true);
                    }
                    // Point and line inputs are flattened into one vertex list across all features
                    // and parts. Line vertices enter as loose points, and their segments are not
                    // kept as constraints, so the mesh spans the whole point set rather than
                    // following the lines.
                    if (fl.FeatureSet.FeatureType == FeatureType.Line || fl.FeatureSet.FeatureType == FeatureType.Point || fl.FeatureSet.FeatureType == FeatureType.MultiPoint)
                    {
                        TriangleNet.Topology.Otri otri = new TriangleNet.Topology.Otri();
                        var saveFs = new DotSpatial.Data.FeatureSet(FeatureType.Polygon);
                        saveFs.Projection = prj;
                        saveFs.DataTable.Columns.Add(new System.Data.DataColumn("FeatureId", typeof(int)));
                        saveFs.DataTable.Columns.Add(new System.Data.DataColumn("ElementId", typeof(int)));
                        List<TriangleNet.Geometry.Vertex> list_pt2da = new List<TriangleNet.Geometry.Vertex>();
                        int featureCount = fl.FeatureSet.Features.Count;
                        for (int i = 0; i < featureCount; i++)
                        {
                            for (int j = 0; j < fl.FeatureSet.Features[i].NumGeometries; j++)
                            {
                                IBasicGeometry geo = fl.FeatureSet.Features[i].GetBasicGeometryN(j);
                                // Every coordinate is taken, including a line's end points;
                                // nothing is skipped here as in the polygon ring loop.
                                IList<Coordinate> coordlist = geo.Coordinates;

                                for (int k = 0; k < coordlist.Count; k++)
                                {
                                    var geoTemp = coordlist[k];
                                    double x = geoTemp.X;
                                    double y = geoTemp.Y;
                                    list_pt2da.Add(new TriangleNet.Geometry.Vertex(x, y));
                                }
                            }
                        }

                        // No contour or segment is added, only vertices, so Triangulate builds an
                        // unconstrained mesh over the pooled points.
                        TriangleNet.Geometry.Polygon geoPolygon = new TriangleNet.Geometry.Polygon(list_pt2da.Count);
                        foreach (var v in list_pt2da)
                        {
                            geoPolygon.Add(v);
                        }
                        var cOptions = new TriangleNet.Meshing.ConstraintOptions();
                        var qOptions = new TriangleNet.Meshing.QualityOptions();
                        qOptions.MinimumAngle = minAngle;
                        var mesh = geoPolygon.Triangulate(cOptions, qOptions);

                        for (int k = 0; k < mesh.Triangles.Count; k++)
                        {
                            DotSpatial.Topology.Polygon regionPoint = null;
                            List<Coordinate> list_coor = new List<Coordinate>();

                            otri.Triangle = mesh.Triangles.ElementAt(k);
                            TriangleNet.Geometry.Vertex tempVv1 = otri.Org();
                            TriangleNet.Geometry.Vertex tempVv2 = otri.Dest();
                            TriangleNet.Geometry.Vertex tempVv3 = otri.Apex();

                            list_coor.Add(new Coordinate(tempVv1.X, tempVv1.Y));
                            list_coor.Add(new Coordinate(tempVv2.X, tempVv2.Y));
                            list_coor.Add(new Coordinate(tempVv3.X, tempVv3.Y));

                            regionPoint = new DotSpatial.Topology.Polygon(list_coor);
                            var f = saveFs.AddFeature(regionPoint);
                            // Because all features were pooled, the source feature cannot be
                            // recovered. FeatureId is set to the same running triangle number as
                            // ElementId.
                            f.DataRow["FeatureId"] = k + 1;
                            f.DataRow["ElementId"] = k + 1;
                        }
                        saveFs.SaveAs(outputFileName, true);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //一张泰森多边形划分成多个小泰森多边形要素
        public static bool ThiessenPolygonShapeFile(string inputFileName, string outputFileName, int minAngle = 30)
        {
            // Builds the same quality mesh as TriangleShapeFile, then derives its bounded Voronoi
            // diagram and writes each Voronoi edge as a two-point line feature to outputFileName.
            // Input handling, the .prj lookup, the supported types and the return values match the
            // triangle method.
            try
            {
                if (!File.Exists(inputFileName)) return false;

                IFeatureSet fs = FeatureSet.OpenFile(inputFileName);

                if (fs == null) return false;

                ProjectionInfo prj = null;
                string strPrj = inputFileName.ToLower().Replace(".shp", ".prj");
                if (File.Exists(strPrj))
                {
                    prj = ProjectionInfo.Open(strPrj);
                }

                IMapFeatureLayer l = null;
                if (fs.FeatureType == FeatureType.Point || fs.FeatureType == FeatureType.MultiPoint)
                {
                    l = new MapPointLayer(fs);
                }
                else if (fs.FeatureType == FeatureType.Line)
                {
                    l = new MapLineLayer(fs);
                }
                else if (fs.FeatureType == FeatureType.Polygon)
                {
                    l = new MapPolygonLayer(fs);
                }

                if (l == null) return false;

                FeatureLayer fl = l as FeatureLayer;
                if (fl != null)
                {
                    if (fl.FeatureSet.FeatureType == FeatureType.Polygon)
                    {
                        // The output here is a line set of separate edge segments, not closed
                        // Thiessen polygons; FeatureId and ElementId follow the triangle method's
                        // scheme.
                        var saveFs = new DotSpatial.Data.FeatureSet(FeatureType.Line);
                        saveFs.Projection = prj;
                        saveFs.DataTable.Columns.Add(new System.Data.DataColumn("FeatureId", typeof(int)));
                        saveFs.DataTable.Columns.Add(new System.Data.DataColumn("ElementId", typeof(int)));
                        int featureCount = fl.FeatureSet.Features.Count;
                        for (int i = 0; i < featureCount; i++)
                        {
                            for (int j = 0; j < fl.FeatureSet.Features[i].NumGeometries; j++)
                            {
                                IBasicGeometry geo = fl.FeatureSet.Features[i].GetBasicGeometryN(j);
                                // The contour is the part's shell; its holes are added as holes
                                // below (Coordinates would join all rings into one).
                                DotSpatial.Topology.Polygon part = (DotSpatial.Topology.Polygon)geo;
                                // As in the triangle method, each part's shell is read without its
                                // closing point and its holes are added as holes, so the Voronoi
                                // diagram is built per part.
                                IList<Coordinate> coordlist = part.Shell.Coordinates;
                                TriangleNet.Geometry.Polygon geoPolygon = new TriangleNet.Geometry.Polygon(coordlist.Count);

                                List<TriangleNet.Geometry.Vertex> list_pt2da = new List<TriangleNet.Geometry.Vertex>();
                                for (int k = 0; k < coordlist.Count - 1; k++)
                                {
                                    var geoTemp = coordlist[k];
                                    double x = geoTemp.X;
                                    double y = geoTemp.Y;
                                    TriangleNet.Geometry.Vertex v2d_temp = new TriangleNet.Geometry.Vertex(x, y);
                                    list_pt2da.Add(v2d_temp);
                                }

                                var con = new TriangleNet.Geometry.Contour(list_pt2da);
                                geoPolygon.Add(con, false);
                                foreach (var hole in part.Holes)
                                    geoPolygon.Add(new TriangleNet.Geometry.Contour(hole.Coordinates.Take(hole.Coordinates.Count - 1).Select(h => new TriangleNet.Geometry.Vertex(h.X, h.Y))), true);
                                var cOptions = new TriangleNet.Meshing.ConstraintOptions();
                                var qOptions = new TriangleNet.Meshing.QualityOptions();
                                qOptions.MinimumAngle = minAngle;
                                // Triangulate returns an interface, and BoundedVoronoi takes the
                                // concrete Mesh, hence the cast.
                                var mesh = (TriangleNet.Mesh)geoPolygon.Triangulate(cOptions, qOptions);

                                var voronoiBase = new TriangleNet.Voronoi.BoundedVoronoi(mesh);
                                var renderData = new TriangleNet.Rendering.RenderLayer();
                                // The render layer is used only to flatten the diagram.
                                // Points.Data is read as consecutive x,y values, and Indices.Data
                                // as pairs of vertex indices, one pair per edge.
                                renderData.SetPoints(voronoiBase.Vertices.ToArray());
                                renderData.SetMesh(voronoiBase.Edges);
                                renderData.IsEnabled = true;
                                var points = renderData.Points.Data;
                                var indices = renderData.Indices.Data;

                                // Each edge takes two entries in indices, so count is the number
                                // of edges.
                                int count = indices.Length / 2;
                                PointF p1 = new PointF();
                                PointF p2 = new PointF();
                                for (int k = 0; k < count; k++)
                                {
                                    try
                                    {
                                        // A vertex index is doubled to find its x in the flat
                                        // points array, with y just after it. For example,
                                        // indices[6] = 10 and indices[7] = 12 for edge k = 3 read
                                        // x,y from points[20], points[21] and points[24],
                                        // points[25].
                                        int offset1 = 2 * indices[2 * k];
                                        int offset2 = 2 * indices[2 * k + 1];
                                        // The values pass through PointF, which holds floats, so
                                        // the written coordinates carry only single precision.
                                        p1.X = points[offset1];
                                        p1.Y = points[offset1 + 1];
                                        p2.X = points[offset2];
                                        p2.Y = points[offset2 + 1];

                                        IList<Coordinate> coordinates = new List<Coordinate>();
                                        Coordinate item = new Coordinate(p1.X, p1.Y);
                                        coordinates.Add(item);
                                        Coordinate item2 = new Coordinate(p2.X, p2.Y);
                                        coordinates.Add(item2);
                                        IFeature feat = new Feature(FeatureType.Line, coordinates);
                                        // The feature is added to the set before its DataRow
                                        // fields are filled in.
                                        saveFs.Features.Add(feat);
                                        feat.DataRow["FeatureId"] = fl.FeatureSet.Features[i].Fid + 1;
                                        feat.DataRow["ElementId"] = k + 1;
                                    }
                                    catch
                                    {
                                    }

                                }
                            }
                        }

                        // The file is written once, after every part has been processed, and
                        // replaces any existing output.
                        saveFs.SaveAs(outputFileName, true);
                    }
                    if (fl.FeatureSet.FeatureType == FeatureType.Line || fl.FeatureSet.FeatureType == FeatureType.Point || fl.FeatureSet.FeatureType == FeatureType.MultiPoint)
                    {
                        var saveFs = new DotSpatial.Data.FeatureSet(FeatureType.Line);
                        saveFs.Projection = prj;
                        saveFs.DataTable.Columns.Add(new System.Data.DataColumn("FeatureId", typeof(int)));
                        saveFs.DataTable.Columns.Add(new System.Data.DataColumn("ElementId", typeof(int)));
                        // As in the triangle method, all vertices of all point or line features
                        // are pooled into one unconstrained point set before meshing.
                        List<TriangleNet.Geometry.Vertex> list_pt2da = new List<TriangleNet.Geometry.Vertex>();
                        int featureCount = fl.FeatureSet.Features.Count;
                        for (int i = 0; i < featureCount; i++)
                        {
                            for (int j = 0; j < fl.FeatureSet.Features[i].NumGeometries; j++)
                            {
                                IBasicGeometry geo = fl.FeatureSet.Features[i].GetBasicGeometryN(j);
                                IList<Coordinate> coordlist = geo.Coordinates;

                                for (int k = 0; k < coordlist.Count; k++)
                                {
                                    var geoTemp = coordlist[k];
                                    double x = geoTemp.X;
                                    double y = geoTemp.Y;
                                    list_pt2da.Add(new TriangleNet.Geometry.Vertex(x, y));
                                }
                            }
                        }

                        TriangleNet.Geometry.Polygon geoPolygon = new TriangleNet.Geometry.Polygon(list_pt2da.Count);
                        foreach (var v in list_pt2da)
                        {
                            geoPolygon.Add(v);
                        }
                        var cOptions = new TriangleNet.Meshing.ConstraintOptions();
                        var qOptions = new TriangleNet.Meshing.QualityOptions();
                        qOptions.MinimumAngle = minAngle;
                        var mesh = (TriangleNet.Mesh)geoPolygon.Triangulate(cOptions, qOptions);

                        // The bounded diagram is built from the single mesh that covers the pooled
                        // points.
                        var voronoiBase = new TriangleNet.Voronoi.BoundedVoronoi(mesh);
                        var renderData = new TriangleNet.Rendering.RenderLayer();
                        renderData.SetPoints(voronoiBase.Vertices.ToArray());
                        renderData.SetMesh(voronoiBase.Edges);
                        renderData.IsEnabled = true;
                        var points = renderData.Points.Data;
                        var indices = renderData.Indices.Data;

                        int count = indices.Length / 2;
                        PointF p1 = new PointF();
                        PointF p2 = new PointF();
                        for (int k = 0; k < count; k++)
                        {
                            try
                            {
                                int offset1 = 2 * indices[2 * k];
                                int offset2 = 2 * indices[2 * k + 1];
                                p1.X = points[offset1];
                                p1.Y = points[offset1 + 1];
                                p2.X = points[offset2];
                                p2.Y = points[offset2 + 1];

                                IList<Coordinate> coordinates = new List<Coordinate>();
                                Coordinate item = new Coordinate(p1.X, p1.Y);
                                coordinates.Add(item);
                                Coordinate item2 = new Coordinate(p2.X, p2.Y);
                                coordinates.Add(item2);
                                IFeature feat = new Feature(FeatureType.Line, coordinates);
                                saveFs.Features.Add(feat);
                                // With pooled input, FeatureId is the running edge number, the
                                // same as ElementId.
                                feat.DataRow["FeatureId"] = k + 1;
                                feat.DataRow["ElementId"] = k + 1;
                            }
                            catch
                            {
                            }

                        }
                        // Edges that failed in the loop above are missing from the saved file and
                        // are not reported.
                        saveFs.SaveAs(outputFileName, true);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region 界面响应

        /// <summary>
        /// Returns the active document only when it is a AlbeTroView that is not view-only.
        /// Otherwise returns null, including when no window is open.
        /// </summary>
        public static AlbeTroView GetAlbeTroView()
        {
            IWorkbenchWindow window = WorkbenchSingleton.Workbench.ActiveWorkbenchWindow;
            if (window != null)
            {
                if (!window.ActiveViewContent.IsViewOnly)
                {
                    return window.ActiveViewContent as AlbeTroView;
                }
            }
            return null;
        }

        /// <summary>
        /// TreePad窗口的控制
        /// </summary>
        /// <param name="visible"></param>
        public static void ShowTreePad(bool visible = true)
        {
            // Shows and focuses the tree pad when visible is true, or hides it otherwise. ShowPad
            // is called only if the pad is not already visible, and it is activated either way.
            // Every exception is swallowed, so a failure leaves the layout as it was with no
            // message.
            try
            {
                PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroTreePad));
                if (pd != null)
                {
                    // tp is only checked for null; bringing to front goes through the static
                    // AlbeTroTreePad.Instance.
                    AlbeTroTreePad tp = (AlbeTroTreePad)pd.PadContent;
                    if (tp != null)
                    {
                        if (visible)
                        {
                            if (!WorkbenchSingleton.Workbench.WorkbenchLayout.IsVisible(pd))
                            {
                                WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(pd);
                            }
                            WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(pd);
                            AlbeTroTreePad.Instance.BringToFront();
                        }
                        else
                        {
                            WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(pd);
                        }
                    }
                }

            }
            catch { }
        }

        //将TreePad窗口清空
        public static void ClearTreePad()
        {
            // Resets the tree pad's content if that pad is registered; any error is ignored.
            try
            {
                PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroTreePad));
                if (pd != null)
                {
                    AlbeTroTreePad tp = (AlbeTroTreePad)pd.PadContent;
                    if (tp != null)
                    {
                        tp.Reset();
                    }
                }

            }
            catch { }
        }

        
        #region Pad

        public static AlbeTroLayerPad GetAlbeTroLayerPad()
        {
            // Each getter finds the workbench pad registered for a type and casts its content to
            // that type. It returns null when no pad of that type is registered.
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroLayerPad));
            if (pd != null)
            {
                return (AlbeTroLayerPad)pd.PadContent;
            }
            return null;
        }

        public static AlbeTroPropertyPad GetAlbeTroPropertyPad()
        {
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroPropertyPad));
            if (pd != null)
            {
                return (AlbeTroPropertyPad)pd.PadContent;
            }
            return null;
        }

        public static AlbeTroOverviewPad GetAlbeTroOverviewPad()
        {
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroOverviewPad));
            if (pd != null)
            {
                return (AlbeTroOverviewPad)pd.PadContent;
            }
            return null;
        }

        public static AlbeTroAttributePad GetAlbeTroAttributePad()
        {
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroAttributePad));
            if (pd != null)
            {
                return (AlbeTroAttributePad)pd.PadContent;
            }
            return null;
        }

        public static FeaturePropertyPad GetFeaturePropertyPad()
        {
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(FeaturePropertyPad));
            if (pd != null)
            {
                return (FeaturePropertyPad)pd.PadContent;
            }
            return null;
        }

        public static FeatureImagePad GetFeatureImagePad()
        {
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(FeatureImagePad));
            if (pd != null)
            {
                return (FeatureImagePad)pd.PadContent;
            }
            return null;
        }

        public static AlbeTroSymbologyPad GetAlbeTroSymbologyPad()
        {
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroSymbologyPad));
            if (pd != null)
            {
                return (AlbeTroSymbologyPad)pd.PadContent;
            }
            return null;
        }

        /// <summary>
        /// Same pattern as the other getters. The cast throws if the content is not a AlbeTroPad.
        /// </summary>
        public static AlbeTroPad GetAlbeTroPad()
        {
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroPad));
            if(pd != null)
            {
                return (AlbeTroPad)pd.PadContent;
            }
            return null;
        }

        /// <summary>
        /// Used by no other method here; ShowTreePad and ClearTreePad do their own lookup and cast.
        /// </summary>
        public static AlbeTroTreePad GetAlbeTroTreePad()
        {
            PadDescriptor pd = WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroTreePad));
            if (pd != null)
            {
                return (AlbeTroTreePad)pd.PadContent;
            }
            return null;
        }



        #endregion

        #endregion
    }
}
