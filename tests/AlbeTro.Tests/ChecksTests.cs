/*
 * Checks the commands of the checking menu by building small shapefiles with Layer, adding them to
 * the map, and running a command as a menu click would. Results are read back from the output pad,
 * from the message-box texts gathered in Messages, and from the layers' selections and attribute
 * tables. RunWith installs a handler for one command: a form of the wanted type is filled by the
 * test, while message boxes are recorded and then left to the fixture to dismiss. NewProject
 * clears the map, the output pad and the recorded messages, so each test starts empty. The tests
 * that touch workrcd.json restore its earlier content in a finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Forms;
using AlbeTro;
using AlbeTro.WelvaFen;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using ICSharpCode.SharpDevelop.Gui;
using Xunit;

namespace AlbeTro.Tests
{
	/// <summary>Issue 10: the 检查 menu (topology, isolated points, duplicates, up/down nodes, edit work records).</summary>
	[Collection("Workbench")]
	public class ChecksTests
	{
		/// <summary>
		/// Shared by all tests of the class and unique for each run; the tests use different layer
		/// names, so their files do not overwrite each other.
		/// </summary>
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "albetro-checks-" + Guid.NewGuid().ToString("N"));

		static void NewProject()
		{
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			WorkbenchFixture.Run(() => CompilerMessageView.Clear());
			lock (Messages) Messages.Clear();
		}

		/// <summary>Saves a shapefile and adds it through the view, as 添加图层 does. A feature is "x y,x y|value|value".</summary>
		static FeatureLayer Layer(string name, FeatureType type, string columns, params string[] features)
		{
			var fs = new FeatureSet(type);
			// Every attribute column is a string column, whatever its name.
			foreach (string c in columns.Split('|')) fs.DataTable.Columns.Add(c, typeof(string));
			foreach (string f in features)
			{
				string[] parts = f.Split('|');
				// The geometry part "x y,x y" is split on commas into vertices and each vertex on
				// its space; for example, "0 0,1 0" gives the coordinates (0,0) and (1,0).
				var coords = parts[0].Split(',').Select(p => p.Trim().Split(' ')).Select(xy => new Coordinate(double.Parse(xy[0]), double.Parse(xy[1]))).ToList();
				// A point feature takes only the first coordinate.
				IBasicGeometry g = type == FeatureType.Point ? (IBasicGeometry)new DotSpatial.Topology.Point(coords[0]) : new LineString(coords);
				IFeature feature = fs.AddFeature(g);
				// Values after the geometry fill the columns in order: the first value goes to
				// column 0, the next to column 1, and so on.
				for (int i = 1; i < parts.Length; i++) feature.DataRow[i - 1] = parts[i];
			}
			Directory.CreateDirectory(Dir);
			string path = Path.Combine(Dir, name + ".shp");
			fs.SaveAs(path, true);
			// AddLayer leaves the new layer selected, which is how the helper gets hold of it.
			return WorkbenchFixture.Run(() => { WorkbenchFixture.View.AddLayer(path, ""); return (FeatureLayer)WorkbenchFixture.View._map.Layers.SelectedLayer; });
		}

		static void Select(IMapLayer layer) { WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.SelectedLayer = layer); }

		/// <summary>
		/// Reads the text that the checks write into the output pad.
		/// </summary>
		static string Output() { return WorkbenchFixture.Run(() => WorkbenchSingleton.Workbench.GetPad(typeof(CompilerMessageView)).PadContent.Control.Text); }

		/// <summary>
		/// Filled by the dialog handler and read by the tests, so every access takes the lock.
		/// </summary>
		static readonly List<string> Messages = new List<string>();

		static string Dialogs() { lock (Messages) return string.Join("\n", Messages); }

		/// <summary>Runs the command as a menu click does. Message boxes are noted with their text (Mono draws it, so
		/// it is read from the form's string fields) and left to the fixture; a dialog of type T is answered by fill.</summary>
		static void RunWith<T>(Action<T> fill, Action command) where T : Form
		{
			WorkbenchFixture.OnDialog = f => {
				T t = f as T;
				// Returns true only for a form that the test filled; a message box returns false
				// after being recorded, so the fixture still dismisses it.
				if (t != null && fill != null) { fill(t); return true; }
				if (f.GetType().Name == "MessageBoxForm")
					lock (Messages) Messages.Add(WorkbenchFixture.TextOf(f));
				return false;
			};
			try { WorkbenchFixture.Run(command); }
			finally { WorkbenchFixture.OnDialog = null; }
		}

		/// <summary>
		/// With no fill, the handler only records message boxes.
		/// </summary>
		static void Click(Action command) { RunWith<Form>(null, command); }

		static Control Named(Form f, string name) { return WorkbenchFixture.All(f).First(c => c.Name == name); }

		/// <summary>
		/// number is the group limit typed into the form (-1 checks every group); delete and
		/// ignoreMid set the two check boxes; columns are the attributes to compare as well as the
		/// geometry.
		/// </summary>
		static void DupOptions(string number, bool delete, bool ignoreMid, params string[] columns)
		{
			RunWith<DupCheckOptionForm>(f => {
				Named(f, "textBoxDupNumber").Text = number;
				((CheckBox)Named(f, "checkBoxAutoDelete")).Checked = delete;
				((CheckBox)Named(f, "checkBoxIgnoreMidPoint")).Checked = ignoreMid;
				var list = (ListBox)Named(f, "listBoxCmpAttr");
				// Selecting the column items is what makes the check compare those attributes too.
				foreach (string c in columns) list.SelectedItems.Add(c);
				((Button)Named(f, "buttonOk")).PerformClick();
			}, () => new DuplicateFeatureCheckingCommand().Run());
		}

		static void PickLayers(int[] points, int[] lines)
		{
			RunWith<SelectLayerForm>(f => {
				foreach (int i in points) f.pointCheckedListBox.SetItemChecked(i, true);
				foreach (int i in lines) f.lineCheckedListBox.SetItemChecked(i, true);
				// Setting DialogResult closes the modal form and confirms the chosen layers by
				// their list indices.
				f.DialogResult = DialogResult.OK;
			}, () => new ModelChecking2Command().Run());
		}

		// ---- one test a job ----

		[Fact]
		public void TopologyCheckLogsEqualPointsOverlappingLinesAndIsolatedLines()
		{
			NewProject();
			// P1 and P2 lie at the same place, so the log names the pair 1 - 2 and counts one
			// equal point.
			Layer("tp", FeatureType.Point, "名称", "0 0|P0", "3 3|P1", "3 3|P2");
			Click(() => new ModelCheckingCommand().Run());
			Assert.Contains("发现 1 - 2", Output());
			Assert.Contains("管线重叠点检查，找到重叠点：1", Output());

			WorkbenchFixture.Run(() => CompilerMessageView.Clear());
			// A and B have the same two end points in opposite order, giving the overlapping pair
			// 0 - 1; LONE touches no line; D meets A at (1,0) and is not reported.
			Layer("tl", FeatureType.Line, "名称", "0 0,1 0|A", "1 0,0.5 2,0 0|B", "5 5,6 6|LONE", "1 0,2 0|D");
			Click(() => new ModelCheckingCommand().Run());
			string log = Output();
			Assert.Contains("正常，没有发现重叠点。", log);
			Assert.Contains("发现 0 - 1", log);
			Assert.Contains("管线重叠线检查，找到重叠线：1", log);
			Assert.Contains("LONE|", log);
			Assert.Contains("管线孤立线检查，找到孤立线：1", log);
		}

		[Fact]
		public void IsolatedPointCheckLogsPointsOnNoLineEnd()
		{
			NewProject();
			// Only J0 and J1 lie on line ends; MID lies on a middle vertex and FAR on nothing, so
			// two isolated points are found.
			Layer("ip", FeatureType.Point, "编码", "0 0|J0", "0.5 0|MID", "9 9|FAR", "1 0|J1");
			Layer("il", FeatureType.Line, "名称", "0 0,0.5 0,1 0|A");
			PickLayers(new[] { 0 }, new[] { 0 });
			string log = Output();
			Assert.Contains("管线孤立点检查完成，发现孤立点个数：2", log);
			Assert.Contains("孤立点 1", log);
			Assert.Contains("孤立点 2", log);
			Assert.Contains("FAR|", log);
		}

		[Fact]
		public void DuplicateCheckSelectsEveryCopyOfEachDuplicateGeometry()
		{
			NewProject();
			// B is A reversed and the fourth line is an exact copy of A, so the one group holds
			// features 0, 1 and 3; with delete off, all four features remain.
			FeatureLayer lines = Layer("dl", FeatureType.Line, "名称", "0 0,1 0|A", "1 0,0 0|B", "5 5,6 6|C", "0 0,1 0|A");
			DupOptions("10", false, false);
			Assert.Equal(new[] { 0, 1, 3 }, WorkbenchFixture.Run(() => lines.Selection.ToFeatureList().Select(f => lines.FeatureSet.Features.IndexOf(f)).OrderBy(i => i).ToArray()));
			Assert.Contains("找到1个重复元素！", Dialogs());
			Assert.Equal(4, lines.FeatureSet.Features.Count);
		}

		[Fact]
		public void SetUpDownNodesWritesThePointCodesAtEachLineEnd()
		{
			NewProject();
			// J1 and J1B share (1,0), so the end points of A give J0>J1, B runs from (2,0) back to
			// (1,0) and gives J2>J1, and C ends at (7,7) on no point.
			Layer("np", FeatureType.Point, "编码", "0 0|J0", "1 0|J1", "1 0|J1B", "2 0|J2");
			FeatureLayer lines = Layer("nl", FeatureType.Line, "名称|上游节点|下游节点", "0 0,1 0|A|x|x", "2 0,1 0|B|x|x", "1 0,7 7|C|x|x");
			Click(() => new SetUpDownNodesCommand().Run());
			var rows = lines.DataSet.DataTable.Rows.Cast<System.Data.DataRow>().Select(r => r["上游节点"] + ">" + r["下游节点"]).ToArray();
			// Two points on one place: the first one's code is taken; a line end on no point gets "".
			Assert.Equal(new[] { "J0>J1", "J2>J1", "J1>" }, rows);
		}

		[Fact]
		public void EditWorkStartEndRecordsTheLengthChangeAndHistoryShowsIt()
		{
			// The record file is saved before the test and restored afterwards.
			string file = Path.Combine(AlbeTroView.AppDataDir, "workrcd.json");
			string saved = File.Exists(file) ? File.ReadAllText(file) : null;
			try
			{
				if (File.Exists(file)) File.Delete(file);
				NewProject();
				FeatureLayer lines = Layer("wl", FeatureType.Line, "名称", "0 0,1 0|A");
				// The start of the edit records the layer's length; the line added before the end
				// of the edit is the whole change.
				Click(() => new EditWorkStartCommand().Run());
				WorkbenchFixture.Run(() => lines.FeatureSet.AddFeature(new LineString(new[] { new Coordinate(1, 0), new Coordinate(1, 2) })));
				Click(() => new EditWorkEndCommand().Run());

				var rec = new AlbeTroWorkRecord().ReadRecordFile().list.Single();
				// The expected change is the map's own distance between the new line's ends,
				// rounded to two decimals as the record stores it.
				double added = Math.Round(WorkbenchFixture.Run(() => WorkbenchFixture.View.GetDist(new Coordinate(1, 0), new Coordinate(1, 2))), 2);
				Assert.Equal(added, rec.workLen, 2);
				Assert.Equal(rec.startLen + added, rec.endLen, 2);
				Assert.Contains("此次编辑管长：", Dialogs());

				int rows = -1;
				// The history form's grid shows one row for the one edit recorded.
				RunWith<WorkRecordForm>(f => { rows = WorkbenchFixture.All(f).OfType<DataGridView>().Single().Rows.Count; f.Close(); },
					() => new EditWorkHistoryCommand().Run());
				Assert.Equal(1, rows);
				// The program's own config names the user stored in each record.
				var config = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlbeTro.exe.config"));
				Assert.NotEmpty(config.Descendants("add").Single(a => (string)a.Attribute("key") == "loginName").Attribute("value").Value);
			}
			finally
			{
				if (saved != null) File.WriteAllText(file, saved); else File.Delete(file);
			}
		}

		[Fact]
		public void OfficialExportLogsOnlyItsTitle()
		{
			NewProject();
			// This command writes only its title to the output pad.
			Click(() => new OfficicalExportDataCommand().Run());
			Assert.Equal("管网数据输出", Output().Trim());
		}

		// ---- the rules they rest on ----

		[Fact]
		public void IsolatedLinesAreOnlyThoseWhoseEndChordTouchesNoOtherLine()
		{
			NewProject();
			// A crossing pair, a pair meeting only at an end, and a line whose middle vertex lies on another line
			// while its end chord does not.
			Layer("ch", FeatureType.Line, "名称",
				"0 0,2 2|X1", "0 2,2 0|X2", "10 0,11 0|E1", "11 0,12 1|E2", "20 0,21 1,22 0|BENT", "21 1,21 3|UP");
			Click(() => new ModelCheckingCommand().Run());
			string log = Output();
			Assert.Contains("管线孤立线检查，找到孤立线：2", log);
			Assert.Contains("BENT|", log);
			Assert.Contains("UP|", log);
			Assert.DoesNotContain("E1|", log);
			Assert.DoesNotContain("X1|", log);
		}

		[Fact]
		public void IsolatedPointCheckNamesTheInvalidLineAndStops()
		{
			NewProject();
			Layer("vp", FeatureType.Point, "编码", "0 0|J0", "1 0|J1", "9 9|FAR");
			FeatureLayer lines = Layer("vl", FeatureType.Line, "名称", "0 0,1 0|A");
			// A line with no coordinates is counted as an invalid line, and the check stops before
			// its summary line.
			WorkbenchFixture.Run(() => lines.FeatureSet.AddFeature(new LineString(new Coordinate[0])));
			PickLayers(new[] { 0 }, new[] { 0 });
			string log = Output();
			Assert.Contains("找到无效线段：1", log);
			Assert.DoesNotContain("孤立点检查完成", log);
		}

		[Fact]
		public void IsolatedPointCheckWantsOnePointAndOneLineLayer()
		{
			NewProject();
			Layer("op", FeatureType.Point, "编码", "0 0|J0");
			// With only a point layer on the map, the command asks for a point layer and a line
			// layer.
			Click(() => new ModelChecking2Command().Run());
			Assert.Contains("请添加点和线图层到地图。", Dialogs());

			Layer("op2", FeatureType.Point, "编码", "0 0|J0");
			Layer("ol", FeatureType.Line, "名称", "0 0,1 0|A");
			// Two checked point layers are refused, and then no checked line layer is refused;
			// neither attempt starts the check.
			PickLayers(new[] { 0, 1 }, new[] { 0 });
			Assert.Contains("请选中一个点状图层!", Dialogs());
			PickLayers(new[] { 1 }, new int[0]);
			Assert.Contains("请选中一个线状图层!", Dialogs());
			Assert.DoesNotContain("管线孤立点检查:", Output());
		}

		[Fact]
		public void DuplicateCountMinusOneChecksEveryGroupAndAPositiveCountStopsThere()
		{
			NewProject();
			FeatureLayer lines = Layer("mg", FeatureType.Line, "名称", "0 0,1 0|A", "0 0,1 0|A", "5 5,6 6|C", "5 5,6 6|C", "8 8,9 9|D", "8 8,9 9|D");
			// With -1 all three pairs are selected, giving six features; with 2 the check stops
			// after two groups, giving four.
			DupOptions("-1", false, false);
			Assert.Equal(6, WorkbenchFixture.Run(() => lines.Selection.Count));
			DupOptions("2", false, false);
			Assert.Equal(4, WorkbenchFixture.Run(() => lines.Selection.Count));
		}

		[Fact]
		public void DuplicateDeleteKeepsOneOfEachGroupAndCountsTheDeleted()
		{
			NewProject();
			// Three copies of A (one reversed) and two M lines that differ only in their middle
			// vertex, which is ignored here: two A and one M are deleted, and the first of each
			// group stays.
			FeatureLayer lines = Layer("dd", FeatureType.Line, "名称",
				"0 0,1 0|A", "1 0,0 0|A", "0 0,1 0|A", "3 0,4 1,5 0|M", "3 0,4 -1,5 0|M", "7 7,8 8|Z");
			DupOptions("10", true, true);
			Assert.Contains("删除3个重复元素成功！", Dialogs());
			Assert.Equal(new[] { "A", "M", "Z" }, lines.FeatureSet.Features.Select(f => f.DataRow["名称"].ToString()).ToArray());
		}

		[Fact]
		public void DuplicateCheckComparesChosenColumnsAndKeepsMiddlePointsUnlessIgnored()
		{
			NewProject();
			FeatureLayer lines = Layer("dc", FeatureType.Line, "名称",
				"0 0,1 0|A", "0 0,1 0|B", "3 0,4 1,5 0|M", "3 0,4 -1,5 0|M");
			// With 名称 compared, A and B differ; the M lines differ in their middle vertex until it
			// is ignored, after which the two M lines are selected.
			DupOptions("10", false, false, "名称");
			Assert.Contains("未找到重复元素！", Dialogs());
			Assert.Equal(0, WorkbenchFixture.Run(() => lines.Selection.Count));
			DupOptions("10", false, true, "名称");
			Assert.Equal(2, WorkbenchFixture.Run(() => lines.Selection.Count));
		}

		[Fact]
		public void UpDownNodesWantALineLayerAndDuplicatesAPointOrLineLayer()
		{
			NewProject();
			FeatureLayer pts = Layer("wp", FeatureType.Point, "编码", "0 0|J0", "0 0|J1");
			// The node command refuses a point layer, while the duplicate check accepts it and
			// selects both points at (0,0).
			Click(() => new SetUpDownNodesCommand().Run());
			Assert.Contains("请先在图层窗口选择'线'类型的图层", Dialogs());
			DupOptions("10", false, false);
			Assert.Equal(2, WorkbenchFixture.Run(() => pts.Selection.Count));
		}

		[Fact]
		public void HistoryOfABrokenRecordFileShowsAnEmptyList()
		{
			string file = Path.Combine(AlbeTroView.AppDataDir, "workrcd.json");
			string saved = File.Exists(file) ? File.ReadAllText(file) : null;
			try
			{
				// A record file that does not hold JSON leads to an empty history grid.
				File.WriteAllText(file, "not json");
				NewProject();
				int rows = -1;
				RunWith<WorkRecordForm>(f => { rows = WorkbenchFixture.All(f).OfType<DataGridView>().Single().Rows.Count; f.Close(); },
					() => new EditWorkHistoryCommand().Run());
				Assert.Equal(0, rows);
			}
			finally
			{
				if (saved != null) File.WriteAllText(file, saved); else File.Delete(file);
			}
		}
	}
}
