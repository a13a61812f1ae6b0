/*
 * Shows work records read-only in a six-column grid, one row per item in field order; Enter,
 * Escape and the close button all end the dialog with OK.
 */
using System;
using System.Windows.Forms;

namespace AlbeTro
{
    /// <summary>
    /// 编辑工作记录：列出 workrcd.json 中的记录。记录或其列表为空时显示空表。
    /// </summary>
    public class WorkRecordForm : Form
    {
        private DataGridView grid;
        private Button btnOK;

        public WorkRecordForm(AlbeTroWorkRecord.WorkRecord cache)
        {
            InitializeComponent();

            if (cache == null || cache.list == null)
                return;
            foreach (AlbeTroWorkRecord.WorkRecordItem item in cache.list)
            {
                grid.Rows.Add(item.username, item.startTime, item.endTime, item.startLen, item.endLen, item.workLen);
            }
        }

        private void InitializeComponent()
        {
            this.grid = new DataGridView();
            this.btnOK = new Button();
            this.SuspendLayout();

            this.grid.Columns.Add("username", "用户");
            this.grid.Columns.Add("startTime", "开始时间");
            this.grid.Columns.Add("endTime", "结束时间");
            this.grid.Columns.Add("startLen", "开始时管网长度(米)");
            this.grid.Columns.Add("endLen", "结束时管网长度(米)");
            this.grid.Columns.Add("workLen", "编辑管长(米)");
            this.grid.ReadOnly = true;
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.Location = new System.Drawing.Point(12, 12);
            this.grid.Size = new System.Drawing.Size(720, 380);
            this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnOK.Text = "关闭";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(657, 402);
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.ClientSize = new System.Drawing.Size(744, 440);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.btnOK);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnOK;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = "编辑工作记录";
            this.ResumeLayout(false);
        }
    }
}
