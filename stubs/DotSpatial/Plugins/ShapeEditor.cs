// Stand-in for DotSpatial (DotSpatial.Plugins.ShapeEditor): the shape editor's ButtonHandler and its map functions (add a shape, move a vertex).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using Point = DotSpatial.Topology.Point;

namespace DotSpatial.Plugins.ShapeEditor
{
    /// <summary>Holds the layer being edited and switches the map to the editing functions.</summary>
    public class ButtonHandler : IDisposable
    {
        readonly AppManager _app;
        AddShapeFunction _add;
        MoveVertexFunction _move;

        public ButtonHandler(AppManager app) { _app = app; }

        public IFeatureLayer ActiveLayer { get; private set; }

        public void SetActiveLayer(IFeatureLayer layer)
        {
            ActiveLayer = layer;
            if (_add != null) _add.Layer = layer;
            if (_move != null) _move.Layer = layer;
        }

        T Start<T>(ref T function, Func<Map, T> create) where T : EditFunction
        {
            var map = _app.Map as Map;
            if (map == null || ActiveLayer == null) return null;
            if (function == null || function.Map != map) { function = create(map); map.MapFunctions.Add(function); }
            function.Layer = ActiveLayer;
            map.FunctionMode = FunctionMode.None;
            map.Cursor = Cursors.Cross;
            function.Activate();
            return function;
        }

        /// <summary>Clicks on the map add a shape to the active layer: a point per click; the vertices of a line or
        /// polygon, finished by a right click or a double click.</summary>
        public void AddShape() => Start(ref _add, m => new AddShapeFunction(m));

        /// <summary>Dragging a vertex of the active layer's features moves it.</summary>
        public void MoveVertex() => Start(ref _move, m => new MoveVertexFunction(m));

        public void Dispose()
        {
            foreach (var f in new EditFunction[] { _add, _move }.Where(f => f != null))
            {
                f.Deactivate();
                (f.Map as Map)?.MapFunctions.Remove(f);
            }
            _add = null; _move = null;
        }
    }

    public abstract class EditFunction : MapFunction
    {
        protected EditFunction(IMap map) : base(map) { }
        public IFeatureLayer Layer { get; set; }

        protected void Changed()
        {
            Layer.DataSet.InvalidateVertices();
            Layer.DataSet.UpdateExtent();
            Layer.Invalidate();
            (Map as Map)?.ResetBuffer();
        }
    }

    public class AddShapeFunction : EditFunction
    {
        readonly List<Coordinate> _sketch = new List<Coordinate>();
        System.Drawing.Point _mouse;

        public AddShapeFunction(IMap map) : base(map) { }

        FeatureType Type => Layer?.DataSet?.FeatureType ?? FeatureType.Unspecified;

        protected override void OnMouseUp(GeoMouseArgs e)
        {
            if (Layer == null) return;
            if (e.Button == MouseButtons.Right) { Finish(); return; }
            if (e.Button != MouseButtons.Left) return;
            var c = new Coordinate(e.GeographicLocation.X, e.GeographicLocation.Y);
            if (Type == FeatureType.Point) { Add(new Point(c)); return; }
            if (_sketch.Count == 0 || !_sketch[_sketch.Count - 1].Equals(c)) _sketch.Add(c);
            Map.Invalidate();
        }

        protected override void OnMouseDoubleClick(GeoMouseArgs e) => Finish();

        protected override void OnMouseMove(GeoMouseArgs e)
        {
            _mouse = e.Location;
            if (_sketch.Count > 0) Map.Invalidate();
        }

        protected override void OnDeactivate() => _sketch.Clear();

        void Finish()
        {
            var cs = _sketch.ToList();
            _sketch.Clear();
            if (Type == FeatureType.MultiPoint && cs.Count > 0) Add(new MultiPoint(cs));
            else if (Type == FeatureType.Line && cs.Count > 1) Add(new LineString(cs));
            else if (Type == FeatureType.Polygon && cs.Count > 2) Add(new Polygon(cs));
            Map.Invalidate();
        }

        void Add(IBasicGeometry geometry)
        {
            Layer.DataSet.AddFeature(geometry);
            Changed();
        }

        internal override void Draw(Graphics g)
        {
            if (_sketch.Count == 0) return;
            var pts = _sketch.Select(c => Map.ProjToPixel(c)).ToList();
            pts.Add(_mouse);
            if (Type == FeatureType.Polygon && _sketch.Count > 1) pts.Add(pts[0]);
            using (var pen = new Pen(Color.Red, 2))
            {
                if (Type != FeatureType.MultiPoint && pts.Count > 1) g.DrawLines(pen, pts.ToArray());
                foreach (var p in pts.Take(_sketch.Count)) g.DrawRectangle(pen, p.X - 3, p.Y - 3, 6, 6);
            }
        }
    }

    public class MoveVertexFunction : EditFunction
    {
        List<Coordinate> _moving;

        public MoveVertexFunction(IMap map) : base(map) { }

        protected override void OnMouseDown(GeoMouseArgs e)
        {
            if (Layer == null || e.Button != MouseButtons.Left) return;
            double best = 7;
            Coordinate hit = null;
            IFeature owner = null;
            foreach (var f in Layer.DataSet.Features)
                foreach (var c in f.Coordinates)
                {
                    var p = Map.ProjToPixel(c);
                    double d = Math.Sqrt(Math.Pow(p.X - e.X, 2) + Math.Pow(p.Y - e.Y, 2));
                    if (d < best) { best = d; hit = c; owner = f; }
                }
            if (hit == null) return;
            // The same place within one feature (a closed ring's first and last vertex) moves together.
            _moving = owner.Coordinates.Where(c => c.X == hit.X && c.Y == hit.Y).ToList();
            e.Handled = true;
        }

        protected override void OnMouseMove(GeoMouseArgs e)
        {
            if (_moving == null) return;
            foreach (var c in _moving) { c.X = e.GeographicLocation.X; c.Y = e.GeographicLocation.Y; }
            (Map as Map)?.ResetBuffer();
        }

        protected override void OnMouseUp(GeoMouseArgs e)
        {
            if (_moving == null) return;
            _moving = null;
            Changed();
        }

        protected override void OnDeactivate() => _moving = null;
    }
}
