// Stand-in for DotSpatial (DotSpatial.Controls): map functions run on mouse input (pan, zoom in/out, select by rectangle, identify).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Data;
using DotSpatial.Symbology;
using Point = System.Drawing.Point;

namespace DotSpatial.Controls
{
    public interface IMapFunction
    {
        IMap Map { get; set; }
        bool Enabled { get; }
        void Activate();
        void Deactivate();
    }

    public class MapFunction : IMapFunction
    {
        public MapFunction() { }
        public MapFunction(IMap map) { Map = map; }

        public IMap Map { get; set; }
        public bool Enabled { get; private set; }
        internal Map MapControl => Map as Map;

        public void Activate() { Enabled = true; OnActivate(); }
        public void Deactivate() { Enabled = false; OnDeactivate(); }

        protected virtual void OnActivate() { }
        protected virtual void OnDeactivate() { }
        protected virtual void OnMouseDown(GeoMouseArgs e) { }
        protected virtual void OnMouseMove(GeoMouseArgs e) { }
        protected virtual void OnMouseUp(GeoMouseArgs e) { }
        protected virtual void OnMouseWheel(GeoMouseArgs e) { }
        protected virtual void OnMouseDoubleClick(GeoMouseArgs e) { }

        internal void DoMouseDown(GeoMouseArgs e) => OnMouseDown(e);
        internal void DoMouseMove(GeoMouseArgs e) => OnMouseMove(e);
        internal void DoMouseUp(GeoMouseArgs e) => OnMouseUp(e);
        internal void DoMouseWheel(GeoMouseArgs e) => OnMouseWheel(e);
        internal void DoMouseDoubleClick(GeoMouseArgs e) => OnMouseDoubleClick(e);

        /// <summary>Draws the function's marks (rubber band, sketch) over the map picture.</summary>
        internal virtual void Draw(Graphics g) { }
    }

    internal class MapFunctionPan : MapFunction
    {
        Point? _start;
        public MapFunctionPan(Map map) : base(map) { }

        protected override void OnMouseDown(GeoMouseArgs e) { if (e.Button == MouseButtons.Left) _start = e.Location; }

        protected override void OnMouseMove(GeoMouseArgs e)
        {
            if (_start == null) return;
            MapControl.PanOffset = new Point(e.X - _start.Value.X, e.Y - _start.Value.Y);
            MapControl.Invalidate();
        }

        protected override void OnMouseUp(GeoMouseArgs e)
        {
            if (_start == null) return;
            var map = MapControl;
            var view = map.View;
            double dx = (e.X - _start.Value.X) / view.Scale, dy = (e.Y - _start.Value.Y) / view.Scale;
            _start = null;
            map.PanOffset = null;
            var v = map.ViewExtents;
            if (dx != 0 || dy != 0) map.ViewExtents = new Extent(v.MinX - dx, v.MinY + dy, v.MaxX - dx, v.MaxY + dy);
            map.Invalidate();
        }

        protected override void OnDeactivate() { _start = null; if (MapControl != null) MapControl.PanOffset = null; }
    }

    /// <summary>Drag a rectangle with the left button; a click gives a few pixels' box around the point.</summary>
    internal abstract class BoxFunction : MapFunction
    {
        Point? _start;
        Point _end;
        protected BoxFunction(Map map) : base(map) { }

        protected override void OnMouseDown(GeoMouseArgs e) { if (e.Button == MouseButtons.Left) { _start = e.Location; _end = e.Location; } }

        protected override void OnMouseMove(GeoMouseArgs e)
        {
            if (_start == null) return;
            _end = e.Location;
            MapControl.Invalidate();
        }

        protected override void OnMouseUp(GeoMouseArgs e)
        {
            if (_start == null || e.Button != MouseButtons.Left) return;
            var r = Rect(_start.Value, e.Location);
            _start = null;
            bool click = r.Width < 4 && r.Height < 4;
            if (click) r = new Rectangle(e.X - 3, e.Y - 3, 7, 7);
            OnBox(MapControl.PixelToProj(r), click, e);
            MapControl.Invalidate();
        }

