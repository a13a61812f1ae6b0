/*
 * Modal dialog for entering a new name. OK and Cancel close it through their DialogResult, and
 * callers read txtName.Text afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeTro.Resources.DialogForm
{
    /// <summary>
    /// 改名对话框：txtName 预先填入当前名称。
    /// </summary>
    public class RenameLayerDialog : Form
    {
        public TextBox txtName;
        private Label lblName;
        private Button btnOK;
        private Button btnCancel;

        public RenameLayerDialog(string currentName)
        {
            InitializeComponent();
            txtName.Text = currentName;
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(12, 18);
            this.lblName.Text = KR.Get("Name") + ":";

            this.txtName.Location = new Point(60, 14);
            this.txtName.Size = new Size(250, 21);

            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(154, 50);
            this.btnOK.Size = new Size(75, 26);
            this.btnOK.Text = KR.Get("OK");

            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(235, 50);
            this.btnCancel.Size = new Size(75, 26);
            this.btnCancel.Text = KR.Get("Cancel");

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(324, 88);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = KR.Get("Rename");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
