// Stand-in for DotSpatial (DotSpatial.Symbology): feature schemes and their categories (a filter expression and a symbolizer each).
using System;
using System.Collections.Generic;
using System.Linq;

namespace DotSpatial.Symbology
{
    public class FeatureCategory
    {
        /// <summary>A DataTable.Select filter; empty matches every feature.</summary>
        public string FilterExpression { get; set; }
        public string LegendText { get; set; }
        public IFeatureSymbolizer Symbolizer { get; set; }

        public FeatureCategory() { }
        public FeatureCategory(IFeatureSymbolizer symbolizer, string filterExpression, string legendText)
        {
            Symbolizer = symbolizer; FilterExpression = filterExpression; LegendText = legendText;
        }
    }

    public interface IFeatureScheme
    {
        List<FeatureCategory> Categories { get; }
        event EventHandler ItemChanged;
        void SuspendEvents();
        void ResumeEvents();
        void CopyProperties(object source);
        IFeatureScheme Copy();
    }

    public abstract class FeatureScheme : IFeatureScheme
    {
        int _suspend;
        bool _changed;

        public List<FeatureCategory> Categories { get; set; } = new List<FeatureCategory>();
        public event EventHandler ItemChanged;

        public void SuspendEvents() { _suspend++; }

        public void ResumeEvents()
        {
            if (_suspend > 0) _suspend--;
            if (_suspend == 0 && _changed) OnItemChanged();
        }

        protected void OnItemChanged()
        {
            if (_suspend > 0) { _changed = true; return; }
            _changed = false;
            ItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Takes the categories of another scheme (the category objects are shared).</summary>
        public void CopyProperties(object source)
        {
            if (!(source is IFeatureScheme other)) return;
            Categories = other.Categories.ToList();
            OnItemChanged();
        }

        public IFeatureScheme Copy()
        {
            var copy = (FeatureScheme)Activator.CreateInstance(GetType());
            copy.Categories = Categories.ToList();
            return copy;
        }
    }

    public class PointScheme : FeatureScheme
    {
        public PointScheme() { }
        public PointScheme(PointSymbolizer symbolizer) { Categories.Add(new FeatureCategory(symbolizer, null, null)); }
    }

    public class LineScheme : FeatureScheme
    {
        public LineScheme() { }
        public LineScheme(LineSymbolizer symbolizer) { Categories.Add(new FeatureCategory(symbolizer, null, null)); }
    }

    public class PolygonScheme : FeatureScheme
    {
        public PolygonScheme() { }
        public PolygonScheme(PolygonSymbolizer symbolizer) { Categories.Add(new FeatureCategory(symbolizer, null, null)); }
    }
}
