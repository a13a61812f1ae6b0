// Stand-in for DotSpatial (DotSpatial.Controls): the map control, a GDI+ renderer of the visible layers with view extent, history and map functions.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using Point = System.Drawing.Point;

namespace DotSpatial.Controls
{
    public enum FunctionMode { None, Pan, ZoomIn, ZoomOut, Select, Info, Label, Custom }

    public interface IMap
    {
        IMapLayerCollection Layers { get; }
        IMapFrame MapFrame { get; }
        ProjectionInfo Projection { get; set; }
        Extent ViewExtents { get; set; }
        FunctionMode FunctionMode { get; set; }
        List<IMapFunction> MapFunctions { get; }
        Image BufferedImage { get; }
        Extent RaySelectionRegion { get; }
        Rectangle ClientRectangle { get; }
        Cursor Cursor { get; set; }
        Coordinate PixelToProj(Point position);
        Point ProjToPixel(Coordinate location);
        void Refresh();
        void ResetBuffer();
        void Invalidate();
    }

    public class GeoMouseArgs : MouseEventArgs
    {
        public GeoMouseArgs(MouseEventArgs e, IMap map) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            Map = map;
            GeographicLocation = map.PixelToProj(e.Location);
        }

        public IMap Map { get; }
        public Coordinate GeographicLocation { get; }
        public bool Handled { get; set; }
    }

    public class Map : Control, IMap
    {
        Extent _view;
        bool _viewSet;
        Bitmap _buffer;
        FunctionMode _mode = FunctionMode.None;
        readonly Stack<Extent> _back = new Stack<Extent>(), _forward = new Stack<Extent>();
        Legend _legend;
        internal Point? PanOffset; // set while the pan function drags

        public Map()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.Selectable | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            MapFrame = new MapFrame(this);
            MapFunctions = new List<IMapFunction>
            {
                new MapFunctionPan(this), new MapFunctionZoom(this, true), new MapFunctionZoom(this, false),
                new MapFunctionSelect(this), new MapFunctionIdentify(this)
            };
        }

        public IMapFrame MapFrame { get; }
        internal MapFrame Frame => (MapFrame)MapFrame;
        public IMapLayerCollection Layers => MapFrame.Layers;
        public ProjectionInfo Projection { get; set; }
        public List<IMapFunction> MapFunctions { get; }
        /// <summary>The rectangle of the last selection (in map coordinates).</summary>
        public Extent RaySelectionRegion { get; internal set; } = new Extent(0, 0, 0, 0);
        /// <summary>The web-map zoom level the program computes for the view (kept here for it).</summary>
        public int ChinaRayZoomLevel { get; set; }

        public event EventHandler<GeoMouseArgs> GeoMouseMove;
        public event EventHandler<ExtentArgs> ViewExtentsChanged;
        public event EventHandler<LayerEventArgs> LayerAdded;

        public Legend Legend
        {
            get => _legend;
            set
            {
                _legend?.RootNodes.Remove(Frame);
                _legend = value;
                if (_legend == null) return;
                _legend.RootNodes.Add(Frame);
                _legend.RefreshNodes();
            }
        }

        internal void OnLayerAdded(ILayer layer)
        {
            LayerAdded?.Invoke(this, new LayerEventArgs(layer));
            _legend?.RefreshNodes();
            if (!_viewSet) ZoomToMaxExtent(); else ResetBuffer();
        }

        internal void OnLayersChanged()
        {
            _legend?.RefreshNodes();
            ResetBuffer();
        }

        #region view

        /// <summary>The extent the map shows. The returned object is live: changing its fields moves the view on the next draw.</summary>
        public Extent ViewExtents
        {
            get => _view ?? (_view = new Extent(-180, -90, 180, 90));
            set
            {
                if (value == null || value.MaxX - value.MinX <= 0 || value.MaxY - value.MinY <= 0) return;
                var old = _view;
                if (old != null && !ReferenceEquals(old, value)) { _back.Push(Copy(old)); _forward.Clear(); }
                SetView(value);
            }
        }

        static Extent Copy(Extent e) => new Extent(e.MinX, e.MinY, e.MaxX, e.MaxY);

        void SetView(Extent e)
        {
            _view = Copy(e);
            _viewSet = true;
            ResetBuffer();
            ViewExtentsChanged?.Invoke(this, new ExtentArgs(_view));
        }

        internal ViewPort View => new ViewPort(ViewExtents, ClientRectangle);

        public Coordinate PixelToProj(Point position) => View.ToProj(position.X, position.Y);

        public Point ProjToPixel(Coordinate location)
        {
            var p = View.ToPixel(location);
            return new Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
        }

        /// <summary>The extent in map units of a pixel rectangle.</summary>
        internal Extent PixelToProj(Rectangle r)
        {
            var a = PixelToProj(new Point(r.Left, r.Bottom));
            var b = PixelToProj(new Point(r.Right, r.Top));
            return new Extent(a.X, a.Y, b.X, b.Y);
        }

        /// <summary>Zooms by a factor (>1 zooms in) keeping the map point under a pixel in place.</summary>
        internal void ZoomAt(Point pixel, double factor)
        {
            var v = View;
            var c = v.ToProj(pixel.X, pixel.Y);
            double s = v.Scale * factor;
            double minX = c.X - pixel.X / s, maxY = c.Y + pixel.Y / s;
            ViewExtents = new Extent(minX, maxY - Math.Max(ClientSize.Height, 1) / s, minX + Math.Max(ClientSize.Width, 1) / s, maxY);
        }

        public void ZoomIn() => ZoomAt(new Point(ClientSize.Width / 2, ClientSize.Height / 2), 2);
        public void ZoomOut() => ZoomAt(new Point(ClientSize.Width / 2, ClientSize.Height / 2), 0.5);

        public void ZoomToMaxExtent()
        {
            Extent all = null;
            foreach (var layer in GetAllLayers().Where(l => l.IsVisible))
            {
                Extent e;
                try { e = layer.Extent; } catch { continue; }
                if (e == null || double.IsNaN(e.MinX) || e.MaxX < e.MinX) continue;
                all = all == null ? Copy(e) : new Extent(Math.Min(all.MinX, e.MinX), Math.Min(all.MinY, e.MinY), Math.Max(all.MaxX, e.MaxX), Math.Max(all.MaxY, e.MaxY));
            }
            if (all == null) return;
            double dx = Math.Max(all.MaxX - all.MinX, 1e-6) * 0.05, dy = Math.Max(all.MaxY - all.MinY, 1e-6) * 0.05;
            if (all.MaxX - all.MinX <= 0 && all.MaxY - all.MinY <= 0) dx = dy = 0.01;
            ViewExtents = new Extent(all.MinX - dx, all.MinY - dy, all.MaxX + dx, all.MaxY + dy);
        }

        public void ZoomToPrevious()
        {
            if (_back.Count == 0) return;
            _forward.Push(Copy(ViewExtents));
            SetView(_back.Pop());
        }

        public void ZoomToNext()
        {
            if (_forward.Count == 0) return;
            _back.Push(Copy(ViewExtents));
            SetView(_forward.Pop());
        }

        #endregion

        #region layers

        public List<ILayer> GetAllLayers() => MapFrame.GetAllLayers();
        public IMapImageLayer[] GetImageLayers() => Layers.OfType<IMapImageLayer>().ToArray();

        /// <summary>Opens a data file (shapefile or image) and adds it as a layer.</summary>
        public IMapLayer AddLayer(string fileName) => Layers.Add(fileName);

        /// <summary>Asks for a shapefile and adds it; null when cancelled.</summary>
        public IMapFeatureLayer AddFeatureLayer()
        {
            using (var dlg = new OpenFileDialog { Filter = "Shapefile (*.shp)|*.shp|All files (*.*)|*.*" })
            {
                if (dlg.ShowDialog() != DialogResult.OK) return null;
                return Layers.Add(dlg.FileName) as IMapFeatureLayer;
            }
        }

        #endregion

        #region drawing

        /// <summary>The picture of the layers at the current view.</summary>
        public Image BufferedImage
        {
            get
            {
                var v = ViewExtents;
                var key = new[] { v.MinX, v.MinY, v.MaxX, v.MaxY };
                if (_buffer == null || _buffer.Size != ClientSize || !key.SequenceEqual(_rendered)) { Render(); _rendered = key; }
                return _buffer;
            }
        }

        double[] _rendered = new double[4];

        public void ResetBuffer()
        {
            _buffer?.Dispose();
            _buffer = null;
            Invalidate();
        }

        public override void Refresh()
        {
            ResetBuffer();
            base.Refresh();
        }

        void Render()
        {
            _buffer?.Dispose();
            _buffer = new Bitmap(Math.Max(ClientSize.Width, 1), Math.Max(ClientSize.Height, 1));
            using (var g = Graphics.FromImage(_buffer))
            {
                g.Clear(BackColor);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                var view = View;
                var layers = Layers.Where(l => l.IsVisible).OfType<Layer>().ToList();
                foreach (var l in layers)
                    try { l.Draw(g, view); } catch (Exception ex) { System.Diagnostics.Debug.WriteLine(ex); }
                foreach (var l in layers)
                    try { l.DrawLabels(g, view); } catch (Exception ex) { System.Diagnostics.Debug.WriteLine(ex); }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var img = BufferedImage;
            e.Graphics.Clear(BackColor);
            e.Graphics.DrawImageUnscaled(img, PanOffset ?? Point.Empty);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            foreach (var f in MapFunctions.OfType<MapFunction>().Where(f => f.Enabled).ToList()) f.Draw(e.Graphics);
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            ResetBuffer();
            base.OnResize(e);
        }

        #endregion

        #region functions and mouse

        public FunctionMode FunctionMode
        {
            get => _mode;
            set
            {
                _mode = value;
                foreach (var f in MapFunctions.ToList()) if (f.Enabled) f.Deactivate();
                IMapFunction active = null;
                switch (value)
                {
                    case FunctionMode.Pan: active = MapFunctions.OfType<MapFunctionPan>().First(); break;
                    case FunctionMode.ZoomIn: active = MapFunctions.OfType<MapFunctionZoom>().First(z => z.ZoomsIn); break;
                    case FunctionMode.ZoomOut: active = MapFunctions.OfType<MapFunctionZoom>().First(z => !z.ZoomsIn); break;
                    case FunctionMode.Select: active = MapFunctions.OfType<MapFunctionSelect>().First(); break;
                    case FunctionMode.Info: active = MapFunctions.OfType<MapFunctionIdentify>().First(); break;
                }
                Cursor = value == FunctionMode.Pan ? Cursors.Hand : value == FunctionMode.None ? Cursors.Default : Cursors.Cross;
                active?.Activate();
                Invalidate();
            }
        }

        void Dispatch(MouseEventArgs e, Action<MapFunction, GeoMouseArgs> call)
        {
            var args = new GeoMouseArgs(e, this);
            foreach (var f in MapFunctions.OfType<MapFunction>().Where(f => f.Enabled).ToList())
            {
                call(f, args);
                if (args.Handled) break;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            Dispatch(e, (f, a) => f.DoMouseDown(a));
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Dispatch(e, (f, a) => f.DoMouseMove(a));
            GeoMouseMove?.Invoke(this, new GeoMouseArgs(e, this));
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Dispatch(e, (f, a) => f.DoMouseUp(a));
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            Dispatch(e, (f, a) => f.DoMouseDoubleClick(a));
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var args = new GeoMouseArgs(e, this);
            foreach (var f in MapFunctions.OfType<MapFunction>().Where(f => f.Enabled).ToList())
            {
                f.DoMouseWheel(args);
                if (args.Handled) break;
            }
            if (!args.Handled && e.Delta != 0) ZoomAt(e.Location, e.Delta > 0 ? 1.5 : 1 / 1.5);
            base.OnMouseWheel(e);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing) { _buffer?.Dispose(); _buffer = null; }
            base.Dispose(disposing);
        }
    }
}
