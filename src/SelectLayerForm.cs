/*
 * A fixed dialog with two checked lists, point layers on the left and line layers on the right;
 * the caller fills both lists and reads the checked items after OK.
 */
using System;
using System.Windows.Forms;

namespace AlbeTro
{
    /// <summary>
    /// 选择一个点图层和一个线图层（管网孤立点检查）。调用者填充并读取两个列表。
    /// </summary>
    public class SelectLayerForm : Form
    {
        public CheckedListBox pointCheckedListBox;
        public CheckedListBox lineCheckedListBox;
        private Label label1;
        private Label label2;
        private Button btnOK;
        private Button btnCancel;

        public SelectLayerForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pointCheckedListBox = new CheckedListBox();
            this.lineCheckedListBox = new CheckedListBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.label1.Text = "点图层：";
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.AutoSize = true;

            this.pointCheckedListBox.CheckOnClick = true;
            this.pointCheckedListBox.Location = new System.Drawing.Point(12, 32);
            this.pointCheckedListBox.Size = new System.Drawing.Size(200, 220);

            this.label2.Text = "线图层：";
            this.label2.Location = new System.Drawing.Point(224, 12);
            this.label2.AutoSize = true;

            this.lineCheckedListBox.CheckOnClick = true;
            this.lineCheckedListBox.Location = new System.Drawing.Point(224, 32);
            this.lineCheckedListBox.Size = new System.Drawing.Size(200, 220);

            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(268, 262);
            this.btnOK.Size = new System.Drawing.Size(75, 26);

            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(349, 262);
            this.btnCancel.Size = new System.Drawing.Size(75, 26);

            this.ClientSize = new System.Drawing.Size(436, 300);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pointCheckedListBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lineCheckedListBox);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = "选择点图层和线图层";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
