/*
 * Loads and saves map projects for this map view. SaveProjectLight has the DotSpatial
 * serialization manager save the project, then writes each layer's data out and gathers one
 * <layer> entry per layer. SaveProjectXml backs the project file up to a .ray copy and writes an
 * <ALBETRO> document holding the view extents, those entries and the web map type. OpenFile goes
 * the other way: it closes the current project, opens the file through the serialization manager,
 * adds a web map and zooms, then reads the same file as XML to restore the extents, the web map
 * choice and each point, line, polygon and raster layer with its visibility and styling. The
 * fields _FileName, _map, _CurWebMapType and _isOpeningFile carry state between these steps.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.IO;
using System.Drawing.Drawing2D;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.Core;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Topology;
using DotSpatial.Data;
using DotSpatial.Symbology;
using DotSpatial.Data.Forms;
using System.ComponentModel.Composition;
using DotSpatial.Plugins.ShapeEditor;
using DotSpatial.Projections;
using DotSpatial.Serialization;
using DotSpatial.Plugins.WebMap;
using System.Xml;
using Microsoft.Win32;
using System.Xml.Serialization;
using ICSharpCode.Core.WinForms;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using NetTopologySuite.Geometries;
using System.Data.Sql;

using Newtonsoft.Json.Linq;
using Npgsql;


using DotSpatial.Controls.Header;

using System.Timers;

namespace AlbeTro
{
    /// <summary>
    /// This class will wrap the DotSpatial MapControl in
    /// a SharpDevelop IViewContent
    /// </summary>
    public partial class AlbeTroView : AbstractViewContent
    {
        #region methods

        // Open File Implementation
        public void OpenFile()
        {
            try
            {
                // The flag stays raised for the whole load; the finally block lowers it again even
                // when loading throws or the file does not exist.
                _isOpeningFile = true;

                CloseFile();

                if (AlbeTroService.GetAlbeTroPad() != null) AlbeTroService.GetAlbeTroPad().Show();

                // The map is rebuilt and _FileName is refreshed before anything is read. If no
                // file exists at that name, nothing inside the if runs and only the finally block
                // resets the cursors.
                InitMap();

                setFileName();

                if (File.Exists(_FileName))
                {
                    MsgBox.Show(KR.Get("Running..."), Msg.Status);

                    Application.DoEvents();

                    if (AlbeTroService.GetAlbeTroPad() != null)
                        AlbeTroService.GetAlbeTroPad().Show();

                    Control.Cursor = Cursors.WaitCursor;
                    // The serialization manager opens the project first. The same file is read
                    // again below as plain XML to restore what this class writes itself.
                    _appManager.SerializationManager.OpenProject(_FileName);
                    // Set right after opening so that the layers re-added below keep their own
                    // coordinates instead of being reprojected to the map's projection.
                    _map.MapFrame.ProjectionModeReproject = ActionMode.Never;

                    #region 【天地图】先添加天地图

                    if (wininet.IsConnectedToInternet())
                    {
                        // The web map is added before the saved layers are re-added, so it comes
                        // first in the layer list. With no connection this step is skipped and the
                        // saved WebMapType entry decides what replaces it.
                        AddWebMap();
                    }

                    #endregion

                    Control.Cursor = Cursors.WaitCursor;
                    _shell.Cursor = Cursors.WaitCursor;

                    //放大到中国区域                    
                    ZoomToChina();

                    // Reads the file given to OpenProject. A null result, from a missing file or a
                    // logged read error, leaves only the web map and the China zoom from the steps
                    // above.
                    string xmlLayers = OpenProjectXml(_FileName);
                    if (xmlLayers != null)
                    {
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            // With no resolver set, LoadXml fetches no external DTDs or entities
                            // named in the file.
                            xmlDoc.XmlResolver = null;
                            xmlDoc.LoadXml(xmlLayers);
                            if (xmlDoc.ChildNodes.Count > 0)
                            {
                                // SaveProjectXml writes no XML declaration, so the first child is
                                // the ALBETRO root. A file starting with a declaration or comment
                                // would put that node here, and no entries would be found.
                                XmlNode xn = xmlDoc.ChildNodes[0];
                                // Each child of the root is one of three kinds: MapViewExtents,
                                // WebMapType, or any other element, which is taken as a list of
                                // <layer> nodes such as the <layers> element that SaveProjectLight
                                // writes.
                                foreach (XmlNode xn1 in xn.ChildNodes)
                                {
                                    if (xn1.Name == "MapViewExtents")
                                    {
                                        try
                                        {
                                            // The four values are read by position, not by name,
                                            // and match the MinX, MinY, MaxX, MaxY order written
                                            // by saveMapViewExtents. Both sides use the current
                                            // culture. A parse error, or fewer than four children,
                                            // lands in the empty catch and leaves the view set by
                                            // ZoomToChina.
                                            double minx = Convert.ToDouble(xn1.ChildNodes[0].InnerText);
                                            double miny = Convert.ToDouble(xn1.ChildNodes[1].InnerText);
                                            double maxx = Convert.ToDouble(xn1.ChildNodes[2].InnerText);
                                            double maxy = Convert.ToDouble(xn1.ChildNodes[3].InnerText);
                                            _map.ViewExtents = new Extent(minx, miny, maxx, maxy);
                                            _map.Refresh();
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    else if (xn1.Name == "WebMapType")
                                    {
                                        try
                                        {
                                            // The saved number is the web map type as written by
                                            // saveMisc; the combo box is zero-based, so type 3
                                            // selects index 2.
                                            this._CurWebMapType = Convert.ToInt32(xn1.InnerText);

                                            // Online, the saved web map is switched in only if the
                                            // plugin was loaded; with the plugin missing nothing
                                            // changes. Offline, a world map is added in its place.
                                            if (wininet.IsConnectedToInternet())
                                            {
                                                if (_webMapPlugin != null)
                                                {
                                                    SwitchWebMapCommand.SetComboBoxSelectedIndex(this._CurWebMapType - 1);
                                                    SwitchWebMap(this._CurWebMapType);
                                                    EnableWebMap(true);
                                                }
                                            }
                                            else
                                            {
                                                AddWorldMap();
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    else
                                    {
                                        // Each layer node is dispatched on its <type> text with
                                        // Contains, so the full type name written at save time,
                                        // such as DotSpatial.Controls.MapPointLayer, matches.
                                        // Entries of any other type, including the web map image
                                        // layers, match none of the four blocks and are skipped
                                        // here.
                                        for (int i = 0; i < xn1.ChildNodes.Count; i++)
                                        {
                                            XmlNode xn2 = xn1.ChildNodes[i];
                                            string LegendText = GetXmlLayerLegendText(xn2);

                                            Application.DoEvents();
                                            Control.Cursor = Cursors.WaitCursor;
                                            _shell.Cursor = Cursors.WaitCursor;

                                            #region 矢量点图层
                                            if (GetXmlLayerType(xn2).Contains("MapPointLayer"))
                                            {
                                                string fileName = GetXmlLayerFile(xn2);
                                                // The cast yields null when the file does not load
                                                // as a point layer, and the whole entry is then
                                                // skipped.
                                                MapPointLayer pointLayer = this.AddShapeFile(fileName) as MapPointLayer;
                                                if (pointLayer != null)
                                                {
                                                    // A missing <Visible> element leaves the layer
                                                    // visible; see GetXmlLayerVisible.
                                                    pointLayer.IsVisible = GetXmlLayerVisible(xn2);

                                                    // Put into the same mode that SaveProjectLight sets
                                                    // before saving feature data.
                                                    if (pointLayer.FeatureSet != null) pointLayer.FeatureSet.IndexMode = false;

                                                    //labelLayer
                                                    string LabelSymbolizer = GetXmlLabelSymbolizer(xn2);
                                                    // Labels are switched on only when a saved label
                                                    // layer deserializes; an empty <LabelLayer> leaves
                                                    // the layer's labels as AddShapeFile created them.
                                                    if (!string.IsNullOrEmpty(LabelSymbolizer))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        MapLabelLayer labelLayer2 = xmlDeserializer.Deserialize<MapLabelLayer>(LabelSymbolizer);
                                                        if (labelLayer2 != null)
                                                        {
                                                            pointLayer.LabelLayer = labelLayer2;
                                                            pointLayer.ShowLabels = true;
                                                        }
                                                    }

                                                    //symbolizer                                         
                                                    string Symbolizer = GetXmlSymbolizer(xn2);
                                                    // An empty or missing <Symbolizer> element keeps the
                                                    // default symbolizer from AddShapeFile.
                                                    if (!string.IsNullOrEmpty(Symbolizer))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        PointSymbolizer pointSymbolizer = xmlDeserializer.Deserialize<PointSymbolizer>(Symbolizer);
                                                        if (pointSymbolizer != null)
                                                        {
                                                            pointLayer.Symbolizer = pointSymbolizer;
                                                        }
                                                    }

                                                    //scheme
                                                    string Symbology = GetXmlSymbology(xn2);
                                                    // The scheme is applied after the single symbolizer,
                                                    // so when both are saved the scheme is the last one
                                                    // set.
                                                    if (!string.IsNullOrEmpty(Symbology))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        PointScheme scheme = xmlDeserializer.Deserialize<PointScheme>(Symbology);
                                                        if (scheme != null)
                                                        {
                                                            pointLayer.Symbology = scheme;
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion
                                            #region 矢量线图层
                                            // Same steps as the point block, with line symbolizer
                                            // and scheme types.
                                            if (GetXmlLayerType(xn2).Contains("MapLineLayer"))
                                            {
                                                string fileName = GetXmlLayerFile(xn2);
                                                MapLineLayer lineLayer = this.AddShapeFile(fileName) as MapLineLayer;
                                                if (lineLayer != null)
                                                {
                                                    lineLayer.IsVisible = GetXmlLayerVisible(xn2);

                                                    if (lineLayer.FeatureSet != null) lineLayer.FeatureSet.IndexMode = false;

                                                    //labelLayer
                                                    string LabelSymbolizer = GetXmlLabelSymbolizer(xn2);
                                                    if (!string.IsNullOrEmpty(LabelSymbolizer))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        MapLabelLayer labelLayer2 = xmlDeserializer.Deserialize<MapLabelLayer>(LabelSymbolizer);
                                                        if (labelLayer2 != null)
                                                        {
                                                            lineLayer.LabelLayer = labelLayer2;
                                                            lineLayer.ShowLabels = true;
                                                        }
                                                    }

                                                    //symbolizer                                         
                                                    string Symbolizer = GetXmlSymbolizer(xn2);
                                                    if (!string.IsNullOrEmpty(Symbolizer))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        LineSymbolizer lineSymbolizer = xmlDeserializer.Deserialize<LineSymbolizer>(Symbolizer);
                                                        if (lineSymbolizer != null)
                                                        {
                                                            lineLayer.Symbolizer = lineSymbolizer;
                                                        }
                                                    }

                                                    //scheme
                                                    string Symbology = GetXmlSymbology(xn2);
                                                    if (!string.IsNullOrEmpty(Symbology))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        LineScheme scheme = xmlDeserializer.Deserialize<LineScheme>(Symbology);
                                                        if (scheme != null)
                                                        {
                                                            lineLayer.Symbology = scheme;
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion
                                            #region 矢量面图层
                                            // Same steps as the point block, with polygon
                                            // symbolizer and scheme types.
                                            if (GetXmlLayerType(xn2).Contains("MapPolygonLayer"))
                                            {
                                                string fileName = GetXmlLayerFile(xn2);
                                                MapPolygonLayer polygonLayer = this.AddShapeFile(fileName) as MapPolygonLayer;
                                                if (polygonLayer != null)
                                                {
                                                    polygonLayer.IsVisible = GetXmlLayerVisible(xn2);

                                                    if (polygonLayer.FeatureSet != null) polygonLayer.FeatureSet.IndexMode = false;

                                                    //labelLayer
                                                    string LabelSymbolizer = GetXmlLabelSymbolizer(xn2);
                                                    if (!string.IsNullOrEmpty(LabelSymbolizer))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        MapLabelLayer labelLayer2 = xmlDeserializer.Deserialize<MapLabelLayer>(LabelSymbolizer);
                                                        if (labelLayer2 != null)
                                                        {
                                                            polygonLayer.LabelLayer = labelLayer2;
                                                            polygonLayer.ShowLabels = true;
                                                        }
                                                    }

                                                    //symbolizer                                         
                                                    string Symbolizer = GetXmlSymbolizer(xn2);
                                                    if (!string.IsNullOrEmpty(Symbolizer))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        PolygonSymbolizer polygonSymbolizer = xmlDeserializer.Deserialize<PolygonSymbolizer>(Symbolizer);
                                                        if (polygonSymbolizer != null)
                                                        {
                                                            polygonLayer.Symbolizer = polygonSymbolizer;
                                                        }
                                                    }

                                                    //scheme
                                                    string Symbology = GetXmlSymbology(xn2);
                                                    if (!string.IsNullOrEmpty(Symbology))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        PolygonScheme scheme = xmlDeserializer.Deserialize<PolygonScheme>(Symbology);
                                                        if (scheme != null)
                                                        {
                                                            polygonLayer.Symbology = scheme;
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion

                                            #region 栅格图层
                                            // Rasters carry no labels or scheme, so only
                                            // visibility and the symbolizer serialized at save
                                            // time are restored.
                                            if (GetXmlLayerType(xn2).Contains("MapRasterLayer"))
                                            {
                                                string fileName = GetXmlLayerFile(xn2);
                                                MapRasterLayer rasterLayer = this.AddRasterFile(fileName);
                                                if (rasterLayer != null)
                                                {
                                                    rasterLayer.IsVisible = GetXmlLayerVisible(xn2);

                                                    //symbolizer                                         
                                                    string Symbolizer = GetXmlSymbolizer(xn2);
                                                    if (!string.IsNullOrEmpty(Symbolizer))
                                                    {
                                                        XmlDeserializer xmlDeserializer = new XmlDeserializer();
                                                        RasterSymbolizer rasterSymbolizer = xmlDeserializer.Deserialize<RasterSymbolizer>(Symbolizer);
                                                        if (rasterSymbolizer != null)
                                                        {
                                                            rasterLayer.Symbolizer = rasterSymbolizer;
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion
                                        }
                                    }
                                }

                                // Gets the text of the whole document, which includes every saved
                                // LegendText and Visible value, after all entries have been
                                // processed.
                                RestoreWebMapVisibility(xmlDoc.InnerText);
                            }
                        }
                    }

                    _isOpeningFile = false;//这里命令使用完了，之前让layerAdded事件有一定延迟，真正使用时就速度会快些。

                    // Detaching before attaching keeps a single subscription when the same map is
                    // opened more than once.
                    _map.Layers.LayerSelected -= new EventHandler<LayerSelectedEventArgs>(AlbeTroLayerSelected);
                    _map.Layers.LayerSelected += new EventHandler<LayerSelectedEventArgs>(AlbeTroLayerSelected);

                    FileService.RecentOpen.AddLastFile(_FileName);

                    MsgBox.Show(KR.Get("Ready"), Msg.Status);
                    Helper.FlashProgressBar();

                    Pan();

                    // These two handlers are attached only after loading, so the layer adds above
                    // do not reach _map_LayerAdded. CloseFile detaches them again.
                    _map.ViewExtentsChanged += new EventHandler<ExtentArgs>(_map_ViewExtentsChanged);
                    _map.LayerAdded += new EventHandler<LayerEventArgs>(_map_LayerAdded);

                    // Cleared after all loading steps so the freshly opened project counts as
                    // unchanged.
                    PrimaryFile.IsDirty = false;

                    AddScaleBar();
                    // Same detach-then-attach pattern as the LayerSelected handler.
                    _map.SizeChanged -= new EventHandler(_map_SizeChanged);
                    _map.SizeChanged += new EventHandler(_map_SizeChanged);
                    
                    MsgBox.Show(KR.Get("Ready"), Msg.Status);
                }
            }
            catch (Exception ex)
            {
                // Any failure during loading only shows its message; layers restored before the
                // failure stay on the map.
                MsgBox.Show(ex.Message, Msg.Error);
            }
            finally
            {
                _isOpeningFile = false;
                Control.Cursor = Cursors.Default;
                _shell.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Strips the exact UTF-16 declaration from serializer output, because a declaration inside
        /// an element would make the combined project document fail in LoadXml. Any other
        /// declaration text is left as it is, and null or empty input comes back unchanged.
        /// </summary>
        private string TrimXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return xml;
            return xml.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
        }

        /// <summary>
        /// Returns false only for the text "false" in any letter case, such as the "False" that
        /// bool.ToString writes. A missing element, empty text or any other value such as "0"
        /// yields true. Only the first Visible child is read.
        /// </summary>
        private bool GetXmlLayerVisible(XmlNode layerNode)
        {
            string visible = string.Empty;
            foreach (XmlNode xn3 in layerNode.ChildNodes)
            {
                if (xn3.Name == "Visible")
                {
                    visible = xn3.InnerText;
                    break;
                }
            }
            if (visible == string.Empty) return true;
            else if (visible.ToLower() == "false") return false;
            else return true;
        }

        /// <summary>
        /// Like the helpers below, it returns the text of the first child whose name matches
        /// exactly, case-sensitively, or an empty string when there is none.
        /// </summary>
        private string GetXmlLayerLegendText(XmlNode layerNode)
        {
            foreach (XmlNode xn3 in layerNode.ChildNodes)
            {
                if (xn3.Name == "LegendText") return xn3.InnerText;
            }
            return string.Empty;
        }

        private string GetXmlLayerType(XmlNode layerNode)
        {
            foreach (XmlNode xn3 in layerNode.ChildNodes)
            {
                if (xn3.Name == "type") return xn3.InnerText;
            }
            return string.Empty;
        }

        private string GetXmlLayerFile(XmlNode layerNode)
        {
            foreach (XmlNode xn3 in layerNode.ChildNodes)
            {
                if (xn3.Name == "file") return xn3.InnerText;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns InnerXml rather than InnerText because the content is serialized markup that
        /// XmlDeserializer needs whole. The two helpers below do the same.
        /// </summary>
        private string GetXmlSymbolizer(XmlNode layerNode)
        {
            foreach (XmlNode xn3 in layerNode.ChildNodes)
            {
                if (xn3.Name == "Symbolizer") return xn3.InnerXml;
            }
            return string.Empty;
        }

        private string GetXmlSymbology(XmlNode layerNode)
        {
            foreach (XmlNode xn3 in layerNode.ChildNodes)
            {
                if (xn3.Name == "Symbology") return xn3.InnerXml;
            }
            return string.Empty;
        }

        private string GetXmlLabelSymbolizer(XmlNode layerNode)
        {
            foreach (XmlNode xn3 in layerNode.ChildNodes)
            {
                if (xn3.Name == "LabelLayer") return xn3.InnerXml;
            }
            return string.Empty;
        }

        //打开工程项目
        private string OpenProjectXml(string fileName)
        {
            // Returns the whole file as text, or null when the file is missing. Read errors go to
            // the log, not to an error box, and also give null.
            try
            {
                string fileName2 = Path.Combine(Path.GetDirectoryName(PrimaryFileName), Path.GetFileNameWithoutExtension(PrimaryFileName) + ".xml");
                if (File.Exists(fileName))
                {
                    return File.ReadAllText(fileName);
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
                return null;
            }
        }

        /// <summary>
        /// Writes the project document, with its backup, next to _FileName. Every error is only
        /// logged, so SaveProjectLight still reports success when this step fails.
        /// </summary>
        private void SaveProjectXml(string xmlLayers)
        {
            try
            {
                //保存工程文件备份
                string fileName = Path.GetDirectoryName(_FileName) + "\\" + Path.GetFileNameWithoutExtension(_FileName) + ".ray";
                // The backup copy is made only when the current file exists and is non-empty, and
                // it overwrites an earlier .ray file. SaveProjectLight calls this right after the
                // serialization manager saved _FileName, so the backup holds that fresh output.
                if (File.Exists(_FileName))
                {
                    FileInfo fi = new FileInfo(_FileName);
                    if (fi.Length > 0)
                    {
                        File.Copy(_FileName, fileName, true);
                    }
                }

                //保存工程文件                
                string fileName2 = Path.GetDirectoryName(_FileName) + "\\" + Path.GetFileNameWithoutExtension(_FileName) + ProjectFileExtension;
                // Same folder and base name as _FileName, with ProjectFileExtension. When that
                // extension matches _FileName's own, this replaces the file the serialization
                // manager just wrote, and OpenFile later reads this document from it.
                if (File.Exists(fileName2))
                {
                    File.Delete(fileName2);
                }
                StreamWriter sw = new StreamWriter(fileName2);
                string sLine = string.Empty;
                // The root is written without an XML declaration; OpenFile relies on the root
                // being the first child node.
                sLine = "<ALBETRO>\r\n";
                sLine += saveMapViewExtents();
                sLine += xmlLayers;
                sLine += saveMisc();
                sLine += "</ALBETRO>";
                sw.Write(sLine);
                sw.Close();

            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
            }
        }

        /// <summary>
        /// Stores the current web map type number; OpenFile reads it back and uses it for the combo
        /// box index and SwitchWebMap.
        /// </summary>
        private string saveMisc()
        {
            string XmlWebMapType = "\r\n<WebMapType>" + this._CurWebMapType.ToString() + "</WebMapType>\r\n";
            return XmlWebMapType;
        }

        private string saveMapViewExtents()
        {
            string xmlMapViewExtents = "<MapViewExtents><MinX>" + _map.ViewExtents.MinX.ToString() + "</MinX><MinY>" + _map.ViewExtents.MinY.ToString() + "</MinY><MaxX>" + _map.ViewExtents.MaxX.ToString() + "</MaxX><MaxY>" + _map.ViewExtents.MaxY.ToString() + "</MaxY></MapViewExtents>\r\n";
            return xmlMapViewExtents;
        }

        /// <summary>
        /// Returns false after showing the error, or when the user cancels the save question or its
        /// Save As dialog (the project then stays open). OpenFile continues regardless of the result.
        /// </summary>
        public bool CloseFile()
        {
            try
            {
                // Handlers are detached only when the project actually closes, and before
                // DeInitMap so they come off the map that OpenFile attached them to.
                if (!CloseProject()) return false;
                if (_map != null)
                {
                    _map.ViewExtentsChanged -= new EventHandler<ExtentArgs>(_map_ViewExtentsChanged);
                    _map.LayerAdded -= new EventHandler<LayerEventArgs>(_map_LayerAdded);
                }
                DeInitMap();
                Helper.ClearOutput();
                return true;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
                return false;
            }
        }

        /// <summary>
        /// No catch here: an exception passes to the caller after the finally block resets both
        /// cursors.
        /// </summary>
        public void SaveFile()
        {
            try
            {
                Control.Cursor = Cursors.WaitCursor;

                bool Ok = false;
                if (_appManager != null)
                {
                    // A file already on disk is saved forced, without copying data; otherwise the
                    // user picks a name through SaveProjectAs.
                    if (File.Exists(_FileName))
                    {
                        Ok = SaveProject(true, false);
                    }
                    else
                    {
                        Ok = SaveProjectAs();
                    }
                    if (Ok)
                    {
                        MsgBox.Show("文件已保存：" + _FileName, Msg.Status);
                    }
                }
            }
            finally
            {
                Control.Cursor = Cursors.Default;
                _shell.Cursor = Cursors.Default;
            }
        }

        public void SaveFileAs()
        {
            // The success result of SaveProjectAs is not used here.
            SaveProjectAs();
        }

        /// <summary>
        /// Exports the project into a new numbered folder under a chosen directory, copying data
        /// files there through SaveProject with bCopyFile set.
        /// </summary>
        public void SaveFileAsExport()
        {
            try
            {
                Control.Cursor = Cursors.WaitCursor;

                bool Ok = false;
                if (_appManager != null)
                {
                    FolderBrowserDialog dlg = new FolderBrowserDialog();
                    dlg.Description = "请选择导出工程目录";
                    dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        if (string.IsNullOrEmpty(dlg.SelectedPath))
                        {
                            MsgBox.Show("目录不能为空!", Msg.Warning);
                            return;
                        }
                        // Tries PipeGIS1, PipeGIS2 and so on, using the first name not yet taken.
                        // The check runs before the increment, so i takes 1 to 101; when all 101
                        // folders exist, the method returns without saving.
                        int i = 0;
                        while (true)
                        {
                            if (i++ > 100)
                            {
                                return;
                            }
                            string path = Path.Combine(dlg.SelectedPath, "PipeGIS" + i.ToString());
                            if (!Directory.Exists(path))
                            {
                                DirectoryInfo dir = Directory.CreateDirectory(path);
                                if (!string.IsNullOrEmpty(this.PrimaryFileName))
                                {
                                    // _FileName is pointed into the new folder and stays there
                                    // after the export, so later saves write to the exported copy.
                                    // When PrimaryFileName is empty, _FileName keeps its old
                                    // value.
                                    this._FileName = Path.Combine(path, Path.GetFileName(this.PrimaryFileName));
                                }
                                if (!string.IsNullOrEmpty(_FileName))
                                {
                                    bool bCopyFile = true;
                                    Ok = SaveProject(true, bCopyFile);
                                    if (Ok)
                                    {
                                        MsgBox.Show("工程导出到：" + path, Msg.Info);
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                Control.Cursor = Cursors.Default;
                _shell.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns false with nothing written when _appManager is missing, or when bForceSave is
        /// false and the serialization manager reports no changes. bCopyFile true makes it export
        /// data into the project folder instead of saving it in place.
        /// </summary>
        private bool SaveProjectLight(bool bForceSave, bool bCopyFile = false)
        {
            if (_appManager == null)
                return false;
            if (!bForceSave)
            {
                if ((!_appManager.SerializationManager.IsDirty))
                    return false;
            }
            bool bSuccess = false;
            try
            {
                MsgBox.Show(KR.Get("Saving..."), Msg.Status);

                Application.DoEvents();

                _shell.Cursor = Cursors.WaitCursor;

                // The serialization manager saves first; the XML gathered below is then written
                // over or beside its output by SaveProjectXml.
                _appManager.SerializationManager.SaveProject(_FileName);

                string curPath = _appManager.SerializationManager.CurrentProjectDirectory;

                string xmlLayer = string.Empty;
                //_FileName 就是地图工程文件
                for (int i = 0; i < _appManager.Map.MapFrame.GetAllLayers().Count; i++)
                {
                    string xmlItem = string.Empty;
                    IMapLayer item = _appManager.Map.MapFrame.Layers[i];
                    if (item is IMapFeatureLayer)
                    {
                        IMapFeatureLayer _MapFeatureLayer = item as IMapFeatureLayer;
                        string filename = null, fileFullName = null;
                        if (!string.IsNullOrEmpty(_MapFeatureLayer.DataSet.Filename))
                        {
                            filename = Path.GetFileName(_MapFeatureLayer.DataSet.Filename);
                            fileFullName = _MapFeatureLayer.DataSet.Filename;
                            // In export mode the data goes to a shapefiles subfolder next to
                            // _FileName, keeping only the original file name.
                            if (bCopyFile)
                            {
                                fileFullName = Path.Combine(Path.GetDirectoryName(_FileName), @"shapefiles\" + filename);
                            }
                            string dir = Path.GetDirectoryName(fileFullName);
                            // A data set name with no folder part is also placed in that
                            // shapefiles subfolder next to _FileName.
                            if (dir == "" || dir == null)
                            {
                                fileFullName = Path.Combine(Path.GetDirectoryName(_FileName), @"shapefiles\" + filename);
                                dir = Path.GetDirectoryName(fileFullName);
                            }
                            if (!Directory.Exists(dir))
                                Directory.CreateDirectory(dir);
                        }
                        else if (!string.IsNullOrEmpty(item.LegendText))
                        {
                            // A layer with no data file gets a file name from its legend text
                            // under the project folder; for example legend "Pipes" becomes
                            // shapefiles\Pipes.shp there.
                            filename = item.LegendText + ".shp";
                            fileFullName = Path.Combine(curPath, @"shapefiles\" + filename);
                            string dir = Path.GetDirectoryName(fileFullName);
                            if (!Directory.Exists(dir))
                                Directory.CreateDirectory(dir);
                        }
                        if (!string.IsNullOrEmpty(filename))
                        {
                            string layerSymbolizerXml = string.Empty;
                            string symbologyXml = string.Empty;
                            string labelLayerXml = string.Empty;
                            _MapFeatureLayer.DataSet.IndexMode = false;
                            if (!bCopyFile)
                            {
                                // In normal mode the data set is saved over its target. With
                                // PostGIS enabled, the shapefile is then uploaded in overwrite
                                // mode using the connection stored for this layer, or an empty
                                // string when none is stored; the result is only logged and does
                                // not change bSuccess.
                                _MapFeatureLayer.DataSet.SaveAs(fileFullName, true);
                                if (AlbeTroGlobal.IsPostGIS)
                                {
                                    Shp2PgForm frm = new Shp2PgForm();
                                    string connstr = "";
                                    if (_layerConnections.Keys.Contains(item))
                                    {
                                        _layerConnections.TryGetValue(item, out connstr);
                                    }
                                    bool bUploadSuccess = frm.ImportShapeAsOverwrite(connstr, fileFullName, "UTF-8");
                                    if (bUploadSuccess)
                                    {
                                        MsgBox.Show("成功导入PostGIS:" + fileFullName, Msg.Log);
                                    }
                                    else
                                    {
                                        MsgBox.Show("导入PostGIS失败:" + fileFullName, Msg.Log);
                                    }
                                }
                            }                            
                            else
                            {
                                ExportProjectFeatureAndImage(_MapFeatureLayer, fileFullName);
                            }
                            // On open, layers are re-added in the order of these elements; the
                            // <order> value is not read back.
                            xmlItem = "<layer>"                                
                                + "<order>" + i.ToString() + "</order>"
                                + "<type>" + item.GetType().ToString() + "</type>"
                                + "<Visible>" + item.IsVisible.ToString() + "</Visible>"
                                + "<LegendText>" + item.LegendText + "</LegendText>"
                                + "<file>" + fileFullName + "</file>"
                                + "<Symbolizer>" + layerSymbolizerXml + "</Symbolizer>"
                                + "<Symbology>" + symbologyXml + "</Symbology>"
                                + "<LabelLayer>" + labelLayerXml + "</LabelLayer>"
                                + "</layer>";
                        }
                        else
                        {
                            xmlItem = "<layer>"
                                + "<order>" + i.ToString() + "</order>"
                                + "<type>" + item.GetType().ToString() + "</type>"                                
                                + "<LegendText>" + item.LegendText + "</LegendText>"
                                + "</layer>";
                        }
                    }
                    //在线地图只记录图层及可见状态
                    MapImageLayer _MapImageLayer = item as MapImageLayer;
                    if (_MapImageLayer != null)
                    {
                        // Only image layers whose legend text equals one of these names are
                        // recorded, with type, visibility and legend text only. Other image layers
                        // get no entry.
                        if (item.LegendText == KR.Get("WebMap") ||
                            item.LegendText == KR.Get("OnlineMap") ||
                            item.LegendText == KR.Get("TianDiMark") ||
                            item.LegendText == KR.Get("Tian Di Map") ||
                            item.LegendText == KR.Get("Tian Di Street Map") ||
                            item.LegendText == KR.Get("Bing Map") ||
                            item.LegendText == KR.Get("Open Street Map") ||
                            item.LegendText == KR.Get("Google map") ||
                            item.LegendText == KR.Get("Google terrain map"))
                        {
                            xmlItem = "<layer>"
                               + "<order>" + i.ToString() + "</order>"
                               + "<type>" + item.GetType().ToString() + "</type>"
                               + "<Visible>" + item.IsVisible.ToString() + "</Visible>"                               
                               + "<LegendText>" + item.LegendText + "</LegendText>"
                               + "</layer>";
                        }
                    }
                    MapRasterLayer _MapRasterLayer = item as MapRasterLayer;
                    if (_MapRasterLayer != null)
                    {
                        string filename = Path.GetFileName(_MapRasterLayer.DataSet.Filename);
                        if (bCopyFile)
                        {                            
                            // In export mode the raster file is copied beside _FileName, not into
                            // shapefiles. File.Copy is called without overwrite, so an existing
                            // target throws an IOException and the catch below ends the whole save
                            // with bSuccess still false.
                            if (File.Exists(_MapRasterLayer.DataSet.Filename))
                            {
                                string fileFullName = Path.Combine(Path.GetDirectoryName(_FileName), filename);
                                string dir = Path.GetDirectoryName(fileFullName);
                                if (!Directory.Exists(dir))
                                {
                                    Directory.CreateDirectory(dir);
                                }
                                File.Copy(_MapRasterLayer.DataSet.Filename, fileFullName);
                            }
                        }
                        // The entry records the raster's original path even when a copy was made
                        // above. Its symbolizer is serialized with the declaration stripped so it
                        // can sit inside the project document.
                        if (!string.IsNullOrEmpty(filename))
                        {
                            DotSpatial.Serialization.XmlSerializer xmlSerializer = new DotSpatial.Serialization.XmlSerializer();
                            string layerSymbolizerRasterXml = TrimXml(xmlSerializer.Serialize(_MapRasterLayer.Symbolizer));
                            xmlItem = "<layer>"
                               + "<order>" + i.ToString() + "</order>"
                               + "<type>" + item.GetType().ToString() + "</type>"
                               + "<Visible>" + item.IsVisible.ToString() + "</Visible>"                               
                               + "<LegendText>" + item.LegendText + "</LegendText>"                              
                               + "<file>" + _MapRasterLayer.DataSet.Filename + "</file>"
                               + "<Symbolizer>" + layerSymbolizerRasterXml + "</Symbolizer>"
                               + "</layer>";
                        }
                    }
                    xmlLayer += xmlItem + "\r\n";
                }

                // Wrapped in a single element, which OpenFile's reader treats as a list of layer
                // nodes.
                xmlLayer = "<layers>\r\n" + xmlLayer + "</layers>";

                SaveProjectXml(xmlLayer);

                MsgBox.Show(KR.Get("Ready"), Msg.Status);

                Application.DoEvents();

                FileService.RecentOpen.AddLastFile(_FileName);

                bSuccess = true;

                // Cleared only on success; any exception above skips this and returns false.
                PrimaryFile.IsDirty = false;
            }
            catch (System.IO.IOException ioex)
            {
                // IO errors are shown the same way as other errors; both leave bSuccess false and
                // only the shell cursor is reset.
                MsgBox.Show(ioex.Message, Msg.Error);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
            finally
            {
                _shell.Cursor = Cursors.Default;
            }
            return bSuccess;
        }

        #endregion

    }
}
