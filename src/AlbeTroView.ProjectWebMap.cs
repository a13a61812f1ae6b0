/*
 * Saves, exports and closes the map project, and manages the online base-map layers of
 * AlbeTroView. SaveProject first writes the DotSpatial project through the SerializationManager.
 * It then walks the map layers to build a <layers> XML list that goes to SaveProjectXml; with
 * bCopyFile it also copies layer data next to the project file. SaveProjectAs and CloseProject
 * wrap SaveProject in file and confirmation dialogs. The web-map methods share _webMapPlugin,
 * _markWebMapPlugin and _CurWebMapType: AddWebMap creates the plugins, and the switch, visibility
 * and restore methods expect them to exist already.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Sql;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;

using DotSpatial.Controls;
using DotSpatial.Controls.Header;
using DotSpatial.Controls.RibbonControls;
using DotSpatial.Data;
using DotSpatial.Plugins.ShapeEditor;
using DotSpatial.Plugins.WebMap;
using DotSpatial.Serialization;


using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;

using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;

using NetTopologySuite.Noding;

using DotSpatial.Data.Forms;
using System.Net.NetworkInformation;
using Point = DotSpatial.Topology.Point;
namespace AlbeTro
{
    public partial class AlbeTroView : AbstractViewContent
    {
        #region Project
      
        /// <summary>
        /// Writes the project and a per-layer XML description, and returns true only when the whole
        /// sequence finishes without an exception. bForceSave skips the dirty check, so Save As and
        /// close always write. bCopyFile is the export mode: layer data is copied beside _FileName
        /// instead of being saved in place. It returns false at once when the app manager or map is
        /// missing, or when the save is not forced and the SerializationManager reports nothing
        /// dirty.
        /// </summary>
        private bool SaveProject(bool bForceSave, bool bCopyFile=false)
        {
            if (_appManager == null) return false;
            if (_map == null ) return false;
            // Pan mode is set before anything else, which also happens on the early return for a
            // clean project.
            _map.FunctionMode = FunctionMode.Pan;
            if (!bForceSave)
            {
                if (_appManager.SerializationManager.IsDirty == false)
                    return false;
            }

            bool result = false;
            try
            {
                // The status message and DoEvents let the UI repaint before the save blocks the
                // thread; the wait cursor is reset in the finally block, even when the save fails.
                MsgBox.Show(KR.Get("Saving..."), Msg.Status);
                Application.DoEvents();

                _shell.Cursor = Cursors.WaitCursor;

                // Save the file
                _appManager.SerializationManager.SaveProject(_FileName);

                // ProjectPath is the fallback folder: feature layers with no folder of their own
                // are written to ProjectPath\shapefiles.
                string ProjectPath = _appManager.SerializationManager.CurrentProjectDirectory;
                string xml = string.Empty;
                // Each pass sets clayer to at most one <layer> element, tagged with order i. A
                // layer that matches none of the branches below still adds an empty line to xml.
                for (int i = 0; i < _appManager.Map.MapFrame.GetAllLayers().Count; i++)
                {
                    string clayer = string.Empty;

                    IMapLayer layer = _appManager.Map.MapFrame.Layers[i];

                    // Feature layers take one of three routes. A layer with a data file keeps that
                    // path, or its copy in export mode. A layer with no file but a legend gets
                    // ProjectPath\shapefiles\<legend>.shp. A layer with neither is recorded only
                    // by order, type and legend.
                    IMapFeatureLayer featureLayer = layer as IMapFeatureLayer;
                    if (featureLayer != null)
                    {
                        string fileName = null;
                        string fileNamePath = null;
                        if (!string.IsNullOrEmpty(featureLayer.DataSet.Filename))
                        {
                            fileName = Path.GetFileName(featureLayer.DataSet.Filename);	///主文件名

                            fileNamePath = (featureLayer.DataSet.Filename);
                            if (bCopyFile)
                            {
                                // The copy lands in a "shapefiles" subfolder next to the exported
                                // project, for example D:\data\pipe.shp is copied to
                                // <export folder>\shapefiles\pipe.shp. The layer is then saved and
                                // recorded there, and the source files are left as they are.
                                string newFileNamePath = Path.Combine(Path.GetDirectoryName(_FileName), "shapefiles\\" + fileName);
                                string newPath = Path.GetDirectoryName(newFileNamePath);
                                if (!Directory.Exists(newPath))
                                    Directory.CreateDirectory(newPath);

                                File.Copy(fileNamePath, newFileNamePath, true);
                                fileNamePath = newFileNamePath;
                            }

                            string sPath = Path.GetDirectoryName(fileNamePath);
                            // A bare file name such as "pipe.shp" has an empty directory part, so
                            // it is placed under ProjectPath\shapefiles\pipe.shp and that folder
                            // is created if needed.
                            if (sPath == "" || sPath == null)
                            {
                                fileNamePath = Path.Combine(ProjectPath, "shapefiles\\" + fileName);
                                sPath = Path.GetDirectoryName(fileNamePath);
                            }
                            if (!Directory.Exists(sPath))
                            {
                                Directory.CreateDirectory(sPath);
                            }
                        }
                        else if (!string.IsNullOrEmpty(layer.LegendText))
                        {
                            //当文件名为空时，可取图层文字标题LegendText
                            fileName = layer.LegendText + ".shp";	///主文件名
                            fileNamePath = Path.Combine(ProjectPath, "shapefiles\\" + fileName);
                            string sPath = Path.GetDirectoryName(fileNamePath);
                            if (!Directory.Exists(sPath))
                                Directory.CreateDirectory(sPath);
                        }


                        // Symbolizer, symbology and label settings are each serialized with a
                        // fresh XmlSerializer and passed through TrimXml before being embedded;
                        // symbology and labels stay empty strings when the layer has none.
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            XmlSerializer serializer = new DotSpatial.Serialization.XmlSerializer();

                            ///符号化信息
                            string symbolizerXml = TrimXml(serializer.Serialize(featureLayer.Symbolizer));
                            ///分类信息
                            string symbologyXml = string.Empty;
                            if (featureLayer.Symbology != null)
                            {
                                XmlSerializer serializer2 = new DotSpatial.Serialization.XmlSerializer();
                                symbologyXml = TrimXml(serializer2.Serialize(featureLayer.Symbology));
                            }
                            ///标注信息
                            string labLayer = string.Empty;
                            if (featureLayer.LabelLayer != null)
                            {
                                XmlSerializer serializer3 = new DotSpatial.Serialization.XmlSerializer();
                                labLayer = TrimXml(serializer3.Serialize(featureLayer.LabelLayer));
                            }
                            // IndexMode is switched off on the data set before it is written out,
                            // both for an in-place save and for an export.
                            featureLayer.DataSet.IndexMode = false;
                            ///保存图层数据
                            if (!bCopyFile)
                            {
                                // The data set is written to fileNamePath, overwriting any
                                // existing file. In PostGIS mode the written shapefile is then
                                // imported with overwrite, using the layer's entry in
                                // _layerConnections and UTF-8.
                                featureLayer.DataSet.SaveAs(fileNamePath, true);
                                if (AlbeTroGlobal.IsPostGIS)
                                {
                                    string connStr = "";
                                    // With no PostGIS connection registered for this layer in
                                    // _layerConnections, connStr stays an empty string and is passed
                                    // on as-is.
                                    if (_layerConnections.Keys.Contains(layer))
                                    {
                                        _layerConnections.TryGetValue(layer, out connStr);		///获取图层具体名称
                                    }
                                    Shp2PgForm frm = new Shp2PgForm();
                                    // The import result only decides which log message is shown; a
                                    // failed import does not change the method's return value.
                                    bool ok=frm.ImportShapeAsOverwrite(connStr, fileNamePath, "UTF-8");
                                    if (ok)
                                    {
                                        MsgBox.Show("成功导入PostGIS:"+ fileNamePath, Msg.Log);

                                    }
                                    else
                                    {
                                        MsgBox.Show("导入PostGIS失败:" + fileNamePath, Msg.Log);
                                    }

                                }
                            }
                            else
                            {
                                // In export mode the layer goes through
                                // ExportProjectFeatureAndImage instead, which also copies files
                                // referenced from its attribute table.
                                ExportProjectFeatureAndImage(featureLayer, fileNamePath);
                            }
                            ///保存成XML字符串
                            clayer = "<layer>" +//图层
                                "<order>" + i + "</order>" +//顺序
                                "<type>" + layer.GetType() + "</type>" +//类型
                                "<Visible>" + layer.IsVisible + "</Visible>" +//可视
                                "<LegendText>" + layer.LegendText + "</LegendText>" +//图例文字
                                "<file>" + fileNamePath + "</file>" +//文件名
                                "<Symbolizer>" + symbolizerXml + "</Symbolizer>" +//符号化信息
                                "<Symbology>" + symbologyXml + "</Symbology>" +
                                "<LabelLayer>" + labLayer + "</LabelLayer>" +
                                "</layer>";
                        }
                        else
                        {////当文件名为空,可保存其它类型图层

                            clayer = "<layer>" +
                                "<order>" + i + "</order>" +
                                "<type>" + layer.GetType() + "</type>" +
                                "<LegendText>" + layer.LegendText + "</LegendText>" +
                                "</layer>";
                        }
                    }
                    // Image layers are recorded only when their legend matches one of the
                    // localized base-map captions, and then with just order, type, visibility and
                    // legend; other image layers leave clayer empty.
                    MapImageLayer imageLayer = layer as MapImageLayer;
                    if (imageLayer != null)
                    {///当为底图图层
                        if (layer.LegendText == KR.Get("WebMap") ||
                            layer.LegendText == KR.Get("OnlineMap") ||
                            layer.LegendText == KR.Get("TianDiMark") ||

                            layer.LegendText == KR.Get("Tian Di Map") ||
                            layer.LegendText == KR.Get("Tian Di Street Map") ||
                            layer.LegendText == KR.Get("Bing Map") ||
                            layer.LegendText == KR.Get("Open Street Map") ||
                            layer.LegendText == KR.Get("Google map") ||
                            layer.LegendText == KR.Get("Google terrain map")
                            )
                        {///当为底图图层
                            clayer = "<layer>" +
                                "<order>" + i + "</order>" +
                                "<type>" + layer.GetType() + "</type>" +
                                "<Visible>" + layer.IsVisible + "</Visible>" +
                                "<LegendText>" + layer.LegendText + "</LegendText>" +
                                "</layer>";
                        }
                    }
                    MapRasterLayer rasterLayer = layer as MapRasterLayer;
                    if (rasterLayer != null)
                    {
                        string fileName = Path.GetFileName(rasterLayer.DataSet.Filename);	///主文件名
                        if (bCopyFile)
                        {
                            if (File.Exists(rasterLayer.DataSet.Filename))
                            {
                                string newFileNamePath = Path.Combine(Path.GetDirectoryName(this._FileName), fileName);
                                string newPath = Path.GetDirectoryName(newFileNamePath);
                                if (!Directory.Exists(newPath))
                                {
                                    Directory.CreateDirectory(newPath);
                                }
                                File.Copy(rasterLayer.DataSet.Filename, newFileNamePath, true);
                            }
                        }

                        if (!string.IsNullOrEmpty(fileName))
                        {
                            XmlSerializer serializer = new DotSpatial.Serialization.XmlSerializer();

                            string symbolizerXml = TrimXml(serializer.Serialize(rasterLayer.Symbolizer));

                            ///保存成XML字符串
                            clayer = "<layer>" +
                                "<order>" + i + "</order>" +
                                "<type>" + layer.GetType() + "</type>" +
                                "<Visible>" + layer.IsVisible + "</Visible>" +
                                "<LegendText>" + layer.LegendText + "</LegendText>" +
                                "<file>" + rasterLayer.DataSet.Filename + "</file>" +
                                "<Symbolizer>" + symbolizerXml + "</Symbolizer>" +
                                "</layer>";

                        }
                    }

                    xml = xml + clayer + "\r\n";
                }
                // Example: two recorded layers give
                // "<layers>\r\n<layer>…</layer>\r\n<layer>…</layer>\r\n</layers>".
                xml = "<layers>\r\n" + xml + "</layers>";

                SaveProjectXml(xml);
                MsgBox.Show(KR.Get("Ready"), Msg.Status);
                Application.DoEvents();
                // The project is added to the recent-files list and PrimaryFile is marked clean
                // only on this success path; after an exception result stays false and the dirty
                // flag is left as it was.
                FileService.RecentOpen.AddLastFile(_FileName);
                result = true;


                PrimaryFile.IsDirty = false;
            }
            catch (IOException ex)
            {
                // IOException and every other exception both end up as the same error message box,
                // so the caller sees only the false result.
                MsgBox.Show(ex.Message, Msg.Error);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
            finally
            {
                _shell.Cursor = Cursors.Default;
            }
            return result;
        }
        /// <summary>
        /// 重新构造dbf文件,考虑文件移动的影响 
        /// </summary>
        private void ExportProjectFeatureAndImage(IMapFeatureLayer fl, string shapefilePath)
        {
            try
            {
                // Saves the layer to shapefilePath, then reopens the written file so that its
                // attribute table can be edited. Every exception is swallowed, so a failed export
                // of one layer does not stop SaveProject.
                fl.DataSet.SaveAs(shapefilePath, true);

                // 开始遍历dbf中path 属性，锁定的列名path, 路径等str
                bool bSave = false;
                IFeatureSet fs = FeatureSet.Open(shapefilePath);
                for (int i = 0; i < fs.DataTable.Rows.Count; i++)	//行
                {
                    for (int j = 0; j < fs.DataTable.Columns.Count; j++)
                    {
                        string columnName = fs.DataTable.Columns[j].ColumnName;		//字符名
                        // A column is treated as holding file paths when its upper-cased name
                        // contains "PATH" (for example "PhotoPath" or "path") or when its name
                        // contains "路径".
                        if ((columnName.ToUpper().IndexOf("PATH") >= 0)
                            || (columnName.IndexOf("路径") >= 0))		// 用"path","路径"列名查找
                        {
                            DataRow dataRow = fs.DataTable.Rows[i];
                            // ItemArray returns a new array each time it is read, so the edited
                            // rowArr has to be assigned back to dataRow.ItemArray for the change
                            // to reach the table.
                            object[] rowArr = dataRow.ItemArray;
                            string path = dataRow.ItemArray[j].ToString();
							// 换新路径
                            string newFile = Path.Combine(Path.GetDirectoryName(_FileName), Path.GetFileName(path));
							// 拷贝新文件
                            if (File.Exists(path))
							{
								File.Copy(path, newFile, true);
								rowArr[j] = newFile;
								dataRow.ItemArray = rowArr;
								bSave = true;
							}
                        }
                    }
                }
                // The feature set is written a second time only when at least one path cell was
                // rewritten.
                if (bSave)
                {
                    fs.SaveAs(shapefilePath,true);
                }
            }
            catch
            {

            }

        }
		/// <summary>
		/// Asks for a new project file name and, on OK, saves under it with a forced save.
		/// _FileName is updated before the save, so a failed save still leaves the new name in
		/// place; Cancel returns false and keeps the old name.
		/// </summary>
		private bool SaveProjectAs()
        {
            bool result = false;
            SaveFileDialog saveDia = new SaveFileDialog();
            saveDia.Filter = FileFilterGisRepository;
            saveDia.DefaultExt = ProjectFileExtension;
            // The dialog opens in the current project's folder when that folder exists, and
            // otherwise in the user's Documents folder.
            saveDia.OverwritePrompt = true;

            // Initial directory
            if (Directory.Exists(Path.GetDirectoryName(_FileName)))
                saveDia.InitialDirectory = Path.GetDirectoryName(_FileName);
            else
                saveDia.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            saveDia.FileName = Path.GetFileName(_FileName);

            if (saveDia.ShowDialog() == DialogResult.OK)
            {
                _FileName = saveDia.FileName;
                result = SaveProject(true, false);
            }

            return result;
        }

        /// <summary>
        /// 在关闭视图之前检查视图是否需要保存.
        /// </summary>
        private bool CloseProject()
        {

            // Returns whether the view may close. A clean project, or a missing app manager,
            // closes without asking.
            bool bClose = true;
            if (_appManager != null && PrimaryFile.IsDirty)
            {
                string question = string.Format(KR.Get("Do you want to save the current project '{0}' before closing it?"), _FileName);

                // Yes saves, No closes without saving, and Cancel keeps the view open. MessageBox
                // is given no owner window.
                DialogResult result = MessageBox.Show(null, question, KR.Get("Save changes"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (result)
                {
                    case DialogResult.Yes:
                        // A project that has never been saved to an existing file goes through
                        // Save As. Cancelling that dialog keeps the view open.
                        if (File.Exists(this._FileName))
                            SaveProject(true, false);
                        else
                            bClose = SaveProjectAs();
                        break;
                    case DialogResult.No:
                        break;
                    case DialogResult.Cancel:
                        // Cancel keeps the view open.
                        bClose = false;
                        break;
                    default:
                        break;
                }
            }

            return bClose;
        }


        #endregion


        #region //2015-7-16,添加地图操作功能

        /// <summary>
        /// 在Map中移除图层
        /// </summary>
        public void RemoveLayer(string legend)
        {
            try
            {
                // ToList takes a snapshot, so layers can be removed from Map.Layers while the loop
                // runs. Every feature layer whose legend equals the argument is removed, so
                // duplicates are all removed.
                foreach (IMapLayer layer in _appManager.Map.Layers.ToList())
                {
                    if (layer is IFeatureLayer)
                    {
                        var fl = layer as IFeatureLayer;
                        if (fl.LegendText == legend)
                        {
                            //先移除成果图
                            var kop = AlbeTroService.GetAlbeTroOverviewPad();
                            // When the overview pad exists, the layer is removed from its overview
                            // map first and then from the main map.
                            if (kop != null)
                            {
                                AlbeTroService.GetAlbeTroOverviewPad()._overviewMap.Layers.Remove(layer);
                            }
                            //再移除主地图
                            _appManager.Map.Layers.Remove(layer);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Errors are caught and dropped, so the caller is never told about a failure.
            }
        }
        /// <summary>
        /// 移除webmap背景
        /// </summary>
        public void RemoveWebMapPointLayer()
        {

            foreach (IMapLayer layer in _appManager.Map.Layers)
            {
                // Removes the first point layer that has an all-zero BufferRectangle and no legend
                // text.
                MapPointLayer pl = layer as MapPointLayer;
                if (pl != null)
                {
                    if ((pl.BufferRectangle.X == 0) && (pl.BufferRectangle.Y == 0) && (pl.BufferRectangle.Width == 0) && (pl.BufferRectangle.Height == 0) && (string.IsNullOrEmpty(pl.LegendText)))
                    {
                        _appManager.Map.Layers.Remove(layer);
                        // The loop stops right after the removal, so the foreach does not go on
                        // over the collection it has just changed.
                        break;
                    }
                }
            }

        }

        private void ReplaceRasterLayer()
        {
            var removeFeatureLayer = default(IMapFeatureLayer);
            var featureScheme = default(IFeatureScheme);

            foreach (var layer in _appManager.Map.Layers)
            {
                var rasterLayer = layer as MapRasterLayer;
                if (rasterLayer != null)
                {
                }
            }

            if (removeFeatureLayer != null)   //替换属性信息
            {
                if (featureScheme != null)
                {
                    removeFeatureLayer.Symbology.SuspendEvents();
                    removeFeatureLayer.Symbology.CopyProperties(featureScheme);
                    removeFeatureLayer.Symbology.ResumeEvents();
                }
            }


        }


        private void ReplaceShapeLayer()
        {
            // Replaces the first polygon layer backed by a PolygonShapefile: its symbology is
            // copied, the layer is removed, the same file is added again through AddShapeFile, and
            // the copied scheme is applied to the new layer.
            var polyLayer = new MapPolygonLayer();
            var removeFeatureLayer = default(IMapFeatureLayer);
            var featureScheme = default(IFeatureScheme);

            foreach (var layer in _appManager.Map.Layers)
            {
                var polygonLayer = layer as MapPolygonLayer;
                if (polygonLayer != null)
                {
                    if (polygonLayer.FeatureSet is PolygonShapefile)
                    {
                        var shpFileName = (polygonLayer.FeatureSet as PolygonShapefile).Filename;
                        featureScheme = polygonLayer.Symbology.Copy();
                        ///移除MapPolygonLayer？
                        _appManager.Map.Layers.Remove(layer);

                        removeFeatureLayer = AddShapeFile(shpFileName);
                        break;
                    }
                }
            }

            if (removeFeatureLayer != null)   //替换属性信息
            {
                if (featureScheme != null)
                {
                    // Events are suspended while CopyProperties runs and resumed afterwards, so
                    // the scheme is applied as one batch.
                    removeFeatureLayer.Symbology.SuspendEvents();
                    removeFeatureLayer.Symbology.CopyProperties(featureScheme);
                    removeFeatureLayer.Symbology.ResumeEvents();
                }
            }


        }
        /// <summary>
        /// 移除webmap背景
        /// </summary>
        public void RemoveWebMapLayer()
        {

            foreach (IMapLayer layer in _appManager.Map.Layers)
            {
                // Removes the first image layer with an all-zero BufferRectangle and then stops,
                // for the same reason as the point-layer version above.
                MapImageLayer il = layer as MapImageLayer;
                if (il != null)
                {
                    if ((il.BufferRectangle.X == 0) && (il.BufferRectangle.Y == 0) && (il.BufferRectangle.Width == 0) && (il.BufferRectangle.Height == 0))
                    {
                        _appManager.Map.Layers.Remove(layer);
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// 加载世界图层
        /// </summary>
        public void AddWorldMap()
        {
            // The executable's folder comes from the entry assembly's CodeBase URI, converted to a
            // local path.
            string codeBase = Assembly.GetEntryAssembly().GetName().CodeBase;
            var uri = new Uri(codeBase);
            string exePath = uri.LocalPath;
            string exeFolder = Path.GetDirectoryName(exePath);			//bin文件夹

            // The world shapefile is resolved relative to the executable's folder, for example
            // <exe dir>\..\albetro\shape\world\world.shp.
            var shapePath = Path.Combine(exeFolder, @"..\albetro\shape\world\world.shp");
            this.AddShapeFileByPrj(shapePath);
        }
        /// <summary>
        /// 添加在线地图图层
        /// </summary>
        public void AddWebMap()
        {
            // Web-map types are 1-based and the combo box is 0-based; for example, type 2 selects
            // combo index 1.
            SwitchWebMapCommand.SetComboBoxSelectedIndex(this._CurWebMapType - 1);
            // Creates and activates the main base-map plugin with the current type, full opacity
            // and deactivation allowed. It then sets its legend caption and zooms to the image
            // layers before RunOrCancelBW is called.
            _webMapPlugin = new WebMapPlugin();
            _webMapPlugin.App = this._appManager;
            _webMapPlugin.ChinaRayWebMapType = _CurWebMapType;
            _webMapPlugin.DeactivationAllowed = true;
            _webMapPlugin.ChinaRayOpacity = 100;
            _webMapPlugin.IsActive = true;
            _webMapPlugin.Activate();
            SetWebMapLegendText(_CurWebMapType);

            ZoomToWebMapLayer();
            ///开线线程
            _webMapPlugin.RunOrCancelBW();

            ///添加路网地址
            if (_CurWebMapType == 1)
            {
                this._markWebMapPlugin = new WebMapPlugin();
                _markWebMapPlugin.App = this._appManager;
                _markWebMapPlugin.ChinaRayWebMapType = 7;
                _markWebMapPlugin.DeactivationAllowed = true;
                _markWebMapPlugin.ChinaRayOpacity = 100;
                _markWebMapPlugin.IsActive = true;
                _markWebMapPlugin.Activate();
                _markWebMapPlugin.BaseMapLayer.LegendText = KR.Get("WebMap");
                _markWebMapPlugin.BaseMapLayer.LegendText = KR.Get("TianDiMark");

                ///开线线程
                _markWebMapPlugin.RunOrCancelBW();
            }

            ///删除WEBMAP
            RemoveWebMapPointLayer();

            ///启用webmap切换
            if (_webMapPlugin != null)
            {
                SwitchWebMapCommand.EnableComboBox(true);
            }
        }


        ///20170426
        public void SwitchWebMap(int webmapType)
        {
            // Does nothing until AddWebMap has created _webMapPlugin. The order is switch,
            // refresh, DoEvents, RunOrCancelBW, DoEvents, then visibility and caption, so the map
            // repaints before the background work is triggered.
            if (_webMapPlugin != null)
            {
                _CurWebMapType = webmapType;
                _webMapPlugin.ChinaRayWebMapType = this._CurWebMapType;
                _webMapPlugin.SwitchWebMap(webmapType);

                this._map.Focus();
                this._map.Refresh();
                Application.DoEvents();
                ///开线线程
                _webMapPlugin.RunOrCancelBW();
                Application.DoEvents();
                EnableWebMap(true);	///切换底图样式，决定底图是否可视
                SetWebMapLegendText(webmapType);
            }
        }

        /// <summary>
        /// Maps types 1 to 6 to localized captions. Any other value, such as 7, leaves the caption
        /// unchanged. Requires _webMapPlugin to have a BaseMapLayer.
        /// </summary>
        public void SetWebMapLegendText(int webmapType)
        {
            if (this._webMapPlugin != null)
            {
                if (webmapType == 1)
                    this._webMapPlugin.BaseMapLayer.LegendText = KR.Get("Tian Di Street Map");
                if (webmapType == 2)
                    this._webMapPlugin.BaseMapLayer.LegendText = KR.Get("Tian Di Map");

                if (webmapType == 3)
                    this._webMapPlugin.BaseMapLayer.LegendText = KR.Get("Bing map");
                if (webmapType == 4)
                    this._webMapPlugin.BaseMapLayer.LegendText = KR.Get("Open Street Map");
                if (webmapType == 5)
                    this._webMapPlugin.BaseMapLayer.LegendText = KR.Get("Google map");
                if (webmapType == 6)
                    this._webMapPlugin.BaseMapLayer.LegendText = KR.Get("Google terrain map");
            }
        }

        /// <summary>
        /// Returns the first image layer whose legend matches one of the base-map captions, or
        /// null. BringFrontLayer and SendBackLayer use it to find the layer to move.
        /// </summary>
        private IMapLayer GetWebMapLayer()
        {
            foreach (IMapLayer layer in _appManager.Map.Layers)
            {
                if (layer is MapImageLayer)
                {
                    if (layer.LegendText == KR.Get("WebMap") ||
                        layer.LegendText == KR.Get("OnlineMap") ||
                        layer.LegendText == KR.Get("Tian Di Map") ||
                        layer.LegendText == KR.Get("TianDiMark") ||
                        layer.LegendText == KR.Get("Tian Di Street Map") ||
                        layer.LegendText == KR.Get("Bing Map") ||
                        layer.LegendText == KR.Get("Open Street Map") ||
                        layer.LegendText == KR.Get("Google map") ||
                        layer.LegendText == KR.Get("Google terrain map")
                        )
                    {
                        return layer;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 图层置顶
        /// </summary>
        public void BringFrontLayer()
        {
            if (_appManager.Map.Layers.Count > 0)
            {
                var layer = this.GetWebMapLayer();
                if (layer == null) return;
                // The swap is done between LockDispose and UnlockDispose on the collection.
                var layers = _appManager.Map.Layers as MapLayerCollection;
                layers.LockDispose();
                IMapLayer current = null;
                int pos = layers.IndexOf(layer);
                // The loop stops at the entry right after the base map and swaps the two. Example:
                // [A, W, B, C] with W at 1 becomes [A, B, W, C]. When W is already last, pos + 1
                // equals Count and nothing moves.
                for (int i = 0; i < layers.Count; i++)
                {
                    if ((pos + 1) < layers.Count)
                    {
                        if (layers[pos + 1] == layers[i])
                        {
                            current = layers[i];
                            //开始后移
                            layers[i] = layer;
                            layers[i - 1] = current;
                            break;
                        }
                    }
                }
                layers.UnlockDispose();

            }
            // The map is refreshed even when there are no layers.
            _appManager.Map.Refresh();
        }
        /// <summary>
        /// 底图置底
        /// </summary>
        public void SendBackLayer()
        {
            if (_appManager.Map.Layers.Count > 0)
            {
                var layer = this.GetWebMapLayer();
                if (layer == null)
                {
                    return;
                }
                var layers = _appManager.Map.Layers as MapLayerCollection;
                layers.LockDispose();

                IMapLayer current = null;
                int pos = layers.IndexOf(layer);
                // Mirrors BringFrontLayer: the base map is swapped with the entry just before it.
                // Example: [A, B, W, C] with W at 2 becomes [A, W, B, C]. When W is at index 0,
                // nothing moves.
                for (int i = layers.Count - 1; i >= 0; i--)
                {
                    if ((pos - 1) >= 0)
                    {
                        if (layers[pos - 1] == layers[i])
                        {
                            current = layers[i];
                            //开始前移
                            layers[i] = layer;
                            layers[i + 1] = current;
                            break;
                        }
                    }
                }
                layers.UnlockDispose();
            }
            _appManager.Map.Refresh();
        }
        /// <summary>
        /// 显示或者隐藏WEBMAP
        /// </summary>
        private void SwitchWebMapVisible()
        {
            if (_webMapPlugin != null)
            {
                // Toggles the base map. Turning it off deactivates the plugin and hides every
                // image layer on the map. Turning it on reactivates the plugin, shows only its own
                // base layer and calls RunOrCancelBW again.
                if (_webMapPlugin.IsActive)
                {
                    _webMapPlugin.IsActive = false;
                    this.EnableWebMap(false);

                    foreach (ILayer layer in _map.GetAllLayers())
                    {
                        if (layer is MapImageLayer)
                        {
                            layer.IsVisible = false;
                        }
                    }
                }
                else
                {
                    _webMapPlugin.IsActive = true;
                    this.EnableWebMap(true);
                    _webMapPlugin.Activate();
                    _webMapPlugin.RunOrCancelBW();
                }
                _map.Refresh();
            }
        }

        /// <summary>
        /// Both helpers require their plugin to have been created by AddWebMap, because they
        /// dereference it directly.
        /// </summary>
        private void EnableWebMap(bool enable)
        {
            _webMapPlugin.BaseMapLayer.IsVisible = enable;
        }

        private void EnableWebMarkMap(bool enable)
        {
            _markWebMapPlugin.BaseMapLayer.IsVisible = enable;
        }

        /// <summary>
        /// Returns false only when the text "False" followed directly by the legend text is found
        /// at a position after 0, for example "…FalseBing Map…" for legend "Bing Map". A missing
        /// match, a match at position 0, or an exception from a null xmlText all give true.
        /// </summary>
        private bool isWebMapPluginVisible(string xmlText, string legend)
        {
            try
            {
                string tempstr = "False"+legend;
                if (xmlText.IndexOf(tempstr) > 0)
                {
                    return false;
                }
            }
            catch { }
            return true;
        }
        private void RestoreWebMapVisibility(string xmlText)
        {
            // Runs only when wininet.IsConnectedToInternet() returns true; otherwise the saved
            // visibility is not applied.
            if (wininet.IsConnectedToInternet())
            {
                foreach (ILayer layer in _map.GetAllLayers())
                {
                    if (layer is MapImageLayer)
                    {
                        // Only a hidden result changes anything. The "TianDiMark" layer hides the
                        // mark plugin's layer, and any other image layer deactivates and hides the
                        // main plugin. The image layer itself is then hidden.
                        bool bVisible = isWebMapPluginVisible(xmlText, layer.LegendText); 
                        if (!bVisible)
                        {
          
                            if (layer.LegendText == KR.Get("TianDiMark"))
                                _markWebMapPlugin.BaseMapLayer.IsVisible = bVisible;
                            else
                            {
                                _webMapPlugin.IsActive = bVisible;
                                _webMapPlugin.BaseMapLayer.IsVisible = bVisible;
                            }

                            layer.IsVisible = bVisible;


                        }
                        // Legend items under the first root node whose text matches the layer are
                        // checked or unchecked to match the visibility that was worked out.
                        if (_legend != null)
                        {
							int count = _legend.RootNodes[0].LegendItems.Count();
                            for (int j=0; j < count; j++)
                            {
                                var item = _legend.RootNodes[0].LegendItems.ElementAt(j);
                                if (item.LegendText == layer.LegendText)
                                {
                                    item.Checked = bVisible;
                                }
                            }
                        }
                        _legend.RefreshNodes();
                        _legend.Refresh();
                    }
                }
            }
        }
        private void SetWebMapCaption(string s)
        {
            // A null or empty caption is ignored; otherwise every image layer on the map gets the
            // same legend text.
            if (string.IsNullOrEmpty(s)) return;
            foreach (ILayer layer in _map.GetAllLayers())
            {
                if (layer is MapImageLayer)
                {
                    layer.LegendText = s;
                }
            }
        }
        /// <summary>
        /// 缩放到WEBMAP LAYER
        /// </summary>
        private void ZoomToWebMapLayer()
        {
            // Calls ZoomToLayer for each image layer in turn, in map order.
            foreach (ILayer layer in _map.GetAllLayers())
            {
                if (layer is MapImageLayer)
                {
                    this.ZoomToLayer(layer as MapImageLayer);
                }
            }
        }


        #region Test
        private void AddTestStatusStrip()
        {
            // Builds a red status strip holding one progress panel set to 50% with the caption
            // "OK", and adds it to the shell controls.
            SpatialStatusStrip ssb = new SpatialStatusStrip();
            _shell.Controls.Add(ssb);
            ssb.Text = "hello";
            ssb.BackColor = Color.Red;
            ProgressStatusPanel pp = new ProgressStatusPanel();
            ssb.Add(pp);
            pp.Percent = 50;
            pp.Caption = "OK";
        }
        private void DrawArrow()
        {
            // Three start-to-end point pairs are passed to DrawDrainage with 14.0, 10 and red. The
            // start points are dictionary keys, so they must be distinct or Add throws.
            Dictionary<Point, Point> arrows = new Dictionary<Point, Point>();
            arrows.Add(new Point(100.0, 20.0), new Point(110.0, 21.0));
            arrows.Add(new Point(100.0, 30.0), new Point(110.0, 22.0));
            arrows.Add(new Point(100.0, 40.0), new Point(110.0, 23.0));
            DrawDrainage(14.0, arrows, 10, System.Drawing.Color.Red);

        }
        #endregion
        #endregion
    }


}
