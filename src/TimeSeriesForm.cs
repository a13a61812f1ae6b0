/*
 * Edits a time series in a two-column grid. Open replaces the rows with a text file's lines, and
 * Save writes a time,value header plus one line per row. Both split on comma or tab and parse
 * values in the invariant culture, and Save refuses any row Open could not read, so every saved
 * row reopens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace AlbeTro
{
    /// <summary>
    /// 时间序列编辑：表格中的每行是一个时间和一个值，可从文本文件打开，保存为 "时间,值" 的行。
    /// </summary>
    public class TimeSeriesForm : Form
    {
        private DataGridView grid;
        private Button btnOpen;
        private Button btnSave;
        private Button btnOK;
        private Button btnCancel;

        public TimeSeriesForm()
        {
            InitializeComponent();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "Text files (*.txt;*.csv)|*.txt;*.csv|All files (*.*)|*.*";
                if (ofd.ShowDialog() != DialogResult.OK)
                    return;

                grid.Rows.Clear();
                foreach (string line in File.ReadAllLines(ofd.FileName))
                {
                    // Fields after the value are ignored, e.g. t1,3.5,x gives time t1 and value
                    // 3.5.
                    string[] items = line.Split(new char[] { ',', '\t' });
                    double v;
                    // 值不是数字的行（如标题行）不读入
                    if (items.Length < 2 || !double.TryParse(items[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                        continue;
                    // The value is stored as its invariant text, e.g. 1.50 becomes 1.5.
                    grid.Rows.Add(items[0].Trim(), v.ToString(CultureInfo.InvariantCulture));
                }
                this.Text = "时间序列 - " + ofd.FileName;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Text files (*.txt;*.csv)|*.txt;*.csv";
                if (sfd.ShowDialog() != DialogResult.OK)
                    return;

                List<string> lines = new List<string>();
                // This header's value does not parse, so Open skips it.
                lines.Add("time,value");
                foreach (DataGridViewRow row in grid.Rows)
                {
                    if (row.IsNewRow)
                        continue;
                    string line = Convert.ToString(row.Cells[0].Value) + "," + Convert.ToString(row.Cells[1].Value);
                    // Rejoining and splitting catches a time holding a comma or tab: a,b with 2
                    // gives three items, so the row is refused. Empty cells become empty strings.
                    string[] items = line.Split(new char[] { ',', '\t' });
                    double v;
                    // 打开时读不回的行（值不是数字，或时间中有分隔符）不保存
                    if (items.Length != 2 || !double.TryParse(items[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    {
                        MsgBox.Show("第" + (row.Index + 1) + "行：" + KR.Get("Format not correct."), Msg.Warning);
                        // The first bad row stops the save before anything is written; the number
                        // shown counts from 1.
                        return;
                    }
                    lines.Add(line);
                }
                File.WriteAllLines(sfd.FileName, lines.ToArray());
                MsgBox.Show("已保存到 " + sfd.FileName, Msg.Status);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        private void InitializeComponent()
        {
            this.grid = new DataGridView();
            this.btnOpen = new Button();
            this.btnSave = new Button();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.grid.Columns.Add("time", "时间");
            this.grid.Columns.Add("value", "值");
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.Location = new System.Drawing.Point(12, 12);
            this.grid.Size = new System.Drawing.Size(400, 380);
            this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnOpen.Text = "打开...";
            this.btnOpen.Location = new System.Drawing.Point(12, 402);
            this.btnOpen.Size = new System.Drawing.Size(75, 26);
            this.btnOpen.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);

            this.btnSave.Text = "保存...";
            this.btnSave.Location = new System.Drawing.Point(93, 402);
            this.btnSave.Size = new System.Drawing.Size(75, 26);
            this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);

            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(256, 402);
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(337, 402);
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.ClientSize = new System.Drawing.Size(424, 440);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.CancelButton = this.btnCancel;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = "时间序列";
            this.ResumeLayout(false);
        }
    }
}
