/*
 * Adds one point, typed as longitude/latitude or picked on the map, to the selected point layer,
 * and holds the static AddToSelectedLayer and LonLatToLayer helpers that the line and
 * spatial-adjustment forms also call. A pick hides the form with formHidden set. When the form
 * becomes visible with long_X filled, the picked values are copied into the text boxes and
 * cleared. Closing resets the view's AddPointByCoordFormFlag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;

namespace AlbeTro
{
    /// <summary>
    /// 按坐标添加点：输入经纬度（或在地图上拾取），把点加到当前选中的点图层。
    /// 拾取时窗体隐藏并置 formHidden，地图单击把坐标写入 long_X/lat_Y 后重新显示窗体。
    /// </summary>
    public class AddPointByCoordForm : Form
    {
        public bool formHidden = false;
        public string long_X = string.Empty;
        public string lat_Y = string.Empty;

        private Label label1;
        private Label label2;
        private TextBox txtX;
        private TextBox txtY;
        private Button btnPick;
        private Button btnAdd;
        private Button btnClose;

        public AddPointByCoordForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 把经纬度坐标换算到选中图层的坐标系，作为一个要素加入该图层并刷新地图。
        /// 选中图层不是 type 类型时提示并返回 false。
        /// </summary>
        internal static bool AddToSelectedLayer(FeatureType type, List<Coordinate> lonlat)
        {
            AlbeTroView view = AlbeTroService.GetAlbeTroView();
            // Without a view or map this returns false with no message, unlike the layer-type
            // check below, which warns.
            if (view == null || view._map == null)
                return false;
            IFeatureLayer layer = view._map.Layers.SelectedLayer as IFeatureLayer;
            // The check uses the data set's geometry type, so the point form refuses a line layer
            // and the line form refuses a point layer.
            if (layer == null || layer.DataSet.FeatureType != type)
            {
                MsgBox.Show(type == FeatureType.Point ? "请选择一个点图层" : "请选择一个线图层", Msg.Warning);
                return false;
            }
            IFeatureSet fs = layer.DataSet;
            List<Coordinate> cs = new List<Coordinate>();
            foreach (Coordinate c in lonlat)
                cs.Add(LonLatToLayer(c.X, c.Y, fs.Projection));
            if (type == FeatureType.Point)
                fs.AddFeature(new DotSpatial.Topology.Point(cs[0]));
            else
                fs.AddFeature(new LineString(cs));
            // Vertex arrays are rebuilt so the new feature takes part in fast drawing, then the
            // drawn states and map buffer are reset so it shows at once.
            fs.InitializeVertices();
            layer.AssignFastDrawnStates();
            layer.Invalidate();
            view._map.ResetBuffer();
            view._map.Refresh();
            return true;
        }

        /// <summary>
        /// 经纬度换算到图层坐标系；图层无坐标系或换算失败时原样返回。
        /// </summary>
        internal static Coordinate LonLatToLayer(double lon, double lat, ProjectionInfo prj)
        {
            // A null v covers both a layer without a projection and a null result from
            // LonLat2MeterEx; both keep the raw degrees.
            double[] v = prj == null ? null : WelvaFenClass.LonLat2MeterEx(lon, lat, prj);
            return v == null ? new Coordinate(lon, lat) : new Coordinate(v[0], v[1]);
        }

        private void btnPick_Click(object sender, EventArgs e)
        {
            formHidden = true;
            this.Hide();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            double x, y;
            // This TryParse overload uses the current culture, so the decimal separator follows
            // system settings.
            if (!double.TryParse(txtX.Text.Trim(), out x) || !double.TryParse(txtY.Text.Trim(), out y))
            {
                MsgBox.Show(KR.Get("Format not correct."), Msg.Warning);
                return;
            }
            try
            {
                // Exceptions from projection or AddFeature are shown in a message instead of
                // leaving the click handler.
                if (AddToSelectedLayer(FeatureType.Point, new List<Coordinate> { new Coordinate(x, y) }))
                    MsgBox.Show("已添加点 " + x + " " + y, Msg.Status);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        private void AddPointByCoordForm_VisibleChanged(object sender, EventArgs e)
        {
            // 地图拾取后重新显示：取地图单击写入的坐标
            if (this.Visible && !string.IsNullOrEmpty(long_X))
            {
                txtX.Text = long_X;
                txtY.Text = lat_Y;
                // Cleared so ordinary re-shows do not overwrite what the user has typed.
                long_X = lat_Y = string.Empty;
            }
        }

        private void AddPointByCoordForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            AlbeTroView view = AlbeTroService.GetAlbeTroView();
            if (view != null)
                view.AddPointByCoordFormFlag = false;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtX = new TextBox();
            this.txtY = new TextBox();
            this.btnPick = new Button();
            this.btnAdd = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.label1.Text = KR.Get("Longitude") + "：";
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.AutoSize = true;
            this.txtX.Location = new System.Drawing.Point(70, 12);
            this.txtX.Size = new System.Drawing.Size(180, 21);

            this.label2.Text = KR.Get("Latitude") + "：";
            this.label2.Location = new System.Drawing.Point(12, 45);
            this.label2.AutoSize = true;
            this.txtY.Location = new System.Drawing.Point(70, 42);
            this.txtY.Size = new System.Drawing.Size(180, 21);

            this.btnPick.Text = "地图拾取";
            this.btnPick.Location = new System.Drawing.Point(12, 78);
            this.btnPick.Size = new System.Drawing.Size(75, 26);
            this.btnPick.Click += new EventHandler(this.btnPick_Click);

            this.btnAdd.Text = "添加点";
            this.btnAdd.Location = new System.Drawing.Point(93, 78);
            this.btnAdd.Size = new System.Drawing.Size(75, 26);
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);

            this.btnClose.Text = "关闭";
            this.btnClose.Location = new System.Drawing.Point(175, 78);
            this.btnClose.Size = new System.Drawing.Size(75, 26);
            this.btnClose.Click += delegate { this.Close(); };

            this.ClientSize = new System.Drawing.Size(264, 116);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtX);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtY);
            this.Controls.Add(this.btnPick);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Text = "按坐标添加点";
            this.VisibleChanged += new EventHandler(this.AddPointByCoordForm_VisibleChanged);
            this.FormClosed += new FormClosedEventHandler(this.AddPointByCoordForm_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
