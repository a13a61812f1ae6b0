/*
 * Dialog that edits a parameter file as plain text. Setting PrmFile loads the file into the text
 * box. OK writes the text back and closes the dialog with DialogResult.OK.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace AlbeTro
{
    /// <summary>
    /// 曲线网格参数：显示 gridgen.prm 供编辑，确定时保存。
    /// </summary>
    public class GridGenForm : Form
    {
        private TextBox txtPrm;
        private Button btnOK;
        private Button btnCancel;
        private string prmFile = string.Empty;

        public GridGenForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 参数文件的全路径；设置时读入文件内容。
        /// </summary>
        public string PrmFile
        {
            get { return prmFile; }
            set
            {
                prmFile = value;
                // A missing file opens an empty editor, and OK then creates the file.
                txtPrm.Text = File.Exists(prmFile) ? File.ReadAllText(prmFile) : string.Empty;
                this.Text = "曲线网格参数 - " + prmFile;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // When PrmFile is unset, the path is empty and the write throws. The catch shows
                // the error and keeps the dialog open, so the edited text stays.
                File.WriteAllText(prmFile, txtPrm.Text);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        private void InitializeComponent()
        {
            this.txtPrm = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.txtPrm.Multiline = true;
            this.txtPrm.ScrollBars = ScrollBars.Both;
            this.txtPrm.WordWrap = false;
            this.txtPrm.Font = new System.Drawing.Font("Consolas", 10F);
            this.txtPrm.Location = new System.Drawing.Point(12, 12);
            this.txtPrm.Size = new System.Drawing.Size(560, 380);
            this.txtPrm.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnOK.Text = "确定";
            this.btnOK.Location = new System.Drawing.Point(416, 402);
            this.btnOK.Size = new System.Drawing.Size(75, 26);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(497, 402);
            this.btnCancel.Size = new System.Drawing.Size(75, 26);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.ClientSize = new System.Drawing.Size(584, 440);
            this.Controls.Add(this.txtPrm);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.CancelButton = this.btnCancel;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = "曲线网格参数";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
