/*
 * Hosts a DotSpatial map, legend and plugins inside a workbench view, and tears them down again.
 * NewFile drives setup: InitMap builds the AppManager, Legend and Map, adds the map to the static
 * _panel and wires the mouse and layer events. NewFile then resets the project, sets _FileName,
 * loads the CGCS2000 projection, adds a web map when online, pans, zooms and hooks size and extent
 * events. DeInitMap undoes this in reverse and clears the side pads. Map clicks pass the
 * coordinate text held in _ClipBoardLonLat to whichever helper forms the mode flags turn on, and
 * closing the main window saves the data tree before asking CloseProject.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using ICSharpCode.SharpDevelop;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using System.Drawing;

using DotSpatial.Data;
using DotSpatial.Topology.IO;
using DotSpatial.Topology;
using DotSpatial.Controls;
using DotSpatial.Symbology;
using DotSpatial.Controls.Header;
using DotSpatial.Controls.Docking;
using DotSpatial.Projections;



using AlbeTro.WelvaFen;
using ICSharpCode.SharpDevelop.Internal.Templates;
using Npgsql;
using DotSpatial.Serialization;
using System.Net.Mail;
using Microsoft.SqlServer.Server;
using System.Resources;

#endregion

namespace AlbeTro
{
    /// <summary>
    /// A simple view content 
    /// </summary>
    /// 
    public partial class AlbeTroView : AbstractViewContent
    {
        /// <summary>
        /// The MEF Export attribute publishes this field under the contract name "_shell". InitMap
        /// sets it to the workbench main form, and InitMap and NewFile use it only to switch
        /// between the wait cursor and the default cursor.
        /// </summary>
        [System.ComponentModel.Composition.Export("_shell", typeof(System.Windows.Forms.ContainerControl))]
        System.Windows.Forms.ContainerControl _shell;


        #region Fields



        /// <summary>
        /// Each folder is resolved against the parent of the executable's folder. For example, an
        /// executable at C:\App\bin\x.exe gives AppRootDir C:\App\ and AppTempDir C:\App\temp.
        /// AppDir and AppExamplesDir resolve to the same folder.
        /// </summary>
        public static readonly string AppRootDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), @"..\"));
        public static readonly string AppDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), @"..\examples"));
        public static readonly string AppExamplesDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), @"..\examples"));
        public static readonly string AppTempDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), @"..\temp"));
        public static readonly string AppDataDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), @"..\data"));
        public static readonly string WGS84MeterPrjPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), @"..\examples\Meter.prj"));
        /// <summary>
        /// ESRI well-known-text form of the WGS 1984 Web Mercator Auxiliary Sphere projection, with
        /// units in meters.
        /// </summary>
        public const string WGS1984EsriString = @"PROJCS[""WGS_1984_Web_Mercator_Auxiliary_Sphere"",GEOGCS[""GCS_WGS_1984"",DATUM[""D_WGS_1984"",SPHEROID[""WGS_1984"",6378137,298.257223562997]],PRIMEM[""Greenwich"",0],UNIT[""Degree"",0.0174532925199433]], PROJECTION[""Mercator_Auxiliary_Sphere""],PARAMETER[""False_Easting"",0],PARAMETER[""False_Northing"",0],PARAMETER[""Central_Meridian"",0],PARAMETER[""Standard_Parallel_1"",0],PARAMETER[""Scale_Factor"",1],PARAMETER[""Auxiliary_Sphere_Type"",0.0],UNIT[""Meter"",1]]";

        /// <summary>
        /// The filter string uses the Windows Forms "description|pattern" form, so file dialogs
        /// list only files ending in .map.
        /// </summary>
        private const string ProjectFileExtension = ".map";
        private const string FileFilterGisRepository = "PipeGIS files (*.map)|*.map";

        /// <summary>
        /// Because the field is static, every AlbeTroView instance returns this same panel from
        /// Control. The Control getter and InitMap both recreate it if it is null, and each InitMap
        /// call adds a new Map control to it.
        /// </summary>
        public static System.Windows.Forms.Panel _panel = new System.Windows.Forms.Panel();


        MapScaleControllerView _scaleBar;


        /// <summary>
        /// The click handler acts on these helper forms only when they are non-null and their
        /// matching mode flag is set.
        /// </summary>
        AddLineFromProj addLineForm;
        AddPointByCoordForm addPointCoordForm;

        AlbeTroSpatialAdjustmentForm spatialAdjustForm;

        private const double MetersPerDegree = 111319.5;


        /// <summary>
        /// The workbench hosts whatever this getter returns. The panel is created on demand, so the
        /// getter never returns null.
        /// </summary>
        public override System.Windows.Forms.Control Control
        {
            get
            {
                if (_panel == null)
                {
                    _panel = new System.Windows.Forms.Panel();
                }
                return _panel;
            }
        }

        /// <summary>
        /// The workbench stream is neither read nor written by this view.
        /// </summary>
        public override void Load(ICSharpCode.SharpDevelop.OpenedFile file, Stream stream)
        {
        }

        public override void Save(ICSharpCode.SharpDevelop.OpenedFile file, Stream stream)
        {

        }

        // Summary:
        //     Gets a value indicating whether this cotent is readonly.
        public override System.Boolean IsReadOnly
        {
            // The view always reports itself as editable.
            get { return false; }
        }

        public override void RedrawContent()
        {

        }

        /// <summary>
        /// Only _components is disposed here. The map, legend, plugins and AppManager are released
        /// by DeInitMap.
        /// </summary>
        public override void Dispose()
        {


            if (_components != null)
            {
                _components.Dispose();
            }
        }


        public const string ProjectionFile = @"D:\PipeGIS\examples\CGCS2000\projected\CGCS2000 3 Degree GK CM 117E.prj";

        /// <summary>
        /// The parameterless constructor runs first and sets the status bar font. The file is
        /// marked clean and added to Files before ForceInitializeView, so that PrimaryFile and
        /// PrimaryFileName, which InitMap, DeInitMap and setFileName use, refer to it.
        /// </summary>
        public AlbeTroView(ICSharpCode.SharpDevelop.OpenedFile file)
            : this()
        {
            file.IsDirty = false;
            Files.Add(file);
            this.OnFileNameChanged(file);
            file.ForceInitializeView(this);
        }

        /// <summary>
        /// Set by setFileName from PrimaryFileName. It stays empty if the primary file name is
        /// empty.
        /// </summary>
        private string _FileName = string.Empty;
        #endregion
        /// <summary>
        /// These map objects are null until InitMap runs, and DeInitMap disposes them and sets them
        /// back to null. Code that uses them between those calls must check for null.
        /// </summary>
        public AppManager _appManager = null;
		public Map _map = null;
        public Legend _legend = null;
        public DotSpatial.Plugins.ShapeEditor.ButtonHandler _shapeEditorHandler = null;
        public DotSpatial.Plugins.WebMap.WebMapPlugin _webMapPlugin = null;
        public DotSpatial.Plugins.WebMap.WebMapPlugin _markWebMapPlugin = null;
        /// <summary>
        /// These three flags are checked independently in _map_MouseClick, so a single click can
        /// feed more than one helper form.
        /// </summary>
        public bool AlbeTroSAM = false;
        public bool AddLineFromprjFlag = false;
        public bool AddPointByCoordFormFlag = false;
        public double editStartLength = 0;
        public string editStartTime = "";
        public double editEndLength = 0;
        public string editEndTime = "";
        private System.ComponentModel.IContainer _components = null;

        /// <summary>
        /// While this is true, _map_ViewExtentsChanged and _map_LayerAdded return at once.
        /// </summary>
        private bool _isOpeningFile = false;

        public int _CurWebMapType = 1;

        private string _coordStatus =  string.Empty;
        /// <summary>
        /// Read by _map_MouseClick as two space-separated values, first x or longitude, then y or
        /// latitude.
        /// </summary>
        private string _ClipBoardLonLat = string.Empty;
        private string _ClipBoardXY = string.Empty;

        private Dictionary<IMapLayer, string> _layerConnections = new Dictionary<IMapLayer, string>();

        /// <summary>
        /// Only sets the status bar font. The map itself is built later, when NewFile calls
        /// InitMap.
        /// </summary>
        public AlbeTroView()
        {
            SetStatusBarFont();
        }

        private ProjectionInfo _currentLayerProjectionInfo = null;
        private string _currentLayerCoordinate = string.Empty;
        private IMapFeatureLayer _currentLayer = null;


        private bool firstcall = true;

        /// <summary>
        /// 创建地图比例尺
        /// </summary>
        LayoutScaleBar lsb = new LayoutScaleBar();

        private List<string> layerNameList = new List<string>();
        private List<Color> layerColorList = new List<Color>();


        //临时储存从DXF实体类提取出的点实体
        private List<WelvaFenPoint> pointList = null;

        //临时储存从DXF实体类提取出的线实体
        private List<WelvaFenLine> lineList = null;

        //临时储存从DXF实体类提取出的多边形实体
        private List<WelvaFenPolygon> polygonList = null;

        #region  -注记部分-
        private List<string> objList = new List<string>(); //临时存储，DXF实体中，类型为注释实体的句柄+文本内容
        #endregion
        int found = 0;
        int outrange = 0;
        private List<IFeature> remainingLines = new List<IFeature>();
        private List<IFeature> connectedLines = new List<IFeature>();
        private List<IFeature> isolatedLines = new List<IFeature>();
        private List<KeyValuePair<IFeature, int>> linesToVisit = new List<KeyValuePair<IFeature, int>>();

        private bool AddPointToLineFlag = false;

        private double _route_x1 = 0;
        private double _route_y1 = 0;
        private double _route_x2 = 0;
        private double _route_y2 = 0;

        private double AddPointToLineX = 0;
        private double AddPointToLineY = 0;

		#region Methods
		/// <summary>
		/// 初始化　Map
		/// </summary>
        private void InitMap()
        {
			// The wait cursor and the status message are set first. The finally block restores the
			// default cursor whether setup succeeds or throws.
			try
			{
                MsgBox.Show(KR.Get("Initialize"), Msg.Status);
                this._shell = (System.Windows.Forms.ContainerControl)(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.MainForm);
                this._shell.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                _appManager = new AppManager();
                // This reaches from the panel's form to the parent's form, the workbench window,
                // whose closing saves the data tree. The panel must already be hosted: if FindForm
                // returns null, the exception is caught and shown, and the map is not built.
                Control.FindForm().Parent.FindForm().FormClosing += new FormClosingEventHandler(AlbeTroView_FormClosing);

                // The AppManager slots are cleared so that only the legend and map set below are
                // in use. No dock manager, header control or progress handler is attached.
                _appManager.CompositionContainer = null;
                _appManager.DockManager = null;
                _appManager.HeaderControl = null;
                _appManager.Legend = null;
                _appManager.ProgressHandler = null;


                Legend legend = new Legend() { Text = "Legend" };
                legend.Dock = DockStyle.Fill;
                _appManager.Legend = legend;
                _legend = legend;
                _legend.CheckBoxMouseUp += new EventHandler<ItemMouseEventArgs>(Legend_CheckBoxMouseUp);
                _legend.ItemMouseUp += new EventHandler<ItemMouseEventArgs>(Legend_ItemMouseUp);
                _legend.MouseUp += new MouseEventHandler(Legend_MouseUp);



                // If the layer pad is missing, the legend is not displayed but stays linked to the
                // map through Legend.
                if (AlbeTroService.GetAlbeTroLayerPad() != null)
                {
                    AlbeTroService.GetAlbeTroLayerPad().Control.Controls.Add(legend);
                    AlbeTroService.GetAlbeTroLayerPad().SetFont(legend);
                }


                // Setting Legend when the map is created ties layer changes on the map to the
                // legend built above.
                DotSpatial.Controls.Map map = new DotSpatial.Controls.Map() { Text = "Map", Legend = _appManager.Legend };
                map.Dock = DockStyle.Fill;


                _appManager.Map = map;

                if (_panel == null)
                {
                    _panel = new System.Windows.Forms.Panel();
                }
                _panel.Controls.Add(map);

                Application.DoEvents();

                _map = _appManager.Map as DotSpatial.Controls.Map;
                if (_map != null)
                {
                    _map.GeoMouseMove += new EventHandler<GeoMouseArgs>(map_GeoMouseMove);
                    _map.MouseUp += new System.Windows.Forms.MouseEventHandler(this._map_MouseUp);
                    _map.MouseDown += new System.Windows.Forms.MouseEventHandler(this._map_MouseDown);
                    _map.MouseWheel += new System.Windows.Forms.MouseEventHandler(this._map_MouseWheel);
                    _map.MouseClick += new System.Windows.Forms.MouseEventHandler(this._map_MouseClick);
                    _map.Layers.LayerSelected += AlbeTroLayerSelected;
                    _map.Layers.LayerRemoved += Layers_LayerRemoved;
                    // Layers requested through this map frame event go through AddLayer.
                    _map.MapFrame.ChinaRayAddLayer += OnChinaRayAddLayer;

                    // When an added layer's projection differs from the map's, the user is asked
                    // about reprojecting only once rather than for each layer.
                    _map.MapFrame.ProjectionModeReproject = ActionMode.PromptOnce;
                    Helper.GdalConfiguration();

                    // The string result is discarded. The statement only reads the static default
                    // data manager.
                    DataManager.DefaultDataManager.ToString();
                }


                if (_appManager != null)
                {
                    // The shape editor handler is created after _appManager.Map is set, so it is
                    // bound to this map.
                    _shapeEditorHandler = new DotSpatial.Plugins.ShapeEditor.ButtonHandler(_appManager);
                    _appManager.SerializationManager.IsDirtyChanged += new EventHandler(SerializationManager_IsDirtyChanged);
                }

                // A freshly built map starts clean, so closing it right away does not ask to save.
                this.PrimaryFile.IsDirty = false;
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
			finally
			{
				this._shell.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}



        /// <summary>
        /// The data tree is saved to the data folder every time the parent window closes, whatever
        /// the closing reason, and whether or not the close is later cancelled. A changed project
        /// gets the save question of CloseProject; Cancel there keeps the window open.
        /// </summary>
        void AlbeTroView_FormClosing(object sender, FormClosingEventArgs e)
        {
            string fileName = Path.Combine(AppDataDir, "DataTree.xml");
            AlbeTroTreePad.Instance.Save(fileName);
            // Because of the short-circuit, a close that another handler has already cancelled
            // never reaches CloseProject.
            if (!e.Cancel && !CloseProject()) e.Cancel = true;
        }

        /// <summary>
        /// For each active mode, a non-empty coordinate string is copied to the clipboard. A hidden
        /// form is shown once and marked visible, so later clicks while it is open only refresh the
        /// clipboard.
        /// </summary>
        private void _map_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            


            if (AlbeTroSAM)
            {
                #region SpatialAdjustMent
                if (spatialAdjustForm != null)
                {
                    if(!string.IsNullOrEmpty(_ClipBoardLonLat))
                        Clipboard.SetText(_ClipBoardLonLat);

                    if (spatialAdjustForm.hideStu)
                    {
                        spatialAdjustForm.Show();
                        spatialAdjustForm.hideStu = false;
                    }
                }
                #endregion
            }

            if (AddLineFromprjFlag)
            {
                #region AddLineFromProj
                if (addLineForm != null)
                {
                    if (!string.IsNullOrEmpty(_ClipBoardLonLat))
                        Clipboard.SetText(_ClipBoardLonLat);

                    if (addLineForm.hideStu)
                    {
                        // One double space is collapsed before splitting, so "117.2  31.8" gives x
                        // "117.2" and y "31.8". Three spaces become two, so Split yields an empty
                        // middle entry and y becomes "".
                        string[] coor = _ClipBoardLonLat.Replace("  ", " ").Split(' ');
                        if (coor.Length > 1)
                        {
                            // The values are passed as raw strings; the form does any parsing.
                            addLineForm.x = coor[0];
                            addLineForm.y = coor[1];
                        }
                        addLineForm.Show();
                        addLineForm.hideStu = false;
                    }
                }
                #endregion
            }

            if (AddPointByCoordFormFlag)
            {
                #region AddPointByCoor

                if (addPointCoordForm != null)
                {
                    if (!string.IsNullOrEmpty(_ClipBoardLonLat))
                        Clipboard.SetText(_ClipBoardLonLat);

                    // This follows the same show-once pattern as the line form, using formHidden,
                    // long_X and lat_Y.
                    if (addPointCoordForm.formHidden)
                    {
                        string[] coor = _ClipBoardLonLat.Replace("  ", " ").Split(' ');
                        if (coor.Length > 1)
                        {
                            addPointCoordForm.long_X = coor[0];
                            addPointCoordForm.lat_Y = coor[1];
                        }
                        addPointCoordForm.Show();
                        addPointCoordForm.formHidden = false;
                    }
                }
                #endregion
            }

        }

        private void _map_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            // The zoom level is recomputed at the start of each press, so it tracks pans and tool
            // actions.
            _map.ChinaRayZoomLevel = this.GetZoomLevel(_map);
        }



        private void _map_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // DoEvents lets pending paint and input messages run after each wheel step.
            _map.ChinaRayZoomLevel = this.GetZoomLevel(_map);
            System.Windows.Forms.Application.DoEvents();
        }

        private void OnChinaRayAddLayer(object sender, EventArgs e)
        {
            AddLayer();
        }

        /// <summary>
        /// The order matters: events are unhooked before the map is disposed, and the
        /// IsDirtyChanged handler is removed before the AppManager is disposed. Otherwise the final
        /// IsDirty = false could be overwritten through the handler.
        /// </summary>
        private void DeInitMap()
        {
            SetStatusNull();

            if (_shapeEditorHandler != null)
            {
                _shapeEditorHandler.Dispose();
            }

            if (_webMapPlugin != null)
            {
                // The web map combo box is disabled whenever either web map plugin exists. Both
                // plugins are deactivated and set to null.
                SwitchWebMapCommand.EnableComboBox(false);
                _webMapPlugin.Deactivate();
                _webMapPlugin = null;
            }

            if (_markWebMapPlugin != null)
            {
                SwitchWebMapCommand.EnableComboBox(false);
                _markWebMapPlugin.Deactivate();
                _markWebMapPlugin = null;
            }

            if (AlbeTroService.GetAlbeTroLayerPad() != null)
            {
                AlbeTroService.GetAlbeTroLayerPad().Control.Controls.Clear();
            }

            if (AlbeTroService.GetFeaturePropertyPad() != null)
            {
                AlbeTroService.GetFeaturePropertyPad().PropertyGrid.SelectedObject = null;
            }

            if (AlbeTroService.GetAlbeTroPropertyPad() != null)
            {
                AlbeTroService.GetAlbeTroPropertyPad().PropertyGrid.SelectedObject = null;
            }

            if (AlbeTroService.GetFeatureImagePad() != null)
            {
                AlbeTroService.GetFeatureImagePad().PictureBox.Image = null;
            }

            if (AlbeTroService.GetAlbeTroAttributePad() is AlbeTroAttributePad)
            {
                if (AlbeTroService.GetAlbeTroAttributePad().Control != null)
                {
                    AlbeTroService.GetAlbeTroAttributePad().SetContent(null);
                }
            }

            if (AlbeTroService.GetAlbeTroAttributePad() is AlbeTroAttributePad)
            {
                if (AlbeTroService.GetAlbeTroAttributePad().Control != null)
                {
                    AlbeTroService.GetAlbeTroAttributePad().SetContent(null);
                }
            }
            
            if (_legend != null)
            {
                _legend.Dispose();
                _legend = null;
            }

            if (_map != null)
            {
                // Removing a new delegate instance still works, because delegate equality compares
                // the target object and the method.
                _map.GeoMouseMove -= new EventHandler<GeoMouseArgs>(map_GeoMouseMove);
                _map.MouseUp -= new System.Windows.Forms.MouseEventHandler(this._map_MouseUp);
                _map.Layers.LayerSelected -= AlbeTroLayerSelected;
                _map.Layers.LayerRemoved -= Layers_LayerRemoved;
            }


            if (_map != null)
            {
                _map.Dispose();
                _map = null;
            }

            if (_appManager != null)
            {
                _appManager.SerializationManager.IsDirtyChanged -= new EventHandler(SerializationManager_IsDirtyChanged);
            }


            if (_appManager != null)
            {
                _appManager.Dispose();
                _appManager = null;
            }

            // The view is left clean, so the workbench does not ask to save a map that no longer
            // exists.
            this.PrimaryFile.IsDirty = false;
        }

        #region NewFile
        /// <summary>
        /// InitMap must run first, because every later step uses _appManager, _map and _shell. If
        /// InitMap failed and left them null, the resulting exception is caught and shown below.
        /// </summary>
        public void NewFile()
        {
            try
            {
                //加载地图，各种初始化
                
                InitMap();

                //弹出图层面板
                if (AlbeTroService.GetAlbeTroPad() != null)
                    AlbeTroService.GetAlbeTroPad().Show();

                Application.DoEvents();

                // The cursor is set to wait again because InitMap's finally block has already
                // restored the default.
                this._shell.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // New() is skipped only when the project is dirty and has a non-empty layer list.
                // For example, IsDirty true with 3 layers gives !(true)||false, so New() is
                // skipped. IsDirty false, or 0 layers, runs New().
                if (
                    !(
                        this._appManager.SerializationManager.IsDirty && this._appManager.Map.Layers != null
                        ) || this._appManager.Map.Layers.Count == 0
                    )
                {
                    this._appManager.SerializationManager.New();
                }




                //获得文件路径
                setFileName();

                //加载投影
                DirectoryInfo dir = new DirectoryInfo(Application.StartupPath);
                // The map projection is read from a .prj file in the examples folder next to the
                // executable's parent directory. If that file is missing, ProjectionInfo.Open
                // throws, and the catch below shows the error; the web map, panning, zooming and
                // event wiring that follow are skipped.
                string filename = dir.Parent.FullName + @"\examples\CGCS2000\geographic\China Geodetic Coordinate System 2000.prj"; 

                _appManager.Map.Projection = ProjectionInfo.Open(filename);

                // The web map is added only when the internet check succeeds. Offline, the map
                // shows only local layers.
                if (wininet.IsConnectedToInternet())
                {
                    this.AddWebMap();
                }


                //使图层控制窗口置于最前
                if (AlbeTroService.GetAlbeTroLayerPad() != null)
                    AlbeTroService.GetAlbeTroLayerPad().BringToFront();

                //平移地图
                Pan();

                //缩放地图
                ZoomToChina();

                AddScaleBar();

                // Removing before adding keeps exactly one subscription when NewFile runs again on
                // the same map.
                this._map.SizeChanged -= new EventHandler(_map_SizeChanged);
                this._map.SizeChanged += new EventHandler(_map_SizeChanged);

                this._map.ViewExtentsChanged -= new EventHandler<DotSpatial.Data.ExtentArgs>(this.ViewExtentsChanged);
                this._map.ViewExtentsChanged += new EventHandler<DotSpatial.Data.ExtentArgs>(this.ViewExtentsChanged);

                Helper.ClearOutput();

                MsgBox.Show(KR.Get("Ready"), Msg.Status);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
            finally
            {
                this._shell.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
        #endregion

        /// <summary>
        /// Builds _FileName from the opened file's path. When the file's folder no longer exists,
        /// the file name is kept and placed in the user's Documents folder. When the path has no
        /// folder part, the name is placed in the Documents folder too.
        /// </summary>
        private void setFileName()
        {
            // With an empty primary file name, an error is shown and _FileName keeps its previous
            // value.
            if (string.IsNullOrEmpty(PrimaryFileName))
            {
                string initDir = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                MsgBox.Show("PrimaryFile not exist", Msg.Error);
                return;
            }
            else
            {
                string initDir = Path.GetDirectoryName(PrimaryFileName);
                if (!string.IsNullOrEmpty(initDir))
                {
                    string directory = initDir;
                    // For example, C:\gone\plan.map with C:\gone missing becomes
                    // Documents\plan.map.
                    if (!Directory.Exists(initDir))
                    {
                        directory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    }
                    _FileName = Path.Combine(directory, Path.GetFileName(PrimaryFileName));
                }
                else
                {
                    _FileName = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), PrimaryFileName);
                }
            }
        }

		#endregion
		#region Event
        private void SerializationManager_IsDirtyChanged(object sender, EventArgs e)
        {
            if (_appManager != null)
            {
                if (PrimaryFile != null)
                {
                    // The workbench file follows the map's dirty flag, so CloseProject asks to save.
                    PrimaryFile.IsDirty = _appManager.SerializationManager.IsDirty;
                }
            }
        }
        /// <summary>
        /// Any exception from ViewExtentsChanged is swallowed, so a failing refresh never
        /// interrupts map navigation.
        /// </summary>
        private void _map_ViewExtentsChanged(object sender, DotSpatial.Data.ExtentArgs e)
        {
            if (_isOpeningFile) return;

            if (_appManager != null)
            {
                try
                {
                    // OpenFile hooks this handler where NewFile hooks ViewExtentsChanged.
                    ViewExtentsChanged(sender, e);
                }
                catch
                {
                }
            }
        }

        private void _map_LayerAdded(object sender, DotSpatial.Symbology.LayerEventArgs e)
        {
            if (_isOpeningFile) return;

            if (_appManager != null)
            {
                try
                {
                }
                catch
                {
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns an empty string for empty input, or when building the name throws, for example
        /// when Path.GetExtension rejects invalid path characters. For example, D:\maps\city.map
        /// becomes D:\maps\cityTree.xml.
        /// </summary>
        private string MakeTreePadXmlFileName(string filename)
        {
            try
            {
                if (string.IsNullOrEmpty(filename)) return string.Empty;
                string ext = Path.GetExtension(filename);
                // Only the extension at the end is replaced, so D:\a.map\b.map becomes
                // D:\a.map\bTree.xml. With no extension, Tree.xml is appended to the name.
                ext = filename.Substring(0, filename.Length - ext.Length) + "Tree.xml";
                return ext;
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion
	}
}
