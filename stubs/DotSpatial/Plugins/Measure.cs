// Stand-in for DotSpatial (DotSpatial.Plugins.Measure): the measure function, distance or area of clicked points, shown in a small dialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Topology;

namespace DotSpatial.Plugins.Measure
{
    public class MapFunctionMeasure : MapFunction
    {
        const double EarthRadius = 6371008.8;
        readonly List<Coordinate> _points = new List<Coordinate>();
        bool _finished;
        System.Drawing.Point _mouse;
        MeasureDialog _dialog;

        public MapFunctionMeasure(IMap map) : base(map) { }

        bool AreaMode => _dialog != null && _dialog.AreaMode;

        protected override void OnActivate()
        {
            if (_dialog == null || _dialog.IsDisposed)
            {
                _dialog = new MeasureDialog();
                _dialog.ModeChanged += (s, e) => { _points.Clear(); Update(); };
                _dialog.FormClosed += (s, e) => { if (Enabled) Deactivate(); };
            }
            if (!_dialog.Visible) _dialog.Show((Map as Control)?.FindForm());
            Update();
        }

        protected override void OnDeactivate()
        {
            _points.Clear();
            if (_dialog != null && !_dialog.IsDisposed) _dialog.Close();
            Map?.Invalidate();
        }

        protected override void OnMouseUp(GeoMouseArgs e)
        {
            if (e.Button == MouseButtons.Right) { _finished = true; Update(); return; }
            if (e.Button != MouseButtons.Left) return;
            if (_finished) { _points.Clear(); _finished = false; }
            _points.Add(new Coordinate(e.GeographicLocation.X, e.GeographicLocation.Y));
            Update();
        }

        protected override void OnMouseDoubleClick(GeoMouseArgs e) { _finished = true; Update(); }

        protected override void OnMouseMove(GeoMouseArgs e)
        {
            _mouse = e.Location;
            if (_points.Count > 0 && !_finished) Map.Invalidate();
        }

        bool LatLon => Map.Projection != null && Map.Projection.IsLatLon;
        double UnitMeters => Map.Projection != null && !Map.Projection.IsLatLon ? Map.Projection.Unit.Meters : 1;

        double Distance(Coordinate a, Coordinate b)
        {
            if (!LatLon) return a.Distance(b) * UnitMeters;
            double f1 = a.Y * Math.PI / 180, f2 = b.Y * Math.PI / 180, dl = (b.X - a.X) * Math.PI / 180;
            double h = Math.Pow(Math.Sin((f2 - f1) / 2), 2) + Math.Cos(f1) * Math.Cos(f2) * Math.Pow(Math.Sin(dl / 2), 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        /// <summary>Area in square metres; geographic points are put on a local equal-distance plane first.</summary>
        double Area()
        {
            if (_points.Count < 3) return 0;
            double lat0 = _points.Average(p => p.Y) * Math.PI / 180, k = Math.PI / 180 * EarthRadius;
            var pts = _points.Select(p => LatLon ? new Coordinate(p.X * k * Math.Cos(lat0), p.Y * k) : new Coordinate(p.X * UnitMeters, p.Y * UnitMeters)).ToList();
            return Math.Abs(Topology.Geometry.NtsOf(new Polygon(pts)).Area);
        }

        void Update()
        {
            double length = 0;
            for (int i = 1; i < _points.Count; i++) length += Distance(_points[i - 1], _points[i]);
            if (AreaMode && _points.Count > 2) length += Distance(_points[_points.Count - 1], _points[0]);
            _dialog?.Show(length, AreaMode ? Area() : (double?)null, _points.Count);
            Map?.Invalidate();
        }

        internal override void Draw(Graphics g)
        {
            if (_points.Count == 0) return;
            var pts = _points.Select(c => Map.ProjToPixel(c)).ToList();
            if (!_finished) pts.Add(_mouse);
            if (AreaMode && pts.Count > 2) pts.Add(pts[0]);
            using (var pen = new Pen(Color.OrangeRed, 2))
            {
                if (pts.Count > 1) g.DrawLines(pen, pts.ToArray());
                foreach (var p in pts.Take(_points.Count)) g.FillEllipse(Brushes.OrangeRed, p.X - 3, p.Y - 3, 6, 6);
            }
        }
    }

    internal class MeasureDialog : Form
    {
        readonly RadioButton _distance = new RadioButton { Text = "距离", Checked = true, AutoSize = true };
        readonly RadioButton _area = new RadioButton { Text = "面积", AutoSize = true };
        readonly Label _result = new Label { AutoSize = true };

        public MeasureDialog()
        {
            Text = "测量";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Location = new System.Drawing.Point(Screen.PrimaryScreen.WorkingArea.Right - 280, 120);
            ClientSize = new Size(250, 110);
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(6) };
            var modes = new FlowLayoutPanel { AutoSize = true };
            modes.Controls.AddRange(new Control[] { _distance, _area });
            panel.Controls.AddRange(new Control[] { modes, _result, new Label { AutoSize = true, Text = "左键加点，右键或双击结束" } });
            Controls.Add(panel);
            _area.CheckedChanged += (s, e) => ModeChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ModeChanged;
        public bool AreaMode => _area.Checked;

        public void Show(double length, double? area, int points)
        {
            string len = length >= 1000 ? (length / 1000).ToString("0.###") + " 千米" : length.ToString("0.##") + " 米";
            _result.Text = area == null
                ? "距离：" + len
                : "面积：" + (area >= 1e6 ? (area.Value / 1e6).ToString("0.####") + " 平方千米" : area.Value.ToString("0.##") + " 平方米") + "\n周长：" + len;
        }
    }
}
