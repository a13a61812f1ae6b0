// Stand-in for DotSpatial (DotSpatial.Symbology): layers, feature layers (selection, symbology, drawing with GDI+), label layers, layer events.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Topology;

namespace DotSpatial.Symbology
{
    public enum ActionMode { Always, Never, Prompt, PromptOnce }

    public interface ILegendItem
    {
        string LegendText { get; set; }
        bool Checked { get; set; }
        bool IsSelected { get; set; }
        IEnumerable<ILegendItem> LegendItems { get; }
    }

    public interface IRenderable
    {
        Extent Extent { get; }
    }

    public interface IFrame
    {
        Extent ViewExtents { get; set; }
        void Invalidate();
    }

    public interface ILayer : ILegendItem, IRenderable
    {
        bool IsVisible { get; set; }
        IFrame MapFrame { get; set; }
        void Reproject(ProjectionInfo targetProjection);
        bool IsWithinLegendSelection();
        void Invalidate();
    }

    public interface ISelection
    {
        int Count { get; }
        List<IFeature> ToFeatureList();
    }

    public interface ILabelLayer
    {
        void CreateLabels();
    }

    public interface IFeatureLayer : ILayer
    {
        IFeatureSet DataSet { get; set; }
        IFeatureScheme Symbology { get; set; }
        IFeatureSymbolizer Symbolizer { get; set; }
        ILabelLayer LabelLayer { get; set; }
        bool ShowLabels { get; set; }
        bool EditMode { get; set; }
        ISelection Selection { get; }
        event EventHandler SelectionChanged;
        void Select(int index);
        void Select(IEnumerable<int> indices);
        void Select(IEnumerable<IFeature> features);
        void AddFeature(IFeature feature);
        void ZoomToSelectedFeatures();
        void UnSelectAll();
        void SelectByAttribute(string filterExpression);
        void RemoveSelectedFeatures();
        void AssignFastDrawnStates();
    }

    public interface IRasterLayer : ILayer { }

    public class LayerEventArgs : EventArgs
    {
        public LayerEventArgs(ILayer layer) { Layer = layer; }
        public ILayer Layer { get; }
    }

    public class LayerSelectedEventArgs : LayerEventArgs
    {
        public LayerSelectedEventArgs(ILayer layer, bool selected) : base(layer) { IsSelected = selected; }
        public bool IsSelected { get; }
    }

    /// <summary>Map coordinates to pixels of a view: the extent is fitted into the client rectangle at one scale, centred.</summary>
    internal class ViewPort
    {
        public readonly double MinX, MaxY, Scale; // pixels per map unit
        public readonly Rectangle Client;

        public ViewPort(Extent e, Rectangle client)
        {
            Client = client;
            double w = Math.Max(e.MaxX - e.MinX, 1e-12), h = Math.Max(e.MaxY - e.MinY, 1e-12);
            Scale = Math.Min(Math.Max(client.Width, 1) / w, Math.Max(client.Height, 1) / h);
            MinX = (e.MinX + e.MaxX) / 2 - client.Width / 2.0 / Scale;
            MaxY = (e.MinY + e.MaxY) / 2 + client.Height / 2.0 / Scale;
        }

        public PointF ToPixel(double x, double y) => new PointF((float)((x - MinX) * Scale), (float)((MaxY - y) * Scale));
        public PointF ToPixel(Coordinate c) => ToPixel(c.X, c.Y);
        public Coordinate ToProj(double px, double py) => new Coordinate(MinX + px / Scale, MaxY - py / Scale);
        /// <summary>The extent that the client rectangle really shows.</summary>
        public Extent Shown => new Extent(MinX, MaxY - Client.Height / Scale, MinX + Client.Width / Scale, MaxY);
    }

    public abstract class Layer : ILayer
    {
        bool _visible = true;
        string _legendText;

        /// <summary>The caption in the legend; a new caption shows there at once.</summary>
        public string LegendText
        {
            get => _legendText;
            set { if (_legendText == value) return; _legendText = value; (MapFrame as Controls.MapFrame)?.Map.Legend?.RefreshNodes(); }
        }
        public bool IsVisible { get => _visible; set { if (_visible == value) return; _visible = value; Invalidate(); } }
        public bool Checked { get => IsVisible; set => IsVisible = value; }
        public bool IsSelected { get; set; }
        public virtual IEnumerable<ILegendItem> LegendItems => Enumerable.Empty<ILegendItem>();
        public abstract Extent Extent { get; }
        public IFrame MapFrame { get; set; }

