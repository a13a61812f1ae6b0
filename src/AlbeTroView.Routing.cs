// Kept out of the build (see README): AlbeTroView members moved unchanged from AlbeTroView.LineVertices.cs. They need
// the router AlbeTro.Routing.KsRoute (QuickGraph, GeoAPI), which exists nowhere, and nothing calls them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuickGraph;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Serialization;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
		// Routing
		public void Routing()
		{
		    // Finds a shortest path over the selected line layer between the stored start point
		    // (_route_x1, _route_y1) and end point (_route_x2, _route_y2). It writes the path to a
		    // new shapefile next to the network file and adds that file to the map as a red line.
		    try{
                if (_map == null) {
                    return;
                }

                if (_map.Layers.Count == 0) {
                    return;
                }

                if ((_map.Layers.SelectedLayer as IMapLineLayer) == null) {
                    MsgBox.Show(KR.Get("请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!"), Msg.Warning);
                    return;
                }

                // A coordinate of exactly 0.0 counts as unset, so routing starts only when all
                // four values are nonzero. A clicked point with x or y equal to 0 is treated as
                // missing.
                if ((!(_route_x1 != 0.0 && _route_y1 != 0.0 && _route_x2 != 0.0 && _route_y2 != 0.0))) {
                    MsgBox.Show(KR.Get("请用鼠标左键点击地图选择路径起点，鼠标右键点击地图选择路径终点!"), Msg.Info);
                    return;
                }
                // The finally block restores the default cursor, and it also runs on each early
                // return below.
                Control.Cursor = Cursors.WaitCursor;
                AlbeTro.Routing.KsRoute ksRoute = new AlbeTro.Routing.KsRoute();

                // The selected layer is also stored in the shared _currentLayer field.
                _currentLayer = _map.Layers.SelectedLayer as IMapLineLayer;
                IMapFeatureLayer layer = _currentLayer;
                string layerFileName = string.Empty;
                // The router reads the network from disk at "<project folder>/<LegendText>.shp".
                // When no project folder is set, it uses the current working directory. Empty
                // legend text leaves the path empty, and the file check below then stops the run.
                if (!string.IsNullOrEmpty(layer.LegendText))
                {
                    string fileName = layer.LegendText + ".shp";
                    string layerPath = _appManager.SerializationManager.CurrentProjectDirectory;
                    if (string.IsNullOrEmpty(layerPath))
                        layerPath = Directory.GetCurrentDirectory();
                    layerFileName = Path.Combine(layerPath, fileName);
                }

                // A layer whose data is not a shapefile, such as one held in memory, is first
                // written to that path so the router has a file to read. A layer that is already a
                // shapefile is not rewritten, so its file must already be at that path.
                if (layer.DataSet as Shapefile == null)
                {
                    if (!string.IsNullOrEmpty(layerFileName)) {
                        if (layer.DataSet != null)
                        {
                            layer.DataSet.IndexMode = false;
                            layer.DataSet.SaveAs(layerFileName, true);
                        }
                    }
                } 
                SaveProject(false, false);
                ksRoute.ShapeFileName = layerFileName;
                if ((string.IsNullOrEmpty(ksRoute.ShapeFileName) || (!File.Exists(ksRoute.ShapeFileName)))) {
                    MsgBox.Show(KR.Get("File not exist.") + "\r\n" + ksRoute.ShapeFileName, Msg.Error);
                    return;
                }
                
                // .prj file.
                string prj2 = Path.ChangeExtension(ksRoute.ShapeFileName, ".prj");
                
                // The .prj next to the network shapefile is required because the clicked points
                // are reprojected into its coordinate system below.
                if (!File.Exists(prj2)) {
                	MsgBox.Show(KR.Get("File not exist.") + "\r\n" + prj2, Msg.Error);
                    return;
                }
                
                ksRoute.LoadTheBasicLayerIntoSharpMap(ksRoute.ShapeFileName);

                double fromX = 0.0;
                double fromY = 0.0;
                double toX = 0.0;
                double toY = 0.0;

                fromX = _route_x1;
                fromY = _route_y1;
                toX = _route_x2;
                toY = _route_y2;

                // The clicked points are in the map's projection. Each one is reprojected on its
                // own into the network file's projection, as one point starting at index 0, and
                // both calls reuse the same one-element Z array.
                double[] newPointStart = new double[] { fromX, fromY, 0 };
                double[] newPointZ = new double[1];
                ProjectionInfo pStart = _map.Projection;
                ProjectionInfo pEnd = ProjectionInfo.Open(prj2);
                Reproject.ReprojectPoints(newPointStart, newPointZ, pStart, pEnd, 0, 1);
                
                double[] newPointEnd = new double[] { toX, toY, 0 };
                Reproject.ReprojectPoints(newPointEnd, newPointZ, pStart, pEnd, 0, 1);
                fromX = newPointStart[0];
                fromY = newPointStart[1];
                toX = newPointEnd[0];
                toY = newPointEnd[1];
                
                // The engine's SourceLine and DestinationLine are read right after these
                // assignments, so both user points must be set before that check.
                ksRoute.TheRoutingEngine.UserSource = new GeoAPI.Geometries.Coordinate(fromX, fromY);
                ksRoute.TheRoutingEngine.UserDestination = new GeoAPI.Geometries.Coordinate(toX, toY);

                if ((ksRoute.TheRoutingEngine.SourceLine == null || ksRoute.TheRoutingEngine.DestinationLine == null)) {
                    MsgBox.Show(KR.Get("请用鼠标左键点击地图选择路径起点，鼠标右键点击地图选择路径终点。"), Msg.Info);
                    return;
                }
                
                ksRoute.Run();

                // ShortestPath is null when no route is found. In that case only a message is
                // shown and no file is written.
                GeoAPI.Geometries.ILineString resultPath = ksRoute.ShortestPath;

                if (resultPath != null) {
                	MsgBox.Show(resultPath.AsText(), Msg.Log);
                	// The path becomes a single line whose points are named by their index ("0",
                	// "1", ...) with Z 0.
                	List<WelvaFenLine> lines = new List<WelvaFenLine>();
                	WelvaFenLine line = new WelvaFenLine();
                	lines.Add(line);
                	int i;
                	// Enumerate points
                	for (i = 0; i < resultPath.Coordinates.Count(); i ++)
                	{
                	    double lon = (double)resultPath.Coordinates[i].X;
                	    double lan = (double)resultPath.Coordinates[i].Y;
                	    line.Add(new WelvaFenPoint(i.ToString(), lon, lan, 0.0));
                	}
                	
                	string errorMessage = string.Empty;
                	string extraMessage = string.Empty;
                	// The output takes the first free name. For roads.shp the candidates are
                	// roads_route.shp, then roads_1_route.shp, roads_2_route.shp and so on; only
                	// the .shp file is checked.
                	string newShapeFileName = ksRoute.ShapeFileName;
                	string outputFileName = Path.Combine(Path.GetDirectoryName(newShapeFileName),
                	                                     Path.GetFileNameWithoutExtension(newShapeFileName) + "_route.shp" );
                	int n = 1;
                	while (File.Exists(outputFileName))
                	{
                		outputFileName = Path.Combine(Path.GetDirectoryName(newShapeFileName),
                		                              Path.GetFileNameWithoutExtension(newShapeFileName) + "_" + n.ToString() + "_route.shp" );
                		n ++;
                	}
                	bool isOK = WelvaFenClass.Line2Shape(outputFileName, errorMessage, lines, ref extraMessage);
                	// The network's .prj is copied next to the new shapefile, because the route
                	// coordinates were written in that coordinate system.
                	string newProj = Path.ChangeExtension(outputFileName, ".prj");
					File.Copy(prj2, newProj);
					// Add shapefile to map.
					IMapFeatureLayer layer2 = AddShapeLayer(outputFileName);
                	// When the layer is added, its data is saved again to the same path and drawn
                	// as a red line of width 2.
                	if (layer2 != null)
                	{
                		layer2.DataSet.IndexMode = false;
                		layer2.DataSet.SaveAs(outputFileName, true);
                		LineSymbolizer symbolizer = layer2.Symbolizer as LineSymbolizer;
                		if (symbolizer != null) {
                			symbolizer.SetFillColor(Color.Red);
                			symbolizer.SetWidth(2.0);
                		}
						_map.Refresh();
                	}
                	MsgBox.Show("找到路径!" + "\r\n" + "图层名称: " + outputFileName, Msg.Info);
                } else {
            		MsgBox.Show(KR.Get("没有找到路径!"), Msg.Info);
                }

                // The completion notice goes to both the log and the status bar, whether or not a
                // path was found.
                MsgBox.Show(KR.Get("Routing finished."), Msg.Log);
                MsgBox.Show(KR.Get("Routing finished."), Msg.Status);
			} catch (Exception ex) {
				MsgBox.Show(ex.Message, Msg.Error);
			} finally {
				Control.Cursor = Cursors.Default;
			}
		}
		
		// MapMatch
		public void MapMatch()
		{
		    // Chains shortest paths over the selected line network through the points of a visible
		    // point layer, in stored order: point 1 to 2, then 2 to 3, and so on. All legs are
		    // added to one output line, which is written as a new route shapefile and added to the
		    // map.
		    try{
			if (_map == null) {
				return;
			}
                Control.Cursor = Cursors.WaitCursor;
			Control.Cursor = Cursors.WaitCursor;
            // A single router is loaded once and reused for every pair of consecutive points.
            AlbeTro.Routing.KsRoute ksRoute = new AlbeTro.Routing.KsRoute();
			if ((_map.Layers.SelectedLayer as IMapLineLayer) == null) {
                MsgBox.Show(KR.Get("请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!"), Msg.Warning);
				return;
			}

            _currentLayer = _map.Layers.SelectedLayer as IMapLineLayer;
            IMapFeatureLayer layer = _currentLayer;
            // The network file path and the save step follow the same rules as in Routing:
            // "<project folder or working directory>/<LegendText>.shp", written first if the layer
            // is not already a shapefile.
            string layerFileName = string.Empty;
            if (!string.IsNullOrEmpty(layer.LegendText))
            {
                string fileName = layer.LegendText + ".shp";
                string layerPath = _appManager.SerializationManager.CurrentProjectDirectory;
                if (string.IsNullOrEmpty(layerPath))
                    layerPath = Directory.GetCurrentDirectory();
                layerFileName = Path.Combine(layerPath, fileName);
            }

            if (layer.DataSet as Shapefile == null)
            {
                if (!string.IsNullOrEmpty(layerFileName)) {
                    if (layer.DataSet != null)
                    {
                        layer.DataSet.IndexMode = false;
                        layer.DataSet.SaveAs(layerFileName, true);
                    }
                }
            }  
            SaveProject(false, false);
            ksRoute.ShapeFileName = layerFileName;

            if ((string.IsNullOrEmpty(ksRoute.ShapeFileName) || (!File.Exists(ksRoute.ShapeFileName)))) {
                MsgBox.Show(KR.Get("File not exist.") + "\r\n" + ksRoute.ShapeFileName, Msg.Error);
                return;
            }

            // .prj file.
            string prj2 = Path.ChangeExtension(ksRoute.ShapeFileName, ".prj");

            if (!File.Exists(prj2))
            {
                MsgBox.Show(KR.Get("File not exist.") + "\r\n" + prj2, Msg.Error);
                return;
            }

            ksRoute.LoadTheBasicLayerIntoSharpMap(ksRoute.ShapeFileName);

            // Find Point layer.
            IMapPointLayer[] pointLayers = _map.GetPointLayers();
            // The chosen layer is the first from GetPointLayers whose legend text matches that of
            // a visible MapPointLayer with nonempty legend in the application map's layers. The
            // inner break leaves only the inner loop, and the check after it ends the outer
            // search.
            IMapPointLayer pointLayer = null;
            foreach (IMapPointLayer tmpPointLayer in pointLayers)
            {
                if (tmpPointLayer.LegendText == null)
                {
                    continue;
                }
                foreach (IMapLayer item0 in _appManager.Map.Layers)
                {
                    MapPointLayer itemc = item0 as MapPointLayer;
                    if (itemc != null)
                    {
                        if (!string.IsNullOrEmpty(itemc.LegendText)) {
                            if (itemc.IsVisible) {
                                if (itemc.LegendText == tmpPointLayer.LegendText)
                                {
                                    pointLayer = tmpPointLayer;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (pointLayer != null) {
                    break;
                }
            }

            if (pointLayer == null) {
                MsgBox.Show(KR.Get("没有找到合适的'点'类型的图层。"), Msg.Warning);
                return;
            }

            List<WelvaFenLine> lines = new List<WelvaFenLine>();
            WelvaFenLine line = new WelvaFenLine();
            lines.Add(line);
            // Coordinates of all features are flattened in feature order, so a multipoint adds
            // each of its points in turn. Features A (one point) and B (two points) give the
            // sequence A, B1, B2, which makes two legs.
            List<Coordinate> cEnds = new List<Coordinate>();
            foreach(IFeature item in pointLayer.DataSet.Features)
            {
                for (int j = 0; j < item.Coordinates.Count; j ++)
                {
                    cEnds.Add(item.Coordinates[j]);
                }
            }
            // With fewer than two points there is no leg to route.
            if (cEnds.Count < 2) {
                MsgBox.Show(KR.Get("'点'类型的图层中至少需要二个点以上： " + pointLayer.LegendText), Msg.Info);
                return;
            }


            // For n points there are n-1 legs. Both ends of each leg are reprojected into the
            // network's projection, as in Routing.
            for (int k = 0; k < cEnds.Count - 1; k ++)
            {
                Coordinate mapMatchStart = cEnds[k];
                Coordinate mapMatchEnd = cEnds[k + 1];

                double fromX = mapMatchStart.X;
                double fromY = mapMatchStart.Y;
                double toX = mapMatchEnd.X;
                double toY = mapMatchEnd.Y;

                double[] newPointStart = new double[] { fromX, fromY, 0 };
                double[] newPointZ = new double[1];
                ProjectionInfo pStart = _map.Projection;
                ProjectionInfo pEnd = ProjectionInfo.Open(prj2);
                Reproject.ReprojectPoints(newPointStart, newPointZ, pStart, pEnd, 0, 1);
                
                double[] newPointEnd = new double[] { toX, toY, 0 };
                Reproject.ReprojectPoints(newPointEnd, newPointZ, pStart, pEnd, 0, 1);
                fromX = newPointStart[0];
                fromY = newPointStart[1];
                toX = newPointEnd[0];
                toY = newPointEnd[1];

                ksRoute.TheRoutingEngine.UserSource = new GeoAPI.Geometries.Coordinate(fromX, fromY);
                ksRoute.TheRoutingEngine.UserDestination = new GeoAPI.Geometries.Coordinate(toX, toY);
            
                // If either end of any leg cannot be placed, the whole method returns without
                // writing anything, and the legs already found are dropped.
                if ((ksRoute.TheRoutingEngine.SourceLine == null || ksRoute.TheRoutingEngine.DestinationLine == null))
                {
                    MsgBox.Show(KR.Get("没有找到路径，可能采样点距离道路太远。"), Msg.Info);
                    return;
                }
                
                ksRoute.Run();

                GeoAPI.Geometries.ILineString resultPath = ksRoute.ShortestPath;

                // A leg with no path only shows a message and the loop moves on. The next leg's
                // points then follow the previous leg's points directly. Point names restart at
                // "0" for each leg, so names repeat along the combined line.
                if (resultPath != null) {
            	MsgBox.Show(resultPath.AsText(), Msg.Log);
            	for (int i = 0; i < resultPath.Coordinates.Count(); i ++)
            	{
            	    double lon = (double)resultPath.Coordinates[i].X;
            	    double lan = (double)resultPath.Coordinates[i].Y;
            	    line.Add(new WelvaFenPoint(i.ToString(), lon, lan, 0.0));
            	}
                } else {
            		MsgBox.Show(KR.Get("没有找到路径!"), Msg.Info);
                }
            }
            
            string errorMessage = string.Empty;
            string extraMessage = string.Empty;
            string newShapeFileName = ksRoute.ShapeFileName;
            // Output naming, .prj copying and styling match Routing: the first free "_route" or
            // "_n_route" name next to the network file.
            string outputFileName = Path.Combine(Path.GetDirectoryName(newShapeFileName),
                                                    Path.GetFileNameWithoutExtension(newShapeFileName) + "_route.shp" );
            int n = 1;
            while (File.Exists(outputFileName))
            {
                outputFileName = Path.Combine(Path.GetDirectoryName(newShapeFileName),
                                                Path.GetFileNameWithoutExtension(newShapeFileName) + "_" + n.ToString() + "_route.shp" );
                n ++;
            }
            bool isOK = WelvaFenClass.Line2Shape(outputFileName, errorMessage, lines, ref extraMessage);
            string newProj = Path.ChangeExtension(outputFileName, ".prj");
            File.Copy(prj2, newProj);
            // Add shapefile to map.
            IMapFeatureLayer layer2 = AddShapeLayer(outputFileName);
            if (layer2 != null)
            {
                layer2.DataSet.IndexMode = false;
                layer2.DataSet.SaveAs(outputFileName, true);
                LineSymbolizer symbolizer = layer2.Symbolizer as LineSymbolizer;
                if (symbolizer != null) {
                    symbolizer.SetFillColor(Color.Red);
                    symbolizer.SetWidth(2.0);
                }
                _map.Refresh();
            }
                
            // This message is shown even when some legs found no path, and in that case the
            // written line has fewer points.
            MsgBox.Show("找到路径!" + "\r\n" + "图层名称: " + outputFileName, Msg.Info);
            MsgBox.Show(KR.Get("MapMatch finished."), Msg.Log);
            MsgBox.Show(KR.Get("MapMatch finished."), Msg.Status);
			} catch (Exception ex) {
				MsgBox.Show(ex.Message, Msg.Error);
			} finally {
				Control.Cursor = Cursors.Default;
			}
        }
	}
}
