/*
 * Computes a catchment's area-averaged rainfall with Thiessen polygons. A one-polygon catchment
 * shapefile and a point shapefile of rain stations are loaded through the two browse handlers, and
 * both are reprojected to the form's projection. The calculate handler builds Voronoi cells around
 * the stations and clips them to the catchment. It then weights each station by its clipped area
 * over the catchment area and sums precipitation times weight. State passes between handlers
 * through fields, so both files must be loaded before calculating; three shapefiles are written
 * beside the catchment file, and progress goes to the output box through Log.
 */
using NetTopologySuite.Triangulate;
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using TriangleNet;
using TriangleNet.Geometry;
using TriangleNet.Meshing;
using TriangleNet.Rendering;
using TriangleNet.Voronoi;
using DotSpatial.Controls;
using DotSpatial.Topology;
using DotSpatial.Data;
using DotSpatial.Projections;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate.QuadEdge;
using System.Collections;

namespace AlbeTro
{
	public partial class AreaPrecipitationForm : Form
	{
		#region Fields
		/// <summary>
		/// Only the constructor reads this map, and it reads just the map's projection, which is
		/// then replaced.
		/// </summary>
		public Map _map = null;
		/// <summary>
		/// Target projection for both input files and every output feature set; the constructor
		/// sets it to WGS 1984 geographic coordinates.
		/// </summary>
		private ProjectionInfo _projection;
		/// <summary>
		/// Area-weighted precipitation from the latest calculation; it is reset to zero just before
		/// the weighted sum is built.
		/// </summary>
		double preciptation = 0;
		/// <summary>
		/// Catchment area, used as the denominator of every station weight; while it is zero the
		/// weights stay zero.
		/// </summary>
		double totalarea = 0;
		/// <summary>
		/// Catchment loaded by areaButton_Click; it stays null until a file passes the type and
		/// feature-count checks, and calculation refuses to run while it is null.
		/// </summary>
		Shapefile areaShapeFile = null;
		/// <summary>
		/// The directory of this path receives voronoi.shp, Thiessen.shp and Thiessen_Line.shp.
		/// </summary>
		string areaShapeFileName = string.Empty;
		string pointShapeFileName = string.Empty;
		/// <summary>
		/// Stations read from the point file, or null when none was read; the calculation writes
		/// area, totalarea and weight back into these objects.
		/// </summary>
		List<PreciptationStation> preciptationList = null;
		String shapefileDir = string.Empty;
		#endregion Fields
		/// <summary>
		/// Builds the controls first, so that the handlers wired in InitializeComponent have their
		/// boxes ready.
		/// </summary>
		public AreaPrecipitationForm(Map map)
		{
			InitializeComponent();
			this._map = map;
			ProjectionInfo pStart = ProjectionInfo.FromEsriString(KnownCoordinateSystems.Projected.World.WebMercator.ToEsriString());
			ProjectionInfo pEnd = ProjectionInfo.FromEsriString(KnownCoordinateSystems.Geographic.World.WGS1984.ToEsriString());
			_projection = _map.Projection;
			// The map's projection is overwritten here, so every reprojection below targets WGS
			// 1984 rather than the map.
			_projection = pEnd;
		}
		/// <summary>
		/// Appends one line to the output box and scrolls it to the end.
		/// </summary>
		private void Log(string s)
		{
			// Any exception is swallowed, so a logging failure never interrupts the calculation
			// that called it.
			try
			{
				this.outputRichTextBox.Text += s + "\r\n";
				this.outputRichTextBox.Select(this.outputRichTextBox.Text.Length, this.outputRichTextBox.Text.Length);
				this.outputRichTextBox.ScrollToCaret();
				// The calculation runs on the UI thread, so this lets the box repaint between
				// steps.
				Application.DoEvents();
			}
			catch
			{}
		}
		/// <summary>
		/// Lets the user pick the catchment shapefile and keeps it only if it holds exactly one
		/// polygon feature.
		/// </summary>
		void areaButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
	        fileDialog.Filter = "Shape files (*.shp)|*.shp";
	        if (fileDialog.ShowDialog() == DialogResult.OK) {
	        	areaShapeFileName = fileDialog.FileName;
	        	// If OpenFile returns null, none of the checks below run and the text box is left
	        	// unchanged.
	        	areaShapeFile= Shapefile.OpenFile(areaShapeFileName);
	            if (areaShapeFile != null)
	            {
	                //检查选择的shape文件是否属于面类型的
	                if (areaShapeFile.FeatureType != FeatureType.Polygon)
	                {
	                    MsgBox.Show("请选择面类型的Shape文件,并确保有数据.", Msg.Warning);
	                    areaShapeFile = null;
	                    areaShapeFileName = string.Empty;
	                    txtArea.Text = string.Empty;

	                    return;
	                }
	                // Only one feature is accepted, because the calculation keeps one totalarea
	                // value, overwritten per feature, so any further features would leave only the
	                // last one's area.
	                if (areaShapeFile.Features.Count != 1)
	                {
	                    MsgBox.Show("请选择合适的面类型的Shape文件：里面只包含一个多边形.", Msg.Warning);
	                    areaShapeFile = null;
	                    areaShapeFileName = string.Empty;
	                    txtArea.Text = string.Empty;

	                    return;
	                }

	                // The catchment is reprojected in memory, so its coordinates match the
	                // stations reprojected with the same _projection.
	                areaShapeFile.Reproject(_projection);
	                areaShapeFileName = fileDialog.FileName;
	                txtArea.Text = areaShapeFileName;
	                
	                Log(areaShapeFileName);
	               
	            }
	        }
		}