        public virtual void Reproject(ProjectionInfo targetProjection) { }
        public bool IsWithinLegendSelection() => IsSelected;
        public virtual void Invalidate() { MapFrame?.Invalidate(); }

        internal virtual void Draw(Graphics g, ViewPort view) { }
        internal virtual void DrawLabels(Graphics g, ViewPort view) { }
        public override string ToString() => LegendText;
    }

    internal sealed class RefEq<T> : IEqualityComparer<T> where T : class
    {
        public static readonly RefEq<T> Instance = new RefEq<T>();
        public bool Equals(T a, T b) => ReferenceEquals(a, b);
        public int GetHashCode(T o) => RuntimeHelpers.GetHashCode(o);
    }

    public class FeatureSelection : ISelection
    {
        readonly FeatureLayer _layer;
        internal readonly HashSet<IFeature> Set = new HashSet<IFeature>(RefEq<IFeature>.Instance);

        internal FeatureSelection(FeatureLayer layer) { _layer = layer; }

        public int Count => ToFeatureList().Count;
        public List<IFeature> ToFeatureList() =>
            _layer.DataSet == null ? new List<IFeature>() : _layer.DataSet.Features.Where(Set.Contains).ToList();
    }

    public class FeatureLayer : Layer, IFeatureLayer
    {
        IFeatureScheme _symbology;
        static readonly Color SelectionColor = Color.Cyan;

        public FeatureLayer(IFeatureSet featureSet)
        {
            DataSet = featureSet;
            Selection = new FeatureSelection(this);
            if (!string.IsNullOrEmpty(featureSet?.Filename)) LegendText = System.IO.Path.GetFileNameWithoutExtension(featureSet.Filename);
            Symbology = DefaultScheme(featureSet?.FeatureType ?? FeatureType.Unspecified);
        }

        static IFeatureScheme DefaultScheme(FeatureType t)
        {
            switch (t)
            {
                case FeatureType.Line: return new LineScheme(new LineSymbolizer());
                case FeatureType.Polygon: return new PolygonScheme(new PolygonSymbolizer());
                default: return new PointScheme(new PointSymbolizer());
            }
        }

        IFeatureSet _dataSet;
        public IFeatureSet DataSet
        {
            get => _dataSet;
            set
            {
                if (_dataSet != null) _dataSet.VerticesInvalidated -= DataSetChanged;
                _dataSet = value;
                if (_dataSet != null) _dataSet.VerticesInvalidated += DataSetChanged;
            }
        }
        public IFeatureSet FeatureSet { get => DataSet; set => DataSet = value; }

        void DataSetChanged(object sender, EventArgs e) => Invalidate();

        public IFeatureScheme Symbology
        {
            get => _symbology;
            set
            {
                if (_symbology != null) _symbology.ItemChanged -= SchemeChanged;
                _symbology = value;
                if (_symbology != null) _symbology.ItemChanged += SchemeChanged;
                Invalidate();
            }
        }

        void SchemeChanged(object sender, EventArgs e) => Invalidate();

        /// <summary>The symbolizer of the first category.</summary>
        public IFeatureSymbolizer Symbolizer
        {
            get => Symbology?.Categories.FirstOrDefault()?.Symbolizer;
            set
            {
                if (Symbology.Categories.Count == 0) Symbology.Categories.Add(new FeatureCategory());
                Symbology.Categories[0].Symbolizer = value;
                Invalidate();
            }
        }

        public ILabelLayer LabelLayer { get; set; }
        public bool ShowLabels { get; set; }
        public bool EditMode { get; set; }
        public ISelection Selection { get; }
        public event EventHandler SelectionChanged;

        public override Extent Extent => DataSet?.Extent;

        public override void Reproject(ProjectionInfo targetProjection)
        {
            if (DataSet == null || targetProjection == null) return;
            DataSet.Reproject(targetProjection);
            (LabelLayer as LabelLayer)?.CreateLabels();
            Invalidate();
        }

        internal HashSet<IFeature> SelectedSet => ((FeatureSelection)Selection).Set;

        internal void OnSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        /// <summary>Adds the features at these positions of the feature list to the selection.</summary>
        public void Select(IEnumerable<int> indices)
        {
            var fs = DataSet.Features;
            foreach (int i in indices) if (i >= 0 && i < fs.Count) SelectedSet.Add(fs[i]);
            OnSelectionChanged();
        }

        public void Select(int index) => Select(new[] { index });

        public void AddFeature(IFeature feature)
        {
            DataSet.Features.Add(feature);
            DataSet.UpdateExtent();
            Invalidate();
        }