        static Rectangle Rect(Point a, Point b) =>
            new Rectangle(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(a.X - b.X), Math.Abs(a.Y - b.Y));

        protected abstract void OnBox(Extent box, bool click, GeoMouseArgs e);

        internal override void Draw(Graphics g)
        {
            if (_start == null) return;
            using (var pen = new Pen(Color.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                g.DrawRectangle(pen, Rect(_start.Value, _end));
        }

        protected override void OnDeactivate() { _start = null; }
    }

    internal class MapFunctionZoom : BoxFunction
    {
        public MapFunctionZoom(Map map, bool zoomIn) : base(map) { ZoomsIn = zoomIn; }
        public bool ZoomsIn { get; }

        protected override void OnBox(Extent box, bool click, GeoMouseArgs e)
        {
            if (ZoomsIn && !click) MapControl.ViewExtents = box;
            else MapControl.ZoomAt(e.Location, ZoomsIn ? 2 : 0.5);
        }
    }

    internal class MapFunctionSelect : BoxFunction
    {
        public MapFunctionSelect(Map map) : base(map) { }

        /// <summary>The layers selected in the legend, or every visible feature layer when none is.</summary>
        internal static List<FeatureLayer> TargetLayers(Map map)
        {
            var layers = map.Layers.OfType<FeatureLayer>().Where(l => l.IsVisible).ToList();
            var chosen = layers.Where(l => l.IsSelected).ToList();
            return chosen.Count > 0 ? chosen : layers;
        }

        protected override void OnBox(Extent box, bool click, GeoMouseArgs e)
        {
            var map = MapControl;
            map.RaySelectionRegion = box;
            bool add = (Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0;
            foreach (var layer in TargetLayers(map))
            {
                if (!add) layer.SelectedSet.Clear();
                foreach (var f in layer.FeaturesIn(box)) layer.SelectedSet.Add(f);
                layer.OnSelectionChanged();
            }
            map.ResetBuffer();
        }
    }

    internal class MapFunctionIdentify : BoxFunction
    {
        IdentifyForm _form;
        public MapFunctionIdentify(Map map) : base(map) { }

        protected override void OnBox(Extent box, bool click, GeoMouseArgs e)
        {
            var map = MapControl;
            var found = map.Layers.OfType<FeatureLayer>().Where(l => l.IsVisible)
                .Select(l => new KeyValuePair<FeatureLayer, List<IFeature>>(l, l.FeaturesIn(box))).Where(p => p.Value.Count > 0).ToList();
            if (_form == null || _form.IsDisposed) _form = new IdentifyForm();
            _form.Show(found);
            if (!_form.Visible) _form.Show(map.FindForm());
            _form.BringToFront();
        }
    }

    /// <summary>The identify result: layers, their features under the click and each feature's attributes.</summary>
    internal class IdentifyForm : Form
    {
        readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill };

        public IdentifyForm()
        {
            Text = "识别";
            Size = new Size(320, 400);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Controls.Add(_tree);
        }

        public void Show(List<KeyValuePair<FeatureLayer, List<IFeature>>> found)
        {
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            foreach (var p in found)
            {
                var ln = _tree.Nodes.Add(p.Key.LegendText ?? "");
                foreach (var f in p.Value)
                {
                    var fn = ln.Nodes.Add("FID " + f.Fid);
                    if (f.DataRow != null)
                        foreach (System.Data.DataColumn c in f.DataRow.Table.Columns)
                            fn.Nodes.Add(c.ColumnName + " = " + Convert.ToString(f.DataRow[c]));
                }
            }
            if (_tree.Nodes.Count == 0) _tree.Nodes.Add("（未找到要素）");
            _tree.ExpandAll();
            _tree.EndUpdate();
        }
    }
}
