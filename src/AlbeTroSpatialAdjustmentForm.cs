/*
 * Moves the selected layer onto control points. Grid rows of source and target longitude/latitude
 * are converted to the layer's coordinate system, and a translation or a least-squares affine map
 * is fitted about the source centroid. The map is applied either to every feature coordinate in
 * place or, for a raster layer, to the image's world file. Map picks arrive through the clipboard:
 * Pick records the column and hides the form, and the VisibleChanged handler parses the clipboard
 * into the grid. Closing clears the view's AlbeTroSAM flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;

namespace AlbeTro
{
    /// <summary>
    /// 空间校准：成对输入（或在地图上拾取）源点和目标点，把选中图层的全部要素变换到目标位置。
    /// 1-2 对控制点做平移（平均位移），3 对以上做最小二乘仿射变换。选中图像图层时（地理配准）改写图像的世界文件。
    /// 拾取时窗体隐藏并置 hideStu，地图单击把坐标复制到剪贴板并重新显示窗体，窗体从剪贴板读取坐标。
    /// </summary>
    public class AlbeTroSpatialAdjustmentForm : Form
    {
        public bool hideStu = false;

        /// <summary>
        /// 正在拾取的列：0 源点，2 目标点，-1 不在拾取
        /// </summary>
        private int pickColumn = -1;

        private Label label1;
        private DataGridView grid;
        private Button btnPickSource;
        private Button btnPickTarget;
        private Button btnApply;
        private Button btnClose;

        public AlbeTroSpatialAdjustmentForm()
        {
            InitializeComponent();
        }

        private void Pick(int column)
        {
            pickColumn = column;
            hideStu = true;
            this.Hide();
        }

        private void AlbeTroSpatialAdjustmentForm_VisibleChanged(object sender, EventArgs e)
        {
            // Shows not caused by a pick are ignored, and pickColumn is reset before parsing, so
            // unreadable clipboard text is not retried on the next show.
            if (!this.Visible || pickColumn < 0)
                return;
            int column = pickColumn;
            pickColumn = -1;
            // Clipboard text like "x y", "x,y" or tab-separated is accepted; anything else is
            // ignored without a message.
            string[] coor = Clipboard.GetText().Split(new char[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            double x, y;
            if (coor.Length < 2 || !double.TryParse(coor[0], out x) || !double.TryParse(coor[1], out y))
                return;

            // 目标点填入第一个缺目标点的行；源点总是新起一行
            DataGridViewRow row = null;
            if (column == 2)
                row = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => !r.IsNewRow && string.IsNullOrEmpty(Convert.ToString(r.Cells[2].Value)));
            if (row == null)
                row = grid.Rows[grid.Rows.Add()];
            row.Cells[column].Value = x;
            row.Cells[column + 1].Value = y;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                AlbeTroView view = AlbeTroService.GetAlbeTroView();
                IMapLayer selected = view == null || view._map == null ? null : view._map.Layers.SelectedLayer;
                IFeatureLayer layer = selected as IFeatureLayer;
                MapRasterLayer image = selected as MapRasterLayer;
                if (layer == null && image == null)
                {
                    MsgBox.Show(KR.Get("Please select a feature layer."), Msg.Warning);
                    return;
                }
                ProjectionInfo prj = layer != null ? layer.DataSet.Projection : image.DataSet.Projection;

                // 控制点换算到图层坐标系
                List<Coordinate> src = new List<Coordinate>();
                List<Coordinate> dst = new List<Coordinate>();
                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.IsNewRow)
                        continue;
                    double[] v = new double[4];
                    for (int k = 0; k < 4; k++)
                    {
                        // Every cell must parse under the current culture, so a row that lacks its
                        // target aborts the whole adjustment.
                        if (!double.TryParse(Convert.ToString(row.Cells[k].Value), out v[k]))
                        {
                            MsgBox.Show("第" + (row.Index + 1) + "行：" + KR.Get("Format not correct."), Msg.Warning);
                            return;
                        }
                    }
                    src.Add(AddPointByCoordForm.LonLatToLayer(v[0], v[1], prj));
                    dst.Add(AddPointByCoordForm.LonLatToLayer(v[2], v[3], prj));
                }
                int n = src.Count;
                if (n == 0)
                {
                    MsgBox.Show("请至少提供一对控制点", Msg.Warning);
                    return;
                }

                // 以源点重心为原点：X' = a*u + b*v + mx', Y' = d*u + e*v + my'
                double mx = src.Average(c => c.X), my = src.Average(c => c.Y);
                double tx = dst.Average(c => c.X), ty = dst.Average(c => c.Y);
                double a = 1, b = 0, d = 0, f = 1;
                if (n >= 3)
                {
                    double suu = 0, suv = 0, svv = 0, sux = 0, svx = 0, suy = 0, svy = 0;
                    for (int i = 0; i < n; i++)
                    {
                        double u = src[i].X - mx, v = src[i].Y - my;
                        suu += u * u; suv += u * v; svv += v * v;
                        sux += u * dst[i].X; svx += v * dst[i].X;
                        suy += u * dst[i].Y; svy += v * dst[i].Y;
                    }
                    // These are the least-squares normal equations [suu suv; suv svv]·[a; b] =
                    // [sux; svx], and the same for d and f, solved by Cramer's rule; because u and
                    // v sum to zero, the targets need no centring.
                    double det = suu * svv - suv * suv;
                    // The test is relative to suu·svv, so it does not depend on scale. Sources
                    // (0,0), (1,1), (2,2) give suu = suv = svv = 2 and det = 0.
                    if (det <= 1e-12 * suu * svv)
                    {
                        MsgBox.Show("控制点共线，无法计算仿射变换", Msg.Warning);
                        return;
                    }
                    a = (sux * svv - svx * suv) / det;
                    b = (svx * suu - sux * suv) / det;
                    d = (suy * svv - svy * suv) / det;
                    f = (svy * suu - suy * suv) / det;
                }

                if (image != null)
                {
                    // The intercepts change from the centred form to plain x, y: c = tx − a·mx −
                    // b·my.
                    string world = WriteWorldFile(image, a, b, d, f, tx - a * mx - b * my, ty - d * mx - f * my);
                    view._map.ResetBuffer();
                    view._map.Refresh();
                    MsgBox.Show(this.Text + "完成（" + (n >= 3 ? "仿射变换" : "平移") + "，" + Path.GetFileName(world) + "）", Msg.Info);
                    return;
                }
                IFeatureSet fs = layer.DataSet;
                // 先按原值算出全部新坐标再写回，多个要素共用的坐标对象也只变换一次
                List<Coordinate> all = new List<Coordinate>();
                foreach (IFeature feature in fs.Features)
                    all.AddRange(feature.Coordinates);
                double[] nx = new double[all.Count], ny = new double[all.Count];
                for (int i = 0; i < all.Count; i++)
                {
                    double u = all[i].X - mx, v = all[i].Y - my;
                    // This is the same map as the raster branch, written in centred form: a·(x−mx)
                    // + b·(y−my) + tx.
                    nx[i] = a * u + b * v + tx;
                    ny[i] = d * u + f * v + ty;
                }
                for (int i = 0; i < all.Count; i++)
                {
                    all[i].X = nx[i];
                    all[i].Y = ny[i];
                }

                // The vertex cache and extent are rebuilt after the in-place edits so drawing and
                // zooming use the new positions.
                fs.InitializeVertices();
                fs.UpdateExtent();
                layer.AssignFastDrawnStates();
                layer.Invalidate();
                view._map.ResetBuffer();
                view._map.Refresh();
                MsgBox.Show(KR.Get("Spatial Adjustment finished.") + "（" + (n >= 3 ? "仿射变换" : "平移") + "，" + fs.Features.Count + " 个要素）", Msg.Info);
            }
            catch (Exception ex)
            {
                MsgBox.Show(KR.Get("Spatial Adjustment is not OK.") + "\r\n" + ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// 把变换 X' = a*x + b*y + c, Y' = d*x + f*y + g 作用于图像的世界文件（像元中心 x = A*列 + B*行 + C,
        /// y = D*列 + E*行 + F，按 A D B E C F 每行一个数）。没有世界文件时新建一个，扩展名取图像扩展名的
        /// 首尾字母加 w（.pgw/.tfw/.jgw），与读图时的查找顺序相同。写完重新打开图像，返回世界文件名。
        /// </summary>
        private static string WriteWorldFile(MapRasterLayer image, double a, double b, double d, double f, double c, double g)
        {
            IRaster r = image.DataSet;
            // ph is negative because rows run top to bottom. An extent of x 0..100 and y 0..50
            // with 100 columns and 50 rows gives pw = 1, ph = −1 and a first pixel centre at (0.5,
            // 49.5).
            double pw = (r.Extent.MaxX - r.Extent.MinX) / r.NumColumns, ph = (r.Extent.MinY - r.Extent.MaxY) / r.NumRows;
            double cx = r.Extent.MinX + pw / 2, cy = r.Extent.MaxY + ph / 2;
            // Substituting the pixel mapping into the affine map gives A = a·pw, D = d·pw, B =
            // b·ph, E = f·ph, while C and F are the transformed first pixel centre.
            double[] w = { a * pw, d * pw, b * ph, f * ph, a * cx + b * cy + c, d * cx + f * cy + g };
            // ".tif" becomes ".tfw" and ".png" becomes ".pgw".
            string ext = Path.GetExtension(r.Filename), own = "." + ext[1] + ext[ext.Length - 1] + "w";
            // The first existing file among own, ext + "w" and ".wld" is overwritten; only when
            // none exists is the own name created.
            string world = new[] { own, ext + "w", ".wld" }.Select(e => Path.ChangeExtension(r.Filename, e)).FirstOrDefault(File.Exists)
                ?? Path.ChangeExtension(r.Filename, own);
            // The "R" round-trip format with the invariant culture writes values that read back
            // exactly under any locale.
            File.WriteAllLines(world, w.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
            // The raster is closed and reopened so the layer reads the new georeference.
            r.Close();
            image.DataSet = Raster.OpenFile(r.Filename);
            return world;
        }

        private void AlbeTroSpatialAdjustmentForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            AlbeTroView view = AlbeTroService.GetAlbeTroView();
            if (view != null)
                view.AlbeTroSAM = false;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.grid = new DataGridView();
            this.btnPickSource = new Button();
            this.btnPickTarget = new Button();
            this.btnApply = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.label1.Text = "控制点（经纬度）：源点为图层中的位置，目标点为正确位置。\r\n1-2 对控制点做平移，3 对以上做仿射变换，作用于选中图层的要素或图像。";
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Size = new System.Drawing.Size(440, 32);

            this.grid.Columns.Add("srcX", "源点经度");
            this.grid.Columns.Add("srcY", "源点纬度");
            this.grid.Columns.Add("dstX", "目标点经度");
            this.grid.Columns.Add("dstY", "目标点纬度");
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.Location = new System.Drawing.Point(12, 44);
            this.grid.Size = new System.Drawing.Size(440, 180);

            this.btnPickSource.Text = "拾取源点";
            this.btnPickSource.Location = new System.Drawing.Point(12, 234);
            this.btnPickSource.Size = new System.Drawing.Size(80, 26);
            this.btnPickSource.Click += delegate { Pick(0); };

            this.btnPickTarget.Text = "拾取目标点";
            this.btnPickTarget.Location = new System.Drawing.Point(98, 234);
            this.btnPickTarget.Size = new System.Drawing.Size(80, 26);
            this.btnPickTarget.Click += delegate { Pick(2); };

            this.btnApply.Text = "校准";
            this.btnApply.Location = new System.Drawing.Point(290, 234);
            this.btnApply.Size = new System.Drawing.Size(75, 26);
            this.btnApply.Click += new EventHandler(this.btnApply_Click);

            this.btnClose.Text = "关闭";
            this.btnClose.Location = new System.Drawing.Point(377, 234);
            this.btnClose.Size = new System.Drawing.Size(75, 26);
            this.btnClose.Click += delegate { this.Close(); };

            this.ClientSize = new System.Drawing.Size(464, 272);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.btnPickSource);
            this.Controls.Add(this.btnPickTarget);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Text = KR.Get("Spatial Adjustment");
            this.VisibleChanged += new EventHandler(this.AlbeTroSpatialAdjustmentForm_VisibleChanged);
            this.FormClosed += new FormClosedEventHandler(this.AlbeTroSpatialAdjustmentForm_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
