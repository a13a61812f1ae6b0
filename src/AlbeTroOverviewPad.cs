/*
 * Builds a docked overview map pad with a small toolbar, and defines the plain node classes for a
 * data tree. The overview map shares the first two image layers of the main view's map, gets the
 * main view through AlbeTroService, and shows a red outline rectangle for either the main view's
 * extent or a chosen layer's extent. Pressing the mouse on the overview starts a 100 ms timer that
 * pans the main map by the cursor's motion until the button is released. The wheel zooms the main
 * map, and a double click flies it to the last point under the cursor. Toolbar buttons set the
 * overview's own tool mode, copy the main map's selected vector layer into the overview, or load a
 * feature layer into it. Most handlers swallow every exception, so a failing step leaves the maps
 * as they were at that point.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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

namespace AlbeTro
{
    #region Tree
    /// <summary>
    /// 根结点
    /// </summary>
    public class RootNode
    {
        /// <summary>
        /// Each node class below holds only a display Name and a public Type tag, which its field
        /// initializer sets to the NodeType member that matches the class.
        /// </summary>
        public string Name = string.Empty;
        public NodeType Type = NodeType.Root;

        public RootNode(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// 目录
    /// </summary>
    public class GroupNode
    {
        public string Name = string.Empty;
        public NodeType Type = NodeType.Group;

        public GroupNode(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// 文件夹 [用以保存链接过来的目录]
    /// </summary>
    public class LinkDirNode
    {
        public string Name = string.Empty;
        public NodeType Type = NodeType.LinkDir;
        /// <summary>
        /// Holds the linked directory path; the constructor sets only Name, so callers fill this in
        /// afterwards.
        /// </summary>
        public string Directory = string.Empty;

        public LinkDirNode(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// 数据库 [用以保存链接过来的数据库]
    /// </summary>
    public class LinkDbNode
    {
        public string Name = string.Empty;
        public NodeType Type = NodeType.LinkDb;
        /// <summary>
        /// Connection settings are all kept as strings, Port included, and stay empty until a
        /// caller assigns them.
        /// </summary>
        public string Server = string.Empty;
        public string Port = string.Empty;
        public string User = string.Empty;
        public string Pwd = string.Empty;
        public string Database = string.Empty;

        public LinkDbNode(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// 数据库层次节点[postgis]
    /// </summary>
    public class DatabaseNode
    {
        public string Name = string.Empty;
        public NodeType Type = NodeType.Database;

        public DatabaseNode(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// 数据库表节点[postgis]
    /// </summary>
    public class TableNode
    {
        public string Name = string.Empty;
        public NodeType Type = NodeType.Table;

        public TableNode(string name)
        {
            this.Name = name;
        }
    }

    /// <summary>
    /// 文件夹
    /// </summary>
    public class FolderNode
    {
        public string Name = string.Empty;
        public string Directory = string.Empty;
        public NodeType Type = NodeType.Folder;

        public FolderNode(string name, string directory)
        {
            this.Name = name;
            this.Directory = directory;
        }
    }

    /// <summary>
    /// 文件
    /// </summary>
    public class FileNode
    {
        public string Name = string.Empty;
        public string Filename = string.Empty;
        public NodeType Type = NodeType.File;

        public FileNode(string name)
        {
            this.Name = string.Empty;
        }

        public FileNode(string name, string filename)
        {
            this.Name = name;
            this.Filename = filename;
        }

        /// <summary>
        /// This is the only constructor that replaces the preset File tag, so one FileNode class
        /// can carry another NodeType.
        /// </summary>
        public FileNode(string name, string filename, NodeType type)
        {
            this.Name = name;
            this.Filename = filename;
            this.Type = type;
        }
    }
    #endregion Tree

    /// <summary>
    /// A workbench pad whose Control is the shared static panel holding the toolbar and the
    /// overview map; the map and the rectangle feature set belong to each instance.
    /// </summary>
    public class AlbeTroOverviewPad : AbstractPadContent
    {
        /// <summary>
        /// The panel is static and shared by every instance of this pad, and Dispose disposes it
        /// for all of them. Dispose also clears the field, so the next instance builds a new one.
        /// </summary>
        private static Panel _panel = new Panel();

        /// <summary>
        /// Both projections are built once per process from the library's well-known systems; the
        /// overview map ends up in Web Mercator.
        /// </summary>
        public static ProjectionInfo WebMercProj = ProjectionInfo.FromEsriString(KnownCoordinateSystems.Projected.World.WebMercator.ToEsriString());
        public static ProjectionInfo Wgs84Proj = ProjectionInfo.FromEsriString(KnownCoordinateSystems.Geographic.World.WGS1984.ToEsriString());

        /// <summary>
        /// Readable Web Mercator definition that Init gives the overview map, so every overview
        /// coordinate is in its metres.
        /// </summary>
        public static string WGS1984EsriString = "PROJCS[\"WGS_1984_Web_Mercator_Auxiliary_Sphere\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137,298.257223562997]],PRIMEM[\"Greenwich\",0],UNIT[\"Degree\",0.0174532925199433]], PROJECTION[\"Mercator_Auxiliary_Sphere\"],PARAMETER[\"False_Easting\",0],PARAMETER[\"False_Northing\",0],PARAMETER[\"Central_Meridian\",0],PARAMETER[\"Standard_Parallel_1\",0],PARAMETER[\"Scale_Factor\",1],PARAMETER[\"Auxiliary_Sphere_Type\",0.0],UNIT[\"Meter\",1]]";
        public const string WGS2000EsriString = "PROJCS[\"CGCS2000_3_degree_Gauss_Kruger_CM_111E\",GEOGCS[\"GCS_China Geodetic Coordinate System 2000\",DATUM[\"D_China_2000\",SPHEROID[\"CGCS2000\",6378137,298.257222101004]],PRIMEM[\"Greenwich\",0],UNIT[\"Degree\",0.0174532925199433]]," +
                                           " PROJECTION[\"Mercator_Auxiliary_Sphere\"],PARAMETER[\"False_Easting\",0],PARAMETER[\"False_Northing\",0],PARAMETER[\"Central_Meridian\",0],PARAMETER[\"Standard_Parallel_1\",0],PARAMETER[\"Scale_Factor\",1],PARAMETER[\"Latitude_Of_Origin\",0],UNIT[\"Meter\",1]]";

        private IContainer _components = null;
        public Map _overviewMap = null;
        private MapPolygonLayer _polygonLayer = null;
        private IFeature _polygonFeature = null;
        /// <summary>
        /// Holds the single rectangle polygon that DrawRectangle and DrawLayerRectangle rewrite; a
        /// MapPolygonLayer wraps this same set, so changing its features changes what is drawn.
        /// </summary>
        private FeatureSet _polygonFeatureSet = new FeatureSet(FeatureType.Polygon);

        private ToolStrip toolStrip = new ToolStrip();

        private ToolStripButton toolStripButtonImportShape;
        private ToolStripButton toolStripButtonSync;
        private ToolStripButton toolStripButtonZoomIn;
        private ToolStripButton toolStripButtonZoomOut;
        private ToolStripButton toolStripButtonPan;

        public AppManager _appManager = null;
        public double oldPointX = 0.0;
        public double oldPointY = 0.0;
        public double newPointX = 0.0;
        public double newPointY = 0.0;
        /// <summary>
        /// With System.Windows.Forms imported, this is the Windows Forms timer, whose Tick runs on
        /// the UI thread between mouse messages.
        /// </summary>
        private Timer timer1 = new Timer();
        private AlbeTroView _dragView = null;
        private int ZoomLevel = 0;
        private int ZoomNum = 0;

        /// <summary>
        /// The last cursor point in the main map's coordinates, written by GeoMouseMove and read by
        /// the double click; they start at 120 and 30 until the mouse first moves.
        /// </summary>
        private double _lon = 120.0;
        private double _lat = 30.0;

        /// <summary>
        /// Docks the first shared panel; panels made after a Dispose are docked in the instance
        /// constructor.
        /// </summary>
        static AlbeTroOverviewPad()
        {
            _panel.Dock = DockStyle.Fill;
        }

        public override void RedrawContent()
        {
            if (_panel != null)
            {
                _panel.Refresh();
            }
        }

        public override Control Control
        {
            get
            {
                return _panel;
            }
        }

        public override void Dispose()
        {
            if (_components != null) _components.Dispose();
            if (_panel != null) _panel.Dispose();
            _panel = null;
        }

        /// <summary>
        /// Rebuilds the shared panel if a Dispose cleared it, then builds the toolbar and map, and
        /// prepares the drag timer with a 100 ms interval, left stopped until MouseDown.
        /// </summary>
        public AlbeTroOverviewPad()
        {
            if (_panel == null)
            {
                _panel = new Panel();
                _panel.Dock = DockStyle.Fill;
                RedrawContent();
            }

            base.BringToFront();
            Init();
            timer1.Tick += new EventHandler(timer1_Tick);
            timer1.Interval = 100;
            timer1.Enabled = false;

            if (Control != null)
            {
                Control.BringToFront();
            }
        }

        public void Show()
        {
            WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(WorkbenchSingleton.Workbench.GetPad(this.GetType()));
            WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }

        public void Hide()
        {
            WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(WorkbenchSingleton.Workbench.GetPad(this.GetType()));
        }

        /// <summary>
        /// 获取鹰眼Map控件
        /// </summary>
        public Map GetMap()
        {
            return _overviewMap;
        }

        /// <summary>
        /// Adds the toolbar and the map each at most once per instance; all errors are swallowed,
        /// so a partly built pad can result.
        /// </summary>
        public void Init()
        {
            try
            {
                // After Dispose the panel is null and nothing is built until a new instance makes
                // a new panel.
                if (_panel == null) return;
                // The toolbar is added once to the panel. toolStrip belongs to this instance, so a
                // second live instance would add its own toolbar (and map) to the shared panel.
                if (!(_panel.Controls.Contains(toolStrip)))
                {
                    // toolStrip
                    toolStrip.Dock = DockStyle.Top;
                    _panel.Controls.Add(toolStrip);
                    toolStrip.BringToFront();

                    // toolStripButtonSync
                    toolStripButtonSync = new ToolStripButton();
                    toolStrip.Items.Add(toolStripButtonSync);
                    toolStripButtonSync.DisplayStyle = ToolStripItemDisplayStyle.Image;
                    // Each button icon goes through GetImage, which turns its light gray
                    // background transparent.
                    toolStripButtonSync.Image = GetImage(AlbeTro.Resources.Resource.TimeGIS_Full_Screen16.GetHbitmap());
                    toolStripButtonSync.Name = "toolStripButtonSync";
                    toolStripButtonSync.Click += new System.EventHandler(toolStripButtonSync_Click);

                    // toolStripButtonPan
                    toolStripButtonPan = new ToolStripButton();
                    toolStrip.Items.Add(toolStripButtonPan);
                    toolStripButtonPan.DisplayStyle = ToolStripItemDisplayStyle.Image;
                    toolStripButtonPan.Image = GetImage(AlbeTro.Resources.Resource.TimeGIS_PanTool16.GetHbitmap());
                    toolStripButtonPan.Name = "toolStripButtonPan";
                    toolStripButtonPan.Click += new System.EventHandler(toolStripButtonPan_Click);

                    // toolStripButtonZoomIn
                    toolStripButtonZoomIn = new ToolStripButton();
                    toolStrip.Items.Add(toolStripButtonZoomIn);
                    toolStripButtonZoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
                    toolStripButtonZoomIn.Image = GetImage(AlbeTro.Resources.Resource.TimeGIS_ZoomInTool16.GetHbitmap());
                    toolStripButtonZoomIn.Name = "toolStripButtonZoomIn";
                    toolStripButtonZoomIn.Click += new System.EventHandler(toolStripButtonZoomIn_Click);

                    // toolStripButtonZoomOut
                    toolStripButtonZoomOut = new ToolStripButton();
                    toolStrip.Items.Add(toolStripButtonZoomOut);
                    toolStripButtonZoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
                    toolStripButtonZoomOut.Image = GetImage(AlbeTro.Resources.Resource.TimeGIS_ZoomOutTool16.GetHbitmap());
                    toolStripButtonZoomOut.Name = "toolStripButtonZoomOut";
                    toolStripButtonZoomOut.Click += new System.EventHandler(toolStripButtonZoomOut_Click);

                    // toolStripButtonImportShape
                    toolStripButtonImportShape = new ToolStripButton();
                    toolStrip.Items.Add(toolStripButtonImportShape);
                    toolStripButtonImportShape.DisplayStyle = ToolStripItemDisplayStyle.Image;
                    toolStripButtonImportShape.Image = GetImage(AlbeTro.Resources.Resource.folder_16x16.GetHbitmap());
                    toolStripButtonImportShape.Name = "toolStripButtonImportShape";
                    toolStripButtonImportShape.Click += new System.EventHandler(toolStripButtonImportShape_Click);
                }

                // MAP
                // Map控件初始化
                if (_overviewMap == null)
                {
                    _overviewMap = new Map();
                    _overviewMap.Name = "OVERVIEW";
                    // Below 300 by 300 pixels the panel shows scroll bars instead of shrinking the
                    // map further.
                    _panel.AutoScrollMinSize = new Size(300, 300);
                    _panel.AutoScroll = true;
                    _overviewMap.Dock = DockStyle.Fill;
                    _panel.Controls.Add(_overviewMap);
                    _overviewMap.BringToFront();

                    // 坐标系处理
                    _overviewMap.Projection = Wgs84Proj;
                    // This second assignment replaces the WGS84 one just above, so the map is left
                    // in the projection of WGS1984EsriString.
                    _overviewMap.Projection = ProjectionInfo.FromEsriString(WGS1984EsriString);

                    // With reprojection set to Never, layers added later are drawn in their own
                    // coordinates; callers must hand in data already in Web Mercator.
                    _overviewMap.MapFrame.ProjectionModeReproject = ActionMode.Never;
                    _overviewMap.FunctionMode = DotSpatial.Controls.FunctionMode.Pan;
                    _overviewMap.ViewExtentsChanged += new System.EventHandler<DotSpatial.Data.ExtentArgs>(_overviewMap_ViewExtentsChanged);
                    // Start extent: China, in the Web Mercator metres of this map.
                    _overviewMap.ViewExtents = new Extent(5340864.04029079, 66612.4883316858, 17872900.0828575, 7725078.95878914);
                    _overviewMap.Refresh();
                    _overviewMap.GeoMouseMove += map_GeoMouseMove;
                    _overviewMap.MouseClick += new System.Windows.Forms.MouseEventHandler(_overviewMap_MouseClick);
                    _overviewMap.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(_overviewMap_MouseDoubleClick);
                    _overviewMap.MouseDown += new System.Windows.Forms.MouseEventHandler(_overviewMap_MouseDown);
                    _overviewMap.MouseUp += new System.Windows.Forms.MouseEventHandler(_overviewMap_MouseUp);
                    _overviewMap.MouseWheel += _overviewMap_MouseWheel;

                    // The first two image layers of the main map are shared, not copied. This
                    // throws if the main view is missing or has fewer than two image layers (the
                    // pad is built at workbench start, before any view), after the wiring above.
                    _overviewMap.Layers.Add(AlbeTroService.GetAlbeTroView()._map.GetImageLayers()[0]);
                    _overviewMap.Layers.Add(AlbeTroService.GetAlbeTroView()._map.GetImageLayers()[1]);

                    _overviewMap.ResetBuffer();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike most methods here it catches nothing, so a failed conversion (a null from
        /// ConvertCoords) throws to the caller; with no main view or main map it does nothing.
        /// </summary>
        public void RefreshMap()
        {
            if (AlbeTroService.GetAlbeTroView() != null)
            {
                if (AlbeTroService.GetAlbeTroView()._map != null)
                {
                    // The main extent's corners are turned into the overview's projection and
                    // assigned as a new ViewExtents, so the overview redraws at once.
                    Map map = AlbeTroService.GetAlbeTroView()._map;
                    double[] xy = ConvertCoords(map.ViewExtents.MinX, map.ViewExtents.MinY, map.Projection, _overviewMap.Projection);
                    double[] xy2 = ConvertCoords(map.ViewExtents.MaxX, map.ViewExtents.MaxY, map.Projection, _overviewMap.Projection);
                    this._overviewMap.ViewExtents = new Extent(xy[0], xy[1], xy2[0], xy2[1]);
                }
            }
        }

        /// <summary>
        /// Copies the bitmap behind the handle into a new Bitmap and makes the RGB 211,211,211
        /// light gray transparent, so icons blend with the toolbar.
        /// </summary>
        private Image GetImage(IntPtr hbitmap)
        {
            Image image1 = System.Drawing.Bitmap.FromHbitmap(hbitmap);
            System.Drawing.Bitmap bitmap1 = new Bitmap(image1);
            bitmap1.MakeTransparent(System.Drawing.Color.FromArgb(211, 211, 211));
            return bitmap1;
        }

        /// <summary>
        /// Events from a Map named other than OVERVIEW return early; past that check the handler
        /// takes no action on the main view.
        /// </summary>
        private void _overviewMap_ViewExtentsChanged(object sender, ExtentArgs e)
        {
            try
            {
                if (sender is Map)
                    if ((sender as Map).Name != "OVERVIEW")
                        return;

                AlbeTroView ksView = AlbeTroService.GetAlbeTroView();
                if (ksView != null)
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the main map's selected vector layer into the overview: the layer is reprojected
        /// in place, saved as overview.shp in the temp directory (overwritten each time), loaded
        /// into the overview and outlined, then reprojected back for the main map.
        /// </summary>
        void toolStripButtonSync_Click(object sender, System.EventArgs e)
        {
            try
            {
                AlbeTroView ksView = AlbeTroService.GetAlbeTroView();
                if (ksView != null)
                {
                    // With no layers, or a selected layer that is not a FeatureLayer, nothing is
                    // copied; the latter case shows a message.
                    if (ksView._map.Layers.Count == 0)
                        return;

                    IMapLayer layer = ksView._map.Layers.SelectedLayer;
                    if (layer is FeatureLayer)
                    {
                        IFeatureLayer featureLayer = layer as IFeatureLayer;

                        // Reproject changes the main layer's own data, which is why the same layer
                        // is put back into the main projection below.
                        featureLayer.Reproject(_overviewMap.Projection);
                        string savePath = System.IO.Path.Combine(AlbeTroView.AppTempDir, "overview.shp");
                        string oldFile = featureLayer.DataSet.Filename;
                        featureLayer.DataSet.SaveAs(savePath, true);
                        // SaveAs points the data set at the copy; the main layer stays on its own file.
                        if (!string.IsNullOrEmpty(oldFile))
                            featureLayer.DataSet.Filename = oldFile;
                        // The overview loads the saved file as a new layer, so every sync adds one
                        // more layer read from the same path.
                        IMapLayer newlayer = _overviewMap.Layers.Add(savePath);
                        this.ZoomToOverviewLayer(newlayer);
                        this.DrawLayerRectangle(newlayer as ILayer);

                        layer.Reproject(ksView._map.Projection);
                        ksView.ZoomToLayer(layer);
                        // ZoomToLayer is called before and after DoEvents, which handles pending
                        // window messages between the two calls.
                        System.Windows.Forms.Application.DoEvents();
                        ksView.ZoomToLayer(layer);
                    }
                    else
                    {
                        MsgBox.Show("请先选中一个矢量图层来同步", Msg.Info);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Asks the overview map from AlbeTroService to add a feature layer; a null result means
        /// nothing was added, and the view is then zoomed to and outlined around the new layer.
        /// </summary>
        void toolStripButtonImportShape_Click(object sender, System.EventArgs e)
        {
            try
            {
                AlbeTroOverviewPad overview = AlbeTroService.GetAlbeTroOverviewPad();
                if (overview == null)
                {
                    return;
                }

                IMapFeatureLayer ml = AlbeTroService.GetAlbeTroOverviewPad().GetMap().AddFeatureLayer();
                if (ml != null)
                {
                    // AddFeatureLayer has already added the layer; it is added here only if not.
                    if (!AlbeTroService.GetAlbeTroOverviewPad().GetMap().Layers.Contains(ml))
                        AlbeTroService.GetAlbeTroOverviewPad().GetMap().Layers.Add(ml);
                    AlbeTroService.GetAlbeTroOverviewPad().ZoomToOverviewLayer(ml);
                    this.DrawLayerRectangle(ml as ILayer);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// These three handlers only switch the overview's own tool; the mouse drag and wheel
        /// handlers drive the main map whatever tool is set.
        /// </summary>
        void toolStripButtonPan_Click(object sender, System.EventArgs e)
        {
            try
            {
                _overviewMap.FunctionMode = DotSpatial.Controls.FunctionMode.Pan;
            }
            catch (Exception)
            {
            }
        }

        void toolStripButtonZoomIn_Click(object sender, System.EventArgs e)
        {
            try
            {
                _overviewMap.FunctionMode = DotSpatial.Controls.FunctionMode.ZoomIn;
            }
            catch (Exception)
            {
            }
        }

        void toolStripButtonZoomOut_Click(object sender, System.EventArgs e)
        {
            try
            {
                _overviewMap.FunctionMode = DotSpatial.Controls.FunctionMode.ZoomOut;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes every feature layer whose LegendText equals legend; image layers never match,
        /// but the rectangle layer is a feature layer and is removed too if its legend text
        /// matches.
        /// </summary>
        public void RemoveOverviewLayer(string legend)
        {
            try
            {
                // A copy of the list is enumerated, so every matching layer can be removed.
                foreach (IMapLayer layer in _overviewMap.Layers.ToList())
                {
                    if (layer is IFeatureLayer)
                    {
                        if ((layer as IFeatureLayer).LegendText == legend)
                        {
                            _overviewMap.Layers.Remove(layer);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This tick needs _dragView, which MouseDown sets and MouseUp clears. The timer runs
        /// only between those two events, so _dragView is not null here.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Cursor positions are read relative to the panel, which the map fills, in the same
            // frame MouseDown used.
            newPointX = _panel.PointToClient(System.Windows.Forms.Control.MousePosition).X;
            newPointY = _panel.PointToClient(System.Windows.Forms.Control.MousePosition).Y;
            double deltaX = newPointX - oldPointX;
            double deltaY = newPointY - oldPointY;

            // Each 100 ms tick shifts the main map by a tenth of the cursor's pixel movement since
            // the last tick, in main-map pixels. Example: a 30 px drag to the right moves X by −3
            // pixel widths. Screen Y grows downward, so the Y delta is added.
            double pixel = _dragView._map.ViewExtents.Width / _dragView._map.Width;
            // Map units per pixel is the main extent width over the control's pixel width; with an
            // extent 50000 m wide on a 1000 px map that is 50 m, so a 20 px move changes Y by 20 /
            // 10 × 50 = 100 m.
            _dragView._map.ViewExtents.X = _dragView._map.ViewExtents.X - deltaX / 10 * pixel;
            _dragView._map.ViewExtents.Y = _dragView._map.ViewExtents.Y + deltaY / 10 * pixel;
            // The extent is read and assigned back so the change passes through the ViewExtents
            // setter of the main map.
            Extent e2 = _dragView._map.ViewExtents;
            _dragView._map.ViewExtents = e2;

            // Storing the current position makes the next tick's delta cover only the movement
            // since this tick.
            oldPointX = _panel.PointToClient(System.Windows.Forms.Control.MousePosition).X;
            oldPointY = _panel.PointToClient(System.Windows.Forms.Control.MousePosition).Y;
        }

        /// <summary>
        /// Starts a drag of the main map from the overview: stores the main view and the cursor
        /// position, then starts the timer.
        /// </summary>
        private void _overviewMap_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A press with no main view returns before the timer starts, so the tick never runs
            // without _dragView.
            _dragView = AlbeTroService.GetAlbeTroView();
            if (_dragView == null) return;

            // ZoomLevel is stored here and not read anywhere in this file.
            ZoomLevel = _dragView._map.ChinaRayZoomLevel;

            // 开始计时
            oldPointX = _panel.PointToClient(System.Windows.Forms.Control.MousePosition).X;
            oldPointY = _panel.PointToClient(System.Windows.Forms.Control.MousePosition).Y;
            timer1.Start();
            timer1.Enabled = true;
        }

        /// <summary>
        /// Clearing _dragView and stopping the timer together end the drag; as both handlers and
        /// Tick run on the UI thread, no tick falls between these lines.
        /// </summary>
        private void _overviewMap_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _dragView = null;
            timer1.Stop();
            timer1.Enabled = false;
        }

        /// <summary>
        /// The wheel zooms the main map, not the overview; a positive delta zooms in, a negative
        /// one out, and zero does nothing.
        /// </summary>
        private void _overviewMap_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            AlbeTroView ksView = AlbeTroService.GetAlbeTroView();
            if (ksView == null) return;
            #region zoom handle
            if (e.Delta > 0)
            {
                ksView._map.ZoomIn();
            }
            else if (e.Delta < 0)
            {
                ksView._map.ZoomOut();
            }
            #endregion zoom handle
        }

        private void _overviewMap_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                AlbeTroView ksView = AlbeTroService.GetAlbeTroView();
                if (ksView != null)
                {
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Flies the main map to the point GeoMouseMove stored last, using Helper with the main map
        /// and that point.
        /// </summary>
        private void _overviewMap_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                AlbeTroView ksView = AlbeTroService.GetAlbeTroView();
                if (ksView != null)
                {
                    Helper.FlyToCoordinate(ksView._map, _lon, _lat);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the point unchanged with a zero third value; callers use it where coordinates
        /// are already in the overview's frame.
        /// </summary>
        private double[] ConvertCoords(double x, double y)
        {
            try
            {
                double[] xy = { x, y, 0 };
                return xy;
            }
            catch
            {
                return null;
            }
        }

        // 坐标转换
        private double[] ConvertCoords(double x, double y, ProjectionInfo src, ProjectionInfo dst)
        {
            // Returns null on any failure, so callers that index the result throw and land in
            // their own catch.
            try
            {
                double[] xy = { x, y, 0 };
                // ReprojectPoints takes the xy array plus a z array sized for one point, and
                // writes the result back into xy in place, which is why xy is returned.
                double[] xy2 = new double[1];

                // Start index 0 and count 1 convert only the first x,y pair; the third slot of xy
                // is not used.
                Reproject.ReprojectPoints(xy, xy2, src, dst, 0, 1);

                return xy;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// If no main view exists, GetAlbeTroView returns null and the access throws; the catch
        /// leaves the stored point as it was.
        /// </summary>
        private void map_GeoMouseMove(object sender, GeoMouseArgs e)
        {
            try
            {
                // The overview's Web Mercator point, turned into the main map's coordinates for
                // the double click.
                double[] xy = ConvertCoords(e.GeographicLocation.X, e.GeographicLocation.Y, _overviewMap.Projection, AlbeTroService.GetAlbeTroView()._map.Projection);
                _lon = xy[0];
                _lat = xy[1];
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zooms the overview to a layer's extent padded on each side; this method catches nothing,
        /// so a layer that is not IRenderable throws to the caller.
        /// </summary>
        public void ZoomToOverviewLayer(IMapLayer layerToZoom)
        {
            IEnvelope lExtent;
            DotSpatial.Symbology.IRenderable mr = layerToZoom as DotSpatial.Symbology.IRenderable;
            lExtent = mr.Extent.ToEnvelope();
            // ExpandBy grows each side by the given amount; a 1000 by 500 layer gets 100 and 50
            // per side and is shown as 1200 by 700.
            if (lExtent.Width > 0.0000001 && lExtent.Height > 0.0000001)
            {
                lExtent.ExpandBy(lExtent.Width / 10, lExtent.Height / 10);
            }
            else
            {
                // A layer with no width or height (such as a single point) is padded by 5% of the
                // current view per side: a view 20000 wide adds 1000 on each side, so the result
                // is 2000 wide.
                double percent = 0.05;
                double deltaX = (_overviewMap.ViewExtents.Width) * percent;
                double deltaY = (_overviewMap.ViewExtents.Height) * percent;
                lExtent.ExpandBy(deltaX, deltaY);
            }
            _overviewMap.ViewExtents = lExtent.ToExtent();
        }

        /// <summary>
        /// Shows the given extent as it is, since the two-argument ConvertCoords does no
        /// projection.
        /// </summary>
        public void ZoomToOverviewLayer(Extent extent)
        {
            try
            {
                double[] xy = ConvertCoords(extent.MinX, extent.MinY);
                double[] xy2 = ConvertCoords(extent.MaxX, extent.MaxY);
                _overviewMap.ViewExtents = new Extent(xy[0], xy[1], xy2[0], xy2[1]);
            }
            catch
            {
            }
        }

        private void ZoomToOverviewChina()
        {
            try
            {
                // Same extent as the start view in Init.
                _overviewMap.ViewExtents = new Extent(5340864.04029079, 66612.4883316858, 17872900.0828575, 7725078.95878914);
                _overviewMap.Refresh();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Redraws the outline of the main view's extent on the overview and creates the rectangle
        /// layer on first use.
        /// </summary>
        public void DrawRectangle()
        {
            try
            {
                AlbeTroView ksView = AlbeTroService.GetAlbeTroView();
                if (ksView != null)
                {
                    // The main view's corners are turned into this map's projection.
                    // DrawLayerRectangle needs the feature that this method sets.
                    _polygonFeatureSet.Features.Clear();

                    // If either conversion fails, the null result throws on indexing and the catch
                    // leaves the feature set cleared.
                    double[] xy = ConvertCoords(ksView._map.ViewExtents.MinX, ksView._map.ViewExtents.MinY, ksView._map.Projection, _overviewMap.Projection);
                    double[] xy2 = ConvertCoords(ksView._map.ViewExtents.MaxX, ksView._map.ViewExtents.MaxY, ksView._map.Projection, _overviewMap.Projection);

                    double lon1 = xy[0];
                    double lat1 = xy[1];
                    double lon2 = xy2[0];
                    double lat2 = xy2[1];

                    // Five corners, with the first repeated at the end, close the ring: (min,min),
                    // (max,min), (max,max), (min,max), back to (min,min).
                    List<Coordinate> n_List = new List<Coordinate>();
                    n_List.Add(new Coordinate(lon1, lat1));
                    n_List.Add(new Coordinate(lon2, lat1));
                    n_List.Add(new Coordinate(lon2, lat2));
                    n_List.Add(new Coordinate(lon1, lat2));
                    n_List.Add(new Coordinate(lon1, lat1));

                    Polygon polyGon = new Polygon(n_List);
                    // The feature set holds only this one polygon, since it was cleared above.
                    _polygonFeature = _polygonFeatureSet.AddFeature(polyGon);

                    // Refreshes the set's vertex arrays from its features so the drawn shape
                    // matches the new polygon.
                    _polygonFeatureSet.InitializeVertices();
                    // The rectangle's layer (outline only) is put on the overview once.
                    if (_polygonLayer == null)
                    {
                        // The layer wraps the instance's feature set, so later edits to it show on
                        // this layer without re-adding it.
                        _polygonLayer = new MapPolygonLayer(_polygonFeatureSet);
                        (_polygonLayer.Symbolizer as PolygonSymbolizer).SetFillColor(Color.Transparent);
                        (_polygonLayer.Symbolizer as PolygonSymbolizer).SetOutline(Color.Red, 2);
                        _overviewMap.Layers.Add(_polygonLayer);
                    }

                    // ResetBuffer makes the overview redraw, showing the new rectangle.
                    _overviewMap.ResetBuffer();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves the rectangle to outline a layer's extent, reusing the feature that DrawRectangle
        /// made; if that feature could not be made, the access below throws into the catch.
        /// </summary>
        public void DrawLayerRectangle(ILayer layer)
        {
            try
            {
                AlbeTroView ksView = AlbeTroService.GetAlbeTroView();
                if (ksView != null)
                {
                    // The rectangle's feature and layer are made by DrawRectangle.
                    if (_polygonFeature == null) DrawRectangle();
                    _polygonFeature.Coordinates.Clear();

                    // The layer's extent is used unconverted, so it must already be in the
                    // overview's Web Mercator coordinates, as the layers the sync and import
                    // buttons add are.
                    double[] xy = ConvertCoords(layer.Extent.MinX, layer.Extent.MinY);
                    double[] xy2 = ConvertCoords(layer.Extent.MaxX, layer.Extent.MaxY);

                    double lon1 = xy[0];
                    double lat1 = xy[1];
                    double lon2 = xy2[0];
                    double lat2 = xy2[1];

                    List<Coordinate> n_List = new List<Coordinate>();
                    n_List.Add(new Coordinate(lon1, lat1));
                    n_List.Add(new Coordinate(lon2, lat1));
                    n_List.Add(new Coordinate(lon2, lat2));
                    n_List.Add(new Coordinate(lon1, lat2));
                    n_List.Add(new Coordinate(lon1, lat1));

                    // Replacing the coordinate list changes the single feature in place; the
                    // feature set and its layer stay the same objects.
                    _polygonFeature.Coordinates = (n_List);

                    _polygonFeatureSet.InitializeVertices();

                    _overviewMap.ResetBuffer();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