        /// <summary>Zooms the map to the selected features (a little margin around them).</summary>
        public void ZoomToSelectedFeatures()
        {
            var env = new Envelope();
            foreach (var f in Selection.ToFeatureList()) foreach (var c in f.Coordinates) env.ExpandToInclude(c);
            if (env.IsNull || MapFrame == null) return;
            double dx = Math.Max(env.Width * 0.1, 1e-4), dy = Math.Max(env.Height * 0.1, 1e-4);
            MapFrame.ViewExtents = new Extent(env.MinX - dx, env.MinY - dy, env.MaxX + dx, env.MaxY + dy);
        }

        public void Select(IEnumerable<IFeature> features)
        {
            foreach (var f in features) SelectedSet.Add(f);
            OnSelectionChanged();
        }

        public void UnSelectAll()
        {
            if (SelectedSet.Count == 0) return;
            SelectedSet.Clear();
            OnSelectionChanged();
        }

        /// <summary>Selects the features whose rows match a DataTable filter (the selection is replaced).</summary>
        public void SelectByAttribute(string filterExpression)
        {
            var rows = new HashSet<DataRow>(DataSet.DataTable.Select(filterExpression));
            SelectedSet.Clear();
            foreach (var f in DataSet.Features) if (f.DataRow != null && rows.Contains(f.DataRow)) SelectedSet.Add(f);
            OnSelectionChanged();
        }

        public void RemoveSelectedFeatures()
        {
            foreach (var f in Selection.ToFeatureList()) DataSet.Features.Remove(f);
            SelectedSet.Clear();
            DataSet.UpdateExtent();
            OnSelectionChanged();
        }

        /// <summary>
        /// This stub keeps no per-feature drawn states and only repaints, whereas DotSpatial
        /// recomputes each feature's drawn state from its category and selection.
        /// </summary>
        public void AssignFastDrawnStates() { Invalidate(); }

        /// <summary>Features hit by a map rectangle (points inside, lines and polygons intersecting).</summary>
        internal List<IFeature> FeaturesIn(Extent box)
        {
            var env = new Envelope(box.MinX, box.MaxX, box.MinY, box.MaxY);
            var rect = Topology.Geometry.NtsOf(new Polygon(new[]
            {
                new Coordinate(box.MinX, box.MinY), new Coordinate(box.MaxX, box.MinY),
                new Coordinate(box.MaxX, box.MaxY), new Coordinate(box.MinX, box.MaxY)
            }));
            var hits = new List<IFeature>();
            foreach (var f in DataSet.Features)
            {
                if (f.BasicGeometry == null) continue;
                if (f.FeatureType == FeatureType.Point || f.FeatureType == FeatureType.MultiPoint)
                {
                    if (f.Coordinates.Any(env.Contains)) hits.Add(f);
                }
                else if (Topology.Geometry.NtsOf(f.BasicGeometry).Intersects(rect)) hits.Add(f);
            }
            return hits;
        }

        IFeatureSymbolizer[] SymbolizersOf(IList<IFeature> features)
        {
            var result = new IFeatureSymbolizer[features.Count];
            var cats = Symbology?.Categories ?? new List<FeatureCategory>();
            var matched = cats.Select(c =>
            {
                if (string.IsNullOrEmpty(c.FilterExpression) || DataSet.DataTable == null) return null;
                try { return new HashSet<DataRow>(DataSet.DataTable.Select(c.FilterExpression)); }
                catch { return new HashSet<DataRow>(); }
            }).ToList();
            for (int i = 0; i < features.Count; i++)
                for (int k = 0; k < cats.Count; k++)
                    if (matched[k] == null || (features[i].DataRow != null && matched[k].Contains(features[i].DataRow)))
                    {
                        result[i] = cats[k].Symbolizer;
                        break;
                    }
            return result;
        }

        internal override void Draw(Graphics g, ViewPort view)
        {
            if (DataSet == null) return;
            var features = DataSet.Features.ToList();
            var syms = SymbolizersOf(features);
            var sel = SelectedSet;
            for (int pass = 0; pass < 2; pass++) // selected features are drawn last, on top
                for (int i = 0; i < features.Count; i++)
                {
                    bool selected = sel.Contains(features[i]);
                    if (syms[i] == null || selected != (pass == 1)) continue;
                    DrawFeature(g, view, features[i], syms[i], selected ? SelectionColor : (Color?)null);
                }
        }

        static IEnumerable<IBasicGeometry> Parts(IFeature f)
        {
            for (int i = 0; i < f.NumGeometries; i++) yield return f.GetBasicGeometryN(i);
        }

