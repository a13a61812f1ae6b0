using System.Drawing;

namespace AlbeTro.Resources
{
    /// <summary>
    /// The icons of the tree pad and of the overview pad's tool bar. The first commit has no image
    /// files, so each is a blank 16x16 placeholder made here.
    /// </summary>
    public static class Resource
    {
        private static Bitmap Blank()
        {
            return new Bitmap(16, 16);
        }

        public static Bitmap _0001 { get { return Blank(); } }
        public static Bitmap _0011 { get { return Blank(); } }
        public static Bitmap _0021 { get { return Blank(); } }
        public static Bitmap _0031 { get { return Blank(); } }
        public static Bitmap _0041 { get { return Blank(); } }
        public static Bitmap _0051 { get { return Blank(); } }
        public static Bitmap _0061 { get { return Blank(); } }
        public static Bitmap _0071 { get { return Blank(); } }

        public static Bitmap TimeGIS_Full_Screen16 { get { return Blank(); } }
        public static Bitmap TimeGIS_PanTool16 { get { return Blank(); } }
        public static Bitmap TimeGIS_ZoomInTool16 { get { return Blank(); } }
        public static Bitmap TimeGIS_ZoomOutTool16 { get { return Blank(); } }
        public static Bitmap folder_16x16 { get { return Blank(); } }
    }
}
