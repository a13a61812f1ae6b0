/*
 * Connection dialog for a PostGIS database. The text boxes start from the values saved in
 * AlbeTroGlobal, and together they form the connection string. Pressing Connect first tests the
 * connection, then fills TableList with the table names and closes with OK. If the test fails, an
 * error is shown and the dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeTro.PostGIS
{
    /// <summary>
    /// 连接PostGIS数据库：输入连接参数，测试连接并取得表名列表。
    /// </summary>
    public class PostGISForm : Form
    {
        /// <summary>
        /// Public so callers can read the entered values after the dialog closes.
        /// </summary>
        public TextBox txtServer;
        public TextBox txtPort;
        public TextBox txtUsername;
        public TextBox txtPwd;
        public TextBox txtDatabase;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// 数据库中的表名，连接失败时为null。
        /// </summary>
        public IList<string> TableList { get; set; }

        public PostGISForm()
        {
            InitializeComponent();
            txtServer.Text = AlbeTroGlobal.PostGisServer;
            txtPort.Text = AlbeTroGlobal.PostGisPort;
            txtUsername.Text = AlbeTroGlobal.PostGisUser;
            txtPwd.Text = AlbeTroGlobal.PostGisPwd;
            txtDatabase.Text = AlbeTroGlobal.PostGisDatabase;
        }

        private string ConnectionString
        {
            get
            {
                // The fields are joined as typed; for example "User
                // ID=u;Password=p;Server=localhost;Port=5432;Database=gis;".
                return "User ID=" + txtUsername.Text + ";Password=" + txtPwd.Text + ";Server=" + txtServer.Text
                    + ";Port=" + txtPort.Text + ";Database=" + txtDatabase.Text + ";";
            }
        }

        /// <summary>
        /// 获取数据库public模式中的表名（不含spatial_ref_sys），连接失败时返回null。
        /// </summary>
        public IList<string> GetDatabaseTableList()
        {
            // Pg2ShpForm is created with an empty argument only to use its table query, and it is
            // disposed right after.
            using (Pg2ShpForm pg2shp = new Pg2ShpForm(string.Empty))
            {
                return pg2shp.GetTableNames(ConnectionString);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The early return on failure leaves TableList and DialogResult unchanged.
                if (!AlbeTroPgHelper.ConnectToDataBase(ConnectionString))
                {
                    MsgBox.Show("无法连接到数据库!", Msg.Error);
                    return;
                }
                TableList = GetDatabaseTableList();
                // Setting DialogResult closes the modal dialog.
                this.DialogResult = DialogResult.OK;
            }
            finally
            {
                // Runs on every path, including the early return, so the wait cursor never stays.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Adds a label and a text box on the given row, 32 pixels apart: row 2 puts the label at
        /// y=81 and the box at y=78.
        /// </summary>
        private TextBox AddField(string label, int row)
        {
            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Location = new Point(12, 17 + row * 32);
            lbl.Text = label + ":";
            TextBox txt = new TextBox();
            txt.Location = new Point(90, 14 + row * 32);
            txt.Size = new Size(220, 21);
            this.Controls.Add(lbl);
            this.Controls.Add(txt);
            return txt;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.txtServer = AddField("服务器", 0);
            this.txtPort = AddField("端口", 1);
            this.txtUsername = AddField(KR.Get("User"), 2);
            this.txtPwd = AddField(KR.Get("Password"), 3);
            this.txtPwd.UseSystemPasswordChar = true;
            this.txtDatabase = AddField("数据库", 4);

            this.btnOK = new Button();
            this.btnOK.Location = new Point(154, 176);
            this.btnOK.Size = new Size(75, 26);
            this.btnOK.Text = "连接";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            this.btnCancel = new Button();
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(235, 176);
            this.btnCancel.Size = new Size(75, 26);
            this.btnCancel.Text = KR.Get("Cancel");

            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(324, 214);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "连接到PostGIS数据库";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
