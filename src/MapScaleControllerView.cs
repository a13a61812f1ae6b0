/*
 * Draws a map scale bar over a DotSpatial map. The control copies the part of the map's buffered
 * image that lies under it, then draws a bracket-shaped line and a distance label on top. The
 * constructor measures screen pixels per millimetre from the primary screen and its DPI.
 * Initialize builds a fixed table of 30 distances with labels and levels. On each paint, or each
 * call to OnMainMapExtentChanged, the table's map pixel widths are refreshed first, then the entry
 * matching 10 mm of screen at the current map scale is picked, the line is resized and everything
 * is drawn.
 */
using DotSpatial.Controls;
using DotSpatial.Topology;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace AlbeTro
{
    public class MapScaleControllerView : UserControl
    {
        /// <summary>
        /// GDI call used by MillimetersToPixelsWidth to read a device context's capabilities by
        /// index.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int Index);

        /// <summary>
        /// 转换毫米为像素
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static double MillimetersToPixelsWidth(double length)
        {
            // Returns length times the screen's width in pixels (index 8) over its width in
            // millimetres (index 4); with 1200 and 300, a length of 10 gives 40.
            Panel panel = new Panel();
            // A temporary Panel only supplies a window handle for a Graphics and device context;
            // all three are released before returning.
            Graphics graphics = Graphics.FromHwnd(panel.Handle);
            IntPtr hdc = graphics.GetHdc();

            int widthMillimeters = GetDeviceCaps(hdc, 4);
            int widthPixels = GetDeviceCaps(hdc, 8);

            // The HDC is released before Dispose, because the Graphics cannot be used while GetHdc
            // holds it.
            graphics.ReleaseHdc(hdc);
            graphics.Dispose();
            panel.Dispose();

            return (double)widthPixels / (double)widthMillimeters * length;
        }
        /// <summary>
        /// 毫米转像素的单位因子
        /// </summary>
        private readonly double millimeterPerPixel = 0;
        /// <summary>
        /// Screen pixels per millimetre, set once in the constructor; Initialize and SetZoomLevel
        /// use it to turn millimetres into pixels.
        /// </summary>
        private readonly double pixelPerMillimeter = 0;

        /// <summary>
        /// One row of the scale table: Distance, Level and Unit are fixed by Initialize,
        /// ScreenPixel is Distance times pixelPerMillimeter, and MapPixel is recomputed by
        /// UpdateZoomLevels on each redraw.
        /// </summary>
        public class DistancePixelModel
        {
            public long Distance;
            public int Level;
            public double ScreenPixel;
            public string Unit;
            public int MapPixel;
        }
        /// <summary>
        /// 建立ZoomLevel
        /// </summary>
        private List<DistancePixelModel> zoomLevels;
        /// <summary>
        /// Four points drawn as one polyline: a left tick, a base line at y 30 and a right tick;
        /// SetZoomLevel moves only the two right-hand points.
        /// </summary>
        private List<Point> scaleLinePoints;
        private int iZoomLevel = 0;
        private string sDynamicScaleString;
        private int iScaleLineLength=0;
        private DotSpatial.Controls.Map _map;

        public MapScaleControllerView(DotSpatial.Controls.Map map)
        {
            _map = map;
            this.BackColor = Color.Transparent;
            Graphics g = this.CreateGraphics();
            //获取设备的物理宽度，毫米 (from the DPI: gdi32's GetDeviceCaps exists on Windows only, and
            // the device context it needed was never released)
            int screenWidthMillimeters = (int)(Screen.PrimaryScreen.Bounds.Width * 25.4 / g.DpiX);//毫米
            //获取屏幕的水平分辨率
            int horizontalResolution = Screen.PrimaryScreen.Bounds.Width;//像素（通常和物理宽度不等 ,屏幕分辨率设置越高，两个值就越相近）
            g.Dispose();
            // Example: a 1920 pixel wide screen at 96 DPI gives 1920 * 25.4 / 96 = 508 mm, so
            // pixelPerMillimeter is about 3.78 and millimeterPerPixel about 0.265.
            millimeterPerPixel = screenWidthMillimeters / (double)horizontalResolution;
            pixelPerMillimeter = horizontalResolution / (double)screenWidthMillimeters;
            // Initialize runs after the factors are set, since it multiplies each distance by
            // pixelPerMillimeter.
            Initialize();
        }

        /// <summary>
        /// 初始ZoomLevels
        /// </summary>
        private void Initialize()
        {
            //长度（米）
            List<long> lLengths = new List<long> { 10, 30, 50,
                100,300, 500,
                1000,3000,
                5000,10000,20000,30000,50000,
                100000, 200000, 300000,500000,
                1000000,2000000,3000000,5000000,

                10000000,20000000,50000000,
                100000000,200000000,500000000,
                1000000000,2000000000,5000000000

            };
            //长度文本
            List<string> sStrings = new List<string> { "1厘米", "3厘米","5厘米",
                "10厘米", "30厘米", "50厘米",
                "1米","3米","5米", "10米", "20米","30米", "50米",
                "100米", "200米", "300米", "500米",
                "1公里","2公里","3公里","5公里",
                "10公里","20公里","50公里",
                "100公里","200公里","500公里",
                "1000公里", "2000公里", "5000公里" };
            //Zoom数据集合
            zoomLevels = new List<DistancePixelModel>();
            // Distances and labels are paired by index and both lists hold 30 entries; Level
            // counts down, so the 10 entry gets 30 and the last entry gets 1.
            for (int i = 0; i < lLengths.Count; i++)
            {
                zoomLevels.Add(new DistancePixelModel
                {
                    Distance = lLengths[i],
                    Level = lLengths.Count - i,
                    ScreenPixel = lLengths[i] * this.pixelPerMillimeter,
                    Unit = sStrings[i]
                });
            }

            //绘制比例尺的图形的点集合
            scaleLinePoints = new List<Point>();
            // The starting shape spans x 10 to 190, with 10 pixel ticks rising from y 30 to y 20,
            // and is used until the first SetZoomLevel.
            scaleLinePoints.Add(new Point(10, 20));
            scaleLinePoints.Add(new Point(10, 30));
            scaleLinePoints.Add(new Point(190, 30));
            scaleLinePoints.Add(new Point(190, 20));
        }
        /// <summary>
        /// 动态设置大小
        /// </summary>
        /// <param name="mapCtrl">地图控件</param>
        private void SetZoomLevel(DotSpatial.Controls.Map mapCtrl)
        {
            // Projects two screen points 10 mm apart along the top edge; the X difference of their
            // map coordinates, times 1000, is the map span that the loop compares against.
            double dis = pixelPerMillimeter * 10;//比例尺长度固定10毫米
            Coordinate c1 = mapCtrl.PixelToProj(new Point(Convert.ToInt32(dis), 0));
            Coordinate c2 = mapCtrl.PixelToProj(new Point(Convert.ToInt32(dis * 2), 0));
            Coordinate c3 = new Coordinate(0, 0);
            Point p1 = mapCtrl.ProjToPixel(c3);
            Point p2 = p1;
            double disPixel = (c2.X - c1.X) * 1000;
            double compare = 1;
            // Distances ascend, so the first entry whose Distance / 111390 exceeds disPixel wins.
            // Example: disPixel 0.5 skips 50000 (0.449) and takes 100000 (0.898), level 17. If no
            // entry qualifies, the level and text keep their previous values and c3 stays at the
            // origin.
            foreach (DistancePixelModel dp in zoomLevels)
            {
                compare = disPixel / (dp.Distance / 111390.0);
                if (compare < 1)
                {
                    iZoomLevel = dp.Level;//比例尺级别
                    sDynamicScaleString = dp.Unit;//比例尺文字
                    //设置线段，根据最低单位线段设置，没有到单位不计算，
                    c3 = new Coordinate(dp.Distance / 111390000.0, 0);
                    break;
                }
            }
            // The pixel distance between the origin and the chosen entry's coordinate becomes the
            // bar width; with no match p2 equals p1 and the width is 0.
            p2 = mapCtrl.ProjToPixel(c3);
            //线段加多10个像素，为正确显示文字
            iScaleLineLength = p2.X - p1.X + 10;
            // The bar starts at x 10, so its right end sits at width plus 10, which keeps the
            // horizontal length equal to the projected width.
            scaleLinePoints[2] = new Point(p2.X - p1.X + 10, 30);
            scaleLinePoints[3] = new Point(p2.X - p1.X + 10, 20);
        }
        /// <summary>
        /// 计算每一个最小刻度在地图上所占的像素帧
        /// </summary>
        /// <param name="mapCtrl"></param>
        private void UpdateZoomLevels(DotSpatial.Controls.Map mapCtrl)
        {
            // Each entry's MapPixel is the pixel offset between the map origin and X = Distance /
            // 1000. Distance is a long, so the division truncates: entries below 1000 get X 0 and
            // MapPixel 0, while 3000 gives X 3.
            Point laBase = mapCtrl.ProjToPixel(new Coordinate(0, 0));
            Coordinate coorBase = new Coordinate(0, 0);
            Point future = laBase;
            foreach (DistancePixelModel dp in zoomLevels)
            {
                coorBase.X = dp.Distance / 1000;
                future = mapCtrl.ProjToPixel(coorBase);
                dp.MapPixel = future.X - laBase.X;
            }
        }
        /// <summary>
        /// obj is ignored. Called from another thread, the whole update runs on the UI thread
        /// through Invoke, so it never reads the map or rewrites the scale while OnPaint draws.
        /// </summary>
        public void OnMainMapExtentChanged(object obj)//委托处理主界面地图改变，传递相关参数，进行比例尺绘制
        {
            // Marshals the whole call to the UI thread and returns, so the rest runs on the
            // control's own thread.
            if (InvokeRequired)
            {
                Invoke(new Action(() => OnMainMapExtentChanged(obj)));
                return;
            }

            DotSpatial.Controls.Map mapCtrl = _map;
            // Draws straight onto the control's surface instead of waiting for OnPaint; the table
            // is refreshed before SetZoomLevel, which then sets the text and line that DrawScale
            // uses.
            Graphics g = this.CreateGraphics();
            UpdateZoomLevels(mapCtrl);//修正每一个最小刻度在地图上所占的像素帧
            SetZoomLevel(mapCtrl);//修正比例尺上显示矩形框和文本
            if (InvokeRequired)
                Invoke(new Action(() => DrawScale(g, mapCtrl)));
            else
                DrawScale(g, mapCtrl);
            g.Dispose();
        }
        private void DrawScale(Graphics g, DotSpatial.Controls.Map mapCtrl)//绘制比例尺
        {
            //位置转换因子
            Rectangle boundsOnMap = mapCtrl.RectangleToClient(this.RectangleToScreen(this.ClientRectangle));

            GraphicsPath gp = new GraphicsPath();
            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
            FontFamily ff = new FontFamily(System.Drawing.Text.GenericFontFamilies.SansSerif);

            // The clip is limited to the control's client area before the full-size map image is
            // drawn.
            using (Region clip = new Region(this.ClientRectangle))
                g.Clip = clip;//!!!关键必须要加的裁剪区域
            // boundsOnMap is this control's area in the map's client coordinates, so drawing the
            // image at its negated top-left shows exactly the map area beneath the control as
            // background.
            g.DrawImage(mapCtrl.BufferedImage, new Point(-boundsOnMap.Left, -boundsOnMap.Top));//将地图画进主视口里面

            // The line and label are drawn after the map image so they sit on top; the label
            // starts at (12, 10), just above the bar's left tick.
            using (Pen pen = new Pen(Color.Black, 2))
                g.DrawLines(pen, scaleLinePoints.ToArray());
            using (Font font = new Font("微软雅黑", 10))
                g.DrawString(sDynamicScaleString, font, Brushes.Black, new PointF(12, 10));
            gp.Dispose();
            sf.Dispose();
            ff.Dispose();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            DotSpatial.Controls.Map mapCtrl = _map;
            // Recomputes and draws on every paint; any exception from the map calls or drawing is
            // caught and dropped, leaving only what base.OnPaint painted.
            base.OnPaint(e);
            try
            {
                //这两个操作不能放在主窗口中执行
                UpdateZoomLevels(mapCtrl);
                SetZoomLevel(mapCtrl);
                DrawScale(e.Graphics, mapCtrl);

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Level of the entry last chosen by SetZoomLevel; it stays 0 until a match is found.
        /// </summary>
        public int CurrentZoomLevel
        {
            get
            {
                return iZoomLevel;
            }
        }
    }
}
