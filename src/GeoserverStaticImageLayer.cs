/*
 * Builds a WMS GetMap request for the current view. GetURL puts the extent's corners into the
 * bounding box and the window size into the image width and height.
 */
using DotSpatial.Data;
using DotSpatial.Symbology;

namespace AlbeTro
{
    public class GeoserverStaticImageLayer : StaticImageLayer
    {
        #region 构造函数

        public GeoserverStaticImageLayer()
        {
            this.LegendText = "Geoserver WMS地图";
        }

        #endregion

        #region URL格式

        private string geoserverUrlFormat = "http://192.168.1.4:8080/geoserver/wms?bbox={0},{1},{2},{3}&styles=&Format=image/png&request=GetMap&layers=bj54:china&width={4}&height={5}&srs=EPSG:2432";

        protected override string GetURL(Extent e)
        {
            // Arguments follow the template's order: MinX, MinY, MaxX and MaxY fill bbox slots 0
            // to 3, and the window width and height fill slots 4 and 5. The extent is passed
            // without reprojection.
            return string.Format(geoserverUrlFormat, e.MinX, e.MinY, e.MaxX, e.MaxY, WindowSize.Width, WindowSize.Height);
        }

        public override string UrlFormat
        {
            get { return geoserverUrlFormat; }
        }

        #endregion
    }
}
