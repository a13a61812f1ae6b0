/*
 * Map tool actions for the view, each working on the shared `_map` field and returning early when
 * no map is set. The identify, find, measure and clipboard actions check the selected layer or
 * stored text, then switch the map's function mode or open a dialog, and report exceptions in a
 * message box. Distance and area helpers turn raw coordinate differences into meters from the map
 * projection's unit, or a meters-per-degree factor for geographic maps. `DrawDrainage` builds
 * arrowed segments through `DrawLine` and `LinkLinePoints`, each segment becoming its own line
 * layer on the map and the overview map.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Serialization;
using DotSpatial.Symbology;
using DotSpatial.Symbology.Forms;
using DotSpatial.Topology;
using DotSpatial.Topology.Algorithm;
using ICSharpCode.SharpDevelop.Gui;
using DotSpatial.Plugins.WebMap;
using DotSpatial.Projections.ProjectedCategories;
using DotSpatial.Plugins.Measure;
using System.Drawing;
using Newtonsoft.Json;

namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
		/// <summary>
		/// Switches the map to Info mode only when the selected layer is a point layer; otherwise
		/// it shows a message and leaves the mode unchanged.
		/// </summary>
		public void Identify_Point()
		{
			try
			{
				if (_map == null) return;
				
				if (_map.Layers.SelectedLayer==null)
				{
					MsgBox.Show(KR.Get("请先选择一个图层。"), Msg.Info);
					return;
				}
				
				MapPointLayer ml = _map.Layers.SelectedLayer as MapPointLayer;
				if (ml==null)
				{
					MsgBox.Show(KR.Get("请先选择一个节点图层。"), Msg.Info);
					return;
				}
				
				_map.FunctionMode =  FunctionMode.Info;
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		/// <summary>
		/// Same check as `Identify_Point`, but it needs a line layer before Info mode is set.
		/// </summary>
		public void Identify_Line()
		{
			try
			{
				if (_map == null) return;
				
				if (_map.Layers.SelectedLayer==null)
				{
					MsgBox.Show(KR.Get("请先选择一个图层。"), Msg.Info);
					return;
				}
				
				MapLineLayer ml = _map.Layers.SelectedLayer as MapLineLayer;
				if (ml==null)
				{
					MsgBox.Show(KR.Get("请先选择一个管线图层。"), Msg.Info);
					return;
				}
				
				_map.FunctionMode =  FunctionMode.Info;
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		public void Find()
		{
			try
			{
				if (_map == null) return;

				// Uses the first layer in `GetAllLayers` order whose `IsSelected` is set. If that
				// layer is not a feature layer, `featureLayer` stays null and the message below is
				// shown.
				List<ILayer> alllayer = _map.GetAllLayers();
				IFeatureLayer featureLayer = null;
				
                foreach (ILayer il in alllayer)
				{
                    if (il.IsSelected)
                    {
                        featureLayer = il as IFeatureLayer;
                        break;
                    }
				}
				if (featureLayer == null)
				{
					string message = KR.Get("Please select a feature layer.");
					MessageBox.Show(null, message, KR.Get("Information"),
					                MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				SQLExpressionDialog dialog = new SQLExpressionDialog();
				// The dialog gets the loaded attribute table when there is one; otherwise it reads
				// attributes through the dataset as an attribute source.
				if (featureLayer.DataSet.AttributesPopulated)
					dialog.Table = featureLayer.DataSet.DataTable;
				else
					dialog.AttributeSource = (IAttributeSource)featureLayer.DataSet;
				
				if (dialog.ShowDialog() == DialogResult.Cancel)
				{
					return;
				}
				// A blank expression leaves the selection unchanged. A bad query is reported with
				// its own message here rather than through the outer handler.
				if(!string.IsNullOrWhiteSpace(dialog.Expression))
				{
					try
					{
						featureLayer.SelectByAttribute(dialog.Expression);
					}
					catch (Exception ex)
					{
						MessageBox.Show(KR.Get("The syntax of that query isn't quite right: \n") + ex.Message);
					}
				}
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		public void Measure()
		{
			try
			{
				if (_map == null) return;
				
			    // A new measure function is made on each call. Custom mode and the cross cursor
			    // are set before `Activate`, so the measure tool gets the mouse input.
			    MapFunctionMeasure mfm = new MapFunctionMeasure(_map);
			    if (!_map.MapFunctions.Contains(mfm))
			    	_map.MapFunctions.Add(mfm);
			    _map.FunctionMode = FunctionMode.Custom;
			    _map.Cursor = Cursors.Cross;
			    
			    mfm.Activate();
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		
		public void SetClipBoardLonLat()
		{
			try
			{
				if (_map == null) return;
				
				// Only non-empty text is copied, so a null or empty value leaves the clipboard as
				// it was.
				if (!string.IsNullOrEmpty(_ClipBoardLonLat))
					Clipboard.SetText(_ClipBoardLonLat);
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		public void SetClipBoardXY()
		{
			try
			{
				if (_map == null) return;
				
				// Same rule as `SetClipBoardLonLat`, for the projected XY text.
				if (!string.IsNullOrEmpty(_ClipBoardXY))
					Clipboard.SetText(_ClipBoardXY);
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		
		public void Georeference()
		{
			try
			{
				if (_map == null) return;
				
				// 空间校准的控制点窗体，校准时改写选中图像图层的世界文件
				if (!(_map.Layers.SelectedLayer is MapRasterLayer))
				{
					MsgBox.Show(KR.Get("Please select a feature layer."), Msg.Warning);
					return;
				}
				// `SpatialAdjustment` must run first, because it creates the new
				// `spatialAdjustForm` that gets the title below.
				SpatialAdjustment();
				spatialAdjustForm.Text = "地理配准";
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		public void SpatialAdjustment()
		{
			// The working directory is saved here and restored at the end, so a change made while
			// the form is being set up does not last after this call.
			string curDir = Directory.GetCurrentDirectory();
			try
			{
				if (_map == null) return;
				
				// The cross cursor is shown only while the form is being created; the `finally`
				// block puts back the default cursor.
				Control.Cursor = Cursors.Cross;
				spatialAdjustForm = new AlbeTroSpatialAdjustmentForm();
				AlbeTroSAM = true;
				spatialAdjustForm.hideStu = false;
				spatialAdjustForm.Show();
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
			finally
			{
				if (_map != null)
					Control.Cursor = Cursors.Default;
			}
			Directory.SetCurrentDirectory(curDir);
		}
		
		bool copyShapeFileRelatedSldFile(string srcShapeFileName,string dstShapeFileName)
		{
			try
			{
				// The whole path is lowercased and every ".shp" is replaced, so
				// "C:\Data\Roads.SHP" gives "c:\data\roads.sld". Returns false when there is no
				// source file or when the copy throws, for example if the target already exists.
				string srcSldFile = srcShapeFileName.ToLower().Replace(".shp",".sld");
				string dstSldFile = dstShapeFileName.ToLower().Replace(".shp",".sld");
				if (File.Exists(srcSldFile))
				{
					File.Copy(srcSldFile,dstSldFile);
					return true;
				}
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		public IMap Map {
			get {
				return _map;
			}
			set {
				// A value that is not a `Map` sets `_map` to null, and the tool methods then
				// return without doing anything.
				_map = value as Map;
			}
		}
		
		public string GetTimeStr()
		{
			// Builds a "yyyy-MM-dd HH:mm:ss" style string. Each part is padded to two digits, so 5
			// minutes becomes "05".
			string now_time_str = DateTime.Now.Year.ToString()+"-"+
				(DateTime.Now.Month.ToString().PadLeft(2,'0'))+"-"+
				(DateTime.Now.Day.ToString().PadLeft(2,'0'))+" "+
				(DateTime.Now.Hour.ToString().PadLeft(2,'0'))+":"+
				(DateTime.Now.Minute.ToString().PadLeft(2,'0'))+":"+
				(DateTime.Now.Second.ToString().PadLeft(2,'0'));
			return now_time_str;
		}
		
		// Calculate the distance between two points
		public double GetDist(Coordinate c1, Coordinate c2)
		{
			double dx = Math.Abs(c2.X - c1.X);
			double dy = Math.Abs(c2.Y - c1.Y);
			double dist;
			
			if (Map.Projection != null)
			{
				// Example: from (0, 60) to (1, 60) the middle latitude is 60, cos is 0.5, so dx
				// becomes 0.5 degrees and the distance is 0.5 × MetersPerDegree.
				if (Map.Projection.IsLatLon) // geographic  
				{
					// Scale the longitude difference by the cosine of the middle latitude
					double ys = (c2.Y + c1.Y) / 2;
					double cosys = Math.Cos(ys * Math.PI / 180);
					
					dx = dx * cosys;
					dist = Math.Sqrt(dx * dx + dy * dy);
					// The result so far is in degrees and is scaled by MetersPerDegree into ground
					// distance.
					dist = dist * MetersPerDegree;
				}
				else
				{
					// In a projected map the distance is scaled by the unit's meters. For example,
					// (0,0) to (3,4) in meter units gives 5.
					dist = Math.Sqrt(dx * dx + dy * dy);
					dist = dist * Map.Projection.Unit.Meters;
				}
			}
			else {
				// With no projection the distance stays in raw map units.
				dist = Math.Sqrt(dx * dx + dy * dy);
			}
			return Math.Round(dist, 4);
		}
		
		// Calculate the current polygon area
		private double GetArea(List<Coordinate> tempPolygon)
		{
			// The signed area's sign depends on the ring's winding direction, so the absolute
			// value is used. The ring is scaled by the square of the unit factor; for example,
			// feet (0.3048) multiply the area by about 0.0929.
			double area = Math.Abs(CgAlgorithms.SignedArea(tempPolygon));
			
			if (Map.Projection != null)
			{
				if (Map.Projection.IsLatLon) // geographic
				{
					// Degrees squared are converted to square meters, as the projected branch
					// gives, with a fixed factor that does not depend on latitude, so the scale
					// is set by the meters per degree at the equator.
					area *= MetersPerDegree * MetersPerDegree;  // 111319.5 ^ 2
				}
				else
					area *= Map.Projection.Unit.Meters * Map.Projection.Unit.Meters;
			}
			return area;
		}
		
		/// <summary>
		/// Draws each key→value pair as a line from start to end, plus a two-barb arrowhead at the
		/// end. Each call to `DrawLine` adds a separate layer.
		/// </summary>
		private void DrawDrainage(double size,Dictionary<DotSpatial.Topology.Point, DotSpatial.Topology.Point> drainage, int drawLineWidth, Color drawLineColor)
		{
			foreach (KeyValuePair<DotSpatial.Topology.Point, DotSpatial.Topology.Point> kv1 in drainage)
			{
				DotSpatial.Topology.Point start = kv1.Key;
				DotSpatial.Topology.Point end = kv1.Value;
				//绘制主管线
				List<DotSpatial.Topology.Point> pointList1 = new List<DotSpatial.Topology.Point>();
				pointList1.Add(new DotSpatial.Topology.Point(start.X, start.Y));
				pointList1.Add(new DotSpatial.Topology.Point(end.X, end.Y));
				DrawLine(pointList1, drawLineWidth, drawLineColor);
				
				//绘制箭头尖
				double angle;
				// For a horizontal segment the angle is set directly: 0.5π makes sin=1 and cos=0,
				// so the barbs point along +X, back toward a start that lies to the right of the
				// end.
				if (start.Y == end.Y)
				{
					if (start.X > end.X)
					{
						angle = 0.5 * Math.PI;
					}
					else
					{
						angle = 1.5 * Math.PI;
					}
				}
				else
				{
					// The angle is measured from the +Y axis toward the start point, so adding
					// size × (sin, cos) to the end moves back along the line.
					angle = Math.Atan2(start.X-end.X, start.Y-end.Y);
				}
				//计算箭头

				double angle1 = angle + 0.3141592653589793;
				// The two barbs sit at a fixed angle on either side of the line's direction.
				double angle2 = angle - 0.3141592653589793;
				// Barb length grows with the square root of the line width. For example, size 20
				// and width 4 give 20 × 2 / 20 = 2 map units.
				double size1 = size*Math.Sqrt(drawLineWidth)/20;
				//二级管线箭头
				List<DotSpatial.Topology.Point> pointList2 = new List<DotSpatial.Topology.Point>();
				//点1： End+{Size*Sin(&箭头2角),Size*Cos(&箭头2角)}
				pointList2.Add(new DotSpatial.Topology.Point(end.X + size1 * Math.Sin(angle1), end.Y + size1 * Math.Cos(angle1)));
				//点2： End+{0,0}
				pointList2.Add(new DotSpatial.Topology.Point(end.X, end.Y));
				//点3： End+{Size*Sin(&箭头1角),Size*Cos(&箭头1角)}
				pointList2.Add(new DotSpatial.Topology.Point(end.X + size1 * Math.Sin(angle2), end.Y + size1 * Math.Cos(angle2)));
				//绘制箭头
				DrawLine(pointList2, drawLineWidth, drawLineColor);
				
			}
		}
		
		private void DrawLine(List<DotSpatial.Topology.Point> pointList, int width, Color color)
		{
			// An empty list adds no layer.
			if (pointList.Count == 0) return;
            FeatureSet lineSet = new FeatureSet(DotSpatial.Topology.FeatureType.Line);
            lineSet.Name = "line feature";
            // Every drawn line is tagged with the WGS1984 geographic projection, whatever the
            // map's own projection is.
            lineSet.Projection = KnownCoordinateSystems.Geographic.World.WGS1984;
            DotSpatial.Data.Shape lineShp = LinkLinePoints(pointList);
            IFeature lineFeature = new Feature(lineShp);
            lineSet.Features.Add(lineFeature);
            
            lineSet.UpdateExtent();
            _map.Layers.Add(lineSet);
			
			// The same `FeatureSet` object is added to the overview map's layers, but only when
			// the overview pad exists.
			if (AlbeTroService.GetAlbeTroOverviewPad ()!=null) {
				// The drawn line is shown in the overview map as well.
				AlbeTroService.GetAlbeTroOverviewPad()._overviewMap.Layers.Add(lineSet);
			}
		}
		
		// Create a linestring from the list of verticies
		private DotSpatial.Data.Shape LinkLinePoints(List<DotSpatial.Topology.Point> pointList)
		{
			// Create a line shape
			DotSpatial.Data.Shape shp = new DotSpatial.Data.Shape(DotSpatial.Topology.FeatureType.Line);
            int vertCnt = pointList.Count;
            // Extract coordinates from the list verticies
            // --create an array of (x,y) pairs double the size
            double[] pts = new double[vertCnt * 2];

            // The vertices are stored as interleaved x,y pairs. Three points give six doubles:
            // x0,y0,x1,y1,x2,y2.
            for (int i = 0; i < vertCnt; i++)
            {
                pts[2 * i] = pointList[i].X;
                pts[(2 * i) + 1] = pointList[i].Y;
            }

            // Build a "part" for the Shape object
            PartRange prt = new PartRange(DotSpatial.Topology.FeatureType.Line);
            
            // A single part covers all vertices, so the shape is one continuous polyline.
            prt.NumVertices = vertCnt;
            shp.Range.Parts.Add(prt);

            // Assign the line coordinate vertices to the Shape geometry
            shp.Vertices = pts;

            return shp;
		}
		
		public void MapToJpg()
		{
			try
			{
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.Filter = "Jpg file (*.jpg)|*.jpg";
				sfd.InitialDirectory = AppDir;
				sfd.RestoreDirectory = true;
				if (sfd.ShowDialog() == DialogResult.OK)
				{
					// The map's current buffered image is saved as JPEG. If that image is not a
					// `Bitmap`, the cast gives null and the resulting exception is shown by the
					// handler below.
					var oBitmap = Map.BufferedImage as System.Drawing.Bitmap;
					oBitmap.Save(sfd.FileName, ImageFormat.Jpeg);
				}
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		
	}
}
