/*
 * Builds Thiessen (Voronoi) diagrams from the selected map layer and saves them as shapefiles that
 * are handed to AddShapeFile. It also provides helpers to export a triangle mesh, clip a geometry
 * collection and record a line network as a graph. For a polygon layer, each part is meshed with
 * TriangleNet and the bounded Voronoi edges become line features. For a line or point layer, every
 * vertex becomes a site: NetTopologySuite builds polygon cells, which are written both as they are
 * and clipped to the union of all polygon layers, and TriangleNet then builds an edge diagram as
 * well. Coordinates are rebuilt for each library along the way, and KsGraphic needs CalcAdjMatrix
 * after its last AddEdge before its matrices are read.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using DotSpatial.Controls;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Data;
using DotSpatial.Topology;

using TriangleNet;
using TriangleNet.Meshing;
using TriangleNet.Geometry;
using TriangleNet.Rendering;
using TriangleNet.Voronoi;
using TriangleNet.Topology;

using Polygon = DotSpatial.Topology.Polygon;
using Vertex = TriangleNet.Geometry.Vertex;
using Geometry = NetTopologySuite.Geometries.Geometry;
using GeometryCollection = NetTopologySuite.Geometries.GeometryCollection;
using GeometryFactory = NetTopologySuite.Geometries.GeometryFactory;
using IGeometry = NetTopologySuite.Geometries.Geometry;
using VoronoiDiagramBuilder = NetTopologySuite.Triangulate.VoronoiDiagramBuilder;


namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
		/// <summary>
		/// Chooses a branch by the selected layer's feature type. A missing map returns silently,
		/// and a missing selection shows a message. Any exception from either branch ends the whole
		/// run and is shown as an error message, and files saved before the failure stay written.
		/// </summary>
		public void ThiessenPolygonOld()
	    {
	        try
	        {
	            if (_map == null) return;
	            // ------------------- 【判断】
	            if (_map.Layers.SelectedLayer == null)
	            {
	                MsgBox.Show(KR.Get("Select a layer before operation."), Msg.Info);
	                return;
	            }
	            Control.Cursor = Cursors.WaitCursor;

	            // Filled from every polygon layer in the map, not only the selected one, before
	            // the selected layer is looked at.
	            List<Geometry> bnPolygons = new List<Geometry>();
	            
	            for (int iLayer = 0; iLayer < _map.Layers.Count; iLayer++)
	            {
	                var fsLayer = _map.Layers[iLayer] as FeatureLayer;
	                if (fsLayer == null) continue;
	                if (fsLayer.FeatureSet.FeatureType == FeatureType.Polygon)
	                {
	                    int iFeatureIndex;
	                    int iFeatureCount = fsLayer.FeatureSet.Features.Count;
	                    for (iFeatureIndex = 0; iFeatureIndex < iFeatureCount; iFeatureIndex++)
	                    {
	                        for (int ig = 0; ig < fsLayer.FeatureSet.Features[iFeatureIndex].NumGeometries; ig++)
	                        {
	                            // The cast expects every part of a polygon feature to be a
	                            // DotSpatial Polygon; a part of another type throws, and the outer
	                            // catch ends the run.
	                            Polygon geoPart = (Polygon)fsLayer.FeatureSet.Features[iFeatureIndex].GetBasicGeometryN(ig);
	                            // Each part keeps its own shell and holes as closed rings.
	                            var rings = new[] { geoPart.Shell }.Concat(geoPart.Holes).Select(r => Geometry.DefaultFactory.CreateLinearRing(r.Coordinates.Select(cc => new NetTopologySuite.Geometries.Coordinate(cc.X, cc.Y)).ToArray())).ToList();
	                            bnPolygons.Add(Geometry.DefaultFactory.CreatePolygon(rings[0], rings.Skip(1).ToArray()));
	                        }
	                    }
	                }
	            }
	            // bnPolygons holds the parts of every polygon layer; their union is the clipping
	            // boundary further down. With no polygon layer it is empty and nothing is clipped.

	            var layer = _map.Layers.SelectedLayer;
                var fsLayer1 = layer as FeatureLayer;
                if (fsLayer1 != null)
                {
                    // Polygon branch: each part of each feature is triangulated on its own, and
                    // the Voronoi edges of all parts go into one line feature set.
                    if (fsLayer1.FeatureSet.FeatureType == FeatureType.Polygon)
                    {
                        // 先用原始的三角网法求泰森多边形
                        ProjectionInfo projInfo = _map.Projection;
                        FeatureSet voronoiFS = new FeatureSet(FeatureType.Line);
                        voronoiFS.Projection = projInfo;
                        // FeatureId links an edge to its source feature as Fid plus one, and
                        // ElementId numbers the edges of one part from 1. The numbering restarts
                        // for each part, so two parts of one feature can give the same pair.
                        voronoiFS.DataTable.Columns.Add(new DataColumn("FeatureId", typeof(int)));
                        voronoiFS.DataTable.Columns.Add(new DataColumn("ElementId", typeof(int)));
                        // ---------------【循环】循环形状集
                        int iFeatureIndex;
                        for (iFeatureIndex = 0; iFeatureIndex < fsLayer1.FeatureSet.Features.Count; iFeatureIndex++)
                        {
                            for (int ig = 0; ig < fsLayer1.FeatureSet.Features[iFeatureIndex].NumGeometries; ig++)
                            {
                                 // The contour is the part's shell; its holes are added as holes
                                 // below (Coordinates would join all rings into one).
                                 Polygon geoPart = (Polygon)fsLayer1.FeatureSet.Features[iFeatureIndex].GetBasicGeometryN(ig);
                                 IList<Coordinate> geoCoords = geoPart.Shell.Coordinates;
                                 TriangleNet.Geometry.Polygon polygon = new TriangleNet.Geometry.Polygon(geoCoords.Count);
                                 List<Vertex> Vertices = new List<Vertex>();
                                // Stops one short because a ring repeats its first coordinate at
                                // the end; a closed square of five coordinates gives four
                                // vertices.
                                for (int it = 0; it < geoCoords.Count - 1; it++)
                                {
                                    var cc = geoCoords[it];
                                    double x = cc.X;
                                    double y = cc.Y;
                                    Vertex vertex = new Vertex(x, y);
                                    Vertices.Add(vertex);
                                }
                                Contour cntur = new Contour(Vertices);
                                polygon.Add(cntur);
                                foreach (var hole in geoPart.Holes)
                                    polygon.Add(new Contour(hole.Coordinates.Take(hole.Coordinates.Count - 1).Select(h => new Vertex(h.X, h.Y))), true);
                                // Segment splitting 1 keeps refinement from adding vertices on the
                                // contour. The 30 degree minimum angle may add interior vertices,
                                // and these become extra Voronoi sites besides the input vertices.
                                ConstraintOptions optCons = new ConstraintOptions();
                                optCons.SegmentSplitting = 1;
                                QualityOptions optQual = new QualityOptions();
                                optQual.MinimumAngle = 30;
                    
                                Mesh mesh = (Mesh)polygon.Triangulate(optCons,optQual);
                                // BoundedVoronoi keeps the cells within the mesh boundary. The
                                // RenderLayer only serves to flatten the vertices into x,y floats
                                // and the edges into pairs of vertex indices.
                                VoronoiBase voronoi = new BoundedVoronoi(mesh);
                                RenderLayer layer2 = new RenderLayer();
                                layer2.SetPoints(voronoi.Vertices.ToArray());
                                layer2.SetMesh(voronoi.Edges);                                   // Edges: IEnumerable<Edge>
                                layer2.IsEnabled = true;
                                float[] pointsData = layer2.Points.Data;           // pointsData.Data是一个长度，2倍顶点的个数数组，每对值分别为该点的X，Y坐标值
                                int[] graphIndArr = layer2.Indices.Data;

                                int sideCount = graphIndArr.Length / 2;         // 理论意义，DCEL数据结构中Edges的个数，2倍的IndG[2][sideCount],这些边是多个，因为是多个区域内点集的Voronoi图生成的Edge
                                PointF point2D1D = new PointF();        // 第一个点，2D的，PointF类
                                PointF point2D2D = new PointF();        // 第二个点，2D的
                                int ii1D, ii2D;
                                // Worked example: for i = 3 the endpoints come from graphIndArr[6]
                                // and graphIndArr[7]. If those are 5 and 9, the first point is
                                // (pointsData[10], pointsData[11]) and the second is
                                // (pointsData[18], pointsData[19]).
                                for (int i = 0; i < sideCount; i++)
                                {
                                    // An edge whose lookup or feature creation throws is skipped
                                    // with no message, so the output can hold fewer edges than
                                    // sideCount.
                                    try
                                    {
                                        ii1D = 2 * graphIndArr[2 * i];       // 非0边，其两个端点的值是Edges中第几个Edge（The id of the edge）,因为每个vertex都会有一个1D的int值，所以2倍后就得到其在PointData中的位置
                                        ii2D = 2 * graphIndArr[2 * i + 1];
                                        point2D1D.X = pointsData[ii1D];
                                        point2D1D.Y = pointsData[ii1D + 1];
                                        point2D2D.X = pointsData[ii2D];
                                        point2D2D.Y = pointsData[ii2D + 1];
                                        //--------------------step3---------------创建要素，添加两个点，因为只有两个端点，所以是两个点,即构成了该边的LineString
                                        //计算EdgesData中的两个端点
                                        var featureVertices = new List<Coordinate>();
                                        Coordinate vertex1 = new Coordinate(point2D1D.X, point2D1D.Y);          // 将两个点化成2D坐标点
                                        featureVertices.Add(vertex1);
                                        Coordinate vertex2 = new Coordinate(point2D2D.X, point2D2D.Y);
                                        featureVertices.Add(vertex2);

                                        var feature = new Feature(FeatureType.Line,featureVertices);          // 活得Feature
                                        voronoiFS.Features.Add(feature);                                              // 把线要素加到集合中
                                        feature.DataRow["FeatureId"] = fsLayer1.FeatureSet.Features[iFeatureIndex].Fid +1;
                                        feature.DataRow["ElementId"] = i+1;
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        // The name is the layer's legend text plus a suffix, which makes it a
                        // relative path; the true argument lets SaveAs overwrite an existing file
                        // of that name.
                        string sfilename = ((ILegendItem)layer).LegendText + "_Thiessen.shp";
                        voronoiFS.SaveAs(sfilename, true);
                        AddShapeFile(sfilename);
                        SelectLegendAddedItem();
                    }
                    // Point, multipoint and line layers all come here. Every vertex of every part
                    // becomes a site, so a line contributes all its vertices, not only its ends.
                    if (fsLayer1.FeatureSet.FeatureType == FeatureType.Line || fsLayer1.FeatureSet.FeatureType == FeatureType.Point || fsLayer1.FeatureSet.FeatureType == FeatureType.MultiPoint)
                    {
                        ProjectionInfo siteProjInfo = _map.Projection;
                        FeatureSet siteVoronoiFS = new FeatureSet(FeatureType.Line);
                        siteVoronoiFS.Projection = siteProjInfo;
                        siteVoronoiFS.DataTable.Columns.Add(new DataColumn("FeatureId", typeof(int)));
                        siteVoronoiFS.DataTable.Columns.Add(new DataColumn("ElementId", typeof(int)));

                        // 收集所有顶点作为泰森多边形的站点
                        List<Vertex> siteVertices = new List<Vertex>();
                        // The same sites are kept twice: as TriangleNet vertices for the mesh
                        // diagram at the end and as NetTopologySuite coordinates for the cell
                        // diagram.
                        List<NetTopologySuite.Geometries.Coordinate> siteCoords = new List<NetTopologySuite.Geometries.Coordinate>();
                        int siteFeatureCount = fsLayer1.FeatureSet.Features.Count;
                        for (int iSiteFeature = 0; iSiteFeature < siteFeatureCount; iSiteFeature++)
                        {
                            for (int ig = 0; ig < fsLayer1.FeatureSet.Features[iSiteFeature].NumGeometries; ig++)
                            {
                                IBasicGeometry sitePart = fsLayer1.FeatureSet.Features[iSiteFeature].GetBasicGeometryN(ig);
                                IList<Coordinate> partCoords = sitePart.Coordinates;
                                for (int it = 0; it < partCoords.Count; it++)
                                {
                                    double x = partCoords[it].X;
                                    double y = partCoords[it].Y;
                                    // Traces each site as tab-separated x and y; the DEBUG define
                                    // at the top keeps this call in the build.
                                    Debug.WriteLine(x + "\t" + y);
                                    siteVertices.Add(new Vertex(x, y));
                                    siteCoords.Add(new NetTopologySuite.Geometries.Coordinate(x, y));
                                }
                            }
                        }
                        // Holds points only and no contours, so triangulating it meshes the convex
                        // hull of the sites.
                        TriangleNet.Geometry.Polygon sitePolygon = new TriangleNet.Geometry.Polygon(siteVertices.Count);
                        foreach (Vertex siteVertex in siteVertices)
                        {
                            sitePolygon.Add(siteVertex);
                        }

                        // 用NetTopologySuite求泰森多边形
                        VoronoiDiagramBuilder voronoiBuilder = new VoronoiDiagramBuilder();
                        voronoiBuilder.SetSites(siteCoords.ToArray());
                        // Each member of the returned collection is cast to a NetTopologySuite
                        // Polygon below, so the loops expect polygon cells only.
                        NetTopologySuite.Geometries.GeometryCollection diagram = voronoiBuilder.GetDiagram(Geometry.DefaultFactory);

                        FeatureSet cellFS = new FeatureSet(FeatureType.Polygon);
                        cellFS.Projection = siteProjInfo;
                        cellFS.DataTable.Columns.Add(new DataColumn("FeatureId", typeof(int)));
                        cellFS.DataTable.Columns.Add(new DataColumn("ElementId", typeof(int)));
                        // Both fields hold the cell's 1-based position in the diagram; for
                        // example, the third cell gets 3 in each.
                        int cellIndex = 0;
                        foreach (IGeometry cellGeometry in diagram.Geometries)
                        {
                            // A Voronoi cell has no holes, so its coordinates are the closed
                            // shell, and the DotSpatial polygon gets that ring including its
                            // closing point.
                            NetTopologySuite.Geometries.Coordinate[] cellCoords = ((NetTopologySuite.Geometries.Polygon)cellGeometry).Coordinates;
                            var cellVertices = new List<Coordinate>();
                            for (int ic = 0; ic < cellCoords.Length; ic++)
                            {
                                cellVertices.Add(new Coordinate(cellCoords[ic].X, cellCoords[ic].Y));
                            }
                            var cellFeature = new Feature(FeatureType.Polygon, cellVertices);
                            cellFS.Features.Add(cellFeature);
                            cellFeature.DataRow["FeatureId"] = cellIndex + 1;
                            cellFeature.DataRow["ElementId"] = cellIndex + 1;
                            cellIndex++;
                        }
                        string cellFileName = ((ILegendItem)layer).LegendText + "_NetThiessen.shp";
                        cellFS.SaveAs(cellFileName, true);
                        AddShapeFile(cellFileName);
                        SelectLegendAddedItem();

                        // 用多边形图层的边界裁剪泰森多边形
                        Geometry boundary = Geometry.DefaultFactory.BuildGeometry(bnPolygons).Union();
                        List<Geometry> clippedCells = new List<Geometry>();
                        foreach (IGeometry cellGeometry in diagram.Geometries)
                        {
                            // The cell is rebuilt from its coordinate array, which for a hole-free
                            // cell is exactly its shell.
                            NetTopologySuite.Geometries.Polygon cellPolygon = Geometry.DefaultFactory.CreatePolygon(((NetTopologySuite.Geometries.Polygon)cellGeometry).Coordinates);
                            Geometry clippedCell;
                            // A cell fully inside the boundary, or any cell when there is no
                            // boundary, is kept as it is. Only cells that cross the boundary pay
                            // for an Intersection. A result that is empty because the cell lies
                            // outside the boundary is not kept.
                            if (boundary.IsEmpty || boundary.Contains(cellPolygon))
                                clippedCell = (Geometry)cellPolygon;
                            else
                                clippedCell = (Geometry)cellPolygon.Intersection(boundary);
                            // A cell lying outside the boundary gives an empty intersection and is
                            // dropped here, so clippedCells can be shorter than the diagram.
                            if (clippedCell != null && !clippedCell.IsEmpty)
                                clippedCells.Add(clippedCell);
                        }

                        FeatureSet clippedFS = new FeatureSet(FeatureType.Polygon);
                        clippedFS.Projection = siteProjInfo;
                        clippedFS.DataTable.Columns.Add(new DataColumn("FeatureId", typeof(int)));
                        clippedFS.DataTable.Columns.Add(new DataColumn("ElementId", typeof(int)));
                        // Numbering restarts and counts only the kept cells. If cells 1 to 5 exist
                        // and cell 3 lies outside, the clipped file is numbered 1 to 4, and its
                        // number 3 is the fourth cell, so IDs do not match the unclipped file.
                        cellIndex = 0;
                        for (int ic = 0; ic < clippedCells.Count; ic++)
                        {
                            // All coordinates of the clipped geometry become one vertex list; for
                            // a polygon result this is its shell followed by the rings of any
                            // holes.
                            NetTopologySuite.Geometries.Coordinate[] clippedCoords = clippedCells[ic].Coordinates;
                            var clippedVertices = new List<Coordinate>();
                            for (int iv = 0; iv < clippedCoords.Length; iv++)
                            {
                                clippedVertices.Add(new Coordinate(clippedCoords[iv].X, clippedCoords[iv].Y));
                            }
                            var clippedFeature = new Feature(FeatureType.Polygon, clippedVertices);
                            clippedFS.Features.Add(clippedFeature);
                            clippedFeature.DataRow["FeatureId"] = cellIndex + 1;
                            clippedFeature.DataRow["ElementId"] = cellIndex + 1;
                            cellIndex++;
                        }
                        string clippedFileName = ((ILegendItem)layer).LegendText + "_NetThiessen_aaa.shp";
                        clippedFS.SaveAs(clippedFileName, true);
                        AddShapeFile(clippedFileName);
                        SelectLegendAddedItem();

                        // 再用三角网法求泰森多边形
                        ConstraintOptions siteOptCons = new ConstraintOptions();
                        QualityOptions siteOptQual = new QualityOptions();
                        siteOptQual.MinimumAngle = 30;
                        Mesh siteMesh = (Mesh)sitePolygon.Triangulate(siteOptCons, siteOptQual);
                        VoronoiBase siteVoronoi = new BoundedVoronoi(siteMesh);
                        RenderLayer siteLayer = new RenderLayer();
                        siteLayer.SetPoints(siteVoronoi.Vertices.ToArray());
                        siteLayer.SetMesh(siteVoronoi.Edges);
                        siteLayer.IsEnabled = true;
                        float[] sitePointsData = siteLayer.Points.Data;
                        int[] siteIndArr = siteLayer.Indices.Data;

                        // Same layout as in the polygon branch: two indices per edge and two
                        // floats per vertex, so 40 indices mean 20 edges.
                        int siteSideCount = siteIndArr.Length / 2;
                        PointF sitePoint1 = new PointF();
                        PointF sitePoint2 = new PointF();
                        int index1, index2;
                        for (int i = 0; i < siteSideCount; i++)
                        {
                            try
                            {
                                index1 = 2 * siteIndArr[2 * i];
                                index2 = 2 * siteIndArr[2 * i + 1];
                                sitePoint1.X = sitePointsData[index1];
                                sitePoint1.Y = sitePointsData[index1 + 1];
                                sitePoint2.X = sitePointsData[index2];
                                sitePoint2.Y = sitePointsData[index2 + 1];
                                var edgeVertices = new List<Coordinate>();
                                edgeVertices.Add(new Coordinate(sitePoint1.X, sitePoint1.Y));
                                edgeVertices.Add(new Coordinate(sitePoint2.X, sitePoint2.Y));

                                var edgeFeature = new Feature(FeatureType.Line, edgeVertices);
                                siteVoronoiFS.Features.Add(edgeFeature);
                                // Both fields hold the edge's 1-based position, because these
                                // edges are not tied to any single source feature.
                                edgeFeature.DataRow["FeatureId"] = i + 1;
                                edgeFeature.DataRow["ElementId"] = i + 1;
                            }
                            catch
                            {
                            }
                        }
                        // Shares the suffix used by the polygon branch; only one branch runs for a
                        // given layer because its feature type chooses the branch.
                        string siteFileName = ((ILegendItem)layer).LegendText + "_Thiessen.shp";
                        siteVoronoiFS.SaveAs(siteFileName, true);
                        AddShapeFile(siteFileName);
                        SelectLegendAddedItem();
                    }
                }
	        }
	        catch (Exception ex)
	        {
	            MsgBox.Show( ex.Message ,Msg.Error);
	
	        }
	        finally
	        {
	            // Runs on every exit from the try, including the early returns that happen before
	            // the cursor was changed.
	            Control.Cursor = Cursors.Default;
	        }
	    }


	    /// <summary>
	    /// Writes one polygon feature per mesh triangle to shpFileName, overwriting it. EleID
	    /// numbers the triangles from 1 in the order Mesh.Triangles enumerates them. A failure is
	    /// reported in a message box only, so the caller cannot tell whether the file was written.
	    /// </summary>
	    public void WriteTriangleMeshToShapeFile(Mesh mesh, string shpFileName)
	    {
	        try
	        {
	            // One oriented-triangle handle is reused: each pass sets its Triangle and reads
	            // the three corners through it.
	            Otri o = new Otri();
	
	            ProjectionInfo projInfo = _map.Projection;
	            FeatureSet fs = new FeatureSet(FeatureType.Polygon);
	            fs.Projection = projInfo;
	            
	            fs.DataTable.Columns.Add(new DataColumn("EleID", typeof(int)));
	
	            for (int i = 0; i < mesh.Triangles.Count; i++)
	            {
	                Polygon polygon = null;
	                var vertices = new List<Coordinate>();
					o.Triangle = mesh.Triangles.ElementAt(i);

	                // Org, Dest and Apex give the corners in the triangle's orientation, so each
	                // feature's vertices follow that winding.
	                vertices.Add(new Coordinate(o.Org().X, o.Org().Y));
	                vertices.Add(new Coordinate(o.Dest().X, o.Dest().Y));
	                vertices.Add(new Coordinate(o.Apex().X, o.Apex().Y));
	                polygon = new Polygon(vertices);
	
	                var feature = fs.AddFeature(polygon);
	                feature.DataRow["EleID"] = i + 1;           
	            }
	
	            fs.SaveAs(shpFileName, true);
	        }
	        catch (Exception ec)
	        {
	            MsgBox.Show(ec.Message, Msg.Error);
	        }
	    }
		
		
		/// <summary>
		/// Returns a new collection from geom's factory holding each member clipped to clipEnv,
		/// with member order kept. A member inside clipEnv is rebuilt by the factory. A member that
		/// only crosses it is intersected with clipPoly and keeps its UserData. A member outside
		/// it, or with an empty result, is left out, so the output can have fewer members than the
		/// input.
		/// </summary>
		public static GeometryCollection ClipGeometryCollection(GeometryCollection geom, IGeometry clipEnv)
		{
		  // clipPoly comes from geom's own factory, so the intersections use a geometry from the
		  // same factory as the members.
		  IGeometry clipPoly = geom.Factory.CreateGeometry(clipEnv);
		  List<Geometry> clipped = new List<Geometry>();
		  for (int i = 0; i < geom.NumGeometries; i++)
		  {
		    IGeometry g = geom.GetGeometryN(i);
		    Geometry g2 = null;
		
		    if (clipEnv.Contains(g))
		      g2 = (Geometry)geom.Factory.CreateGeometry(g);
		    else if (clipEnv.Intersects(g))
		    {
		      g2 = (Geometry)clipPoly.Intersection(g);
		      g2.UserData = g.UserData;
		    }
		
		    if (g2 != null && !g2.IsEmpty)
		      clipped.Add(g2);
		  }
		
		  return (GeometryCollection)geom.Factory.CreateGeometryCollection(
		      GeometryFactory.ToGeometryArray(new List<IGeometry>(clipped))
		      );
		}
		
		// Assumes graph is undirected
		public partial class KsGraphic
		{
		    /// <summary>
		    /// Nodes are unique by Point, so edges that share an endpoint share one node. A
		    /// position in nodes is the row and column index in both matrices, and a position in
		    /// edges is what edgeIds and edgeMatrix refer to.
		    /// </summary>
		    public List<KsGNode> nodes;
		    public List<KsGEdge> edges;
		    /// <summary>
		    /// Null until CalcAdjMatrix runs. After that, [i, n] is 1 when an edge joins node i and
		    /// node n; it is set from both ends, so the matrix is symmetric.
		    /// </summary>
		    public int[,] adjMatrix;
		    /// <summary>
		    /// Stores the edge index plus one so that 0 can mean no edge: edge 2 between nodes 0
		    /// and 3 sets [0,3] and [3,0] to 3. When two edges join the same pair, the later one
		    /// wins.
		    /// </summary>
		    public int[,] edgeMatrix;
		
		    public KsGraphic()
		    {
		        nodes = new List<KsGNode>();
		        edges = new List<KsGEdge>();
		    }
		
		    /// <summary>
		    /// Linear search: returns the existing node whose Point equals point. Otherwise it
		    /// appends a new unvisited node with an empty edge list, so each call costs time in
		    /// proportion to the node count.
		    /// </summary>
		    public KsGNode AddNode(Coordinate point)
		    {
		        for (int i = 0; i < nodes.Count; i++)
		        {
		            if (nodes[i].Point.Equals(point))
		            {
		                return nodes[i];
		            }
		        }
		
		        KsGNode node = new KsGNode();
		        node.Point = (Coordinate)ProjCloneableEM.Copy(point);
		        node.edgeIds = new List<int>();
		        node.isVisited = false;
		
		        nodes.Add(node);
		        return node;
		    }
		
		    public int FindNode(KsGNode node)
		    {
		        for (int i = 0; i < nodes.Count; i++)
		        {
		            if (nodes[i].Point.Equals(node.Point))
		            {
		                return i;
		            }
		        }
		        return -1;
		    }
		
		    /// <summary>
		    /// Only the first and last coordinates become nodes; interior vertices stay in Coords.
		    /// For a four-coordinate line, nodes come from coordinates 0 and 3. Returns -1 for a
		    /// non-line or a feature with under two coordinates, otherwise 0; the new edge's index
		    /// is edges.Count - 1.
		    /// </summary>
		    public int AddEdge(IFeature line)
		    {
		        if (line.FeatureType != FeatureType.Line || line.Coordinates.Count < 2)
		        {
		            return -1;
		        }
		
		        Coordinate start = new Coordinate(line.Coordinates[0]);
		        Coordinate end = new Coordinate(line.Coordinates[line.Coordinates.Count - 1]);
		
		        AddNode(end);        
		        KsGEdge edge = new KsGEdge();
		        edge.Start = AddNode(start);
		        edge.End = AddNode(end);
		        edge.Line = line.Copy();
		        edge.Coords = new List<Coordinate>();
		        for (int i = 0; i < line.Coordinates.Count; i++)
		        {
		            edge.Coords.Add(line.Coordinates[i]);
		        }
		        edges.Add(edge);
		
		        return 0;
		    }
		
		    public int FindEdgeByNode(KsGNode node1, KsGNode node2)
		    {
		        return 0;
		    }
		
		    /// <summary>
		    /// Rebuilds both matrices and every node's edgeIds from scratch, so it must run again
		    /// after any AddEdge; matrices made before new nodes were added would be too small. The
		    /// cost is nodes times edges, plus one FindNode search for each incident edge.
		    /// </summary>
		    public void CalcAdjMatrix()
		    {
		        adjMatrix = new int[nodes.Count, nodes.Count];
		        edgeMatrix = new int[nodes.Count, nodes.Count];
		
		        for(int i = 0; i < nodes.Count; i++)
		        {
		            nodes[i].edgeIds.Clear();
		            for(int j = 0; j < edges.Count; j++)
		            {
		                // An edge belongs to node i when either end is that node. A closed line
		                // whose ends are the same node is listed once and marks [i, i].
		                if(edges[j].Start == nodes[i] || edges[j].End == nodes[i])
		                {
		                    nodes[i].edgeIds.Add(j);
		                    if (nodes[i] == edges[j].Start)
		                    {
		                        // FindNode turns the other end into its row and column by matching
		                        // its Point against the node list.
		                        int n = FindNode(edges[j].End);
		                        if (n >= 0)
		                        {
		                            adjMatrix[i, n] = 1;
		                            edgeMatrix[i, n] = j + 1;
		                        }
		                    }
		                    else
		                    {
		                        int n = FindNode(edges[j].Start);
		                        if (n >= 0)
		                        {
		                            adjMatrix[i, n] = 1;
		                            edgeMatrix[i, n] = j + 1;
		                        }
		                    }
		                }
		            }
		        }
		    }
		}
	}
}
