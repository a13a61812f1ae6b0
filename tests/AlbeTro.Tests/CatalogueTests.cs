/*
 * Drives the catalogue tree pad with simulated node clicks and context-menu choices on the UI
 * thread, then checks the tree, the map and a live PostgreSQL database that the test queries
 * directly through Npgsql. The constructor writes the PostGIS options into the property service
 * and reloads them into AlbeTroGlobal before every test. Each test then writes a DataTree.xml with
 * LoadTree, finds nodes by their text with Node, and runs items with Menu. A command that opens a
 * modal form is answered by a WorkbenchFixture.OnDialog handler that is set just before the action
 * and cleared in a finally, so it never carries over into the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlbeTro;
using AlbeTro.PostGIS;
using AlbeTro.Resources.DialogForm;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Topology;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using Npgsql;
using Xunit;

namespace AlbeTro.Tests
{
	/// <summary>
	/// Jobs 41-45: the catalogue tree pad, its PostGIS links, the export form, saving into PostGIS and the options
	/// dialog, against the PostgreSQL + PostGIS server that .ci/run starts (localhost:5432, database pipe).
	/// </summary>
	[Collection("Workbench")]
	public class CatalogueTests
	{
		/// <summary>
		/// Used only by the Sql helper and by the one direct import that is given an explicit
		/// connection string; the tree and the forms read their server settings from the options
		/// the constructor stores.
		/// </summary>
		const string Conn = "User ID=postgres;Password=postgres;Server=localhost;Port=5432;Database=pipe;";
		/// <summary>
		/// xUnit builds a new instance for every test, so every test gets its own empty temp folder
		/// and the DataTree.xml and shapefiles of one test never meet those of another.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "catalogue-tests-" + Guid.NewGuid().ToString("N"));

		public CatalogueTests()
		{
			Directory.CreateDirectory(dir);
			// The settings the options dialog writes, pointed at the local server.
			WorkbenchFixture.Run(() => {
				Properties p = PropertyService.Get(InfoVistaOptionDialog.InfoVistaProperty, new Properties());
				// PostGIS saving starts switched off; Job44 turns it on only around its own save
				// and switches it off again in a finally.
				p.Set("InfoVista.IsPostGIS", "False");
				p.Set("InfoVista.PostGisDir", "/usr");
				p.Set("InfoVista.PostGisUser", "postgres");
				p.Set("InfoVista.PostGisPwd", "postgres");
				p.Set("InfoVista.PostGisServer", "localhost");
				p.Set("InfoVista.PostGisPort", "5432");
				p.Set("InfoVista.PostGisDatabase", "pipe");
				// Reloads the stored properties so that AlbeTroGlobal holds these values before
				// any tree item or form reads them.
				AlbeTroGlobal.ReadSetting();
			});
		}

		// --- helpers ---

		/// <summary>A line shapefile with a Chinese NAME and a DN column, written by the program's FeatureSet.</summary>
		string MakeShapefile(string folder, string name)
		{
			// The program's own FeatureSet writes the shapefile, so the import path reads the same
			// files, including the .cpg, that the program produces.
			var fs = new FeatureSet(FeatureType.Line);
			fs.DataTable.Columns.Add("NAME", typeof(string));
			fs.DataTable.Columns.Add("DN", typeof(int));
			// The order matters: the tests read 主管A as the row with the lowest gid and 支管B as the
			// row with the highest gid after an import.
			var pipes = new[] { new { N = "主管A", D = 300, X = 116.30 }, new { N = "支管B", D = 150, X = 116.35 } };
			foreach (var p in pipes) {
				// Each pipe is a two-point line from (X, 39.90) to (X + 0.02, 39.92); for example,
				// the first pipe runs from 116.30 to 116.32.
				IFeature f = fs.AddFeature(new LineString(new[] { new Coordinate(p.X, 39.90), new Coordinate(p.X + 0.02, 39.92) }));
				f.DataRow["NAME"] = p.N;
				f.DataRow["DN"] = p.D;
			}
			string file = Path.Combine(folder, name + ".shp");
			fs.SaveAs(file, true);
			return file;
		}

		/// <summary>
		/// Opens a fresh connection for each call and returns the first column of the first row, or
		/// null when there is none; drop and delete statements use it and ignore the result.
		/// </summary>
		static object Sql(string sql)
		{
			using (var c = new NpgsqlConnection(Conn)) {
				c.Open();
				using (var cmd = new NpgsqlCommand(sql, c)) return cmd.ExecuteScalar();
			}
		}

		static bool TableExists(string table)
		{
			// Looks only in the public schema; count(*) comes back as a 64-bit integer, so Convert
			// is used rather than a cast.
			return Convert.ToInt32(Sql("select count(*) from pg_tables where schemaname = 'public' and tablename = '" + table + "'")) > 0;
		}

		static TreeView Tree { get { return AlbeTroTreePad.Instance.TreeView; } }

		static TreeNode Node(string text)
		{
			// Searches the whole tree depth first on the UI thread and returns the first node
			// whose text matches exactly, or null, which the tests use to show that a node has
			// been removed.
			return WorkbenchFixture.Run(() => All(Tree.Nodes).FirstOrDefault(n => n.Text == text));
		}

		static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
		{
			// Yields in pre-order, each parent before its children, so a match near the root wins
			// over a deeper node with the same text.
			foreach (TreeNode n in nodes) {
				yield return n;
				foreach (TreeNode c in All(n.Nodes)) yield return c;
			}
		}

		/// <summary>A mouse click on a tree node, as the TreeView raises it.</summary>
		static void Click(TreeNode node, MouseButtons button = MouseButtons.Left)
		{
			// Calls the protected OnNodeMouseClick through reflection so the pad's NodeMouseClick
			// handlers run just as they do for a real click; callers must already be on the UI
			// thread.
			typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(Tree, new object[] { new TreeNodeMouseClickEventArgs(node, button, 1, 0, 0) });
		}

		/// <summary>Right-click a node and choose an item of its context menu.</summary>
		static void Menu(TreeNode node, string item)
		{
			WorkbenchFixture.Run(() => {
				Click(node, MouseButtons.Right);
				// The pad's context menu sits in a private field, so it is read through reflection
				// after the right click has prepared it for this node.
				var menu = (ContextMenuStrip)typeof(AlbeTroTreePad).GetField("rightMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(AlbeTroTreePad.Instance);
				// The strip is closed before its item runs, as a real click on an item would close
				// it.
				menu.Close();
				// Single makes the test fail when the item is missing or when two items share the
				// text.
				menu.Items.Cast<ToolStripItem>().Single(i => i.Text == item).PerformClick();
			});
		}

		/// <summary>Error message boxes (MsgBox.Show with Msg.Error) answered since Dialogs was last cleared.</summary>
		static int Errors()
		{
			// Dialogs is filled from the fixture's dialog handling, so it is read under the same
			// lock the fixture uses.
			lock (WorkbenchFixture.Dialogs) return WorkbenchFixture.Dialogs.Count(d => d.StartsWith("错误"));
		}

		static void Press(Form f, string text)
		{
			WorkbenchFixture.All(f).OfType<Button>().First(b => b.Text == text).PerformClick();
		}

		/// <summary>Starts the catalogue from a DataTree.xml, as the start command does.</summary>
		void LoadTree(string body)
		{
			string xml = Path.Combine(dir, "DataTree.xml");
			// The root is always named 数据中心, which is why Job41 expects that text as the first
			// node after a reload.
			File.WriteAllText(xml, "<?xml version='1.0' encoding='utf-8'?><root name='数据中心' type='Root'>" + body + "</root>");
			WorkbenchFixture.Run(() => AlbeTroTreePad.Instance.Load(xml));
		}

		/// <summary>
		/// A stored link whose name matches the text that the 连接到数据库 item gives a new link, so Node
		/// finds it under one name in every test.
		/// </summary>
		const string DbLink = "<group name='G' type='Group'><LinkDb name='数据库连接 [localhost]pipe' type='LinkDb' Server='localhost' Port='5432' User='postgres' Pwd='postgres' Database='pipe'></LinkDb></group>";

		/// <summary>Imports a shapefile into PostGIS through the link's 导入 item and the Shp2PgForm.</summary>
		void ImportThroughTree(string shp)
		{
			// Forms other than Shp2PgForm return false so the fixture deals with them; Tag marks a
			// form that has already been handled, so a second call for the same form only reports
			// it as answered instead of importing again.
			WorkbenchFixture.OnDialog = f => {
				var form = f as Shp2PgForm;
				if (form == null || form.Tag != null) return form != null;
				form.Tag = "busy";
				form.txtShp.Text = shp;
				Press(form, "导入PostGIS");
				// When pressing the import button has not ended the modal form, closing it lets
				// the Menu call return.
				if (form.DialogResult == DialogResult.None) form.Close();
				return true;
			};
			// The handler is cleared even if the menu item throws.
			try { Menu(Node("数据库连接 [localhost]pipe"), "导入"); } finally { WorkbenchFixture.OnDialog = null; }
		}

		static IMapLayer Layer(string legendText)
		{
			// Returns the first map layer with this legend text, or null when none is found.
			return WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.Cast<IMapLayer>().FirstOrDefault(l => l.LegendText == legendText));
		}

		// --- one test a job ---

		[Fact]
		public void Job41_TreePadListsALinkedFolderAddsItsShapefileRenamesRemovesAndSaves()
		{
			// Starts a new project so the map holds no layers from an earlier test.
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			MakeShapefile(dir, "cat41");
			LoadTree("<group name='G' type='Group'><LinkDir name='文件夹 [" + dir + "]' type='LinkDir' path='" + dir + "'></LinkDir></group>");

			WorkbenchFixture.Run(() => new ViewGisTreePadCommand().Run());
			Assert.True(WorkbenchFixture.Run(() => Tree.Visible));

			TreeNode link = Node("文件夹 [" + dir + "]");
			// Clicking a folder link lists the folder's files as child nodes; only after this
			// click does Node find the shapefile.
			WorkbenchFixture.Run(() => Click(link));
			Assert.NotNull(Node("cat41.shp"));
			Menu(Node("cat41.shp"), "添加到地图");
			// The new layer's legend text is the file name without its extension.
			Assert.NotNull(Layer("cat41"));

			// Answers the rename dialog with 管网 and presses its OK button; the rename is applied
			// to group G.
			WorkbenchFixture.OnDialog = f => {
				var r = f as RenameLayerDialog;
				if (r == null) return false;
				r.txtName.Text = "管网";
				WorkbenchFixture.All(r).OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
				return true;
			};
			try { Menu(Node("G"), "重命名"); } finally { WorkbenchFixture.OnDialog = null; }
			Menu(Node("文件夹 [" + dir + "]"), "删除");
			Assert.Null(Node("文件夹 [" + dir + "]"));

			string xml = Path.Combine(dir, "saved.xml");
			// Save returns true on success; reloading the saved file shows that the removed link
			// and its file node were not written, while the rename was.
			Assert.True(WorkbenchFixture.Run(() => AlbeTroTreePad.Instance.Save(xml)));
			WorkbenchFixture.Run(() => AlbeTroTreePad.Instance.Load(xml));
			Assert.Equal(new[] { "数据中心", "管网" }, WorkbenchFixture.Run(() => All(Tree.Nodes).Select(n => n.Text).ToArray()));
		}

		[Fact]
		public void Job42_PostGisLinkImportsListsLoadsShowsAndDropsATable()
		{
			// The table is dropped first so the import creates it fresh.
			Sql("drop table if exists cat42");
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			string shp = MakeShapefile(dir, "cat42");
			LoadTree("<group name='G' type='Group'></group>");

			// 连接到数据库: the PostGISForm comes filled from the settings; 连接 tests the connection.
			WorkbenchFixture.OnDialog = f => { if (!(f is PostGISForm)) return false; Press(f, "连接"); return true; };
			try { Menu(Node("G"), "连接到数据库"); } finally { WorkbenchFixture.OnDialog = null; }
			Assert.NotNull(Node("数据库连接 [localhost]pipe"));

			ImportThroughTree(shp);
			Assert.NotNull(Node("cat42"));
			// The first row read back is the first pipe with its Chinese name intact, so the text
			// reached the table without being garbled.
			Assert.Equal("主管A", Sql("select \"NAME\" from cat42 order by gid limit 1"));

			// 刷新 lists the tables again.
			Menu(Node("数据库连接 [localhost]pipe"), "刷新");
			Assert.NotNull(Node("cat42"));
			// After 刷新 the PostGIS system table spatial_ref_sys is not listed among the table
			// nodes.
			Assert.Null(Node("spatial_ref_sys"));

			Menu(Node("cat42"), "加载到图层");
			// Loading goes through a shapefile exported into AppTempDir, which is then added to
			// the map with both features.
			Assert.True(File.Exists(Path.Combine(AlbeTroView.AppTempDir, "cat42.shp")));
			IMapLayer layer = Layer("cat42");
			Assert.NotNull(layer);
			Assert.Equal(2, WorkbenchFixture.Run(() => ((IMapFeatureLayer)layer).DataSet.Features.Count));

			int rows = -1;
			// Selecting the table in the details form fills its grid, and the grid's row count is
			// read before the form is closed.
			WorkbenchFixture.OnDialog = f => {
				if (!(f is PostGisData)) return false;
				var table = WorkbenchFixture.All(f).OfType<ComboBox>().Single();
				table.SelectedItem = "cat42";
				rows = WorkbenchFixture.All(f).OfType<DataGridView>().Single().Rows.Count;
				Press(f, "关闭");
				return true;
			};
			try { Menu(Node("数据库连接 [localhost]pipe"), "数据库详细信息"); } finally { WorkbenchFixture.OnDialog = null; }
			Assert.Equal(2, rows);

			// Any form whose title contains the localized Information text is answered with Yes,
			// which confirms the drop.
			WorkbenchFixture.OnDialog = f => { if (!f.Text.Contains(KR.Get("Information"))) return false; Press(f, "Yes"); return true; };
			try { Menu(Node("cat42"), "删除"); } finally { WorkbenchFixture.OnDialog = null; }
			Assert.Null(Node("cat42"));
			Assert.False(TableExists("cat42"));
		}

		[Fact]
		public void Job43_ExportFormFromAFolderOrLinkedFolderNodeWritesTheTableIntoThatFolder()
		{
			Sql("drop table if exists cat43");
			string src = Directory.CreateDirectory(Path.Combine(dir, "src")).FullName;
			// Puts the table into the database directly through the form's import method, without
			// the tree.
			Assert.True(WorkbenchFixture.Run(() => new Shp2PgForm().ImportShapeAsOverwrite("", MakeShapefile(src, "cat43"), "UTF-8")));
			string sub = Directory.CreateDirectory(Path.Combine(dir, "sub")).FullName;
			LoadTree("<group name='G' type='Group'><LinkDir name='L43' type='LinkDir' path='" + dir + "'></LinkDir></group>");
			TreeNode link = Node("L43");
			// Clicking the link lists the sub folder as a child node, so Node("sub") can be found
			// below.
			WorkbenchFixture.Run(() => Click(link));

			string shown = null;
			// Records the first text box, which holds the target folder, exports cat43 and closes;
			// the handler runs for both exports, so shown ends up holding the second one's folder.
			WorkbenchFixture.OnDialog = f => {
				if (!(f is Pg2ShpForm)) return false;
				shown = WorkbenchFixture.All(f).OfType<TextBox>().First().Text;
				WorkbenchFixture.All(f).OfType<ComboBox>().Single().SelectedItem = "cat43";
				Press(f, "导出SHP");
				Press(f, "关闭");
				return true;
			};
			// The first export starts from the link node and writes into dir; the second starts
			// from the sub folder node and writes into sub.
			try { Menu(link, "加载到图层"); Menu(Node("sub"), "加载到图层"); } finally { WorkbenchFixture.OnDialog = null; }

			Assert.True(File.Exists(Path.Combine(dir, "cat43.shp")));
			// The exported file also appears at once as a child of the node it was exported from.
			Assert.Contains("cat43.shp", WorkbenchFixture.Run(() => link.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList()));
			Assert.Equal(sub, shown);
			Assert.True(File.Exists(Path.Combine(sub, "cat43.shp")));
			Assert.True(File.Exists(Path.Combine(sub, "cat43.prj")));
			TreeNode listed = WorkbenchFixture.Run(() => Node("sub").Nodes.Cast<TreeNode>().Single());
			Assert.Equal("cat43.shp", listed.Text);
			// The file node's Tag holds the full path, which must lie in sub and not in the linked
			// folder.
			Assert.Equal(sub, Path.GetDirectoryName(((FileNode)listed.Tag).Filename));
			Sql("drop table cat43");
		}

		[Fact]
		public void Job44_SaveProjectWritesEachLayerBackIntoItsPostGisTable()
		{
			Sql("drop table if exists cat44");
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			Assert.True(WorkbenchFixture.Run(() => new Shp2PgForm().ImportShapeAsOverwrite("", MakeShapefile(dir, "cat44"), "UTF-8")));
			LoadTree(DbLink);
			TreeNode dbLink = Node("数据库连接 [localhost]pipe");
			WorkbenchFixture.Run(() => Click(dbLink));
			// Loads the layer while the table still has both rows.
			Menu(Node("cat44"), "加载到图层");
			Assert.NotNull(Layer("cat44"));

			// The row is removed only in the database, so the map layer still holds two features
			// when the project is saved.
			Sql("delete from cat44 where \"NAME\" = '支管B'");
			WorkbenchFixture.Run(() => AlbeTroGlobal.IsPostGIS = true);
			string map = Path.Combine(dir, "p44.map");
			WorkbenchFixture.OnDialog = f => {
				// The save-file dialog: its file name box holds the project's name.
				ComboBox name = WorkbenchFixture.All(f).OfType<ComboBox>().FirstOrDefault(c => c.Text.EndsWith(".map"));
				if (name == null) return false;
				name.Text = map;
				Press(f, "Save");
				return true;
			};
			// With IsPostGIS on, saving writes each layer back into its table; the two rows and
			// the last row 支管B show that the table was rewritten from the layer.
			try { WorkbenchFixture.Run(() => new SaveFileCommand().Run()); }
			finally { WorkbenchFixture.OnDialog = null; WorkbenchFixture.Run(() => AlbeTroGlobal.IsPostGIS = false); }

			Assert.True(File.Exists(map));
			Assert.Equal(2L, Convert.ToInt64(Sql("select count(*) from cat44")));
			Assert.Equal("支管B", Sql("select \"NAME\" from cat44 order by gid desc limit 1"));
			Sql("drop table cat44");
		}

		[Fact]
		public void Job45_OptionsItemOfTheToolsMenuSavesSettingsThatReachAlbeTroGlobal()
		{
			WorkbenchFixture.OnDialog = f => {
				var d = f as InfoVistaOptionDialog;
				if (d == null) return false;
				// The options object is reached only through the property grid, so its properties
				// are set by reflection.
				object option = d.OptionsPropertyGrid.SelectedObject;
				option.GetType().GetProperty("IsPostGIS").SetValue(option, true);
				option.GetType().GetProperty("PostGisDatabase").SetValue(option, "pipe2");
				Press(d, KR.Get("OK"));
				return true;
			};
			try {
				// The Tools menu is found by the text of its top-level item, and the Options item
				// by its localized text.
				ToolStripMenuItem tools = WorkbenchFixture.Run(() => ((Form)WorkbenchSingleton.Workbench).MainMenuStrip.Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "工具"));
				WorkbenchFixture.Run(() => tools.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == KR.Get("Options")).PerformClick());
				Assert.True(AlbeTroGlobal.IsPostGIS);
				Assert.Equal("pipe2", AlbeTroGlobal.PostGisDatabase);
				// The change must reach both AlbeTroGlobal and the stored properties.
				Assert.Equal("pipe2", WorkbenchFixture.Run(() => PropertyService.Get(InfoVistaOptionDialog.InfoVistaProperty, new Properties()).Get("InfoVista.PostGisDatabase", "")));
			}
			finally {
				WorkbenchFixture.OnDialog = null;
				WorkbenchFixture.Run(() => {
					// Restores the values that the constructor set, so later tests again connect
					// to the pipe database with PostGIS saving off.
					PropertyService.Get(InfoVistaOptionDialog.InfoVistaProperty, new Properties()).Set("InfoVista.PostGisDatabase", "pipe");
					PropertyService.Get(InfoVistaOptionDialog.InfoVistaProperty, new Properties()).Set("InfoVista.IsPostGIS", "False");
					AlbeTroGlobal.ReadSetting();
				});
			}
		}

		// --- the rules the jobs rest on ---

		[Fact]
		public void ALinkKeepsItsDatabaseNameThroughSaveAndLoad()
		{
			LoadTree("<group name='G' type='Group'></group>");
			string[] databases = { "pipe", "postgres" };
			// Each answered form takes the next name from databases, so the first link points to
			// pipe and the second to postgres.
			int link = 0;
			WorkbenchFixture.OnDialog = f => {
				if (!(f is PostGISForm)) return false;
				((PostGISForm)f).txtDatabase.Text = databases[link++];
				Press(f, "连接");
				return true;
			};
			try {
				Menu(Node("G"), "连接到数据库");
				Menu(Node("G"), "连接到数据库");
			}
			finally { WorkbenchFixture.OnDialog = null; }

			string xml = Path.Combine(dir, "links.xml");
			WorkbenchFixture.Run(() => AlbeTroTreePad.Instance.Save(xml));
			WorkbenchFixture.Run(() => AlbeTroTreePad.Instance.Load(xml));
			Assert.NotNull(Node("数据库连接 [localhost]pipe"));
			Assert.NotNull(Node("数据库连接 [localhost]postgres"));
			// The reloaded link's Database property still holds postgres, not only its node text.
			Assert.Equal("postgres", ((LinkDbNode)Node("数据库连接 [localhost]postgres").Tag).Database);
		}

		[Fact]
		public void AWrongPasswordKeepsTheLinkFormOpenAndAStoredLinkShowsNoTables()
		{
			// A stored link with a wrong password, which is clicked at the end of the test.
			LoadTree("<group name='G' type='Group'><LinkDb name='Bad' type='LinkDb' Server='localhost' Port='5432' User='postgres' Pwd='wrong' Database='pipe'></LinkDb></group>");
			// Cleared so that Errors counts only the messages this test causes.
			lock (WorkbenchFixture.Dialogs) WorkbenchFixture.Dialogs.Clear();
			bool stayedOpen = false;
			WorkbenchFixture.OnDialog = f => {
				var form = f as PostGISForm;
				if (form == null) return false;
				// The first call sets the wrong password; every later call for the same form waits
				// until an error message has been answered.
				if (form.Tag == null) {
					form.Tag = "tried";
					form.txtPwd.Text = "wrong";
					// Clicked after this answer returns, so the fixture can answer the error message it shows.
					form.BeginInvoke((Action)(() => Press(form, "连接")));
				}
				else {
					// Closed only once the error message has been answered.
					if (Errors() == 0) return true;
					// Records whether the form was still shown after the failed connection, then
					// closes it so the menu call returns.
					stayedOpen = form.Visible;
					form.Close();
				}
				return true;
			};
			try { Menu(Node("G"), "连接到数据库"); } finally { WorkbenchFixture.OnDialog = null; }
			Assert.True(stayedOpen);
			Assert.Null(Node("数据库连接 [localhost]pipe"));

			TreeNode bad = Node("Bad");
			WorkbenchFixture.Run(() => Click(bad));
			Assert.Equal(0, WorkbenchFixture.Run(() => bad.Nodes.Count));
			// One error comes from the failed connection in the form and one from clicking the
			// stored link with the bad password.
			Assert.Equal(2, Errors());
		}

		[Fact]
		public void AFolderRemovedSinceItWasListedIsReportedWhenClicked()
		{
			string gone = Directory.CreateDirectory(Path.Combine(dir, "gone")).FullName;
			LoadTree("<group name='G' type='Group'><LinkDir name='L39' type='LinkDir' path='" + dir + "'></LinkDir></group>");
			TreeNode link = Node("L39");
			WorkbenchFixture.Run(() => Click(link));
			// The folder node is taken while the folder still exists; it is deleted only
			// afterwards.
			TreeNode folder = Node("gone");
			Directory.Delete(gone);
			lock (WorkbenchFixture.Dialogs) WorkbenchFixture.Dialogs.Clear();
			WorkbenchFixture.Run(() => Click(folder));
			// Clicking the stale node reports one error and adds no children to it.
			Assert.Equal(1, Errors());
			Assert.Equal(0, WorkbenchFixture.Run(() => folder.Nodes.Count));
		}

		[Fact]
		public void ATableTheDropCannotRemoveKeepsItsNode()
		{
			Sql("drop view if exists cat27_v; drop table if exists cat27_t");
			// The view depends on the table, so dropping the table is refused by the database.
			Sql("create table cat27_t (id int); create view cat27_v as select * from cat27_t");
			try {
				LoadTree(DbLink);
				TreeNode link = Node("数据库连接 [localhost]pipe");
				WorkbenchFixture.Run(() => Click(link));
				// A view rests on the table, so DROP TABLE fails.
				WorkbenchFixture.OnDialog = f => { if (!f.Text.Contains(KR.Get("Information"))) return false; Press(f, "Yes"); return true; };
				try { Menu(Node("cat27_t"), "删除"); } finally { WorkbenchFixture.OnDialog = null; }
				Assert.True(TableExists("cat27_t"));
				// Both the table and its node remain after the refused drop.
				Assert.NotNull(Node("cat27_t"));
			}
			finally {
				Sql("drop view if exists cat27_v; drop table if exists cat27_t");
			}
		}

		[Fact]
		public void ImportTakesTheCodePageFromTheCpgAndReportsAnImportThatNeverReachedTheTable()
		{
			Sql("drop table if exists cat_cpg");
			// The program's shapefiles are written in GBK with a .cpg that says so; the caller asks for UTF-8.
			string shp = MakeShapefile(dir, "cat_cpg");
			// The caller asks for UTF-8, yet the last row's name reads back correctly, which shows
			// that the code page written in the .cpg was used.
			Assert.True(WorkbenchFixture.Run(() => new Shp2PgForm().ImportShapeAsOverwrite(Conn, shp, "UTF-8")));
			Assert.Equal("支管B", Sql("select \"NAME\" from cat_cpg order by gid desc limit 1"));

			// A code page shp2pgsql does not know stops it before any row: psql still ends with 0, but no table is there.
			File.WriteAllText(Path.ChangeExtension(shp, ".cpg"), "NO-SUCH-CODEPAGE");
			Assert.False(WorkbenchFixture.Run(() => new Shp2PgForm().ImportShapeAsOverwrite(Conn, shp, "UTF-8")));
			// No cat_cpg table remains afterwards, not even the one that the first import created.
			Assert.False(TableExists("cat_cpg"));
		}

		[Fact]
		public void TheFormsOwnExportOfAMissingTableFailsWithoutAPrjOrALayer()
		{
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			// The layer count before the call, which must stay the same afterwards.
			int layers = WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.Count);
			// The export of a table that does not exist returns false, writes no .prj and adds no
			// layer.
			Assert.False(WorkbenchFixture.Run(() => new Pg2ShpForm(dir).PostGisToShape("", dir, "no_such_table")));
			Assert.False(File.Exists(Path.Combine(dir, "no_such_table.prj")));
			Assert.Equal(layers, WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.Count));
		}
	}
}
