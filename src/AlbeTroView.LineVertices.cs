/*
 * Edits vertices of line features in the map's selected line layer, using the map's ray selection
 * region to pick the vertices involved. Deleting takes the first region vertex of the first
 * selected feature, finds the first line in the layer with a vertex at exactly that position, and
 * removes that vertex there. Equalizing moves every layer vertex that matches a region vertex of
 * the other selected features onto one region vertex of the first selected feature. The mouse-up
 * handler stores left and right click positions in geographic units and, while point adding is on,
 * hands the left click on to the add-point routine.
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
using DotSpatial.Serialization;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
		// delete point from line.
		public void DeletePointFromLine()
		{
			try {
				if (_map == null) {
					return;
				}
				if (_map.Layers.Count == 0) {
					return;
				}
				IMapLineLayer aLayer = _map.Layers.SelectedLayer as IMapLineLayer;
				if (aLayer == null) {
					MsgBox.Show(KR.Get("请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!"), Msg.Warning);
					return;
				}
				double selectedPoint_X = 0.0;
				double selectedPoint_Y = 0.0;
				bool bFound = FindSelectedPoint(aLayer, ref selectedPoint_X, ref selectedPoint_Y);
				if (!bFound) {
					MsgBox.Show(KR.Get("没有找到被删除的点, 请使用'选择'工具栏的功能来选择合适的区域."), Msg.Warning);
					return;
				}
				int ln = -1;
				int coordinateNo = -1;
				Coordinate coordinate = new Coordinate(selectedPoint_X, selectedPoint_Y);
				// The search covers every feature of the dataset, not only the selected one, and
				// stops at the first exact X/Y match, so when lines share a vertex the earliest
				// line in dataset order is the one edited.
				for (int i = 0; i < aLayer.DataSet.Features.Count; i ++) {
					LineString lineString = aLayer.DataSet.Features[i].BasicGeometry as LineString;
					if (lineString != null) {
						for (int k = 0; k < aLayer.DataSet.Features[i].Coordinates.Count; k ++) {
							if (aLayer.DataSet.Features[i].Coordinates[k].X == selectedPoint_X && aLayer.DataSet.Features[i].Coordinates[k].Y == selectedPoint_Y)
							{
								coordinateNo = k;
								ln = i;
								break;
							}
						}
					}
					if (ln >= 0) {
						break;
					}
				}
				if (ln == -1) {
					return;
				}
				
				if (coordinate == null) {
					return;
				}
				
				// remove the coordinate from list.
				LineString l = aLayer.DataSet.Features[ln].BasicGeometry as LineString;
				
				if (l == null) {
					return;
				}
				if (l.Coordinates.Count() < 1) {
					return;
				}
				// Lines with fewer than three vertices are left unchanged, so a deletion never
				// leaves fewer than two points; for example, a 3-vertex line drops to 2, but a
				// 2-vertex line keeps both.
				if (l.Coordinates.Count() < 3) {
					return;
				}
				if (coordinateNo != -1) {
					aLayer.DataSet.Features[ln].Coordinates.RemoveAt(coordinateNo);
					// The vertex cache, the extent, the layer and the map are all refreshed so the
					// removed point neither shows nor counts toward the layer bounds.
					aLayer.DataSet.InvalidateVertices();
					aLayer.DataSet.UpdateExtent();
					aLayer.Invalidate();
					_map.Invalidate();
				}
			} catch (Exception ex) {
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		
		// Map Mouse Up.
		void _map_MouseUp(object sender, MouseEventArgs e)
		{
			_map.ChinaRayZoomLevel = GetZoomLevel(_map);
			GeoMouseArgs arg = new GeoMouseArgs(e, _map);
			if (e.Button == System.Windows.Forms.MouseButtons.Left) {
				// The left click position is stored whether or not point adding is active.
				_route_x1 = arg.GeographicLocation.X;
				_route_y1 = arg.GeographicLocation.Y;
				
				if (AddPointToLineFlag) {
					AddPointToLineX = arg.GeographicLocation.X;
					AddPointToLineY = arg.GeographicLocation.Y;
					AddPointToLineExecute();
				}
				
			} else if (e.Button == System.Windows.Forms.MouseButtons.Right) {
				// A right click sets the second route position, the counterpart of the left-click
				// one.
				_route_x2 = arg.GeographicLocation.X;
				_route_y2 = arg.GeographicLocation.Y;
			}
			
			return;
		}
		
		// Find selected point.
		public bool FindSelectedPoint(IMapLineLayer fl, ref double x, ref double y)
		{
			// When this is false, the method returns false and leaves x and y unchanged.
			if (fl.IsWithinLegendSelection()) {
				// Only find the first point.
				List<IFeature> selectedFL = fl.Selection.ToFeatureList();
				if (selectedFL != null) {
					if (selectedFL.Count >= 1) {
						// Only the first selected feature is searched.
						for (int j = 0; j < selectedFL[0].BasicGeometry.Coordinates.Count; j ++) {
							Coordinate c = selectedFL[0].BasicGeometry.Coordinates[j];
							// Vertices are tested in index order, so the lowest-index vertex
							// inside the region is returned.
							if (Map.RaySelectionRegion.Contains(selectedFL[0].BasicGeometry.Coordinates[j])) {
								x = c.X;
								y = c.Y;
								return true;
							}	
						}
					}	
				}
			}
			return false;
		}
		
		// Point Equalize.
		public void PointEqualize()
		{
			try {
				if (_map == null) {
					return;
				}

				IMapLineLayer aLayer = null;

				aLayer = _map.Layers.SelectedLayer as IMapLineLayer;
				if (aLayer == null) {
					MsgBox.Show(KR.Get("请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!"), Msg.Warning);
					return;
				}
				// Without such a selection the command ends silently, with no message.
				if (aLayer.IsWithinLegendSelection()) {
					List<IFeature> selectedFL = aLayer.Selection.ToFeatureList();
					if (selectedFL != null) {
						// The first selected feature supplies the target position, and the
						// remaining features supply the positions to be moved.
						if (selectedFL.Count >= 2) {
							Coordinate cStart = null;
							if (selectedFL[0].BasicGeometry.Coordinates.Count > 0) {
								for (int j = 0; j < selectedFL[0].BasicGeometry.Coordinates.Count; j ++)
								{
									// The loop does not stop at a hit, so if several vertices of
									// the first feature lie in the region, the last one becomes
									// the target.
									if (Map.RaySelectionRegion.Contains(selectedFL[0].BasicGeometry.Coordinates[j])) cStart = selectedFL[0].BasicGeometry.Coordinates[j];
								}
							}
							if (cStart == null) {
								MsgBox.Show(KR.Get("起点没有找到, 请使用'选择'工具栏的功能来选择合适的区域."), Msg.Warning);
								return;
							}
							List<Coordinate> cEnds = new List<Coordinate>();
							for (int loop1 = 1; loop1 < selectedFL.Count; loop1 ++)
							{
								for (int j = 0; j < selectedFL[loop1].BasicGeometry.Coordinates.Count; j ++)
								{
									// A copy is kept: the vertex itself is moved below, and later
									// features that shared its position must still match it.
									if (Map.RaySelectionRegion.Contains(selectedFL[loop1].BasicGeometry.Coordinates[j])) {
										cEnds.Add(new Coordinate(selectedFL[loop1].BasicGeometry.Coordinates[j].X, selectedFL[loop1].BasicGeometry.Coordinates[j].Y));
									}
								}
							}
							if (cEnds.Count == 0) {
								MsgBox.Show(KR.Get("终点没有找到, 请使用'选择'工具栏的功能来选择合适的区域."), Msg.Warning);
								return;
							}
							// Every line in the layer is scanned, selected or not, and any vertex
							// exactly equal to a collected end is set to cStart; for example, with
							// cStart (10, 20) and an end (10.001, 20.002), every vertex at
							// (10.001, 20.002) moves to (10, 20), joining the lines there.
							for (int loop1 = 0; loop1 < aLayer.DataSet.Features.Count; loop1 ++) {
								LineString lineString = aLayer.DataSet.Features[loop1].BasicGeometry as LineString;
								if (lineString != null) {
									for (int k = 0; k < lineString.Coordinates.Count; k ++)
									{
										foreach(Coordinate c1 in cEnds)
										{
											if ((lineString.Coordinates[k].X == c1.X && lineString.Coordinates[k].Y == c1.Y)) {
												lineString.Coordinates[k].X = cStart.X;
												lineString.Coordinates[k].Y = cStart.Y;										
											}
										}
									}
								}
							}
							// Coordinates were changed in place, so the dataset's cached vertices
							// are rebuilt afterwards.
							aLayer.DataSet.InvalidateVertices();
						} else
						{
							MsgBox.Show(KR.Get("坐标等值化功能需要在同一图层有多个线段情况下才能执行。\r\n请确定你在图层窗口选择'线'类型的图层。"), Msg.Warning);
							return;
						}
					}
				}
			} catch (Exception ex) {
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		
	}
}
