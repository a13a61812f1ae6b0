/*
 * Lists the PostGIS tables in the public schema and exports a chosen one to a shapefile by running
 * pgsql2shp from a generated batch file. On load, FetchPostGisTableNames checks the connection and
 * fills the table box through GetTableNames. The export button calls PostGisToShape. It writes the
 * escaped set and command lines into outputRichTextBox, saves that box as p2s.bat in the output
 * folder, runs it and deletes it. It then copies a fixed .prj beside the .shp and can add the
 * layer to the map view. The shape* fields are overwritten on each export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Text;
using Npgsql;

namespace AlbeTro
{
	public class Pg2ShpForm : Form
	{
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label shpLabel;
        private System.Windows.Forms.TextBox txtShp;
        private System.Windows.Forms.Button shpFileButton;
        private System.Windows.Forms.RichTextBox outputRichTextBox;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.ComboBox cbxTable;
        private System.Windows.Forms.Label lblTable;
        /// <summary>
        /// Set by each export to the full path of the .shp, for example D:\out\roads.shp for folder
        /// D:\out and table roads.
        /// </summary>
        public string shapeFileName = string.Empty;
        private string sqlFileName = string.Empty;
        private string shapeDir = string.Empty;
        private string shapeTable = string.Empty;
        
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public Pg2ShpForm()
		{
			InitializeComponent();
			
			// Pg2ShpForm_Load keeps this folder; it falls back to the temp folder beside the
			// startup folder only when no folder is given.
			txtShp.Text = AlbeTroView.AppTempDir;
			if (!Directory.Exists(AlbeTroView.AppTempDir))
				Directory.CreateDirectory(AlbeTroView.AppTempDir);
		}
		
		/// <summary>
		/// Unlike the parameterless constructor, this one does not create the given folder.
		/// </summary>
		public Pg2ShpForm(string shpfileDir)
		{
			InitializeComponent();
			txtShp.Text = shpfileDir;
		}
		
		void Pg2ShpForm_Load(object sender, EventArgs e)
		{
			DirectoryInfo info = new DirectoryInfo(Application.StartupPath);
			// The fallback is a temp folder in the parent of the startup folder, e.g. C:\App\bin
			// gives C:\App\temp.
			string temp = info.Parent.FullName + @"\temp";
			if (string.IsNullOrEmpty(txtShp.Text))
				txtShp.Text = temp;
			
			// The connection is checked as the dialog opens, so a failure shows in the log box at
			// once.
			FetchPostGisTableNames();
		}
		
		void setconfig()
		{
			string path = Environment.GetEnvironmentVariable("PATH");
			string bin = Path.Combine(AlbeTroGlobal.PostGisDir , @"bin");
			// PostGIS bin goes first so its tools are found before any copies elsewhere on PATH;
			// these values are inherited by processes started afterwards.
			path = bin + Path.PathSeparator + path;
			
			//环境设置
			Environment.SetEnvironmentVariable("PATH", path);
			Environment.SetEnvironmentVariable("PGHOME", AlbeTroGlobal.PostGisDir);
			Environment.SetEnvironmentVariable("PGHOST", AlbeTroGlobal.PostGisServer);
			Environment.SetEnvironmentVariable("PGPASSWORD", AlbeTroGlobal.PostGisPwd);
			// PGCLIENTENCODING is set by the batch file only: Npgsql would take it for every
			// connection of this process and send GBK text as UTF-8.
		}
		
		void Log(string s)
		{
			try{
				// The log box is also the source of the batch file, so every logged line ends with
				// a newline.
				outputRichTextBox.Text = outputRichTextBox.Text + s + Environment.NewLine;  
				outputRichTextBox.Select(outputRichTextBox.Text.Length, outputRichTextBox.Text.Length); 
				outputRichTextBox.ScrollToCaret();  
				
				// Pumps pending messages so each line shows during a long export on the UI thread.
				Application.DoEvents();
			}
			catch{}
		}
		
		/// <summary>
		/// 转义批处理文件中的文本，使cmd按字面处理其中的字符。
		/// </summary>
		internal static string EscapeBatch(string value)
		{
			StringBuilder sb = new StringBuilder();
			// A null value gives an empty result.
			foreach (char c in value ?? string.Empty)
			{
				if (c == '\r' || c == '\n')
					continue;
				// A percent sign is doubled and the cmd metacharacters get a caret, so a&b%c
				// becomes a^&b%%c.
				if (c == '%')
					sb.Append("%%");
				else if ("^&|<>()\"".IndexOf(c) >= 0)
					sb.Append('^').Append(c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// 将值作为单个命令行参数加引号，并转义后写入批处理文件。
		/// </summary>
		internal static string QuoteArg(string value)
		{
			// Quotes by the Windows argument rules, then escapes for cmd. A backslash run counts
			// only before a quote or the closing quote, where it is doubled. For example C:\out\
			// becomes "C:\out\\" and then ^"C:\out\\^".
			StringBuilder sb = new StringBuilder("\"");
			int backslashes = 0;
			foreach (char c in value ?? string.Empty)
			{
				if (c == '\\')
				{
					backslashes++;
					continue;
				}
				// A run of n backslashes before a quote becomes 2n+1, so a"b becomes a\"b inside
				// the quotes.
				if (c == '"')
					sb.Append('\\', backslashes * 2 + 1);
				else
					sb.Append('\\', backslashes);
				backslashes = 0;
				sb.Append(c);
			}
			sb.Append('\\', backslashes * 2);
			sb.Append('"');
			return EscapeBatch(sb.ToString());
		}
		
		void shpFileButton_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog fbd = new FolderBrowserDialog();
			if(fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				txtShp.Text = fbd.SelectedPath;
		}
		
		/// <summary>
		/// 获取PostGis数据库中的表名称。
		/// </summary>
		/// <param name="connectionString"></param>
		/// <returns>返回字符串列表，其中包含数据库中所用表的名称。</returns>
		public IList<string> GetTableNames(string connectionString)
		{
			// Only tables in the public schema are listed, and spatial_ref_sys is left out. The
			// result is null on any error, whose message is logged, and empty when no other table
			// exists.
			try{
				List<string> retValue = new List<string>();
	
				using(NpgsqlConnection conn = new NpgsqlConnection(connectionString))
				{
					conn.Open();
					
					//查询pg_tables
					string sqlCmd = "select tablename from pg_tables where schemaname = 'public';"; 
					using(var command = new NpgsqlCommand(sqlCmd, conn))
					using(NpgsqlDataReader dr = command.ExecuteReader()) 
					{
						// The system table spatial_ref_sys is skipped; all other public tables are
						// kept.
						while(dr.Read()){
							string sysTable = "spatial_ref_sys";
							string tablename = dr.GetString(0);
							if(tablename != sysTable)
								retValue.Add(tablename);
						}
					}
					Log(sqlCmd);
					
					
					// Close connection
	                conn.Close();
				}
				
				return retValue;
			}
			catch(Exception ex){
				Log(ex.Message);
				return null;
			}
		}
		
		void FetchPostGisTableNames()
		{	
			try{
				cbxTable.Items.Clear();
				
				this.Cursor = Cursors.WaitCursor;
				// Built from the global settings; the same values feed the pgsql2shp arguments in
				// the first PostGisToShape overload.
				string connString = "User ID="+ AlbeTroGlobal.PostGisUser + ";Password=" + AlbeTroGlobal.PostGisPwd + ";Server=" + AlbeTroGlobal.PostGisServer + ";Port=" + AlbeTroGlobal.PostGisPort + ";Database=" + AlbeTroGlobal.PostGisDatabase + ";";
				
				Log("连接数据库...");
				if(!AlbeTroPgHelper.ConnectToDataBase(connString))
				{
					Log("无法连接到数据库!");
					return;
				}
				Log("已经连上数据库。");
				IList<string> tables = GetTableNames(connString);
				// A null list from a query error leaves the box empty, as does an empty list;
				// otherwise the first table is selected.
				if(tables != null && tables.Count > 0)
				{
					cbxTable.Items.AddRange(tables.ToArray());
					cbxTable.SelectedIndex = 0;
				}
			}
			catch(Exception ex)
			{
				MsgBox.Show(ex.Message,Msg.Error);
			}
			finally
			{
				// Also runs on the early return after a failed connection, so the wait cursor is
				// always reset.
				this.Cursor = Cursors.Default;
			}
		}

		
		void btnExport_Click(object sender, EventArgs e)
		{
			try{
				if(cbxTable.SelectedItem == null)
				{
					MsgBox.Show("输出文件为空，需要选择一个表名作为输出文件名！", Msg.Error);
					return;
				}
				
				if(!Directory.Exists(txtShp.Text))
				{
					MsgBox.Show("输出目录不存在！", Msg.Error);
					return;
				}
				
				if (string.IsNullOrEmpty(cbxTable.SelectedItem.ToString()))
				{
					MsgBox.Show("输出文件为空，需要选择一个表名作为输出文件名！", Msg.Error);
					return;
				}
				
				// Only used for the overwrite prompt; PostGisToShape builds the same path again
				// from the folder and table name.
				shapeFileName = Path.Combine(txtShp.Text, cbxTable.SelectedItem.ToString() + @".shp");
				if(File.Exists(shapeFileName))
				{
					DialogResult dr = MessageBox.Show(null, shapeFileName + "\r\n文件已存在，是否覆盖？", "提示信息",
					                                  MessageBoxButtons.YesNo, MessageBoxIcon.Question,
					                                  MessageBoxDefaultButton.Button1);
					if(dr != DialogResult.Yes)
					{
						return;
					}
				}

				
				this.Cursor = Cursors.WaitCursor;				
				// Clearing first means the batch file saved from this box holds only the script
				// lines.
				outputRichTextBox.Text = string.Empty;
				
				// The empty string only reaches AddLayer; the export itself uses the global
				// settings.
				string postGisConString = "";
				this.PostGisToShape(postGisConString, txtShp.Text, cbxTable.SelectedItem.ToString());
			}
			catch(Exception ex){
				MsgBox.Show(ex.Message,Msg.Error);
			}
			finally{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Exports using the global connection settings, without a port argument. conStr is used
		/// only when adding the layer to the map. Returns false when pgsql2shp fails, and logs the
		/// message on any exception.
		/// </summary>
		public bool PostGisToShape(string conStr, string shapeOutputDir, string shapeTableName, bool addShapeToMap = true)
		{
			try{
				// These fields hold the last export's target until the next call.
				shapeDir = shapeOutputDir;
				shapeTable = shapeTableName;
				shapeFileName = Path.Combine(shapeDir, shapeTable + @".shp");
				sqlFileName =  Path.ChangeExtension(shapeFileName, ".sql");
				
				setconfig();				
				string binDir = Path.Combine(AlbeTroGlobal.PostGisDir, "bin");
				
				// %path% is left unescaped so cmd expands it to the inherited PATH.
				// PGCLIENTENCODING is set here, for the child only.
				string setLines = "set PGHOME=" + EscapeBatch(AlbeTroGlobal.PostGisDir) + System.Environment.NewLine +
					"set PATH=" + EscapeBatch(binDir) + ";%path%" + System.Environment.NewLine +
					"set PGHOST=" + EscapeBatch(AlbeTroGlobal.PostGisServer) + System.Environment.NewLine +
					"set PGPASSWORD=" + EscapeBatch(AlbeTroGlobal.PostGisPwd) + System.Environment.NewLine +
					"set PGCLIENTENCODING=GBK" + System.Environment.NewLine;



				
				//输出SQL
				string sqlscript = "pgsql2shp -f " + QuoteArg(shapeFileName) +
					" -h " + QuoteArg(AlbeTroGlobal.PostGisServer) +
					" -u " + QuoteArg(AlbeTroGlobal.PostGisUser) +
					" -P " + QuoteArg(AlbeTroGlobal.PostGisPwd) +
					" " + QuoteArg(AlbeTroGlobal.PostGisDatabase) +
					" " + QuoteArg("public." + shapeTable);
				// The set lines come first so pgsql2shp runs with the PostGIS environment and GBK
				// client encoding.
				sqlscript = setLines + sqlscript;
				string retStr = string.Empty;
				string tmpbat = Path.Combine(shapeDir, "p2s.bat");
				Log(sqlscript);
				// The whole box text, script plus trailing newline, becomes p2s.bat in the output
				// folder.
				outputRichTextBox.SaveFile(tmpbat, RichTextBoxStreamType.PlainText);
				// Runs with the output folder as working directory; the exit code decides success.
				int exitCode = Helper.RunCommand(tmpbat, out retStr, shapeDir);
				Log(retStr);
				File.Delete(tmpbat);
				// A failed export stops here: no .prj is copied and no layer is added.
				if(exitCode != 0)
					return false;

				DirectoryInfo info = new DirectoryInfo(Application.StartupPath);
				
				//复制投影文件到输出的shapefile目录
				string destPrj = Path.Combine(shapeDir, shapeTable + @".prj");
				// The .prj comes from the examples folder under the parent of the startup folder,
				// not from the table's SRID.
				string srcPrj = info.Parent.FullName + @"\examples\CGCS2000\geographic\China Geodetic Coordinate System 2000.prj";
				// An old .prj is removed first because File.Copy does not overwrite. If the source
				// is missing, Copy throws: the shapefile stays but false is returned.
				File.Delete(destPrj);
				File.Copy(srcPrj, destPrj);
				
				Log(shapeFileName);
				
				// The layer is added only after the .prj is in place.
				if(addShapeToMap)
				{
					AlbeTroView v = AlbeTroService.GetAlbeTroView();
					v.AddLayer(shapeFileName, conStr);
				}
				
				return true;
			}
			catch(Exception ex){
				Log(ex.Message);
				return false;
			}

		}
		
		/// <summary>
		/// PostGIS导出SHPfile文件
		/// </summary>
		/// <param name="ld"></param>
		/// <param name="conStr"></param>
		/// <param name="shapeOutputDir"></param>
		/// <param name="shapeTableName"></param>
		/// <param name="addShapeToMap"></param>
		/// <returns></returns>
		public bool PostGisToShape(LinkDbNode ld, string conStr, string shapeOutputDir, string shapeTableName, bool addShapeToMap = true)
		{
			// Same flow as the other overload, but host, port, user, password and database come
			// from ld, and -p passes the port.
			try{
				shapeDir = shapeOutputDir;
				shapeTable = shapeTableName;
				shapeFileName = Path.Combine(shapeDir, shapeTable + @".shp");
				sqlFileName =  Path.ChangeExtension(shapeFileName, ".sql");
				
				setconfig();				
				string binDir = Path.Combine(AlbeTroGlobal.PostGisDir, "bin");
				
				string setLines = "set PGHOME=" + EscapeBatch(AlbeTroGlobal.PostGisDir) + System.Environment.NewLine +
					"set PATH=" + EscapeBatch(binDir) + ";%path%" + System.Environment.NewLine +
					"set PGHOST=" + EscapeBatch(AlbeTroGlobal.PostGisServer) + System.Environment.NewLine +
					"set PGPASSWORD=" + EscapeBatch(AlbeTroGlobal.PostGisPwd) + System.Environment.NewLine +
					"set PGCLIENTENCODING=GBK" + System.Environment.NewLine;

				//输出SQL
				string sqlscript = "pgsql2shp -f " + QuoteArg(shapeFileName) +
					" -h " + QuoteArg(ld.Server) +
					" -p " + QuoteArg(ld.Port) +
					" -u " + QuoteArg(ld.User) +
					" -P " + QuoteArg(ld.Pwd) +
					" " + QuoteArg(ld.Database) +
					" " + QuoteArg("public." + shapeTable);
				sqlscript = setLines + sqlscript;
				string retStr = string.Empty;
				string tmpbat = Path.Combine(shapeDir, "p2s.bat");
				Log(sqlscript);
				outputRichTextBox.SaveFile(tmpbat, RichTextBoxStreamType.PlainText);
				int exitCode = Helper.RunCommand(tmpbat, out retStr, shapeDir);
				// On failure a warning box is shown and the tool output is not logged.
				if(exitCode != 0)
				{
					File.Delete(tmpbat);
					MsgBox.Show(KR.Get("无法连接数据库获取到图层数据，请检查配置并重试!"), Msg.Warning);
					return false;
				}
				
				Log(retStr);
				File.Delete(tmpbat);

				DirectoryInfo info = new DirectoryInfo(Application.StartupPath);
				
				//复制投影文件到输出的shapefile目录
				string destPrj = Path.Combine(shapeDir, shapeTable + @".prj");
				string srcPrj = info.Parent.FullName + @"\examples\CGCS2000\geographic\China Geodetic Coordinate System 2000.prj";
				File.Delete(destPrj);
				File.Copy(srcPrj, destPrj);
				
				Log(shapeFileName);
				
				if(addShapeToMap)
				{
					AlbeTroView v = AlbeTroService.GetAlbeTroView();
					v.AddLayer(shapeFileName, conStr);
				}
				
				return true;
			}
			catch(Exception ex){
				Log(ex.Message);
				return false;
			}

		}
		
		void btnOK_Click(object sender, EventArgs e)
		{
			// btnOK also has DialogResult OK, so a modal caller sees OK when the dialog is closed
			// this way.
			this.Close();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// The text given to txtShp here is replaced by either constructor right after this call.
		/// </summary>
		void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.shpLabel = new System.Windows.Forms.Label();
			this.txtShp = new System.Windows.Forms.TextBox();
			this.shpFileButton = new System.Windows.Forms.Button();
			this.outputRichTextBox = new System.Windows.Forms.RichTextBox();
			this.btnExport = new System.Windows.Forms.Button();
			this.cbxTable = new System.Windows.Forms.ComboBox();
			this.lblTable = new System.Windows.Forms.Label();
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
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// shpLabel
			// 
			this.shpLabel.AutoSize = true;
			this.shpLabel.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.shpLabel.Location = new System.Drawing.Point(9, 14);
			this.shpLabel.Name = "shpLabel";
			this.shpLabel.Size = new System.Drawing.Size(105, 14);
			this.shpLabel.TabIndex = 25;
			this.shpLabel.Text = "输出SHP的目录:";
			// 
			// txtShp
			// 
			this.txtShp.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.txtShp.Location = new System.Drawing.Point(123, 11);
			this.txtShp.Name = "txtShp";
			this.txtShp.Size = new System.Drawing.Size(408, 23);
			this.txtShp.TabIndex = 26;
			this.txtShp.Text = "D:\\PipeGIS\\temp";
			// 
			// shpFileButton
			// 
			this.shpFileButton.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.shpFileButton.Location = new System.Drawing.Point(537, 10);
			this.shpFileButton.Name = "shpFileButton";
			this.shpFileButton.Size = new System.Drawing.Size(75, 24);
			this.shpFileButton.TabIndex = 27;
			this.shpFileButton.Text = "...";
			this.shpFileButton.UseVisualStyleBackColor = true;
			this.shpFileButton.Click += new System.EventHandler(this.shpFileButton_Click);
			// 
			// outputRichTextBox
			// 
			this.outputRichTextBox.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.outputRichTextBox.Location = new System.Drawing.Point(9, 72);
			this.outputRichTextBox.Name = "outputRichTextBox";
			// The batch file is saved from this box: wrapped lines must not be saved as separate lines.
			this.outputRichTextBox.WordWrap = false;
			this.outputRichTextBox.Size = new System.Drawing.Size(603, 326);
			this.outputRichTextBox.TabIndex = 31;
			this.outputRichTextBox.Text = "";
			// 
			// btnExport
			// 
			this.btnExport.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.btnExport.Location = new System.Drawing.Point(455, 40);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(157, 26);
			this.btnExport.TabIndex = 35;
			this.btnExport.Text = "导出SHP";
			this.btnExport.UseVisualStyleBackColor = true;
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// cbxTable
			// 
			this.cbxTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbxTable.FormattingEnabled = true;
			this.cbxTable.Location = new System.Drawing.Point(99, 42);
			this.cbxTable.Name = "cbxTable";
			this.cbxTable.Size = new System.Drawing.Size(121, 24);
			this.cbxTable.TabIndex = 39;
			// 
			// lblTable
			// 
			this.lblTable.AutoSize = true;
			this.lblTable.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lblTable.Location = new System.Drawing.Point(9, 46);
			this.lblTable.Name = "lblTable";
			this.lblTable.Size = new System.Drawing.Size(84, 14);
			this.lblTable.TabIndex = 40;
			this.lblTable.Text = "PostGIS 表:";
			// 
			// Pg2ShpForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(624, 442);
			this.Controls.Add(this.lblTable);
			this.Controls.Add(this.cbxTable);
			this.Controls.Add(this.btnExport);
			this.Controls.Add(this.outputRichTextBox);
			this.Controls.Add(this.shpFileButton);
			this.Controls.Add(this.txtShp);
			this.Controls.Add(this.shpLabel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Pg2ShpForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PostGIS图层导出到SHP文件";
			this.Load += new System.EventHandler(this.Pg2ShpForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
