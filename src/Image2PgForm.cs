/*
 * Windows Forms dialog that loads a raster image into PostGIS and writes a table's raster back out
 * as a GeoTIFF file. On load it fills the combo box with the public table names. The import button
 * sets process environment variables, builds a raster2pgsql-to-psql command, saves it as a batch
 * file through the log box and runs it. The export button merges the chosen table's rasters into
 * one GeoTIFF with ST_AsGDALRaster and writes it to the temp folder. Every step reports to the log
 * box through Log, and that box's text is also the batch script.
 */
using System;
using System.IO;
using System.Text;
using System.Collections; 
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Npgsql;
using System.Collections.Generic;
using System.Linq;
using NpgsqlTypes;


namespace AlbeTro
{
	public class Image2PgForm : Form
	{
		private Button btnOK;		
		private Label shpLabel;
		private TextBox txtImage;
		private Button shpFileButton;
		private RichTextBox outputRichTextBox;
		private Button btnImport;
		private ComboBox cbxTable;
		private Label lblTable;
		private Button btnLoad;
		private Button btnImportRaw;
		private Button btnExportRaw;
		/// <summary>
		/// Path of the image to import; setconfig and btnImport_Click both copy it from txtImage
		/// before use.
		/// </summary>
		public string imageFileName = string.Empty;
		private string sqlFileName = string.Empty;
		/// <summary>
		/// Working directory for the batch run and folder of r2p.bat; Path.Combine with an empty
		/// value gives just "r2p.bat".
		/// </summary>
		private string shapeDir = string.Empty;
		private string shape = string.Empty;
		private System.ComponentModel.IContainer components = null;

		public Image2PgForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();						
		}
		
