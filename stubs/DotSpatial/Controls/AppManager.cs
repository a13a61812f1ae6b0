// Stand-in for DotSpatial (DotSpatial.Controls): AppManager and its SerializationManager (the project file: layers, symbology, labels, view extent), status strip pieces, LayoutScaleBar.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Serialization;
using DotSpatial.Symbology;

namespace DotSpatial.Controls
{
    public class AppManager : IDisposable
    {
        IMap _map;

        public AppManager() { SerializationManager = new SerializationManager(this); }

        public IMap Map
        {
            get => _map;
            set
            {
                if (_map != null) { _map.Layers.LayerAdded -= MarkDirty; _map.Layers.LayerRemoved -= MarkDirty; _map.MapFrame.ItemChanged -= MarkDirty; }
                _map = value;
                if (_map != null) { _map.Layers.LayerAdded += MarkDirty; _map.Layers.LayerRemoved += MarkDirty; _map.MapFrame.ItemChanged += MarkDirty; }
            }
        }

        /// <summary>The project changes when a layer is added or removed, or changes and redraws (its visibility, symbology, labels).</summary>
        void MarkDirty(object sender, EventArgs e) => SerializationManager.IsDirty = true;

        public Legend Legend { get; set; }
        public SerializationManager SerializationManager { get; }
        public System.ComponentModel.Composition.Hosting.CompositionContainer CompositionContainer { get; set; }
        public Docking.IDockManager DockManager { get; set; }
        public Header.IHeaderControl HeaderControl { get; set; }
        public object ProgressHandler { get; set; }

        public void Dispose() { Map = null; Legend = null; }
    }

    /// <summary>
    /// Writes and reads the project file: an XML &lt;MapProject&gt; with the map projection, the view extent and one
    /// &lt;Layer&gt; per layer with a file (type, file, legend text, visibility, symbolizer, scheme, labels).
    /// A file with another root (the program's own layout) opens as an empty map: its reader restores the layers.
    /// </summary>
    public class SerializationManager
    {
        readonly AppManager _app;
        bool _dirty;

        internal SerializationManager(AppManager app) { _app = app; }

        public event EventHandler IsDirtyChanged;

        /// <summary>IsDirtyChanged is raised on every set: each added or removed layer marks the project again.</summary>
        public bool IsDirty
        {
            get => _dirty;
            set { _dirty = value; IsDirtyChanged?.Invoke(this, EventArgs.Empty); }
        }

        public string CurrentProjectFile { get; private set; }
        public string CurrentProjectDirectory => CurrentProjectFile == null ? null : Path.GetDirectoryName(Path.GetFullPath(CurrentProjectFile));

        public void New()
        {
            _app.Map?.Layers.Clear();
            CurrentProjectFile = null;
            IsDirty = false;
        }

        static XElement Serialized(string name, object value)
        {
            var e = new XElement(name);
            if (value != null) e.Add(XDocument.Parse(new XmlSerializer().Serialize(value)).Root);
            return e;
        }

        public void SaveProject(string fileName)
        {
            var map = _app.Map;
            var root = new XElement("MapProject");
            if (map != null)
            {
                if (map.Projection != null) root.Add(new XElement("Projection", map.Projection.ToEsriString()));
                var v = map.ViewExtents;
                root.Add(new XElement("ViewExtents", new XAttribute("MinX", v.MinX), new XAttribute("MinY", v.MinY),
                    new XAttribute("MaxX", v.MaxX), new XAttribute("MaxY", v.MaxY)));
                foreach (var layer in map.Layers)
                {
                    string file = (layer as IFeatureLayer)?.DataSet?.Filename ?? (layer as MapRasterLayer)?.DataSet?.Filename;
                    if (string.IsNullOrEmpty(file)) continue;
                    var e = new XElement("Layer", new XAttribute("Type", layer.GetType().FullName), new XAttribute("File", Path.GetFullPath(file)),
                        new XAttribute("LegendText", layer.LegendText ?? ""), new XAttribute("Visible", layer.IsVisible));
                    if (layer is IFeatureLayer fl)
                    {
                        e.Add(new XAttribute("ShowLabels", fl.ShowLabels));
                        e.Add(Serialized("Symbology", fl.Symbology), Serialized("LabelLayer", fl.LabelLayer));
                    }
                    else if (layer is MapRasterLayer rl) e.Add(Serialized("Symbolizer", rl.Symbolizer));
                    root.Add(e);
                }
            }
            new XDocument(root).Save(fileName);
            CurrentProjectFile = fileName;
            IsDirty = false;
        }

        static T Read<T>(XElement parent, string name) where T : class
        {
            var inner = parent.Element(name)?.Elements().FirstOrDefault();
            return inner == null ? null : new XmlDeserializer().Deserialize<T>(inner.ToString());
        }

        public void OpenProject(string fileName)
        {
            var map = _app.Map;
            map?.Layers.Clear();
            XElement root = null;
            try { root = XDocument.Load(fileName).Root; } catch (System.Xml.XmlException) { }
            if (map != null && root != null && root.Name == "MapProject")
            {
                var prj = (string)root.Element("Projection");
                if (!string.IsNullOrEmpty(prj)) map.Projection = ProjectionInfo.FromEsriString(prj);
                foreach (var e in root.Elements("Layer"))
                {
                    string file = (string)e.Attribute("File");
                    if (!File.Exists(file)) continue;
                    var layer = map.Layers.Add(file);
                    layer.LegendText = (string)e.Attribute("LegendText");
                    layer.IsVisible = (bool?)e.Attribute("Visible") ?? true;
                    if (layer is IFeatureLayer fl)
                    {
                        var scheme = Read<IFeatureScheme>(e, "Symbology");
                        if (scheme != null) fl.Symbology = scheme;
                        fl.LabelLayer = Read<ILabelLayer>(e, "LabelLayer");
                        fl.ShowLabels = (bool?)e.Attribute("ShowLabels") ?? false;
                    }
                    else if (layer is MapRasterLayer rl) rl.Symbolizer = Read<RasterSymbolizer>(e, "Symbolizer") ?? rl.Symbolizer;
                }
                var v = root.Element("ViewExtents");
                if (v != null)
                    map.ViewExtents = new Extent((double)v.Attribute("MinX"), (double)v.Attribute("MinY"), (double)v.Attribute("MaxX"), (double)v.Attribute("MaxY"));
            }
            CurrentProjectFile = fileName;
            IsDirty = false;
        }
    }

    /// <summary>A scale bar of a print layout (the program creates one and does not place it).</summary>
    public class LayoutScaleBar { }
}

namespace DotSpatial.Controls.Header
{
    /// <summary>The tool bar/menu host of a DotSpatial application (the program sets none).</summary>
    public interface IHeaderControl { }
}

namespace DotSpatial.Controls.Docking
{
    /// <summary>The docking host of a DotSpatial application (the program sets none).</summary>
    public interface IDockManager { }
}

namespace DotSpatial.Controls.RibbonControls
{
    using System.Windows.Forms;

    public class ProgressStatusPanel : ToolStripStatusLabel
    {
        int _percent;
        string _caption;
        public int Percent { get => _percent; set { _percent = value; Show(); } }
        public string Caption { get => _caption; set { _caption = value; Show(); } }
        void Show() => Text = string.IsNullOrEmpty(_caption) ? _percent + "%" : _caption + " " + _percent + "%";
    }

    public class SpatialStatusStrip : StatusStrip
    {
        public void Add(ToolStripItem panel) => Items.Add(panel);
    }
}
