// Stand-in for DotSpatial (DotSpatial.Controls): the map frame and its layer collection (add, remove, order, selected layer, events).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;

namespace DotSpatial.Controls
{
    public interface IMapFrame : IFrame, ILegendItem
    {
        IMapLayerCollection Layers { get; }
        ActionMode ProjectionModeReproject { get; set; }
        event EventHandler ChinaRayAddLayer;
        /// <summary>Raised when a layer redraws after a change (visibility, symbology, labels, features, selection).</summary>
        event EventHandler ItemChanged;
        List<ILayer> GetAllLayers();
        List<ILayer> GetLayers();
        bool ClearSelection(out IEnvelope affectedArea);
    }

    public static class MapFrameExt
    {
        public static IEnumerable<ILayer> GetAllLayers(IMapFrame frame) => frame.GetAllLayers();
    }

    public class MapFrame : IMapFrame
    {
        readonly Map _map;
        bool _asked, _answer;

        internal MapFrame(Map map)
        {
            _map = map;
            Layers = new MapLayerCollection(this);
        }

        internal Map Map => _map;
        public IMapLayerCollection Layers { get; }
        public ActionMode ProjectionModeReproject { get; set; } = ActionMode.Prompt;
        /// <summary>Raised by the legend's "add layer" menu item: the program opens its own add-layer dialog.</summary>
        public event EventHandler ChinaRayAddLayer;
        internal void OnChinaRayAddLayer() => ChinaRayAddLayer?.Invoke(this, EventArgs.Empty);

        public string LegendText { get; set; } = "地图图层";
        public bool Checked { get; set; } = true;
        public bool IsSelected { get; set; }
        public IEnumerable<ILegendItem> LegendItems => Layers.Cast<ILegendItem>();

        /// <summary>
        /// In DotSpatial, GetAllLayers also descends into layer groups. This stub has no groups, so
        /// it returns the same top-level list as GetLayers.
        /// </summary>
        public List<ILayer> GetAllLayers() => Layers.Cast<ILayer>().ToList();
        public List<ILayer> GetLayers() => Layers.Cast<ILayer>().ToList();

        public event EventHandler ItemChanged;
        public void Invalidate() { _map.ResetBuffer(); ItemChanged?.Invoke(this, EventArgs.Empty); }
        public Extent ViewExtents { get => _map.ViewExtents; set => _map.ViewExtents = value; }

        public bool ClearSelection(out IEnvelope affectedArea)
        {
            affectedArea = new Envelope();
            bool any = false;
            foreach (var fl in Layers.OfType<FeatureLayer>())
            {
                foreach (var f in fl.Selection.ToFeatureList())
                    foreach (var c in f.Coordinates) affectedArea.ExpandToInclude(c);
                if (fl.Selection.Count > 0) { fl.UnSelectAll(); any = true; }
            }
            return any;
        }

        /// <summary>Brings a new layer's data into the map's projection as ProjectionModeReproject says.</summary>
        internal void MatchProjection(IMapLayer layer)
        {
            var fl = layer as IFeatureLayer;
            var p = fl?.DataSet?.Projection;
            if (p == null) return;
            if (_map.Projection == null) { _map.Projection = p; return; }
            if (p.ToEsriString() == _map.Projection.ToEsriString() || p.Matches(_map.Projection)) return;
            bool reproject;
            switch (ProjectionModeReproject)
            {
                case ActionMode.Always: reproject = true; break;
                case ActionMode.Never: reproject = false; break;
                case ActionMode.PromptOnce when _asked: reproject = _answer; break;
                default:
                    reproject = MessageBox.Show("图层 " + layer.LegendText + " 的投影与地图不同，是否重投影到地图的投影？", "投影",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                    _asked = true; _answer = reproject;
                    break;
            }
            if (reproject) layer.Reproject(_map.Projection);
        }
    }

