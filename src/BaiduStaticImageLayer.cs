/*
 * Supplies the Baidu static-map URL template to the StaticImageLayer base and sets this layer's
 * legend text.
 */
using DotSpatial.Data;
using DotSpatial.Symbology;

namespace AlbeTro
{
	public class BaiduStaticImageLayer : StaticImageLayer
	{
		#region 构造函数
		
		public BaiduStaticImageLayer()
		{	
			this.LegendText = "百度WMS地图";
		}
		
		#endregion
			
		#region URL格式
		
		/// <summary>
		/// The placeholders are, in order, center x and y, image width, image height, then zoom.
		/// </summary>
		private string urlFormat = "http://api.map.baidu.com/staticimage/v2?ak=<span style='color:#ff0000;'><您申请的AK密钥></span>&center={0},{1}&width={2}&height={3}&zoom={4}";
		
		public override string UrlFormat
		{
			get { return urlFormat; }
		}
			
		#endregion
	}
}
