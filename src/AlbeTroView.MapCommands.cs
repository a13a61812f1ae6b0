/*
 * Gives the map view its commands for navigating, managing layers, feeding the side pads, creating
 * and editing shapefiles, and keeping the status bar and scale bar current. Most public commands
 * return early when _map is null. Map and legend events keep shared state current: the mouse
 * position is stored as "lon lat" and "x y" text, and the selected layer is pushed to the
 * attribute, symbology and property pads. _layerConnections maps each added layer to its PostGIS
 * connection string and loses the entry when the layer is removed. Several commands share
 * ShowInputDialog to read values from the user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using ICSharpCode.SharpDevelop.Gui;

using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;

namespace AlbeTro
{
    /// <summary>
    /// Map navigation, layers, status bar, legend and pad feeding, new layers and shape editing.
    /// </summary>
    public partial class AlbeTroView : AbstractViewContent
    {
        /// <summary>
        /// 平面坐标 (_ClipBoardXY) of a geographic map are given in Web Mercator metres.
        /// </summary>
        private static readonly ProjectionInfo WebMercatorProj = ProjectionInfo.FromEsriString(WGS1984EsriString);

        #region 地图浏览

        public void Pan()
        {
            SetFunctionMode(FunctionMode.Pan);
        }

        public void ZoomIn()
        {
            SetFunctionMode(FunctionMode.ZoomIn);
        }

        public void ZoomOut()
        {
            SetFunctionMode(FunctionMode.ZoomOut);
        }

        /// <summary>
        /// Shared by Pan, ZoomIn and ZoomOut. Any failure while switching the tool is shown as an
        /// error, not thrown.
        /// </summary>
        private void SetFunctionMode(FunctionMode mode)
        {
            try
            {
                if (_map == null)
                    return;
                _map.FunctionMode = mode;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        public void ZoomFullExtent()
        {
            if (_map != null) _map.ZoomToMaxExtent();
        }

        public void ZoomPrevious()
        {
            if (_map != null) _map.ZoomToPrevious();
        }

        public void ZoomNext()
        {
            if (_map != null) _map.ZoomToNext();
        }

        /// <summary>
        /// 缩放到图层窗口中选中的图层
        /// </summary>
        public void ZoomToLayer()
        {
            // No map means nothing to zoom. With a map but no selected layer, the user gets a
            // warning instead.
            if (_map == null) return;
            if (_map.Layers.SelectedLayer == null)
            {
                MsgBox.Show(KR.Get("Please select a feature layer."), Msg.Warning);
                return;
            }
            ZoomToLayer(_map.Layers.SelectedLayer);
        }

        /// <summary>
        /// The same rule as AlbeTroOverviewPad.ZoomToOverviewLayer, on the main map: a 10% margin on
        /// each side, or 5% of the current view for a layer with no width or height (one point).
        /// </summary>
        public void ZoomToLayer(IMapLayer layerToZoom)
        {
            try
            {
                // The 0.0000001 threshold catches one point or a degenerate line. Either would
                // expand by zero and yield an empty view, so the margin is then taken from the
                // current view instead.
                IEnvelope lExtent = layerToZoom.Extent.ToEnvelope();
                if (lExtent.Width > 0.0000001 && lExtent.Height > 0.0000001)
                {
                    // Example: a layer 2000 by 1000 units wide expands by 200 and 100, as the
                    // summary above describes.
                    lExtent.ExpandBy(lExtent.Width / 10, lExtent.Height / 10);
                }
                else
                {
                    double percent = 0.05;
                    lExtent.ExpandBy(_map.ViewExtents.Width * percent, _map.ViewExtents.Height * percent);
                }
                // Errors are logged, not shown in a dialog, because this runs after layers are
                // added and selected.
                _map.ViewExtents = lExtent.ToExtent();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
            }
        }

        /// <summary>
        /// 输入经纬度，地图以该点为中心
        /// </summary>
        public void ZoomToCoordinate()
        {
            if (_map == null) return;
            // _ClipBoardLonLat holds the last mouse position as "lon lat". An empty or one-part
            // string leaves both boxes blank, so the user types the values.
            string[] last = _ClipBoardLonLat.Split(' ');
            TextBox lonBox = new TextBox() { Text = last.Length > 1 ? last[0] : "" };
            TextBox latBox = new TextBox() { Text = last.Length > 1 ? last[1] : "" };
            if (!ShowInputDialog("定位到坐标", new string[] { KR.Get("Longitude"), KR.Get("Latitude") }, new Control[] { lonBox, latBox }))
                return;

            double lon, lat;
            // Parsing uses the invariant culture to match how map_GeoMouseMove formats the text. A
            // comma decimal separator therefore fails and gets the warning.
            if (!double.TryParse(lonBox.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
                || !double.TryParse(latBox.Text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out lat))
            {
                MsgBox.Show(KR.Get("Format not correct."), Msg.Warning);
                return;
            }
            // The input is always WGS84 lon/lat. It is used as is on an unprojected or lat/lon map
            // and converted into the map's projection otherwise.
            double x = lon, y = lat;
            if (_map.Projection != null && !_map.Projection.IsLatLon)
            {
                AlbeTroService.ConvertCoordinate(KnownCoordinateSystems.Geographic.World.WGS1984, lon, lat, _map.Projection, ref x, ref y);
            }
            Helper.FlyToCoordinate(_map, x, y);
        }

        /// <summary>
        /// China's lon/lat bounds, turned into the map's projection when the map is projected.
        /// </summary>
        private void ZoomToChina()
        {
            // ConvertCoordinate reads the inputs by value and writes the results back into the
            // same variables, so each corner is replaced by its projected value.
            double minX = 73.66, minY = 3.86, maxX = 135.05, maxY = 53.55;
            if (_map.Projection != null && !_map.Projection.IsLatLon)
            {
                ProjectionInfo wgs84 = KnownCoordinateSystems.Geographic.World.WGS1984;
                AlbeTroService.ConvertCoordinate(wgs84, minX, minY, _map.Projection, ref minX, ref minY);
                AlbeTroService.ConvertCoordinate(wgs84, maxX, maxY, _map.Projection, ref maxX, ref maxY);
            }
            // Only the two corners are converted, so on a projected map the view is the box
            // through those two points.
            _map.ViewExtents = new Extent(minX, minY, maxX, maxY);
        }

        /// <summary>
        /// The web-map zoom level of the view: 0 shows the whole world in one 256-pixel tile, and
        /// each level halves the map units per pixel.
        /// </summary>
        public int GetZoomLevel(Map map)
        {
            // Without a map, a drawn width or a positive view width there is no scale, so level 0
            // is returned.
            if (map == null || map.ViewExtents == null || map.Width <= 0 || !(map.ViewExtents.Width > 0))
                return 0;
            // The world width is 360 degrees on an unprojected or lat/lon map; otherwise it is the
            // equator length in Web Mercator metres, about 40,075,017.
            double worldWidth = (map.Projection == null || map.Projection.IsLatLon) ? 360.0 : 2 * Math.PI * 6378137;
            // The level is log2 of the number of 256-pixel tiles across the world at the current
            // scale. Example: a lat/lon map 1024 pixels wide showing 90 degrees gives
            // 360*1024/(256*90) = 16, which is level 4.
            double level = Math.Log(worldWidth * map.Width / (256.0 * map.ViewExtents.Width), 2);
            // Views wider than the whole world give negative levels, which are clamped to 0.
            return Math.Max(0, (int)Math.Round(level));
        }

        #endregion

        #region 图层

        /// <summary>
        /// 选择矢量或栅格文件加入地图
        /// </summary>
        public void AddLayer()
        {
            if (_map == null) return;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Shapefile (*.shp)|*.shp|栅格图像 (*.tif;*.tiff;*.jpg;*.png;*.bmp)|*.tif;*.tiff;*.jpg;*.png;*.bmp";
            dlg.Multiselect = true;
            if (dlg.ShowDialog() != DialogResult.OK) return;
            // Each chosen file is added as a plain file, so its connection string is "".
            foreach (string fileName in dlg.FileNames)
            {
                AddLayer(fileName, string.Empty);
            }
        }

        /// <summary>
        /// Adds a shapefile or an image and selects it. conStr is the PostGIS connection string of
        /// a layer exported from the database ("" for a plain file); SaveProject reads it from _layerConnections.
        /// </summary>
        public void AddLayer(string fileName, string conStr)
        {
            IMapLayer layer;
            // Any extension other than .shp, in any letter case, is treated as a raster image.
            if (Path.GetExtension(fileName).ToLower() == ".shp")
                layer = AddShapeFile(fileName);
            else
                layer = AddRasterFile(fileName);
            // A file that failed to load gets no connection entry and changes no selection.
            if (layer == null) return;
            _layerConnections[layer] = conStr;
            SelectLegendAddedItem();
        }

        /// <summary>
        /// Opens the shapefile through AlbeTroService.AddShape and returns the new layer, or null
        /// when the file is missing or cannot be read (the reason is in the output pad).
        /// </summary>
        public IMapFeatureLayer AddShapeFile(string fileName)
        {
            if (_map == null || !AlbeTroService.AddShape(_map, fileName)) return null;
            // AddShape appends the layer, so the newly opened file is the last one in the list.
            // The cast gives null if that layer is not a feature layer.
            return _map.Layers[_map.Layers.Count - 1] as IMapFeatureLayer;
        }

        public IMapFeatureLayer AddShapeLayer(string fileName)
        {
            return AddShapeFile(fileName);
        }

        /// <summary>
        /// Adds the shapefile in the projection of the .prj beside it, reprojected to the map
        /// without asking, under the other layers (the offline world map is a base map).
        /// </summary>
        public IMapFeatureLayer AddShapeFileByPrj(string fileName)
        {
            try
            {
                if (_map == null || !File.Exists(fileName)) return null;
                IFeatureSet fs = FeatureSet.OpenFile(fileName);
                string prj = Path.ChangeExtension(fileName, ".prj");
                // A projection stored in the shapefile itself takes precedence. The .prj beside
                // the file is read only when the shapefile has none.
                if (fs.Projection == null && File.Exists(prj))
                    fs.Projection = ProjectionInfo.Open(prj);
                // Projections are compared by their ESRI strings, so the data is reprojected only
                // when the two definitions differ.
                if (fs.Projection != null && _map.Projection != null && fs.Projection.ToEsriString() != _map.Projection.ToEsriString())
                    fs.Reproject(_map.Projection);
                IMapFeatureLayer layer = _map.Layers.Add(fs);
                MapLayerCollection layers = _map.Layers as MapLayerCollection;
                // The loop overwrites slots while the layers only move position, so disposal is
                // locked for the duration of the shuffle.
                layers.LockDispose();
                // This moves every layer up one slot and puts the new layer at index 0, the bottom
                // of the drawing order. Example: [A, B, N] becomes [A, B, B], then [A, A, B], and
                // finally [N, A, B].
                for (int i = layers.Count - 1; i > 0; i--)
                    layers[i] = layers[i - 1];
                layers[0] = layer;
                layers.UnlockDispose();
                return layer;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
                return null;
            }
        }

        public MapRasterLayer AddRasterFile(string fileName)
        {
            try
            {
                if (_map == null || !File.Exists(fileName)) return null;
                // Errors such as an unreadable image go to the log and return null, so AddLayer
                // stops quietly.
                return _map.Layers.Add(fileName) as MapRasterLayer;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
                return null;
            }
        }

        /// <summary>
        /// 选中最后加入的图层
        /// </summary>
        public void SelectLegendAddedItem()
        {
            // Layers are appended at the end, so the last index is the most recently added layer.
            if (_map != null && _map.Layers.Count > 0)
                _map.Layers.SelectedLayer = _map.Layers[_map.Layers.Count - 1];
        }

        /// <summary>
        /// 删除选中的图层
        /// </summary>
        public void RemoveLayer()
        {
            if (_map == null) return;
            IMapLayer layer = _map.Layers.SelectedLayer;
            if (layer == null)
            {
                MsgBox.Show(KR.Get("Please select a feature layer."), Msg.Warning);
                return;
            }
            if (MessageBox.Show(KR.Get("Delete layer?"), KR.Get("Information"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Only this layer: RemoveLayer(string) would also remove other layers of the same name.
            AlbeTroOverviewPad kop = AlbeTroService.GetAlbeTroOverviewPad();
            // The same layer object is removed from the overview map first, if it is there. The
            // overview pad may not be open.
            if (kop != null && kop._overviewMap != null)
                kop._overviewMap.Layers.Remove(layer);
            _map.Layers.Remove(layer);
        }

        /// <summary>
        /// 导出选中图层为新的shp文件
        /// </summary>
        public void ExportLayer()
        {
            if (_map == null) return;
            IMapFeatureLayer fl = _map.Layers.SelectedLayer as IMapFeatureLayer;
            if (fl == null)
            {
                MsgBox.Show(KR.Get("Please select a feature layer."), Msg.Warning);
                return;
            }
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Shapefile (*.shp)|*.shp";
            // The suggested file name comes from the layer's legend text.
            dlg.FileName = fl.LegendText + ".shp";
            if (dlg.ShowDialog() != DialogResult.OK) return;
            try
            {
                string oldFile = fl.DataSet.Filename;
                // The second argument allows an existing file to be overwritten.
                fl.DataSet.SaveAs(dlg.FileName, true);
                // SaveAs points the data set at the copy; the layer stays on its own file.
                if (!string.IsNullOrEmpty(oldFile))
                    fl.DataSet.Filename = oldFile;
                // The result goes to the status bar, not a dialog.
                MsgBox.Show("图层已导出: " + dlg.FileName, Msg.Status);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        #endregion

        #region 面板

        public void ViewFeatureSet()
        {
            if (_map == null) return;
            IFeatureLayer fl = _map.Layers.SelectedLayer as IFeatureLayer;
            if (fl == null)
            {
                MsgBox.Show(KR.Get("Please select a feature layer."), Msg.Warning);
                return;
            }
            // The attribute pad is only filled when it is open.
            if (AlbeTroService.GetAlbeTroAttributePad() != null)
                AlbeTroService.GetAlbeTroAttributePad().SetContent(fl);
        }

        public void ViewAttributeTable()
        {
            ViewFeatureSet();
        }

        public void ViewSymbology()
        {
            if (_map != null && AlbeTroService.GetAlbeTroSymbologyPad() != null)
                AlbeTroService.GetAlbeTroSymbologyPad().SetContent(_map.Layers.SelectedLayer);
        }

        /// <summary>
        /// 选中要素的属性显示在要素属性窗口
        /// </summary>
        public void ViewFeatureProperty()
        {
            Dictionary<string, string> values = GetSelectedFeatureValues();
            if (values == null) return;
            if (AlbeTroService.GetFeaturePropertyPad() != null)
                AlbeTroService.GetFeaturePropertyPad().PropertyGrid.SelectedObject = new DictionaryPropertyGridAdapter(values);
        }

        /// <summary>
        /// 选中要素的路径字段指向的图片显示在要素图片窗口
        /// </summary>
        public void ViewFeatureImage()
        {
            Dictionary<string, string> values = GetSelectedFeatureValues();
            FeatureImagePad pad = AlbeTroService.GetFeatureImagePad();
            if (values == null || pad == null) return;
            // The image is cleared first so that a feature without an image does not keep showing
            // the previous feature's picture.
            pad.PictureBox.Image = null;
            pad.PictureBox.Tag = null;
            foreach (KeyValuePair<string, string> pair in values)
            {
                // A column counts as an image path when its name contains PATH in any letter case,
                // or contains 路径, and its value names an existing file. If several columns match,
                // the last one read wins.
                if ((pair.Key.ToUpper().IndexOf("PATH") >= 0 || pair.Key.IndexOf("路径") >= 0) && File.Exists(pair.Value))
                {
                    pad.PictureBox.Image = AddPipePointForm.ReadImageFile(pair.Value);
                    pad.PictureBox.Tag = pair.Value;
                    pad.PictureBox.Visible = true;
                }
            }
            // The message appears only when no matching column pointed at a readable file.
            if (pad.PictureBox.Image == null)
                MsgBox.Show("选中的要素没有图片", Msg.Status);
        }

        /// <summary>
        /// Column name to value of the first selected feature of the selected layer; null (after a
        /// warning) when nothing is selected.
        /// </summary>
        private Dictionary<string, string> GetSelectedFeatureValues()
        {
            // Only the selected layer counts, and only when it is a feature layer with at least
            // one selected feature.
            IFeatureLayer fl = _map == null ? null : _map.Layers.SelectedLayer as IFeatureLayer;
            if (fl == null || fl.Selection.Count == 0)
            {
                MsgBox.Show("请先选择一个要素", Msg.Warning);
                return null;
            }
            // With several features selected, only the first one in the selection list is shown.
            IFeature feature = fl.Selection.ToFeatureList()[0];
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (feature.DataRow != null)
            {
                foreach (DataColumn column in feature.DataRow.Table.Columns)
                    values[column.ColumnName] = feature.DataRow[column].ToString();
            }
            return values;
        }

        /// <summary>
        /// The attribute, symbology and property pads show this layer (or are cleared for null).
        /// </summary>
        private void ShowLayerInPads(ILayer layer)
        {
            try
            {
                // Each pad is checked on its own, so any pad that is closed is skipped. A layer
                // that is not a feature layer reaches the attribute pad as null.
                if (AlbeTroService.GetAlbeTroAttributePad() != null)
                    AlbeTroService.GetAlbeTroAttributePad().SetContent(layer as IFeatureLayer);
                if (AlbeTroService.GetAlbeTroSymbologyPad() != null)
                    AlbeTroService.GetAlbeTroSymbologyPad().SetContent(layer);
                if (AlbeTroService.GetAlbeTroPropertyPad() != null)
                    AlbeTroService.GetAlbeTroPropertyPad().PropertyGrid.SelectedObject = layer;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
            }
        }

        #endregion

        #region 新建图层

        public void NewPointShape()
        {
            NewShapeLayer(FeatureType.Point);
        }

        public void NewLineShape()
        {
            NewShapeLayer(FeatureType.Line);
        }

        public void NewPolygonShape()
        {
            NewShapeLayer(FeatureType.Polygon);
        }

        public void NewMultiPointShape()
        {
            NewShapeLayer(FeatureType.MultiPoint);
        }

        /// <summary>
        /// 模板点图层: 编码 is what SetUpDownNodes matches line ends with, 路径 names the feature's
        /// image (ViewFeatureImage, the attribute pad).
        /// </summary>
        public void NewTemplatePointShape()
        {
            // The columns are added after the FID column that NewShapeLayer always creates.
            NewShapeLayer(FeatureType.Point, new DataColumn("编码", typeof(string)), new DataColumn("路径", typeof(string)));
        }

        /// <summary>
        /// 模板线图层: the columns that SetUpDownNodes (上游节点, 下游节点) and SegmentLineInLayer
        /// (图纸长度, 勘测长度) fill.
        /// </summary>
        public void NewTemplateLineShape()
        {
            NewShapeLayer(FeatureType.Line, new DataColumn("编码", typeof(string)),
                          new DataColumn("上游节点", typeof(string)), new DataColumn("下游节点", typeof(string)),
                          new DataColumn("图纸长度", typeof(double)), new DataColumn("勘测长度", typeof(double)));
        }

        /// <summary>
        /// 选择类型后新建图层
        /// </summary>
        public void NewShape()
        {
            // The types array and the combo items must stay in the same order, because the
            // selected index picks the type.
            FeatureType[] types = { FeatureType.Point, FeatureType.Line, FeatureType.Polygon, FeatureType.MultiPoint };
            // DropDownList blocks typed text, and index 0 is preselected, so SelectedIndex is
            // never -1 when OK is pressed.
            ComboBox typeBox = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
            typeBox.Items.AddRange(new object[] { KR.Get("Point"), KR.Get("Line"), KR.Get("Polygon"), "多点" });
            typeBox.SelectedIndex = 0;
            if (ShowInputDialog("新建图层", new string[] { "类型" }, new Control[] { typeBox }))
                NewShapeLayer(types[typeBox.SelectedIndex]);
        }

        /// <summary>
        /// An empty shapefile of this type in the map's projection, saved where the user chooses,
        /// then added to the map and selected.
        /// </summary>
        private void NewShapeLayer(FeatureType type, params DataColumn[] columns)
        {
            try
            {
                if (_map == null) return;
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = "Shapefile (*.shp)|*.shp";
                // The dialog opens in the project file's folder when that folder still exists.
                if (!string.IsNullOrEmpty(_FileName) && Directory.Exists(Path.GetDirectoryName(_FileName)))
                    dlg.InitialDirectory = Path.GetDirectoryName(_FileName);
                if (dlg.ShowDialog() != DialogResult.OK) return;

                FeatureSet fs = new FeatureSet(type);
                // The new layer takes the map's projection, so no reprojection is needed when it
                // is loaded.
                fs.Projection = _map.Projection;
                fs.DataTable.Columns.Add("FID", typeof(int));
                fs.DataTable.Columns.AddRange(columns);
                // The file is written first and then opened through AddShapeFile, so the layer
                // reads the saved file, not the in-memory set.
                fs.SaveAs(dlg.FileName, true);
                if (AddShapeFile(dlg.FileName) != null)
                    SelectLegendAddedItem();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        public void NewPipePointShape()
        {
            if (_map == null) return;
            new AddPipePointForm().ShowDialog();
        }

        #endregion

        #region 编辑

        public void AddShapeLight()
        {
            // Any feature layer is accepted here, while the next two commands require a line or
            // polygon layer and show a more specific warning.
            StartAddShape(_map == null ? null : _map.Layers.SelectedLayer as IMapFeatureLayer, KR.Get("Please select a feature layer."));
        }

        public void AddLineShape()
        {
            StartAddShape(_map == null ? null : _map.Layers.SelectedLayer as IMapLineLayer, "请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!");
        }

        public void AddPolygonShape()
        {
            StartAddShape(_map == null ? null : _map.Layers.SelectedLayer as IMapPolygonLayer, "请先在图层窗口选择'面'类型的图层, 如果没有需要创建一个图层!");
        }

        /// <summary>
        /// Starts the shape editor's add-shape function on the layer; a null layer shows the
        /// warning instead and ends the running tool.
        /// </summary>
        private void StartAddShape(IMapFeatureLayer layer, string warning)
        {
            if (layer == null)
            {
                MsgBox.Show(warning, Msg.Warning);
                // Ending the running tool stops a map tool from staying active when there is no
                // layer to add shapes to.
                if (_map != null) _map.FunctionMode = FunctionMode.None;
                return;
            }
            layer.EditMode = true;
            // Index mode is turned off so the data set holds individual feature objects that the
            // editor can add to.
            layer.DataSet.IndexMode = false;
            // The layer must be made active before AddShape, because AddShape works on whichever
            // layer is active.
            _shapeEditorHandler.SetActiveLayer(layer);
            _shapeEditorHandler.AddShape();
        }

        /// <summary>
        /// Switches the shape editor to moving the vertices of its active layer.
        /// </summary>
        public void MoveLayerShapePoint()
        {
            _shapeEditorHandler.MoveVertex();
        }

        public void AddLineShapeByCoord()
        {
            if (_map == null) return;
            // The same form is shown again while it is alive. A new one is made only after the old
            // one has been disposed, so the FormClosed handler is attached once per form.
            if (addLineForm == null || addLineForm.IsDisposed)
            {
                addLineForm = new AddLineFromProj();
                addLineForm.FormClosed += delegate { AddLineFromprjFlag = false; };
            }
            // The flag is true while the form is open and is reset by the FormClosed handler.
            AddLineFromprjFlag = true;
            addLineForm.Show();
        }

        public void AddPointShapeByCoord()
        {
            if (_map == null) return;
            // Same reuse rule as AddLineShapeByCoord, with its own form and flag.
            if (addPointCoordForm == null || addPointCoordForm.IsDisposed)
            {
                addPointCoordForm = new AddPointByCoordForm();
                addPointCoordForm.FormClosed += delegate { AddPointByCoordFormFlag = false; };
            }
            AddPointByCoordFormFlag = true;
            addPointCoordForm.Show();
        }

        #endregion

        #region 状态栏、比例尺

        private void SetStatusBarFont()
        {
            StatusBarService.Control.Font = new Font("Microsoft YaHei", 9F, FontStyle.Regular);
        }

        private void SetStatusNull()
        {
            // After clearing, ZoomToCoordinate opens with empty boxes until the mouse moves over
            // the map again.
            _coordStatus = string.Empty;
            _ClipBoardLonLat = string.Empty;
            _ClipBoardXY = string.Empty;
            MsgBox.Show(string.Empty, Msg.Status);
        }

        /// <summary>
        /// The scale bar in the lower left corner of the map.
        /// </summary>
        private void AddScaleBar()
        {
            try
            {
                // A new scale bar is made when none exists, when the old one has been disposed, or
                // when the old one sits on a different map control.
                if (_scaleBar == null || _scaleBar.IsDisposed || _scaleBar.Parent != _map)
                {
                    _scaleBar = new MapScaleControllerView(_map);
                    _scaleBar.Size = new Size(200, 40);
                    _map.Controls.Add(_scaleBar);
                }
                _scaleBar.BringToFront();
                // Calling the size handler directly places the bar at once, without waiting for a
                // resize.
                _map_SizeChanged(_map, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
            }
        }

        private void _map_SizeChanged(object sender, EventArgs e)
        {
            if (_scaleBar != null && _map != null)
            {
                // Keeps the bar 10 pixels from the left and bottom edges. Example: a client height
                // of 600 and a bar height of 40 give y = 550.
                _scaleBar.Location = new System.Drawing.Point(10, _map.ClientSize.Height - _scaleBar.Height - 10);
                _scaleBar.Invalidate();
            }
        }

        /// <summary>
        /// The scale bar and the overview pad follow the main map.
        /// </summary>
        private void ViewExtentsChanged(object sender, ExtentArgs e)
        {
            try
            {
                // The scale bar is updated from the map that raised the event.
                if (_scaleBar != null && !_scaleBar.IsDisposed)
                    _scaleBar.OnMainMapExtentChanged(sender);
                AlbeTroOverviewPad overview = AlbeTroService.GetAlbeTroOverviewPad();
                if (overview != null && overview._overviewMap != null)
                {
                    // Redraws the rectangle on the overview map that marks the main view.
                    overview.DrawRectangle();
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
            }
        }

        #endregion

        #region 地图和图例事件

        /// <summary>
        /// _ClipBoardLonLat is "lon lat" and _ClipBoardXY "x y" (space separated, as _map_MouseClick
        /// splits them); both and _coordStatus go to the status bar.
        /// </summary>
        private void map_GeoMouseMove(object sender, GeoMouseArgs e)
        {
            try
            {
                double x = e.GeographicLocation.X, y = e.GeographicLocation.Y;
                double lon = x, lat = y;
                ProjectionInfo proj = _map.Projection;
                // On an unprojected or lat/lon map the mouse position is already lon/lat and X/Y
                // is computed in Web Mercator. On a projected map it is X/Y, and lon/lat is
                // computed in WGS84.
                if (proj == null || proj.IsLatLon)
                    AlbeTroService.ConvertCoordinate(proj, lon, lat, WebMercatorProj, ref x, ref y);
                else
                    AlbeTroService.ConvertCoordinate(proj, x, y, KnownCoordinateSystems.Geographic.World.WGS1984, ref lon, ref lat);

                // The invariant-culture text with a space between values is what ZoomToCoordinate
                // splits and parses back.
                _ClipBoardLonLat = string.Format(CultureInfo.InvariantCulture, "{0:F6} {1:F6}", lon, lat);
                _ClipBoardXY = string.Format(CultureInfo.InvariantCulture, "{0:F3} {1:F3}", x, y);
                _coordStatus = string.Format(CultureInfo.InvariantCulture, "{0}: {1:F6}  {2}: {3:F6}    X: {4:F3}  Y: {5:F3}",
                                             KR.Get("Longitude"), lon, KR.Get("Latitude"), lat, x, y);
                MsgBox.Show(_coordStatus, Msg.Status);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
            }
        }

        /// <summary>
        /// The legend has already shown or hidden the layer; the base map's plugin follows its
        /// layer, as SwitchWebMapVisible does.
        /// </summary>
        private void Legend_CheckBoxMouseUp(object sender, ItemMouseEventArgs e)
        {
            try
            {
                // The plugin is changed only when its active state differs from the base layer's
                // visibility, so clicks on other layers' check boxes leave it alone.
                if (_webMapPlugin != null && _webMapPlugin.BaseMapLayer != null && _webMapPlugin.IsActive != _webMapPlugin.BaseMapLayer.IsVisible)
                {
                    _webMapPlugin.IsActive = _webMapPlugin.BaseMapLayer.IsVisible;
                    // RunOrCancelBW is called only when the base map is switched on.
                    if (_webMapPlugin.IsActive)
                        _webMapPlugin.RunOrCancelBW();
                }
                if (_map != null)
                    _map.Refresh();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
            }
        }

        /// <summary>
        /// The clicked layer becomes the map's selected layer; AlbeTroLayerSelected then feeds the pads.
        /// </summary>
        private void Legend_ItemMouseUp(object sender, ItemMouseEventArgs e)
        {
            IMapLayer layer = e.Item as IMapLayer;
            // Items that are not layers of this map are ignored.
            if (_map != null && layer != null && _map.Layers.Contains(layer))
                _map.Layers.SelectedLayer = layer;
        }

        private void Legend_MouseUp(object sender, MouseEventArgs e)
        {
            if (_map != null)
                _map.Refresh();
        }

        private void AlbeTroLayerSelected(object sender, LayerSelectedEventArgs e)
        {
            // Deselection events are ignored, so the pads keep showing the previous layer until
            // another layer is selected.
            if (e.IsSelected)
                ShowLayerInPads(e.Layer);
        }

        /// <summary>
        /// A removed layer leaves the pads, and its PostGIS connection is forgotten.
        /// </summary>
        private void Layers_LayerRemoved(object sender, LayerEventArgs e)
        {
            IMapLayer layer = e.Layer as IMapLayer;
            if (layer != null)
                _layerConnections.Remove(layer);
            // After removal the pads show the map's current selected layer, or are cleared if
            // there is none.
            ShowLayerInPads(_map == null ? null : _map.Layers.SelectedLayer);
        }

        #endregion

        /// <summary>
        /// A small modal dialog: one label and one input control a row, OK and Cancel. True on OK.
        /// </summary>
        private static bool ShowInputDialog(string title, string[] labels, Control[] inputs)
        {
            // The labels array must have at least as many entries as inputs.
            Form form = new Form();
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            // Each row is 30 pixels high. Example: two inputs give a client height of 110, and the
            // buttons sit at y = 75.
            form.ClientSize = new Size(290, 50 + 30 * inputs.Length);
            for (int i = 0; i < inputs.Length; i++)
            {
                form.Controls.Add(new Label() { Text = labels[i], AutoSize = true, Location = new System.Drawing.Point(10, 14 + 30 * i) });
                // The caller's controls are placed in this form, so the caller reads their values
                // after the dialog closes.
                inputs[i].SetBounds(90, 10 + 30 * i, 190, 22);
                form.Controls.Add(inputs[i]);
            }
            Button ok = new Button() { Text = "确定", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(120, 15 + 30 * inputs.Length) };
            Button cancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(205, 15 + 30 * inputs.Length) };
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            // Enter presses OK and Escape presses Cancel. Closing the window any other way also
            // returns false.
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return form.ShowDialog() == DialogResult.OK;
        }
    }
}