    public interface IMapLayerCollection : IEnumerable<IMapLayer>
    {
        int Count { get; }
        IMapLayer this[int index] { get; set; }
        IMapLayer SelectedLayer { get; set; }
        event EventHandler<LayerSelectedEventArgs> LayerSelected;
        event EventHandler<LayerEventArgs> LayerRemoved;
        event EventHandler<LayerEventArgs> LayerAdded;
        void Add(IMapLayer layer);
        IMapFeatureLayer Add(IFeatureSet featureSet);
        IMapLayer Add(string fileName);
        void Insert(int index, IMapLayer layer);
        bool Remove(IMapLayer layer);
        int IndexOf(IMapLayer layer);
        bool Contains(IMapLayer layer);
        void Clear();
    }

    public class MapLayerCollection : IMapLayerCollection
    {
        readonly List<IMapLayer> _list = new List<IMapLayer>();
        readonly MapFrame _frame;
        IMapLayer _selected;
        int _locked;

        internal MapLayerCollection(MapFrame frame) { _frame = frame; }

        public event EventHandler<LayerSelectedEventArgs> LayerSelected;
        public event EventHandler<LayerEventArgs> LayerRemoved;
        public event EventHandler<LayerEventArgs> LayerAdded;

        public int Count => _list.Count;

        public IMapLayer this[int index]
        {
            get => _list[index];
            set
            {
                _list[index] = value;
                value.MapFrame = _frame;
                if (_locked == 0) _frame.Map.OnLayersChanged();
            }
        }

        /// <summary>While locked, replacing layers does not redraw (the caller swaps layers around).</summary>
        public void LockDispose() { _locked++; }
        public void UnlockDispose() { if (_locked > 0) _locked--; if (_locked == 0) _frame.Map.OnLayersChanged(); }

        public IMapLayer SelectedLayer
        {
            get => _selected;
            set
            {
                if (ReferenceEquals(_selected, value)) return;
                foreach (var l in _list) l.IsSelected = ReferenceEquals(l, value);
                _selected = value;
                if (value != null) LayerSelected?.Invoke(this, new LayerSelectedEventArgs(value, true));
                _frame.Map.Legend?.RefreshNodes();
            }
        }

        public void Add(IMapLayer layer) => Insert(_list.Count, layer);

        public void Insert(int index, IMapLayer layer)
        {
            if (layer == null) return;
            layer.MapFrame = _frame;
            _frame.MatchProjection(layer);
            _list.Insert(index, layer);
            LayerAdded?.Invoke(this, new LayerEventArgs(layer));
            _frame.Map.OnLayerAdded(layer);
        }

        public IMapFeatureLayer Add(IFeatureSet featureSet)
        {
            if (featureSet == null) return null;
            IMapFeatureLayer layer;
            switch (featureSet.FeatureType)
            {
                case FeatureType.Line: layer = new MapLineLayer(featureSet); break;
                case FeatureType.Polygon: layer = new MapPolygonLayer(featureSet); break;
                default: layer = new MapPointLayer(featureSet); break;
            }
            Add(layer);
            return layer;
        }

        /// <summary>Opens a shapefile, or an image (with a world file, if any), and adds it.</summary>
        public IMapLayer Add(string fileName)
        {
            string ext = System.IO.Path.GetExtension(fileName).ToLowerInvariant();
            if (ext == ".shp") return Add(Data.FeatureSet.OpenFile(fileName));
            var layer = MapRasterLayer.Open(fileName);
            Add(layer);
            return layer;
        }

        public bool Remove(IMapLayer layer)
        {
            if (!_list.Remove(layer)) return false;
            if (ReferenceEquals(_selected, layer)) { _selected = null; layer.IsSelected = false; }
            LayerRemoved?.Invoke(this, new LayerEventArgs(layer));
            _frame.Map.OnLayersChanged();
            return true;
        }

        public void Clear()
        {
            foreach (var l in _list.ToList()) Remove(l);
        }

        public int IndexOf(IMapLayer layer) => _list.IndexOf(layer);
        public bool Contains(IMapLayer layer) => _list.Contains(layer);
        public IEnumerator<IMapLayer> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
