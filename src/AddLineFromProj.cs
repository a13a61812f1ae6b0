/*
 * Collects longitude/latitude nodes, typed one per line or picked on the map, and adds them as one
 * line feature to the selected line layer through AddPointByCoordForm.AddToSelectedLayer. When the
 * form is shown again after a pick with x set, x and y are appended as a new input line and
 * cleared. Closing the form clears the view's AddLineFromprjFlag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DotSpatial.Topology;

namespace AlbeTro
{
    /// <summary>
    /// 按坐标添加线：每行输入一个节点的经纬度（或在地图上拾取），把线加到当前选中的线图层。
    /// 拾取时窗体隐藏并置 hideStu，地图单击把坐标写入 x/y 后重新显示窗体，坐标追加为一行。
    /// </summary>
    public class AddLineFromProj : Form
    {
        public bool hideStu = false;
        public string x = string.Empty;
        public string y = string.Empty;

        private Label label1;
        private TextBox txtPoints;
        private Button btnPick;
        private Button btnAdd;
        private Button btnClose;

        public AddLineFromProj()
        {
            InitializeComponent();
        }

        private void btnPick_Click(object sender, EventArgs e)
        {
            hideStu = true;
            this.Hide();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            List<Coordinate> cs = new List<Coordinate>();
            for (int i = 0; i < txtPoints.Lines.Length; i++)
            {
                // Spaces, commas and tabs all separate fields, and RemoveEmptyEntries collapses
                // runs, so "116.3, 39.9" gives two items and a blank line gives none, which is
                // skipped.
                string[] items = txtPoints.Lines[i].Split(new char[] { ' ', ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length == 0)
                    continue;
                double lon, lat;
                // Fields after the second are ignored; the first bad line aborts the whole add and
                // reports its 1-based line number.
                if (items.Length < 2 || !double.TryParse(items[0], out lon) || !double.TryParse(items[1], out lat))
                {
                    MsgBox.Show("第" + (i + 1) + "行：" + KR.Get("Format not correct."), Msg.Warning);
                    return;
                }
                cs.Add(new Coordinate(lon, lat));
            }
            // Blank lines do not count, so two valid lines are the minimum for a LineString.
            if (cs.Count < 2)
            {
                MsgBox.Show("一条线至少需要两个节点", Msg.Warning);
                return;
            }
            try
            {
                if (AddPointByCoordForm.AddToSelectedLayer(FeatureType.Line, cs))
                {
                    MsgBox.Show("已添加线，节点数 " + cs.Count, Msg.Status);
                    // Input is cleared only after a successful add, so a rejected layer or an
                    // exception leaves the text for correction.
                    txtPoints.Clear();
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        private void AddLineFromProj_VisibleChanged(object sender, EventArgs e)
        {
            // 地图拾取后重新显示：把地图单击写入的坐标追加为一行
            if (this.Visible && !string.IsNullOrEmpty(x))
            {
                // The trailing CRLF puts the next picked coordinate on its own line.
                txtPoints.AppendText(x + " " + y + "\r\n");
                // Clearing x means later shows that do not follow a pick append nothing.
                x = y = string.Empty;
            }
        }

        private void AddLineFromProj_FormClosed(object sender, FormClosedEventArgs e)
        {
            AlbeTroView view = AlbeTroService.GetAlbeTroView();
            if (view != null)
                view.AddLineFromprjFlag = false;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.txtPoints = new TextBox();
            this.btnPick = new Button();
            this.btnAdd = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.label1.Text = "节点坐标（每行：经度 纬度）：";
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.AutoSize = true;

            this.txtPoints.Multiline = true;
            this.txtPoints.AcceptsReturn = true;
            this.txtPoints.ScrollBars = ScrollBars.Vertical;
            this.txtPoints.Location = new System.Drawing.Point(12, 32);
            this.txtPoints.Size = new System.Drawing.Size(240, 160);

            this.btnPick.Text = "地图拾取";
            this.btnPick.Location = new System.Drawing.Point(12, 202);
            this.btnPick.Size = new System.Drawing.Size(75, 26);
            this.btnPick.Click += new EventHandler(this.btnPick_Click);

            this.btnAdd.Text = "添加线";
            this.btnAdd.Location = new System.Drawing.Point(95, 202);
            this.btnAdd.Size = new System.Drawing.Size(75, 26);
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);

            this.btnClose.Text = "关闭";
            this.btnClose.Location = new System.Drawing.Point(177, 202);
            this.btnClose.Size = new System.Drawing.Size(75, 26);
            this.btnClose.Click += delegate { this.Close(); };

            this.ClientSize = new System.Drawing.Size(264, 240);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtPoints);
            this.Controls.Add(this.btnPick);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Text = "按坐标添加线";
            this.VisibleChanged += new EventHandler(this.AddLineFromProj_VisibleChanged);
            this.FormClosed += new FormClosedEventHandler(this.AddLineFromProj_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
