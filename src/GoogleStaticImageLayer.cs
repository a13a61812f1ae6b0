using DotSpatial.Data;
using DotSpatial.Symbology;
using DotSpatial.Projections;

namespace AlbeTro
{
	public class GoogleStaticImageLayer : StaticImageLayer
	{
		#region 构造函数
		
		public GoogleStaticImageLayer()
		{	
			this.LegendText = "谷歌WMS地图";
			googleProj = ProjectionInfo.FromProj4String("+proj=merc +a=6378137 +b=6378137 +lat_ts=0.0 +lon_0=0.0 +x_0=0.0 +y_0=0 +k=1.0 +units=m +nadgrids=@null +wktext +no_defs");
			// Created once per layer so each request does not rebuild both projections.
			wgs84Proj = ProjectionInfo.FromEpsgCode(4326);
		}
		
		#endregion
		
		#region URL格式
		
		/// <summary>
		/// Google expects the center as latitude,longitude followed by zoom, then size as width x
		/// height.
		/// </summary>
		public string urlFormat = "http://maps.google.cn/maps/api/staticmap?center={0},{1}&zoom={2}&size={3}x{4}&format=png&maptype=roadmap&sensor=false";
		ProjectionInfo googleProj;
		ProjectionInfo wgs84Proj;
		protected override string GetURL(Extent e)
		{
			double[] lonLat = { e.Center.X, e.Center.Y };// 中心点所在的经纬度坐标
            double[] xy = { lonLat[0], lonLat[1] };
            // The projected output goes to xy, so lonLat keeps the original center coordinates
            // that the URL then uses, latitude first.
            Reproject.ReprojectPoints(xy, new double[1], wgs84Proj, googleProj, 0, 1);
			return string.Format(urlFormat, lonLat[1], lonLat[0], ZoomLevel, WindowSize.Width, WindowSize.Height);
		}
		
		public override string UrlFormat
		{
			get { return urlFormat; }
		}
			
		#endregion
	}
}