        static void DrawFeature(Graphics g, ViewPort view, IFeature f, IFeatureSymbolizer sym, Color? over)
        {
            PointF[] Px(IList<Coordinate> cs) => cs.Select(view.ToPixel).ToArray();
            switch (sym)
            {
                case PointSymbolizer ps:
                    foreach (var c in f.Coordinates) ps.Draw(g, view.ToPixel(c), over);
                    break;
                case LineSymbolizer ls:
                    using (var pen = ls.CreatePen(over))
                        foreach (var part in Parts(f))
                        {
                            var pts = Px(part.Coordinates);
                            if (pts.Length > 1) g.DrawLines(pen, pts);
                        }
                    break;
                case PolygonSymbolizer pg:
                    using (var path = new GraphicsPath(FillMode.Alternate))
                    {
                        foreach (var part in Parts(f))
                        {
                            var rings = part is Polygon poly
                                ? new[] { poly.Shell.Coordinates }.Concat(poly.Holes.Select(h => h.Coordinates))
                                : new[] { part.Coordinates };
                            foreach (var ring in rings)
                            {
                                var pts = Px(ring);
                                if (pts.Length > 2) path.AddPolygon(pts);
                            }
                        }
                        using (var b = new SolidBrush(over.HasValue ? Color.FromArgb(160, over.Value) : pg.FillColor))
                            g.FillPath(b, path);
                        using (var pen = new Pen(over ?? pg.OutlineColor, (float)(over.HasValue ? Math.Max(2, pg.OutlineWidth) : pg.OutlineWidth)))
                            g.DrawPath(pen, path);
                    }
                    break;
            }
        }

        internal override void DrawLabels(Graphics g, ViewPort view)
        {
            if (ShowLabels && LabelLayer is LabelLayer ll && DataSet != null) ll.Draw(g, view, DataSet);
        }
    }

    /// <summary>Labels of a feature layer: Expression names fields in brackets, e.g. "[NAME] ([ID])".</summary>
    public class LabelLayer : ILabelLayer
    {
        List<KeyValuePair<Coordinate, string>> _labels;
        IFeatureSet _source;

        public string Expression { get; set; }
        public LabelSymbolizer Symbolizer { get; set; } = new LabelSymbolizer();

        /// <summary>
        /// Here the label cache is only cleared, so labels are rebuilt when Draw next runs, whereas
        /// DotSpatial's CreateLabels builds the labels for every feature at once.
        /// </summary>
        public void CreateLabels() { _labels = null; }

        static string Evaluate(string expression, DataRow row)
        {
            if (row == null || string.IsNullOrEmpty(expression)) return null;
            string text = expression;
            foreach (DataColumn col in row.Table.Columns)
                text = text.Replace("[" + col.ColumnName + "]", Convert.ToString(row[col]));
            return text;
        }

        static Coordinate Anchor(IFeature f)
        {
            if (f.Coordinates.Count == 0) return null;
            if (f.FeatureType == FeatureType.Point || f.FeatureType == FeatureType.MultiPoint) return f.Coordinates[0];
            var nts = Topology.Geometry.NtsOf(f.BasicGeometry);
            var p = f.FeatureType == FeatureType.Polygon ? nts.InteriorPoint : nts.Centroid;
            return p.IsEmpty ? f.Coordinates[0] : new Coordinate(p.X, p.Y);
        }

        internal void Draw(Graphics g, ViewPort view, IFeatureSet fs)
        {
            if (_labels == null || !ReferenceEquals(_source, fs) || _labels.Count != fs.Features.Count)
            {
                _source = fs;
                _labels = fs.Features.Select(f => new KeyValuePair<Coordinate, string>(Anchor(f), Evaluate(Expression, f.DataRow))).ToList();
            }
            var s = Symbolizer ?? new LabelSymbolizer();
            using (var font = new Font(s.FontFamily, s.FontSize))
            using (var brush = new SolidBrush(s.FontColor))
            using (var halo = new SolidBrush(s.HaloColor))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                foreach (var l in _labels)
                {
                    if (l.Key == null || string.IsNullOrEmpty(l.Value)) continue;
                    var p = view.ToPixel(l.Key);
                    if (fs.FeatureType == FeatureType.Point || fs.FeatureType == FeatureType.MultiPoint) p.Y += font.Height; // below the symbol
                    if (s.HaloEnabled)
                        foreach (var d in new[] { new PointF(-1, 0), new PointF(1, 0), new PointF(0, -1), new PointF(0, 1) })
                            g.DrawString(l.Value, font, halo, new PointF(p.X + d.X, p.Y + d.Y), sf);
                    g.DrawString(l.Value, font, brush, p, sf);
                }
        }
    }
}
