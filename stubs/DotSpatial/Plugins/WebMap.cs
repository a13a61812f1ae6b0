// Stand-in for DotSpatial (DotSpatial.Plugins.WebMap): the web base map; its tile servers cannot be reached here, so its layer draws nothing.
using System.Linq;
using DotSpatial.Controls;

namespace DotSpatial.Plugins.WebMap
{
    public class WebMapPlugin
    {
        public AppManager App { get; set; }
        /// <summary>The base map kind the program chose (1-6, 7 = the TianDi annotation layer).</summary>
        public int ChinaRayWebMapType { get; set; } = 1;
        public int ChinaRayOpacity { get; set; } = 100;
        public bool DeactivationAllowed { get; set; } = true;
        public bool IsActive { get; set; }
        /// <summary>The base map's layer: an image layer with no picture.</summary>
        public MapImageLayer BaseMapLayer { get; } = new MapImageLayer { LegendText = "WebMap" };

        /// <summary>Puts the base map layer at the bottom of the map.</summary>
        public void Activate()
        {
            var layers = App?.Map?.Layers;
            if (layers != null && !layers.Contains(BaseMapLayer)) layers.Insert(0, BaseMapLayer);
            IsActive = true;
        }

        public void Deactivate()
        {
            App?.Map?.Layers.Remove(BaseMapLayer);
            IsActive = false;
        }

        /// <summary>Another base map is a change of the project.</summary>
        public void SwitchWebMap(int webMapType) { ChinaRayWebMapType = webMapType; if (App != null) App.SerializationManager.IsDirty = true; }

        /// <summary>Would fetch the tiles of the view; there is no server to fetch them from.</summary>
        public void RunOrCancelBW() { }
    }
}
