/*
 * Imports a shapefile into PostGIS by writing a batch file beside it that pipes shp2pgsql into
 * psql, running it, and counting the import only when the exit code is 0 and the table then
 * exists. The connection fields come from the settings or a LinkDbNode and are shared by the
 * import, the drop and the existence check; ImportShapeAsOverwrite may replace them from a
 * connection string. The button path creates the table and fails if it exists, while the overwrite
 * path drops it first. All tool output goes to the log box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using Npgsql;
using AlbeTro.PostGIS;

namespace AlbeTro
{
	/// <summary>
	/// SHP文件导入到PostGIS：shp2pgsql 的输出经管道交给 psql，二者写在批处理文件中由 Helper.RunCommand 运行。
	/// 表名取SHP文件名（不含扩展名，保留大小写）。
	/// </summary>
	public class Shp2PgForm : Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label shpLabel;
		public System.Windows.Forms.TextBox txtShp;
		private System.Windows.Forms.Button shpFileButton;
		private System.Windows.Forms.RichTextBox outputRichTextBox;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.ComboBox cbxEncoding;
		private System.Windows.Forms.Label lblEncoding;
		/// <summary>
		/// Shared connection values, set by a constructor and possibly replaced by
		/// ImportShapeAsOverwrite.
		/// </summary>
		private string server;
		private string port;
		private string user;
		private string pwd;
		private string database;
		/// <summary>
		/// Set only by the LinkDbNode constructor; then a successful import closes the dialog with
		/// OK.
		/// </summary>
		private bool closeOnImport;
		
		/// <summary>
		/// 导入到设置中的数据库（AlbeTroGlobal）。
		/// </summary>
		public Shp2PgForm()
		{
			InitializeComponent();
			server = AlbeTroGlobal.PostGisServer;
			port = AlbeTroGlobal.PostGisPort;
			user = AlbeTroGlobal.PostGisUser;
			pwd = AlbeTroGlobal.PostGisPwd;
			database = AlbeTroGlobal.PostGisDatabase;
		}
		
		public Shp2PgForm(string shpFile) : this()
		{
			txtShp.Text = shpFile;
		}
		
		/// <summary>
		/// 导入到连接的数据库；closeOnImport为true时导入成功后以OK关闭窗口。
		/// </summary>
		public Shp2PgForm(LinkDbNode target, bool closeOnImport)
		{
			InitializeComponent();
			server = target.Server;
			port = target.Port;
			user = target.User;
			pwd = target.Pwd;
			database = target.Database;
			this.closeOnImport = closeOnImport;
		}
		
		void Shp2PgForm_Load(object sender, EventArgs e)
		{
			Log("目标数据库: [" + server + ":" + port + "]" + database);
		}
		
		void Log(string s)
		{
			try{
				// Appends the line and scrolls to the end. DoEvents lets the box repaint while the
				// import blocks the UI thread, and errors are swallowed so logging never ends an
				// import.
				outputRichTextBox.Text = outputRichTextBox.Text + s + Environment.NewLine;
				outputRichTextBox.Select(outputRichTextBox.Text.Length, outputRichTextBox.Text.Length);
				outputRichTextBox.ScrollToCaret();
				Application.DoEvents();
			}
			catch{}
		}
		
		void shpFileButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.Filter = "Shape files (*.shp)|*.shp";
			if(ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				txtShp.Text = ofd.FileName;
		}
		
		void btnImport_Click(object sender, EventArgs e)
		{
			try{
				if(!File.Exists(txtShp.Text))
				{
					MsgBox.Show("SHP文件不存在！", Msg.Error);
					return;
				}
				
				this.Cursor = Cursors.WaitCursor;
				outputRichTextBox.Text = string.Empty;
				
				// An existing table of that name makes the import fail.
				if(ShapeToPostGis(txtShp.Text, cbxEncoding.Text))
				{
					Log("导入成功。");
					// On a modal form this closes it and returns OK.
					if(closeOnImport)
						this.DialogResult = DialogResult.OK;
				}
				else
				{
					MsgBox.Show("导入PostGIS失败！", Msg.Warning);
				}
			}
			catch(Exception ex){
				MsgBox.Show(ex.Message,Msg.Error);
			}
			finally{
				this.Cursor = Cursors.Default;
			}
		}
		
		/// <summary>
		/// 将SHP文件导入PostGIS，已有的同名表先删除再重建。connStr为空时使用设置中的数据库。
		/// </summary>
		public bool ImportShapeAsOverwrite(string connStr, string shpFile, string encoding)
		{
			// An empty connStr keeps the current fields; otherwise they are replaced for this and
			// later imports.
			if(!string.IsNullOrEmpty(connStr))
			{
				NpgsqlConnectionStringBuilder csb = new NpgsqlConnectionStringBuilder(connStr);
				server = csb.Host;
				port = csb.Port.ToString();
				user = csb.Username;
				pwd = csb.Password;
				database = csb.Database;
			}
			// The table is dropped here rather than with shp2pgsql -d, whose DropGeometryColumn
			// call fails on a missing table and would stop psql (ON_ERROR_STOP).
			string table = Path.GetFileNameWithoutExtension(shpFile).Replace("\"", "\"\"");
			string connString = "User ID=" + user + ";Password=" + pwd + ";Server=" + server + ";Port=" + port + ";Database=" + database + ";";
			// Quotes are doubled inside the identifier, e.g. a"b.shp drops "public"."a""b". The
			// drop's result is only logged, and the import runs next either way.
			Log(PgForm.RunPostGisSql(connString, "DROP TABLE IF EXISTS \"public\".\"" + table + "\""));
			return ShapeToPostGis(shpFile, encoding);
		}
		
		/// <summary>
		/// 新建表并导入（shp2pgsql -c）。psql 遇错即停，返回批处理退出码是否为0。
		/// </summary>
		private bool ShapeToPostGis(string shpFile, string encoding)
		{
			try{
				string shapeDir = Path.GetDirectoryName(shpFile);
				// Case is kept, e.g. Roads.shp gives table Roads, passed as public.Roads and
				// checked as Roads.
				string shapeTable = Path.GetFileNameWithoutExtension(shpFile);
				string binDir = Path.Combine(AlbeTroGlobal.PostGisDir, "bin");
				// A .cpg beside the file names the code page its .dbf is written in; it wins over the
				// given encoding (shp2pgsql itself does not read it).
				string cpgFile = Path.ChangeExtension(shpFile, ".cpg");
				// Only a .cpg with non-blank text counts, and its text is trimmed, e.g. "GBK "
				// gives -W GBK.
				if(File.Exists(cpgFile) && File.ReadAllText(cpgFile).Trim().Length > 0)
					encoding = File.ReadAllText(cpgFile).Trim();
				
				// PGPASSWORD lets psql connect without prompting; the PostGIS bin folder goes
				// first on PATH so its tools are found.
				string setLines = "set PGHOME=" + Pg2ShpForm.EscapeBatch(AlbeTroGlobal.PostGisDir) + System.Environment.NewLine +
					"set PATH=" + Pg2ShpForm.EscapeBatch(binDir) + ";%path%" + System.Environment.NewLine +
					"set PGHOST=" + Pg2ShpForm.EscapeBatch(server) + System.Environment.NewLine +
					"set PGPASSWORD=" + Pg2ShpForm.EscapeBatch(pwd) + System.Environment.NewLine;
				
				// -k keeps the case of the table name, so the table is named exactly as the file.
				string sqlscript = "shp2pgsql -c -k -W " + Pg2ShpForm.QuoteArg(encoding) +
					" " + Pg2ShpForm.QuoteArg(shpFile) +
					" " + Pg2ShpForm.QuoteArg("public." + shapeTable) +
					" | psql -q -v ON_ERROR_STOP=1" +
					" -h " + Pg2ShpForm.QuoteArg(server) +
					" -p " + Pg2ShpForm.QuoteArg(port) +
					" -U " + Pg2ShpForm.QuoteArg(user) +
					" -d " + Pg2ShpForm.QuoteArg(database);
				string retStr = string.Empty;
				string tmpbat = Path.Combine(shapeDir, "s2p.bat");
				// Only the command is logged; the set lines hold the password.
				Log(sqlscript);
				// Written without a byte order mark: the system code page on Windows, UTF-8 on Mono.
				File.WriteAllBytes(tmpbat, Encoding.Default.GetBytes(setLines + sqlscript));
				// RunCommand runs the batch in shapeDir, returns the exit code and hands its
				// output back in retStr.
				int exitCode = Helper.RunCommand(tmpbat, out retStr, shapeDir);
				File.Delete(tmpbat);
				Log(retStr);
				// psql ends with 0 even when shp2pgsql stops half way (its open transaction is rolled
				// back), so the import counts only when the table is there afterwards.
				return exitCode == 0 && TableExists(shapeTable);
			}
			catch(Exception ex){
				Log(ex.Message);
				return false;
			}
		}
		
		/// <summary>
		/// pg_tables keeps the case that -k kept, so Roads matches only 'Roads'; a connection error
		/// reaches ShapeToPostGis's catch and the import counts as failed.
		/// </summary>
		private bool TableExists(string table)
		{
			string connString = "User ID=" + user + ";Password=" + pwd + ";Server=" + server + ";Port=" + port + ";Database=" + database + ";";
			using (NpgsqlConnection connection = new NpgsqlConnection(connString))
			using (NpgsqlCommand command = new NpgsqlCommand("select count(*) from pg_tables where schemaname = 'public' and tablename = @table", connection))
			{
				command.Parameters.AddWithValue("table", table);
				connection.Open();
				return Convert.ToInt32(command.ExecuteScalar()) > 0;
			}
		}
		
		void btnOK_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		
		/// <summary>
		/// The encoding box is a drop-down list of UTF-8 and GBK with UTF-8 selected, so
		/// cbxEncoding.Text is never free text.
		/// </summary>
		void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.shpLabel = new System.Windows.Forms.Label();
			this.txtShp = new System.Windows.Forms.TextBox();
			this.shpFileButton = new System.Windows.Forms.Button();
			this.outputRichTextBox = new System.Windows.Forms.RichTextBox();
			this.btnImport = new System.Windows.Forms.Button();
			this.cbxEncoding = new System.Windows.Forms.ComboBox();
			this.lblEncoding = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOK.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnOK.Location = new System.Drawing.Point(537, 404);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 26);
			this.btnOK.Text = "关闭";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// shpLabel
			// 
			this.shpLabel.AutoSize = true;
			this.shpLabel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.shpLabel.Location = new System.Drawing.Point(9, 14);
			this.shpLabel.Name = "shpLabel";
			this.shpLabel.Size = new System.Drawing.Size(105, 14);
			this.shpLabel.Text = "导入的SHP文件:";
			// 
			// txtShp
			// 
			this.txtShp.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.txtShp.Location = new System.Drawing.Point(123, 11);
			this.txtShp.Name = "txtShp";
			this.txtShp.Size = new System.Drawing.Size(408, 23);
			// 
			// shpFileButton
			// 
			this.shpFileButton.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.shpFileButton.Location = new System.Drawing.Point(537, 10);
			this.shpFileButton.Name = "shpFileButton";
			this.shpFileButton.Size = new System.Drawing.Size(75, 24);
			this.shpFileButton.Text = "...";
			this.shpFileButton.UseVisualStyleBackColor = true;
			this.shpFileButton.Click += new System.EventHandler(this.shpFileButton_Click);
			// 
			// outputRichTextBox
			// 
			this.outputRichTextBox.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.outputRichTextBox.Location = new System.Drawing.Point(9, 72);
			this.outputRichTextBox.Name = "outputRichTextBox";
			this.outputRichTextBox.Size = new System.Drawing.Size(603, 326);
			this.outputRichTextBox.Text = "";
			// 
			// btnImport
			// 
			this.btnImport.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnImport.Location = new System.Drawing.Point(455, 40);
			this.btnImport.Name = "btnImport";
			this.btnImport.Size = new System.Drawing.Size(157, 26);
			this.btnImport.Text = "导入PostGIS";
			this.btnImport.UseVisualStyleBackColor = true;
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			// 
			// cbxEncoding
			// 
			this.cbxEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxEncoding.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbxEncoding.Items.AddRange(new object[] { "UTF-8", "GBK" });
			this.cbxEncoding.Location = new System.Drawing.Point(99, 42);
			this.cbxEncoding.Name = "cbxEncoding";
			this.cbxEncoding.Size = new System.Drawing.Size(121, 24);
			this.cbxEncoding.SelectedIndex = 0;
			// 
			// lblEncoding
			// 
			this.lblEncoding.AutoSize = true;
			this.lblEncoding.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lblEncoding.Location = new System.Drawing.Point(9, 46);
			this.lblEncoding.Name = "lblEncoding";
			this.lblEncoding.Size = new System.Drawing.Size(84, 14);
			this.lblEncoding.Text = "DBF 编码:";
			// 
			// Shp2PgForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(624, 442);
			this.Controls.Add(this.lblEncoding);
			this.Controls.Add(this.cbxEncoding);
			this.Controls.Add(this.btnImport);
			this.Controls.Add(this.outputRichTextBox);
			this.Controls.Add(this.shpFileButton);
			this.Controls.Add(this.txtShp);
			this.Controls.Add(this.shpLabel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Shp2PgForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SHP文件导入到PostGIS";
			this.Load += new System.EventHandler(this.Shp2PgForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
