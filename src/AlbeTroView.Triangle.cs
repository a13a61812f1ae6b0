/*
 * Builds triangle meshes from the selected map layer with Triangle.NET and saves them as a polygon
 * shapefile, and opens a dialog for Thiessen polygons. For polygon layers, each part of each
 * feature is meshed on its own, with its shell as the boundary and its rings as holes. For line
 * and point layers, all coordinates from every feature are pooled and meshed together as loose
 * points. Both paths write one triangle feature per mesh triangle with FeatureId and ElementId
 * columns, save to a file named after the layer's legend text, then call AddShapeFile and
 * SelectLegendAddedItem in that order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.SharpDevelop.Gui;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DotSpatial.Projections;
using System.Linq;
using DotSpatial.Plugins.ShapeEditor;
using DotSpatial.Topology;
using DotSpatial.Controls;
using DotSpatial.Data;
using NetTopologySuite.Geometries;
using DotSpatial.Symbology;
using DotSpatial.Controls.Header;
using DotSpatial.Controls.Docking;
using ICSharpCode.SharpDevelop.Project;
using TriangleNet;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using TriangleNet.Topology;

namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
        /// <summary>
        /// 对面状或线状图层采用约束性不规则三角网进行刨分（SegmentSplitting= 1 不加密constrained.MinimumAngle = 0度即由Triangle库自动优化处理）
        /// </summary>
        public void Triangle()
        {
            // All work runs inside this try, so any exception from casting, meshing or saving is
            // shown as a message, and the finally block restores the cursor even on the early
            // returns.
            try
            {
                // With no map there is nothing to read, so the method ends without a message.
                if (_map == null)
                {
                    return;
                }
                if (_map.Layers.SelectedLayer == null)
                {
                    MsgBox.Show(KR.Get("Select a layer before operation."), Msg.Info);
                    return;
                }

                // The wait cursor stays up for the whole mesh and save, and is reset to the
                // default in the finally block.
                Control.Cursor = Cursors.WaitCursor;

                DotSpatial.Controls.IMapLayer selectedLayer = _map.Layers.SelectedLayer;
                // A selected layer that is not a FeatureLayer leaves shapeLayer null, and the
                // method then does nothing.
                DotSpatial.Symbology.FeatureLayer shapeLayer = selectedLayer as DotSpatial.Symbology.FeatureLayer;
                if (shapeLayer != null)
                {
                    // Only Polygon layers take this branch; Line, Point and MultiPoint take the
                    // branch below, and any other feature type produces no output.
                    if (shapeLayer.FeatureSet.FeatureType == DotSpatial.Topology.FeatureType.Polygon)//对面实施Triangle三角化
                    {
                        // One Otri is reused for every triangle: setting its Triangle lets Org,
                        // Dest and Apex return that triangle's three corners.
                        TriangleNet.Topology.Otri tri = new TriangleNet.Topology.Otri();
                        var projection = _map.Projection;
                        var outPutFeatureSet = new FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
                        outPutFeatureSet.Projection = projection;
                        // The output table has two integer columns, filled for each triangle
                        // below.
                        outPutFeatureSet.DataTable.Columns.Add(new DataColumn("FeatureId", typeof(int)));
                        outPutFeatureSet.DataTable.Columns.Add(new DataColumn("ElementId", typeof(int)));
                        int featureCount = shapeLayer.FeatureSet.Features.Count;
                        for (int i = 0; i < featureCount; i++)
                        {
                            int geomCount = shapeLayer.FeatureSet.Features[i].NumGeometries;
                            for (int j = 0; j < geomCount; j++)
                            {
                                // The cast to DotSpatial Polygon throws if a part is some other
                                // geometry, and that exception ends up in the catch block.
                                IBasicGeometry geom = shapeLayer.FeatureSet.Features[i].GetBasicGeometryN(j);
                                // The contour is the part's shell; its holes are added as holes
                                // below (Coordinates would join all rings into one).
                                DotSpatial.Topology.Polygon part = (DotSpatial.Topology.Polygon)geom;
                                IList<DotSpatial.Topology.Coordinate> polyPoints = part.Shell.Coordinates;
                                TriangleNet.Geometry.Polygon poly = new TriangleNet.Geometry.Polygon(polyPoints.Count);
                                List<TriangleNet.Geometry.Vertex> vertex = new List<TriangleNet.Geometry.Vertex>();
                                // The loop stops one short of the end to drop the ring's closing
                                // point, which repeats the first; a square ring of 5 coordinates
                                // gives 4 vertices.
                                for (int k = 0; k < polyPoints.Count - 1; k++)
                                {
                                    double x = polyPoints[k].X;
                                    double y = polyPoints[k].Y;
                                    TriangleNet.Geometry.Vertex pt = new TriangleNet.Geometry.Vertex(x, y);

                                    vertex.Add(pt);
                                }

                                // Each part returned by GetBasicGeometryN is meshed on its own: its
                                // shell is the contour, and each hole, less its closing point, is
                                // left out of the mesh.
                                var c = new TriangleNet.Geometry.Contour(vertex);
                                // The shell contour is added first, before any holes.
                                poly.Add(c);
                                foreach (var hole in part.Holes)
                                    poly.Add(new TriangleNet.Geometry.Contour(hole.Coordinates.Take(hole.Coordinates.Count - 1).Select(h => new TriangleNet.Geometry.Vertex(h.X, h.Y))), true);
                                ConstraintOptions constrained = new ConstraintOptions();
                                constrained.SegmentSplitting = 1;
                                QualityOptions quality = new QualityOptions();
                                quality.MinimumAngle = 0;
                                // The result of Triangulate is cast to the concrete Mesh type
                                // before its Triangles are walked.
                                var mesh = (TriangleNet.Mesh)poly.Triangulate(constrained, quality);

                                for (int l = 0; l < mesh.Triangles.Count; l++)
                                {
                                    DotSpatial.Topology.Polygon polygon = null;
                                    List<DotSpatial.Topology.Coordinate> ptsList = new List<DotSpatial.Topology.Coordinate>();
                                    // ElementAt walks the triangle collection to position l on
                                    // each pass.
                                    tri.Triangle = mesh.Triangles.ElementAt(l);
                                    DotSpatial.Data.IFeature feature;
                                    Vertex firstVertex = tri.Org();
                                    Vertex secondVertex = tri.Dest();
                                    Vertex thirdVertex = tri.Apex();
                                    ptsList.Add(new DotSpatial.Topology.Coordinate(firstVertex.X, firstVertex.Y));
                                    ptsList.Add(new DotSpatial.Topology.Coordinate(secondVertex.X, secondVertex.Y));
                                    ptsList.Add(new DotSpatial.Topology.Coordinate(thirdVertex.X, thirdVertex.Y));
                                    // The three corners become one triangular polygon in the order
                                    // Org, Dest, Apex.
                                    polygon = new DotSpatial.Topology.Polygon(ptsList);
                                    feature = outPutFeatureSet.AddFeature(polygon);
                                    // FeatureId is the source feature's Fid plus one, so Fid 0 is
                                    // stored as 1.
                                    feature.DataRow["FeatureId"] = shapeLayer.FeatureSet.Features[i].Fid + 1;
                                    // ElementId restarts at 1 for every part, so a feature with
                                    // two parts of three triangles each gets ElementIds 1, 2, 3,
                                    // 1, 2, 3, all under one FeatureId.
                                    feature.DataRow["ElementId"] = l + 1;
                                }

                            }
                        }
                        // The path is just the legend text plus a suffix, so a layer shown as
                        // Parcels is saved as Parcels_Triangle.shp, relative to the working
                        // directory.
                        string outPath = selectedLayer.LegendText + "_Triangle.shp";
                        // The true argument allows an existing file of that name to be
                        // overwritten.
                        outPutFeatureSet.SaveAs(outPath, true);

                        AddShapeFile(outPath);

                        SelectLegendAddedItem();
                    }

                    // A Polygon layer cannot match this condition, so at most one of the two
                    // branches runs for a given layer.
                    if (shapeLayer.FeatureSet.FeatureType == DotSpatial.Topology.FeatureType.Line || shapeLayer.FeatureSet.FeatureType == DotSpatial.Topology.FeatureType.Point || shapeLayer.FeatureSet.FeatureType == DotSpatial.Topology.FeatureType.MultiPoint)
                    {
                        TriangleNet.Topology.Otri tri = new TriangleNet.Topology.Otri();
                        var projection = _map.Projection;
                        var outPutFeatureSet = new FeatureSet(DotSpatial.Topology.FeatureType.Polygon);
                        outPutFeatureSet.Projection = projection;
                        outPutFeatureSet.DataTable.Columns.Add(new DataColumn("FeatureId", typeof(int)));
                        outPutFeatureSet.DataTable.Columns.Add(new DataColumn("ElementId", typeof(int)));
                        // Vertices from every feature and part are collected into this one list,
                        // so a single mesh covers the whole layer.
                        List<TriangleNet.Geometry.Vertex> allVertexes = new List<TriangleNet.Geometry.Vertex>();
                        int featureCount = shapeLayer.FeatureSet.Features.Count;
                        for (int i = 0; i < featureCount; i++)
                        {
                            int geomCount = shapeLayer.FeatureSet.Features[i].NumGeometries;
                            for (int j = 0; j < geomCount; j++)
                            {
                                IBasicGeometry geom = shapeLayer.FeatureSet.Features[i].GetBasicGeometryN(j);
                                // Here all coordinates of the part are taken, closing points
                                // included, since no ring is being built.
                                IList<DotSpatial.Topology.Coordinate> polyPoints = geom.Coordinates;
                                for (int k = 0; k < polyPoints.Count; k++)
                                {
                                    double x = polyPoints[k].X;
                                    double y = polyPoints[k].Y;
                                    TriangleNet.Geometry.Vertex pt = new TriangleNet.Geometry.Vertex(x, y);
                                    allVertexes.Add(pt);
                                }
                            }
                        }
                        TriangleNet.Geometry.Polygon poly = new TriangleNet.Geometry.Polygon(allVertexes.Count);
                        foreach (var v in allVertexes)
                        {
                            // Only loose points are added and no segments, so the lines' own edges
                            // do not constrain the mesh.
                            poly.Add(v);
                        }
                        ConstraintOptions constrained = new ConstraintOptions();
                        constrained.SegmentSplitting = 1;
                        QualityOptions quality = new QualityOptions();
                        quality.MinimumAngle = 0;
                        // Same options as the polygon branch: no segment splitting and a minimum
                        // angle of zero.
                        var mesh = (TriangleNet.Mesh)poly.Triangulate(constrained, quality);
                        for (int l = 0; l < mesh.Triangles.Count; l++)
                        {
                            DotSpatial.Topology.Polygon polygon = null;
                            List<DotSpatial.Topology.Coordinate> ptsList = new List<DotSpatial.Topology.Coordinate>();
                            tri.Triangle = mesh.Triangles.ElementAt(l);
                            DotSpatial.Data.IFeature feature;
                            Vertex firstVertex = tri.Org();
                            Vertex secondVertex = tri.Dest();
                            Vertex thirdVertex = tri.Apex();
                            ptsList.Add(new DotSpatial.Topology.Coordinate(firstVertex.X, firstVertex.Y));
                            ptsList.Add(new DotSpatial.Topology.Coordinate(secondVertex.X, secondVertex.Y));
                            ptsList.Add(new DotSpatial.Topology.Coordinate(thirdVertex.X, thirdVertex.Y));
                            polygon = new DotSpatial.Topology.Polygon(ptsList);
                            feature = outPutFeatureSet.AddFeature(polygon);
                            // The source feature of each triangle is not tracked in this branch,
                            // so FeatureId takes the same running number as ElementId.
                            feature.DataRow["FeatureId"] = l + 1;
                            feature.DataRow["ElementId"] = l + 1;
                        }
                        // The output name and overwrite rule are the same as in the polygon
                        // branch.
                        string outPath = selectedLayer.LegendText + "_Triangle.shp";
                        outPutFeatureSet.SaveAs(outPath, true);
                        AddShapeFile(outPath);
                        SelectLegendAddedItem();
                    }
                }

            }
            catch (Exception ex)
            {
                // Only the exception's message is shown, with an error icon; output saved before
                // the failure is kept.
                MsgBox.Show(ex.Message, Msg.Error);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens the AreaPrecipitationForm modally over the current map.
        /// </summary>
        public void ThiessenPolygon()
        {
            // The map is passed to the form's constructor, so the form works on the same map this
            // view holds.
            AreaPrecipitationForm form = new AreaPrecipitationForm(this._map);
            // Nothing is done here when the dialog returns OK, so any result comes from the form
            // itself.
            if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

            }
            // The form is disposed once the dialog closes, whatever result it returned.
            form.Dispose();
        }
    }
}