		/// <summary>
		/// Reads the station shapefile into preciptationList and lists the stations in the upper
		/// box.
		/// </summary>
		void pointFileButton_Click(object sender, EventArgs e)
		{
			try{
			OpenFileDialog fileDialog = new OpenFileDialog();
	        fileDialog.Filter = "Shape files (*.shp)|*.shp";
	       
	        if (fileDialog.ShowDialog() == DialogResult.OK) {
	        	pointShapeFileName = fileDialog.FileName;
	        	// A file that gives no station keeps none from an earlier file.
	        	preciptationList = null;
	        	Shapefile shapefilePoint = Shapefile.OpenFile(pointShapeFileName);

	        	
	            // If the file cannot be opened or is not of point type, the list stays null and
	            // the check after this block warns the user.
	            if (shapefilePoint != null)
	            {
	                //检查选择的shape文件是否属于点类型的
	                if (shapefilePoint.FeatureType == FeatureType.Point)
	                {
	                 
	                    shapefilePoint.Reproject(_projection);
	                   
                      
                        //加载每一个雨量站
                        preciptationList = new List<PreciptationStation>();
	                   
	                    //从点图形里面抽取顶点
	                    for (int i = 0; i < shapefilePoint.Features.Count; i++)
	                    {
	                        PreciptationStation prect = new PreciptationStation();
	                        // Attributes are read by position: column 0 is the id and column 1 the
	                        // precipitation. With one column or none, the station keeps its
	                        // initial values.
	                        if (shapefilePoint.DataTable.Columns.Count > 1)
                            {
	                            prect.id = shapefilePoint.Features[i].DataRow[0].ToString();
	                            String v = shapefilePoint.Features[i].DataRow[1].ToString();
	                            double x;
	                            // Text that does not parse as a number leaves the station's
	                            // initial precipitation in place instead of throwing.
	                            if (double.TryParse(v, out x))
	                            {
	                                prect.preciptation = Convert.ToDouble(v);
	                            }
                            }
	                        
	                        
	                        // Each coordinate overwrites x and y, so the station takes the last
	                        // coordinate of its last geometry; a plain point has exactly one.
	                        for (int j = 0; j < shapefilePoint.Features[i].NumGeometries; j++)
	                        {
	                            IBasicGeometry bg = shapefilePoint.Features[i].GetBasicGeometryN(j);
	                            IList<DotSpatial.Topology.Coordinate> cordlist = bg.Coordinates;
	                            for (int k = 0; k < cordlist.Count; k++)
	                            {
	                                DotSpatial.Topology.Coordinate cord = cordlist[k];

	                                prect.x = cord.X;
	                                prect.y = cord.Y;
	                                
	                            }
	                        }
	                        preciptationList.Add(prect);
	                    }
	                }
	            }
	        	// This catches both a non-point file (list still null) and a point file with no
	        	// features (empty list).
	        	if(preciptationList == null || preciptationList.Count==0)
	        	{
	        		MsgBox.Show("请选择点类型的Shape文件,并确保有数据.", Msg.Warning);
	                 txtPoint.Text = string.Empty;
	                 pointShapeFileName =string.Empty;
	                    return;
	        	}
	        	
	             pointShapeFileName = fileDialog.FileName;
	              txtPoint.Text= pointShapeFileName;

	            Log(pointShapeFileName);
	            
	            // The listing is rebuilt from scratch, so stations from an earlier file do not
	            // remain on screen.
	            pointRichTextBox.Clear();
	            pointRichTextBox.Text += "ID            X                          Y                 Preciptation\r\n";
                pointRichTextBox.Text += "-----------------------------------------------------------------------\r\n";
	            for (int i = 0; i < preciptationList.Count; i++)
                {
                    PreciptationStation p = preciptationList[i];
                    // Coordinates are shown with six decimals and precipitation with three; tabs
                    // separate the columns.
                    this.pointRichTextBox.Text += p.id + "\t\t" + p.x.ToString("f6") + "\t\t" + p.y.ToString("f6") + "\t\t" + p.preciptation.ToString("f3") + "\r\n";
                }


	        }
			}
			catch(Exception ex)
			{
				// Errors from opening, reprojecting or reading attributes are shown in a message
				// box rather than propagated.
				MsgBox.Show(ex.Message, Msg.Error);
			}
			
			
		} 

		
		 /// <summary>
		 /// Runs the whole Thiessen calculation: clip Voronoi cells to the catchment, weight
		 /// stations by area, write three shapefiles and report the mean.
		 /// </summary>
		 void calculateButton_Click(object sender, EventArgs e)
        {
            
		try{
        	
        	// The finally block restores the cursor, including after the early returns below,
        	// because they sit inside the try.
        	this.Cursor = System.Windows.Forms.Cursors.WaitCursor;


		    //检查流域面shape文件是否选择
            if (null==areaShapeFile)
            {
            	MsgBox.Show("请选择面类型的Shape文件,并确保有数据.", Msg.Warning);
                return;
            }
            // areaParts holds the catchment polygons used for clipping; areaCoords only serves the
            // corner count below.
            List<NetTopologySuite.Geometries.Coordinate> areaCoords = new List<NetTopologySuite.Geometries.Coordinate>();
            List<NetTopologySuite.Geometries.Geometry> areaParts = new List<NetTopologySuite.Geometries.Geometry>();

            if (areaShapeFile.FeatureType == FeatureType.Polygon)
            {
                for (int i = 0; i < areaShapeFile.Features.Count; i++)
                {
                	//计算流域的面积
                	totalarea=areaShapeFile.Features[i].Area();
                	
                    for (int j = 0; j < areaShapeFile.Features[i].NumGeometries; j++)
                    {
                        IBasicGeometry bg = areaShapeFile.Features[i].GetBasicGeometryN(j);
                        // The clip uses each part with its own shell and holes; the corners of
                        // all rings are gathered below only to be counted.
                        DotSpatial.Topology.Polygon part = (DotSpatial.Topology.Polygon)bg;
                        // The shell comes first and the holes follow, so rings[0] becomes the
                        // shell and the rest become holes; only X and Y are carried over.
                        var rings = new[] { part.Shell }.Concat(part.Holes).Select(r => NetTopologySuite.Geometries.Geometry.DefaultFactory.CreateLinearRing(r.Coordinates.Select(c => new NetTopologySuite.Geometries.Coordinate(c.X, c.Y)).ToArray())).ToList();
                        areaParts.Add(NetTopologySuite.Geometries.Geometry.DefaultFactory.CreatePolygon(rings[0], rings.Skip(1).ToArray()));
                        IList<DotSpatial.Topology.Coordinate> cordlist = bg.Coordinates;
                        // Count-1 drops the last coordinate, which repeats the first; a square
                        // stored as 5 coordinates yields 4 corners.
                        for (int k = 0; k < cordlist.Count-1; k++)
                        {
                            DotSpatial.Topology.Coordinate cord = cordlist[k];
                            double x = cord.X;
                            double y = cord.Y;
                            areaCoords.Add(new NetTopologySuite.Geometries.Coordinate(x, y));

                        }
                    }
                }
               
            }
            
        	// Fewer than three corners cannot enclose any area, so the calculation stops here with
        	// a warning.
        	if(areaCoords.Count<3)
        	{
        		MsgBox.Show("请选择面类型的Shape文件,并确保有数据.", Msg.Warning);
                    return;
        	}
            if (!(areaCoords.Count < 3))
            {
                // This re-closes the gathered corner list by repeating its first point; the early
                // return above guarantees at least three corners here.
                areaCoords.Add(new NetTopologySuite.Geometries.Coordinate(areaCoords[0].X, areaCoords[0].Y));
            }
            
            // Each station is copied into three forms: TriangleNet vertices for the line mesh,
            // DotSpatial point features, and NTS coordinates for the Voronoi cells.
            List<TriangleNet.Geometry.Vertex> vertexList = new List<TriangleNet.Geometry.Vertex>();
            FeatureSet fsPoints = new FeatureSet(FeatureType.Point);

            List<NetTopologySuite.Geometries.Coordinate> coordList = new List<NetTopologySuite.Geometries.Coordinate>();
            // If no station file was loaded, preciptationList is null here; the exception that
            // follows is shown by the outer catch.
            for (int i = 0; i < preciptationList.Count; i++)
            {
                PreciptationStation prect = preciptationList[i];


                vertexList.Add(new TriangleNet.Geometry.Vertex(prect.x, prect.y));

                DotSpatial.Topology.Coordinate c = new DotSpatial.Topology.Coordinate(prect.x, prect.y);
                DotSpatial.Data.Feature f = new Feature(c);
                fsPoints.Features.Add(f);

                NetTopologySuite.Geometries.Coordinate c1 = new NetTopologySuite.Geometries.Coordinate(prect.x, prect.y);
                coordList.Add(c1);
            }

            
            // A TriangleNet polygon holding only the station vertices, with no segments; it is
            // triangulated further down to produce Thiessen_Line.shp.
            TriangleNet.Geometry.Polygon pl = new TriangleNet.Geometry.Polygon(vertexList.Count);
            foreach (TriangleNet.Geometry.Vertex vertex in vertexList)
            {
                pl.Add(vertex);
            }


            VoronoiDiagramBuilder voroNoiGenerator = new VoronoiDiagramBuilder();


            voroNoiGenerator.SetSites(coordList.ToArray());
            // GetDiagram returns one polygon cell per site, gathered in a geometry collection.
            NetTopologySuite.Geometries.GeometryCollection polyList = (NetTopologySuite.Geometries.GeometryCollection)voroNoiGenerator.GetDiagram(NetTopologySuite.Geometries.Geometry.DefaultFactory);

            // Writes the unclipped cells, numbered from 1, as an intermediate output.
            FeatureSet fsVoronoi = new FeatureSet(FeatureType.Polygon);
            fsVoronoi.Projection = _projection;
            fsVoronoi.DataTable.Columns.Add(new DataColumn("FeatureId", typeof(Int32)));
            fsVoronoi.DataTable.Columns.Add(new DataColumn("ElementId", typeof(Int32)));

            int n = 0;
            foreach (NetTopologySuite.Geometries.Geometry geo in polyList.Geometries)
            {
                IList<DotSpatial.Topology.Coordinate> coordArray = new List<DotSpatial.Topology.Coordinate>();
                for (int i = 0; i < geo.Coordinates.Count() ; i++)
                {
                    DotSpatial.Topology.Coordinate c = new DotSpatial.Topology.Coordinate(geo.Coordinates[i].X, geo.Coordinates[i].Y);
                    coordArray.Add(c);
                }
                 
                IFeature f = new Feature(FeatureType.Polygon, coordArray);
                fsVoronoi.Features.Add(f);
                f.DataRow["FeatureId"] = n+1;
                f.DataRow["ElementId"] = n+1;
                n++;
            }

            String newShp = Path.Combine(Path.GetDirectoryName(areaShapeFileName), "voronoi.shp");

            // The second argument allows an existing voronoi.shp in the same folder to be
            // overwritten.
            fsVoronoi.SaveAs(newShp, true);
            Log("Voronoi图: " + newShp);

            NetTopologySuite.Geometries.GeometryFactory gf = NetTopologySuite.Geometries.Geometry.DefaultFactory;
            // Dissolves all catchment parts, holes included, into one geometry, so each cell needs
            // a single containment or intersection test.
            NetTopologySuite.Geometries.Geometry poly = gf.BuildGeometry(areaParts).Union();
                List<NetTopologySuite.Geometries.Geometry> geoList = new List<NetTopologySuite.Geometries.Geometry>();
                int id = -1;
                // Maps each clipped piece's position in geoList to its station's index; id starts
                // at -1, so the first piece gets key 0 and every key matches a geoList position.
                Dictionary<int, int> dataIdx = new Dictionary<int, int>();
                foreach (NetTopologySuite.Geometries.Geometry geo in polyList.Geometries)
                {
                     IList<DotSpatial.Topology.Coordinate> coordArray = new List<DotSpatial.Topology.Coordinate>();
                    for (int i = 0; i < geo.Coordinates.Count(); i++)
                    {
                        DotSpatial.Topology.Coordinate c = new DotSpatial.Topology.Coordinate(geo.Coordinates[i].X, geo.Coordinates[i].Y);
                        coordArray.Add(c);
                    }
                    
                     // The cell's coordinate ring becomes the shell of a new NTS polygon used for
                     // the station lookup and the clip.
                     NetTopologySuite.Geometries.Polygon poly1 = NetTopologySuite.Geometries.Geometry.DefaultFactory.CreatePolygon(geo.Coordinates);

                    // A cell whose station cannot be found is logged and skipped, so its area
                    // counts for no station.
                    int idStation = FindPrecitationIndex(poly1);
                    if (idStation == -1)
                    {
                        this.Log("无法找到对应的雨量站");
                        continue;
                    }

                    NetTopologySuite.Geometries.Geometry geoIntesect = null;

                    // A cell lying wholly inside the catchment is kept as it is, and no overlay is
                    // computed for it.
                    if (poly.Contains(poly1))
                    {
                        geoIntesect = poly1;
                        if (geoIntesect != null && !geoIntesect.IsEmpty)
                        {
                            id++;
                            geoList.Add(geoIntesect);
                            dataIdx[id] = idStation;

                        }
                    }
                    else if (poly.Intersects(poly1))
                    {
                        try
                        {
                            NetTopologySuite.Geometries.Geometry geoTest = poly1.Intersection(poly);
                            
                            geoIntesect = geoTest;
                                // Only polygonal results are kept; a result of any other type adds
                                // no piece.
                                if (geoTest.OgcGeometryType == NetTopologySuite.Geometries.OgcGeometryType.Polygon)
                                {
                                    geoIntesect = geoTest;
                                    if (geoIntesect != null && !geoIntesect.IsEmpty)
                                  {
                                      id++;
                                      geoList.Add(geoIntesect);
                                      dataIdx[id] = idStation;
    
                                  } 
                                }
                                else if(geoTest.OgcGeometryType == NetTopologySuite.Geometries.OgcGeometryType.MultiPolygon)
                                {
                                    NetTopologySuite.Geometries.MultiPolygon mpoly=(NetTopologySuite.Geometries.MultiPolygon)geoTest;
                                    foreach(NetTopologySuite.Geometries.Geometry g in mpoly.Geometries)
                                    {
                                        NetTopologySuite.Geometries.Polygon p=(NetTopologySuite.Geometries.Polygon)g;
                                            geoIntesect = p;
                                                if (geoIntesect != null && !geoIntesect.IsEmpty)
                                                {
                                                    id++;
                                                    geoList.Add(geoIntesect);
                                                    dataIdx[id] = idStation;
                
                                                } 
                                    }
                                    
                                    geoIntesect=null;
                                }
                            

                        }
                        catch (Exception)
                        {
                            // A failed overlay drops just this cell; the loop goes on with the
                            // next one.
                            geoIntesect = null;
                        }
                    }

                   
                } 

                // Schema of Thiessen.shp: station attributes plus its clipped area, the catchment
                // area and the weight.
                FeatureSet fs = new FeatureSet(FeatureType.Polygon);
                fs.Projection = _projection;
                fs.DataTable.Columns.Add(new DataColumn("id", typeof(String)));
                fs.DataTable.Columns.Add(new DataColumn("x", typeof(Double)));
                fs.DataTable.Columns.Add(new DataColumn("y", typeof(Double)));
                fs.DataTable.Columns.Add(new DataColumn("p", typeof(Double)));
                fs.DataTable.Columns.Add(new DataColumn("area", typeof(Double)));
                fs.DataTable.Columns.Add(new DataColumn("totalarea", typeof(Double)));
                fs.DataTable.Columns.Add(new DataColumn("weight", typeof(Double)));


                // Each calculation starts every station from no area, so a station that owns
                // no piece this time keeps nothing from an earlier catchment.
                foreach (PreciptationStation station in preciptationList)
                {
                    station.area = 0;
                    station.weight = 0;
                }
                n = 0;
                if (geoList.Count == 0)
                {
                    Log("无法生成正确的泰森多边形");
                }
                else
                {
                    // Each clipped piece becomes one feature; a station with several pieces gets
                    // several features, each carrying the station's summed area.
                    for (int i = 0; i < geoList.Count; i++)
                    {
                        NetTopologySuite.Geometries.Geometry g = geoList[i];
                        IList<DotSpatial.Topology.Coordinate> coordArray = new List<DotSpatial.Topology.Coordinate>();
                      
                        for (int j = 0; j < g.Coordinates.Count(); j++)
                        {
                            DotSpatial.Topology.Coordinate c = new DotSpatial.Topology.Coordinate(g.Coordinates[j].X, geoList[i].Coordinates[j].Y);
                            coordArray.Add(c);
                        }
                        IFeature f = new Feature(FeatureType.Polygon, coordArray);
                        fs.Features.Add(f);

                        // Direct lookup works because the dataIdx keys run from 0 to
                        // geoList.Count-1.
                        int idx = dataIdx[i];

                        Double areasum = 0;
                        // Sums every piece that belongs to the same station, recomputing each area
                        // with Feature.Area as was done for totalarea.
                        foreach (var item in dataIdx)
                        {
                            if (item.Value == idx)
                            {
                                IList<DotSpatial.Topology.Coordinate> coordArray1 = new List<DotSpatial.Topology.Coordinate>();
                                NetTopologySuite.Geometries.Geometry g1 = geoList[item.Key];
                                for (int j = 0; j < g1.Coordinates.Count() ; j++)
                                {
                                    DotSpatial.Topology.Coordinate c = new DotSpatial.Topology.Coordinate(g1.Coordinates[j].X, g1.Coordinates[j].Y);
                                    coordArray1.Add(c);
                                }
                                IFeature f1 = new Feature(FeatureType.Polygon, coordArray1);
                                areasum += f1.Area();
                            }
                        }
                        preciptationList[idx].area = areasum; 
                        preciptationList[idx].totalarea = totalarea;
                        if (preciptationList[idx].totalarea != 0)
                        {
                            // For example, pieces of 2 and 3 area units in a catchment of 20 give
                            // 5 / 20 = 0.25.
                            preciptationList[idx].weight = preciptationList[idx].area / preciptationList[idx].totalarea;
                        }
                        f.DataRow["id"] = preciptationList[idx].id;
                        f.DataRow["x"] = preciptationList[idx].x;
                        f.DataRow["y"] = preciptationList[idx].y;
                        f.DataRow["p"] = preciptationList[idx].preciptation;
                        f.DataRow["area"] = preciptationList[idx].area;
                        f.DataRow["totalarea"] = preciptationList[idx].totalarea;
                        f.DataRow["weight"] = preciptationList[idx].weight;
                        n++;
                    }
                    String strShapeFileName = Path.Combine(Path.GetDirectoryName(areaShapeFileName), "Thiessen.shp");
                    fs.SaveAs(strShapeFileName, true);
                    Log("泰森多边形文件: " + strShapeFileName);
                    // Stations still at zero area own no piece, so the sum finds nothing; their
                    // area and weight stay zero, but their totalarea is filled in for the report.
                    for (int i = 0; i < preciptationList.Count; i++)
                    {
                        if (preciptationList[i].area == 0)
                        {
                            Double areasum = 0;
                            foreach (var item in dataIdx)
                            {
                                if (item.Value == i)
                                {
                                    IList<DotSpatial.Topology.Coordinate> coordArray1 = new List<DotSpatial.Topology.Coordinate>();
                                    NetTopologySuite.Geometries.Geometry g1 = geoList[item.Key];
                                    for (int j = 0; j < g1.Coordinates.Count(); j++)
                                    {
                                        DotSpatial.Topology.Coordinate c = new DotSpatial.Topology.Coordinate(g1.Coordinates[j].X, g1.Coordinates[j].Y);
                                        coordArray1.Add(c);
                                    }
                                    IFeature f1 = new Feature(FeatureType.Polygon, coordArray1);

                                    areasum += f1.Area();
                                }
                            }
                            preciptationList[i].area = areasum;
                            preciptationList[i].totalarea = totalarea;
                            if (preciptationList[i].totalarea != 0)
                            {
                                preciptationList[i].weight = preciptationList[i].area / preciptationList[i].totalarea;
                            }

                        }
                    }
                    Double W = 0;
                    for (int i = 0; i < preciptationList.Count; i++)
                    {
                        W += preciptationList[i].weight;
                    }

                }

                // Builds a separate line shapefile of Voronoi edges with TriangleNet, independent
                // of the NTS cells used for the weights.
                FeatureSet fsThiessenLine = new FeatureSet(FeatureType.Line);
                fsThiessenLine.Projection = _projection;
                fsThiessenLine.DataTable.Columns.Add(new DataColumn("FeatureId", typeof(Int32)));
                fsThiessenLine.DataTable.Columns.Add(new DataColumn("ElementId", typeof(Int32)));


                ConstraintOptions options = new ConstraintOptions();
                QualityOptions qoptions = new QualityOptions();
                // Triangulates the station vertices with default constraint and quality options,
                // then builds the bounded Voronoi diagram of that mesh.
                Mesh mesh = (Mesh)pl.Triangulate(options, qoptions);
                VoronoiBase v = new BoundedVoronoi(mesh);

                RenderLayer layer = new RenderLayer();
                layer.SetPoints(v.Vertices.ToArray());
                layer.SetMesh(v.Edges);
                layer.IsEnabled = true;

                // pts is a flat array of x, y pairs and ids holds two vertex indices per edge, so
                // the edge count is half of ids.
                var pts = layer.Points.Data;
                var ids = layer.Indices.Data;
                int nMax = ids.Length / 2;

                PointF pt0 = new PointF();
                PointF pt1 = new PointF();

                for (int i = 0; i < nMax; i++)
                {
                    // An edge whose lookup or feature creation throws is skipped, and the
                    // remaining edges are still written.
                    try
                    {
                        // Vertex indices are doubled to reach x within pts. For example, ids 10
                        // and 11 read points at pts[20..21] and pts[22..23].
                        int c0 = 2 * ids[2 * i];
                        int c1 = 2 * ids[2 * i + 1];

                        // The render buffer holds floats, so the line endpoints carry single
                        // precision, unlike the double-precision Thiessen polygons.
                        pt0.X = pts[c0];
                        pt0.Y = pts[c0 + 1];

                        pt1.X = pts[c1];
                        pt1.Y = pts[c1 + 1];
                        
                        IList<DotSpatial.Topology.Coordinate> coordArray  = new List<DotSpatial.Topology.Coordinate>();
                        DotSpatial.Topology.Coordinate c = new DotSpatial.Topology.Coordinate(pt0.X, pt0.Y);
                        coordArray.Add(c);
                        DotSpatial.Topology.Coordinate c1n = new DotSpatial.Topology.Coordinate(pt1.X, pt1.Y);
                        coordArray.Add(c1n);
                        IFeature f = new Feature(FeatureType.Line, coordArray);
                        fsThiessenLine.Features.Add(f);
                        f.DataRow["FeatureId"] = i + 1;
                        f.DataRow["ElementId"] = i + 1;
                    }
                    catch
                    {
                    }
                }
                String shp2 = Path.Combine(Path.GetDirectoryName(areaShapeFileName), "Thiessen_Line.shp");
                fsThiessenLine.SaveAs(shp2, true);
                Log(shp2);

                // One row per station, including stations with zero weight.
                outputRichTextBox.Text += "---------------------------------------------------------------------------------------\r\n";
                this.outputRichTextBox.Text += "ID      X       Y    Preciptation    Weight     Area   TotalArea\r\n";
                outputRichTextBox.Text += "---------------------------------------------------------------------------------------\r\n";
                for (int i = 0; i < preciptationList.Count; i++)
                {
                    PreciptationStation p = preciptationList[i];
                    this.outputRichTextBox.Text += p.id + "\t" + p.x.ToString("f6") + "\t" + p.y.ToString("f6") + "\t" + p.preciptation.ToString("f3") + "\t" + p.weight.ToString("f3")
                        + "\t" + p.area.ToString("f3") + "\t" + p.totalarea.ToString("f3") + "\n"; 
                }

                // The mean is the sum of precipitation times weight. For example, 10 mm × 0.25 +
                // 20 mm × 0.75 = 17.5 mm. Weights are used as computed, without dividing by their
                // sum.
                preciptation = 0;
                for (int i = 0; i < preciptationList.Count; i++)
                {
                    preciptation += preciptationList[i].preciptation * preciptationList[i].weight;
                }
                outputRichTextBox.Text += "---------------------------------------------------------------------------------------\r\n";
                Log("面平均降雨量: " + preciptation.ToString("f3")+" mm");
                outputRichTextBox.Text += "---------------------------------------------------------------------------------------\r\n";


            }
        catch (Exception ex)
        {
            // Any failure in the calculation, including file writes, is reported in a message box
            // and ends the run.
            MsgBox.Show(ex.Message, Msg.Error);
        }
        finally
        {
        	 this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }
	
        /// <summary>
        /// Returns the index of the first station whose point lies strictly inside the polygon, or
        /// -1 if none does.
        /// </summary>
        private int FindPrecitationIndex(NetTopologySuite.Geometries.Polygon polygon)
        {
            int index = -1;
            for (int i = 0; i < preciptationList.Count; i++)
            {
                NetTopologySuite.Geometries.Coordinate c = new NetTopologySuite.Geometries.Coordinate(preciptationList[i].x, preciptationList[i].y);
                NetTopologySuite.Geometries.Geometry g = new NetTopologySuite.Geometries.GeometryFactory().CreatePoint(c);
                // Contains excludes the boundary, and the loop stops at the first match, so
                // stations sharing one cell are all credited to the earliest in the list.
                if (polygon.Contains(g))
                {
                    index = i;
                    break;
                }

            }
            return index;
        }


		
		/// <summary>
		/// Closes the form; the button's DialogResult set in InitializeComponent is what a caller
		/// using ShowDialog receives.
		/// </summary>
		void btnOK_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		
		/// <summary>
		/// Closes the form; the designer gives this button DialogResult.Cancel.
		/// </summary>
		void btnCancel_Click(object sender, EventArgs e)
		{
			 this.Close();
		}
		
	}
}