		public Image2PgForm(string imageFile)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			// Set after InitializeComponent, because the designer code assigns its own default
			// path to txtImage.
			txtImage.Text = imageFile;			
		}		
		private void Image2PgForm_Load(object sender, EventArgs e)
		{
			FetchPostGisTableNames();						
		}	
		/// <summary>
		/// The changes are made to this process's environment, so child processes such as the batch
		/// script inherit them; the bin directory is put before the old PATH so its tools are found
		/// first.
		/// </summary>
		private void setconfig()
		{		
			String str = System.Environment.GetEnvironmentVariable("PATH");
			string binDir = System.IO.Path.Combine(AlbeTroGlobal.PostGisDir, "bin");
			str = binDir + System.IO.Path.PathSeparator + str ;			
			System.Environment.SetEnvironmentVariable("PATH", str);			
			System.Environment.SetEnvironmentVariable("PGHOME", AlbeTroGlobal.PostGisDir );
			System.Environment.SetEnvironmentVariable("PGHOST", AlbeTroGlobal.PostGisServer);
			System.Environment.SetEnvironmentVariable("PGPASSWORD", AlbeTroGlobal.PostGisPwd);
			// PGCLIENTENCODING is set by the batch file only: Npgsql would take it for every
			// connection of this process and send GBK text as UTF-8.
			
			imageFileName = txtImage.Text;
		}
		
		#region form event
		/// <summary>
		/// Appends one CRLF-terminated line, moves the caret to the end and scrolls there, then
		/// pumps messages so the text shows while long work runs on the UI thread; any failure is
		/// swallowed so logging never aborts the caller.
		/// </summary>
		private void Log(string s)
		{
			try{
				this.outputRichTextBox.Text = this.outputRichTextBox.Text + s + "\r\n";
				this.outputRichTextBox.Select(this.outputRichTextBox.Text.Length, this.outputRichTextBox.Text.Length);
				this.outputRichTextBox.ScrollToCaret();
				Application.DoEvents();
			}catch{
				//ignore
			}		
			
		}
		
		private void shpFileButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			
			openFileDialog.Filter = "图像文件 (*.*)|*.*";
			openFileDialog.RestoreDirectory = true;
			
			if (openFileDialog.ShowDialog() == DialogResult.OK) {
				this.txtImage.Text = openFileDialog.FileName;
			}
		}		
		
		//获取表名列表
		public IList<string> GetTableNames(string connectionString)
		{
			try{
				List<string> tableNames = new List<string>();
				using (var conn=new NpgsqlConnection(connectionString)) {
					conn.Open();
					
					// Only tables in the public schema are listed, and spatial_ref_sys, the
					// PostGIS reference table, is skipped.
					String sql = "select tablename from pg_tables where schemaname = 'public';";
					using (var command=new NpgsqlCommand(sql, conn)) {
						using (var reader = command.ExecuteReader()) {
							while (reader.Read()) {
								string sysTable = "spatial_ref_sys";
								string tableName = reader.GetString(0);
								if (tableName != sysTable) {
									tableNames.Add(tableName);
								}								
							}
						}
					}
					Log(sql);
					conn.Close();
				}
				
				return tableNames;
			}			
			catch (Exception ex) {
				// Any failure is logged and yields null; the caller reports no tables only for an
				// empty list.
				Log(ex.Message);
				return null;
			}			
		}		
		/// <summary>
		/// Clears the combo box, checks that a connection works, then fills it and selects the
		/// first name; the finally block restores the cursor even after the early return.
		/// </summary>
		private void FetchPostGisTableNames()
		{
			try{
				this.cbxTable.Items.Clear();
				this.Cursor = Cursors.WaitCursor;
				string connString = "User ID="+AlbeTroGlobal.PostGisUser+";Password="+AlbeTroGlobal.PostGisPwd+";Server="+AlbeTroGlobal.PostGisServer+";Port="+AlbeTroGlobal.PostGisPort+";Database="+AlbeTroGlobal.PostGisDatabase+";";
				Log("连接数据库...");
				if (!AlbeTroPgHelper.ConnectToDataBase(connString)) {
					Log("无法连接到数据库!");
					return;
				}
				Log("成功连上数据库。");
				
				IList<string> tableNames = GetTableNames(connString);
				// A null list means GetTableNames already logged the error, so only a non-null
				// empty list gets the no-tables message.
				if ((tableNames != null) && (tableNames.Count > 0))
				{			
					this.cbxTable.Items.AddRange(tableNames.ToArray());
					this.cbxTable.SelectedIndex = 0;	
				}else if (tableNames != null){
					Log("数据库中表的数据为空。");
				}
			}catch(Exception ex){
				MsgBox.Show(ex.Message, Msg.Error); 
			}finally{
				this.Cursor = Cursors.Default;
			}
		}			
		private void btnImport_Click(object sender, EventArgs e)
		{
			try{
				// Clearing first matters: the batch file is later saved from this box and must
				// hold only the script.
				this.outputRichTextBox.Text = string.Empty;
								
				//检查文件是否存在
				this.setconfig();
				this.imageFileName = txtImage.Text;
				if (!File.Exists(imageFileName)) {
					Log("文件不存在:" + imageFileName);
					return;
				}					
				string binDir = System.IO.Path.Combine(AlbeTroGlobal.PostGisDir, "bin");
				// The script sets the same variables as setconfig but PGPASSWORD, so psql finds the
				// bin directory and host; the password stays in this process's environment, which
				// the script inherits, and is written neither to r2p.bat nor to the log.
				string strHeader = 
					"set PGHOME="+AlbeTroGlobal.PostGisDir + Environment.NewLine +
					"set PATH="+binDir+";%path%" + Environment.NewLine +
					"set PGHOST="+AlbeTroGlobal.PostGisServer + Environment.NewLine +
					"set PGCLIENTENCODING=GBK" + Environment.NewLine ;
				
				// raster2pgsql emits SQL that psql runs: -I builds a spatial index, -C adds raster
				// constraints, -M vacuums and analyzes, and -F adds a column with the file name.
				string sqlCommand = "raster2pgsql -I -C -M FILE -F TABLE | psql -h HOST -p PORT -U USERNAME -d DATABASE";
				sqlCommand = sqlCommand.Replace("FILE","\"" + imageFileName + "\"");
				sqlCommand = sqlCommand.Replace("HOST", AlbeTroGlobal.PostGisServer);
				sqlCommand = sqlCommand.Replace("PORT", AlbeTroGlobal.PostGisPort);
				sqlCommand = sqlCommand.Replace("USERNAME", AlbeTroGlobal.PostGisUser);
				sqlCommand = sqlCommand.Replace("PWD", AlbeTroGlobal.PostGisPwd);
				sqlCommand = sqlCommand.Replace("DATABASE", AlbeTroGlobal.PostGisDatabase);		
				sqlCommand = sqlCommand.Replace("TABLE", "\"" + Path.GetFileName(imageFileName).Replace(".", "_") + "\"");

				sqlCommand = strHeader + sqlCommand ;
								
				string strResult = string.Empty;
				string batchName = System.IO.Path.Combine(shapeDir, "r2p.bat");
				Log(sqlCommand);
				// The batch file is written from the log box, so its whole content is the one Log
				// just above, after the clear at the top of this method; any Log added between the
				// two would become a line of the script.
				outputRichTextBox.SaveFile(batchName, RichTextBoxStreamType.PlainText);
				
				// Runs the script in shapeDir and logs its captured output.
				Helper.RunCommand(batchName, out strResult, shapeDir);
				Log(strResult);
			}catch(Exception ex){
				MsgBox.Show(ex.Message, Msg.Error); 
			}finally{
				// The cursor is reset here, although this handler never sets a wait cursor.
				this.Cursor = Cursors.Default;
			}
		}		
		void BtnOKClick(object sender, EventArgs e)
		{
			this.Close();
		}
		#endregion
		
		/// <summary>
		/// 导出数据文件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void btnLoad_Click(object sender, EventArgs e)
		{
			// Nothing happens until a table is picked in the combo box.
			if (this.cbxTable.SelectedItem == null) return;
			this.outputRichTextBox.Text = string.Empty;
			
			var bytes = new byte[0];
			try {
				string connString = "User ID="+AlbeTroGlobal.PostGisUser+";Password="+AlbeTroGlobal.PostGisPwd+";Server="+AlbeTroGlobal.PostGisServer+";Port="+AlbeTroGlobal.PostGisPort+";Database="+AlbeTroGlobal.PostGisDatabase+";";
				string suffix = ".tif";
				using (NpgsqlConnection conn = new NpgsqlConnection(connString)) {
					conn.Open ();
										
					// Sent in the same command text as the query, so the GDAL driver setting holds
					// for this session when ST_AsGDALRaster runs.
					string sqlgdal = "SET postgis.gdal_enabled_drivers = 'ENABLE_ALL';" + "\r\n";
					
					// Double quotes inside the name are doubled, so the name is quoted as an
					// identifier and cannot end the quoting early.
					string quotedTable = "\"" + this.cbxTable.SelectedItem.ToString().Replace("\"", "\"\"") + "\"";
					// ST_Union merges all tiles in the rast column into one raster, and
					// ST_AsGDALRaster encodes it as GeoTIFF bytes, which arrive as a single bytea
					// value.
					string sql = sqlgdal + "select ST_AsGDALRaster(st_union(rast), 'GTiff') from " + quotedTable + ";";
					Log(sql);

					using (var command = new NpgsqlCommand(sql, conn)) {					
						bytes = (byte[])command.ExecuteScalar();
					}
					
					conn.Close ();
				}
				
				// write out the file
				if (bytes != null) {
					// Output goes to the app temp folder named after the table, e.g. table utm_tif
					// gives utm_tif.tif.
					string filePath = System.IO.Path.Combine(AlbeTroView.AppTempDir, this.cbxTable.SelectedItem.ToString() + suffix);
					System.IO.File.WriteAllBytes(filePath, bytes);
					Log("成功导出文件：" + filePath);
				}			
			} catch (Exception ex) {
				// Any error, including a failed cast when the query yields no value, only ends up
				// as a line in the log.
				bytes = null;
				
				Log(ex.Message);
			}
		}		
		/// <summary>
		/// Reads a fixed file, stores its bytes as Base64 text together with a new GUID and the
		/// path, and logs OK when a row was inserted.
		/// </summary>
		void btnImportRaw_Click(object sender, EventArgs e)
		{
			try{
				this.cbxTable.Items.Clear();
				this.Cursor = Cursors.WaitCursor;
				string connString = "User ID="+AlbeTroGlobal.PostGisUser+";Password="+AlbeTroGlobal.PostGisPwd+";Server="+AlbeTroGlobal.PostGisServer+";Port="+AlbeTroGlobal.PostGisPort+";Database="+AlbeTroGlobal.PostGisDatabase+";";
				Log("连接数据库...");
				if (!AlbeTroPgHelper.ConnectToDataBase(connString)) {
					Log("无法连接到数据库!");
					return;
				}
				Log("已经连上数据库。");
				
				var imagefilename = @"D:\PipeGIS\examples\tif\utm.tif";
				byte[] bytes = FileHelper.FileToByte(imagefilename);
				
				//编码形成Base64字符串
				string tempBase64 = Convert.ToBase64String(bytes);			

				// The insert has no column list, so RAW's columns must be id, name and content in
				// that order; the unquoted name folds to lower case in PostgreSQL.
				String sql = @"insert into RAW values(@id, @name, @content);";
				using (NpgsqlConnection conn = new NpgsqlConnection(connString)) {
					conn.Open ();
					var command = new NpgsqlCommand(sql, conn);
					NpgsqlParameter[] parms = new NpgsqlParameter[] { 
						new NpgsqlParameter("@id", System.Data.DbType.String, 200){ Value = Guid.NewGuid().ToString()},
						new NpgsqlParameter("@name", NpgsqlDbType.Text){ Value = imagefilename},
						new NpgsqlParameter("@content", NpgsqlDbType.Text){ Value = tempBase64}
					};
					command.Parameters.Add(parms[0]);
					command.Parameters.Add(parms[1]);
					command.Parameters.Add(parms[2]);
					if (command.ExecuteNonQuery() > 0) {
						Log("OK");
					}
					else{
						Log("Error");
					}
					conn.Close ();
				}
			}catch(Exception ex){
				MsgBox.Show(ex.Message, Msg.Error); 
			}finally{
				this.Cursor = Cursors.Default;
			}

		}
		/// <summary>
		/// Reads the content of one fixed id from RAW, decodes the Base64 back to bytes and writes
		/// them to a fixed path; if no row matches, ExecuteScalar returns null and the decoding
		/// throws, which ends in the error box.
		/// </summary>
		void btnExportRaw_Click(object sender, EventArgs e)
		{
			try{
				this.cbxTable.Items.Clear();
				this.Cursor = Cursors.WaitCursor;
				string connString = "User ID="+AlbeTroGlobal.PostGisUser+";Password="+AlbeTroGlobal.PostGisPwd+";Server="+AlbeTroGlobal.PostGisServer+";Port="+AlbeTroGlobal.PostGisPort+";Database="+AlbeTroGlobal.PostGisDatabase+";";
				Log("连接数据库...");
				if (!AlbeTroPgHelper.ConnectToDataBase(connString)) {
					Log("无法连接到数据库!");
					return;
				}
				Log("已经连上数据库。");
				
				var bytes = new byte[0];
				
				using (NpgsqlConnection conn = new NpgsqlConnection(connString)) {
					conn.Open ();
					string sql = "select content from RAW where id = '175d76ee-4b92-4522-a165-0f4b37a50b31'";
					Log(sql);
					using (var command = new NpgsqlCommand(sql, conn)) {
						string content = (string)command.ExecuteScalar();
						
						//解码成字节流
						bytes = Convert.FromBase64String(content);
					}
					conn.Close ();
				}
				
				// write out the file
				if (bytes != null) {
					string file = @"d:\download\utm.tif";
					File.WriteAllBytes(file, bytes);
					Log("成功导出文件：" + file);
				}			
			}catch(Exception ex){
				MsgBox.Show(ex.Message, Msg.Error); 
			}finally{
				this.Cursor = Cursors.Default;
			}
		}
						
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed resources are released when disposing; the base class then disposes the
			// controls.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Forms Designer generated code
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.shpLabel = new System.Windows.Forms.Label();
			this.txtImage = new System.Windows.Forms.TextBox();
			this.shpFileButton = new System.Windows.Forms.Button();
			this.outputRichTextBox = new System.Windows.Forms.RichTextBox();
			this.btnImport = new System.Windows.Forms.Button();
			this.cbxTable = new System.Windows.Forms.ComboBox();
			this.lblTable = new System.Windows.Forms.Label();
			this.btnLoad = new System.Windows.Forms.Button();
			this.btnImportRaw = new System.Windows.Forms.Button();
			this.btnExportRaw = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnOK.Location = new System.Drawing.Point(537, 404);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 26);
			this.btnOK.TabIndex = 23;
			this.btnOK.Text = "关闭";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.BtnOKClick);
			// 
			// shpLabel
			// 
			this.shpLabel.AutoSize = true;
			this.shpLabel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.shpLabel.Location = new System.Drawing.Point(12, 15);
			this.shpLabel.Name = "shpLabel";
			this.shpLabel.Size = new System.Drawing.Size(70, 14);
			this.shpLabel.TabIndex = 25;
			this.shpLabel.Text = "影像文件:";
			// 
			// txtImage
			// 
			this.txtImage.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.txtImage.Location = new System.Drawing.Point(88, 10);
			this.txtImage.Name = "txtImage";
			this.txtImage.Size = new System.Drawing.Size(357, 23);
			this.txtImage.TabIndex = 26;
			this.txtImage.Text = "D:\\PipeGIS\\examples\\tif\\utm.tif";
			// 
			// shpFileButton
			// 
			this.shpFileButton.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.shpFileButton.Location = new System.Drawing.Point(451, 9);
			this.shpFileButton.Name = "shpFileButton";
			this.shpFileButton.Size = new System.Drawing.Size(75, 25);
			this.shpFileButton.TabIndex = 27;
			this.shpFileButton.Text = "...";
			this.shpFileButton.UseVisualStyleBackColor = true;
			this.shpFileButton.Click += new System.EventHandler(this.shpFileButton_Click);
			// 
			// outputRichTextBox
			// 
			this.outputRichTextBox.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.outputRichTextBox.Location = new System.Drawing.Point(12, 71);
			this.outputRichTextBox.Name = "outputRichTextBox";
			// The batch file is saved from this box: wrapped lines must not be saved as separate lines.
			this.outputRichTextBox.WordWrap = false;
			this.outputRichTextBox.Size = new System.Drawing.Size(600, 327);
			this.outputRichTextBox.TabIndex = 31;
			this.outputRichTextBox.Text = "";
			// 
			// btnImport
			// 
			this.btnImport.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnImport.Location = new System.Drawing.Point(532, 8);
			this.btnImport.Name = "btnImport";
			this.btnImport.Size = new System.Drawing.Size(80, 26);
			this.btnImport.TabIndex = 35;
			this.btnImport.Text = "导入数据";
			this.btnImport.UseVisualStyleBackColor = true;
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			// 
			// cbxTable
			// 
			this.cbxTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbxTable.FormattingEnabled = true;
			this.cbxTable.Location = new System.Drawing.Point(102, 42);
			this.cbxTable.Name = "cbxTable";
			this.cbxTable.Size = new System.Drawing.Size(121, 24);
			this.cbxTable.TabIndex = 39;
			// 
			// lblTable
			// 
			this.lblTable.AutoSize = true;
			this.lblTable.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lblTable.Location = new System.Drawing.Point(12, 46);
			this.lblTable.Name = "lblTable";
			this.lblTable.Size = new System.Drawing.Size(84, 14);
			this.lblTable.TabIndex = 40;
			this.lblTable.Text = "PostGIS 表:";
			// 
			// btnLoad
			// 
			this.btnLoad.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnLoad.Location = new System.Drawing.Point(451, 40);
			this.btnLoad.Name = "btnLoad";
			this.btnLoad.Size = new System.Drawing.Size(161, 26);
			this.btnLoad.TabIndex = 41;
			this.btnLoad.Text = "导出数据";
			this.btnLoad.UseVisualStyleBackColor = true;
			this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
			// 
			// btnImportRaw
			// 
			this.btnImportRaw.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnImportRaw.Location = new System.Drawing.Point(175, 404);
			this.btnImportRaw.Name = "btnImportRaw";
			this.btnImportRaw.Size = new System.Drawing.Size(157, 26);
			this.btnImportRaw.TabIndex = 42;
			this.btnImportRaw.Text = "导入文件";
			this.btnImportRaw.UseVisualStyleBackColor = true;
			this.btnImportRaw.Visible = false;
			this.btnImportRaw.Click += new System.EventHandler(this.btnImportRaw_Click);
			// 
			// btnExportRaw
			// 
			this.btnExportRaw.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnExportRaw.Location = new System.Drawing.Point(338, 404);
			this.btnExportRaw.Name = "btnExportRaw";
			this.btnExportRaw.Size = new System.Drawing.Size(157, 26);
			this.btnExportRaw.TabIndex = 43;
			this.btnExportRaw.Text = "导出文件";
			this.btnExportRaw.UseVisualStyleBackColor = true;
			this.btnExportRaw.Visible = false;
			this.btnExportRaw.Click += new System.EventHandler(this.btnExportRaw_Click);
			// 
			// Image2PgForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(624, 442);
			this.Controls.Add(this.btnExportRaw);
			this.Controls.Add(this.btnImportRaw);
			this.Controls.Add(this.btnLoad);
			this.Controls.Add(this.lblTable);
			this.Controls.Add(this.cbxTable);
			this.Controls.Add(this.btnImport);
			this.Controls.Add(this.outputRichTextBox);
			this.Controls.Add(this.shpFileButton);
			this.Controls.Add(this.txtImage);
			this.Controls.Add(this.shpLabel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Image2PgForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "导入影像数据";
			this.Load += new System.EventHandler(this.Image2PgForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
