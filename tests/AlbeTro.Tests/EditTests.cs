/*
 * Runs the editing commands on a fresh project for each test. The constructor makes a temp folder,
 * starts a new file, and installs a dialog handler that records message-box text in said and
 * passes every form to the current answer delegate, which a test sets around one command. Helpers
 * make layers through the new-layer commands by answering the type and Save As dialogs, add
 * geometry straight into a layer's data set, and replay mouse events at the pixel of a map
 * coordinate, so drawing, selecting and picking go through the map's own handlers. Dispose removes
 * the handler, closes the modeless tool forms left open and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlbeTro;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using Xunit;

namespace AlbeTro.Tests
{
	/// <summary>
	/// Editing (issue 9): new layers, pipe points, drawing, shapes by coordinates, delete, cut, point equalize,
	/// spatial adjustment.
	/// </summary>
	[Collection("Workbench")]
	public class EditTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "edit-tests-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Filled from the dialog handler and read by the tests, so every access locks it.
		/// </summary>
		static readonly List<string> said = new List<string>();
		/// <summary>This test's answer to a dialog (true when answered); the rest go to the fixture.</summary>
		static Func<Form, bool> answer;

		public EditTests()
		{
			Directory.CreateDirectory(dir);
			answer = null;
			// Every form is recorded first; it counts as answered only when the current answer
			// takes it.
			WorkbenchFixture.OnDialog = f => { Record(f); return answer != null && answer(f); };
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			// Cleared after the new project so that messages from the setup are not counted.
			lock (said) said.Clear();
		}

		/// <summary>A message box shows its text in no control: it is read from the form's own string fields.</summary>
		static void Record(Form f)
		{
			// Message boxes are recognized by their type name, since their type is not referenced
			// here.
			if (!f.GetType().FullName.Contains("MessageBox")) return;
			lock (said) said.Add(WorkbenchFixture.TextOf(f));
		}

		public void Dispose()
		{
			WorkbenchFixture.OnDialog = null;
			WorkbenchFixture.Run(() => {
				// The list is copied before closing, because closing a form changes
				// Application.OpenForms while it is being enumerated.
				foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f is AddPointByCoordForm || f is AddLineFromProj || f is AlbeTroSpatialAdjustmentForm).ToList())
					f.Close();
			});
			// An IOException during cleanup is ignored so that it does not fail the test.
			try { Directory.Delete(dir, true); } catch (IOException) { }
		}

		static Map MapOf { get { return WorkbenchFixture.View._map; } }

		/// <summary>
		/// Empty texts are dropped, which is what lets Assert.Empty(Messages) pass when only empty
		/// boxes were shown.
		/// </summary>
		static string[] Messages { get { lock (said) return said.Where(m => m != "").ToArray(); } }

		static Button ButtonOf(Control form, string text)
		{
			return WorkbenchFixture.All(form).OfType<Button>().First(b => b.Text == text);
		}

		/// <summary>Answers the "Save As" dialog with this file (and the new-layer type dialog with this index).</summary>
		static void AnswerSave(string file, int typeIndex = -1)
		{
			answer = f => {
				// The new-layer type dialog gets typeIndex; the default -1 leaves no type
				// selected.
				if (f.Text == "新建图层") {
					WorkbenchFixture.All(f).OfType<ComboBox>().First().SelectedIndex = typeIndex;
					ButtonOf(f, "确定").PerformClick();
					return true;
				}
				if (f.Text != "Save As") return false;
				var label = WorkbenchFixture.All(f).OfType<Label>().First(l => l.Text == "File name:");
				// The file-name box is the plain ComboBox on the same row as the "File name:"
				// label; the exact type check skips derived combo boxes.
				WorkbenchFixture.All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Top == label.Top).Text = file;
				ButtonOf(f, "Save").PerformClick();
				return true;
			};
		}

		/// <summary>A new layer made by the command as the menu runs it, saved into the test folder.</summary>
		IMapFeatureLayer NewLayer(Func<ICSharpCode.Core.AbstractCommand> command, string name)
		{
			// The answer is set before the command runs and cleared afterwards; the command leaves
			// the new layer selected, and that is the layer returned.
			AnswerSave(Path.Combine(dir, name + ".shp"));
			WorkbenchFixture.Run(() => command().Run());
			answer = null;
			return WorkbenchFixture.Run(() => MapOf.Layers.SelectedLayer as IMapFeatureLayer);
		}

		static void Add(IMapFeatureLayer layer, IBasicGeometry geometry)
		{
			// The vertices are invalidated after the add so the layer's cached vertex array is
			// rebuilt and includes the new feature.
			WorkbenchFixture.Run(() => { layer.DataSet.AddFeature(geometry); layer.DataSet.InvalidateVertices(); });
		}

		static LineString Line(params double[] xy)
		{
			var cs = new List<Coordinate>();
			// The values are read as x,y pairs; for example, Line(100, 30, 110, 30) gives (100,30)
			// and (110,30).
			for (int i = 0; i < xy.Length; i += 2) cs.Add(new Coordinate(xy[i], xy[i + 1]));
			return new LineString(cs);
		}

		/// <summary>A mouse event on the map at the pixel of this map coordinate, as the user's mouse gives it.</summary>
		static void Mouse(string evt, double x, double y, MouseButtons button = MouseButtons.Left)
		{
			WorkbenchFixture.Run(() => {
				// The pixel depends on the current view extent, so tests set View before they
				// click.
				System.Drawing.Point p = MapOf.ProjToPixel(new Coordinate(x, y));
				WorkbenchFixture.Mouse(MapOf, evt, new MouseEventArgs(button, 1, p.X, p.Y, 0));
			});
		}

		static void Click(double x, double y, MouseButtons button = MouseButtons.Left)
		{
			// A move with no button, then down, up and click, the order in which a real click
			// raises them.
			Mouse("MouseMove", x, y, MouseButtons.None);
			Mouse("MouseDown", x, y, button);
			Mouse("MouseUp", x, y, button);
			Mouse("MouseClick", x, y, button);
		}

		/// <summary>Selects with the select tool by dragging a box over the map.</summary>
		static void SelectBox(double x1, double y1, double x2, double y2)
		{
			// Turns on the select tool, then drags from the first corner to the second.
			WorkbenchFixture.Run(() => new SelectCommand().Run());
			Mouse("MouseDown", x1, y1);
			Mouse("MouseMove", x2, y2);
			Mouse("MouseUp", x2, y2);
		}

		static void View(double minX, double minY, double maxX, double maxY)
		{
			WorkbenchFixture.Run(() => { MapOf.ViewExtents = new Extent(minX, minY, maxX, maxY); });
		}

		static T OpenForm<T>() where T : Form
		{
			// The most recently opened form of this type, or null when none is open.
			return WorkbenchFixture.Run(() => Application.OpenForms.OfType<T>().LastOrDefault());
		}

		static int ShapeType(string shp)
		{
			// The shape type is the little-endian integer at byte 32 of the shapefile header; 5
			// means polygon.
			return BitConverter.ToInt32(File.ReadAllBytes(shp), 32);
		}

		// ---- job 21: new point, line, polygon, multipoint layer; new shape

		[Fact]
		public void NewShapeMakesAnEmptyLayerOfTheChosenTypeInTheMapProjection()
		{
			string file = Path.Combine(dir, "parcels.shp");
			// Index 2 in the new-layer type list gives a polygon layer, as the header check on
			// type 5 confirms.
			AnswerSave(file, 2);
			WorkbenchFixture.Run(() => new NewShapeCommand().Run());
			answer = null;

			var layer = WorkbenchFixture.Run(() => MapOf.Layers.SelectedLayer as IMapPolygonLayer);
			Assert.NotNull(layer);
			Assert.Equal("parcels", layer.LegendText);
			Assert.Equal(5, ShapeType(file));
			// The .prj written next to the file holds the map's projection.
			Assert.Equal(WorkbenchFixture.Run(() => MapOf.Projection.ToEsriString()), DotSpatial.Projections.ProjectionInfo.Open(Path.ChangeExtension(file, ".prj")).ToEsriString());
		}

		[Fact]
		public void ANewLayerSavedEmptyHasTheHeaderAloneAsItsFileLength()
		{
			NewLayer(() => new NewPointShapeCommand(), "empty");
			// The file length (bytes 24-27, big-endian, in 16-bit words) of an empty .shp and .shx: the 100-byte header.
			foreach (string ext in new[] { ".shp", ".shx" })
				Assert.Equal(new byte[] { 0, 0, 0, 50 }, File.ReadAllBytes(Path.Combine(dir, "empty" + ext)).Skip(24).Take(4).ToArray());
		}

		// ---- job 22: new point or line layer from the template

		[Fact]
		public void TemplateLineLayerHasTheColumnsTheNetworkToolsFill()
		{
			string file = Path.Combine(dir, "pipes.shp");
			// The template line layer must have at least these columns; other columns may exist.
			var layer = NewLayer(() => new NewTemplateLineShapeCommand(), "pipes");

			Assert.True(layer is IMapLineLayer);
			string[] columns = { "编码", "上游节点", "下游节点", "图纸长度", "勘测长度" };
			Assert.Subset(new HashSet<string>(FeatureSet.Open(file).DataTable.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName)), new HashSet<string>(columns));
		}

		// ---- job 23: new pipe-point layer from GIS相关模板.xlsx

		[Fact]
		public void PipePointLayerTakesTheCheckedTemplateTypeWithItsColumnsAndSymbol()
		{
			// Checks 阀门 and confirms, which adds a point layer named after that type.
			answer = f => {
				if (!(f is AddPipePointForm)) return false;
				WorkbenchFixture.All(f).OfType<RadioButton>().First(r => r.Text == "阀门").Checked = true;
				ButtonOf(f, "确定").PerformClick();
				return true;
			};
			WorkbenchFixture.Run(() => new NewPipePointShapeCommand().Run());
			answer = null;

			var layer = WorkbenchFixture.Run(() => MapOf.Layers.SelectedLayer as IMapPointLayer);
			Assert.Equal("阀门", layer.LegendText);
			var table = layer.DataSet.DataTable;
			// The first four columns come from the template in this order, and 地面高程 is read as a
			// double.
			Assert.Equal(new[] { "OBJECTID_1", "编码", "地面高程", "埋深" }, table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName).Take(4));
			Assert.Equal(typeof(double), table.Columns["地面高程"].DataType);
			// The layer is drawn with a single character symbol whose character and colour come
			// from the template.
			var symbol = Assert.IsType<CharacterSymbol>(Assert.Single(((PointSymbolizer)layer.Symbolizer).Symbols));
			Assert.Equal('K', symbol.Character);
			Assert.Equal(Color.MediumBlue, symbol.Color);
		}

		[Fact]
		public void PipePointTemplateListsEachSymbolTypeOnceAndCancelAddsNoLayer()
		{
			List<string> radios = null, names = null;
			bool firstChecked = false;
			answer = f => {
				if (!(f is AddPipePointForm)) return false;
				var rs = WorkbenchFixture.All(f).OfType<RadioButton>().ToList();
				radios = rs.Select(r => r.Text).ToList();
				firstChecked = rs[0].Checked && rs.Count(r => r.Checked) == 1;
				// The form's private symbol list is read by reflection so the radio buttons can be
				// compared with it.
				var list = (Array)f.GetType().GetField("pointSymbolList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
				names = list.Cast<object>().Select(o => (string)o.GetType().GetProperty("Name").GetValue(o)).ToList();
				ButtonOf(f, "取消").PerformClick();
				return true;
			};
			int before = WorkbenchFixture.Run(() => MapOf.Layers.Count);
			WorkbenchFixture.Run(() => new NewPipePointShapeCommand().Run());
			answer = null;

			Assert.NotNull(radios);
			Assert.True(firstChecked);
			// "@" is the fallback symbol of a name that is not in the list.
			Assert.Equal(names.Where(n => n != "@"), radios);
			Assert.Equal(before, WorkbenchFixture.Run(() => MapOf.Layers.Count));
			// Cancelling the form adds no layer and shows no message that the sheet could not be
			// read.
			Assert.DoesNotContain(Messages, m => m.Contains("读取表格失败"));
		}

		[Fact]
		public void PipePointTemplateWhoseLastTypeHasNoRowOfDataTypesGivesStringColumns()
		{
			string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GIS相关模板.xlsx");
			string kept = Path.Combine(dir, "kept.xlsx");
			// The template in the program folder is changed for this test; the copy puts it back
			// in the finally even if the test fails.
			File.Copy(template, kept);
			try {
				// The last type, 废弃构筑物 (row 68), loses its row of data types below it.
				using (var zip = new ZipArchive(File.Open(template, FileMode.Open), ZipArchiveMode.Update)) {
					ZipArchiveEntry sheet = zip.GetEntry("xl/worksheets/sheet2.xml");
					string xml;
					using (var r = new StreamReader(sheet.Open())) xml = r.ReadToEnd();
					sheet.Delete();
					using (var w = new StreamWriter(zip.CreateEntry("xl/worksheets/sheet2.xml").Open()))
						w.Write(System.Text.RegularExpressions.Regex.Replace(xml, "<row r=\"69\">.*?</row>", ""));
				}
				answer = f => {
					if (!(f is AddPipePointForm)) return false;
					WorkbenchFixture.All(f).OfType<RadioButton>().First(r => r.Text == "废弃构筑物").Checked = true;
					ButtonOf(f, "确定").PerformClick();
					return true;
				};
				WorkbenchFixture.Run(() => new NewPipePointShapeCommand().Run());
				answer = null;
			} finally {
				File.Copy(kept, template, true);
			}
			var layer = WorkbenchFixture.Run(() => MapOf.Layers.SelectedLayer as IMapPointLayer);
			Assert.Equal("废弃构筑物", layer.LegendText);
			// Without that row, the type's columns are made as strings.
			Assert.Equal(typeof(string), layer.DataSet.DataTable.Columns["地面高程"].DataType);
		}

		// ---- job 24: draw shapes into the selected layer with the mouse

		[Fact]
		public void AddLineDrawsTheClickedVerticesIntoTheSelectedLineLayer()
		{
			var layer = NewLayer(() => new NewLineShapeCommand(), "drawn");
			// Fixing the view makes each map coordinate fall on a known pixel.
			View(100, 20, 120, 40);
			WorkbenchFixture.Run(() => new AddLineShapeCommand().Run());
			Click(105, 25);
			Click(110, 30);
			Click(115, 28);
			// Three left clicks give the vertices, and the right click ends the line.
			Click(115, 28, MouseButtons.Right);

			var f = Assert.Single(WorkbenchFixture.Run(() => layer.DataSet.Features.ToList()));
			Assert.Equal(FeatureType.Line, f.FeatureType);
			Assert.Equal(3, f.Coordinates.Count);
			// Checked to one decimal place, since a click lands on a whole pixel.
			Assert.Equal(110, f.Coordinates[1].X, 1);
			Assert.Equal(30, f.Coordinates[1].Y, 1);
		}

		[Fact]
		public void DrawingCommandsWarnWhenTheSelectedLayerIsOfAnotherType()
		{
			var layer = NewLayer(() => new NewPointShapeCommand(), "wells");
			View(100, 20, 120, 40);
			// The point tool that runs before the warnings ends with them.
			WorkbenchFixture.Run(() => new AddShapeCommand().Run());
			WorkbenchFixture.Run(() => new AddPolygonShapeCommand().Run());
			WorkbenchFixture.Run(() => new AddLineShapeCommand().Run());
			Click(105, 25);

			Assert.Contains(Messages, m => m.Contains("请先在图层窗口选择'面'类型的图层"));
			Assert.Contains(Messages, m => m.Contains("请先在图层窗口选择'线'类型的图层"));
			// None of the three tools adds a feature to the point layer.
			Assert.Equal(0, WorkbenchFixture.Run(() => layer.DataSet.Features.Count));
		}

		// ---- job 25: add a line or a point by typed coordinates

		[Fact]
		public void AddPointByCoordinatesPutsTheTypedLonLatIntoTheSelectedPointLayer()
		{
			var layer = NewLayer(() => new NewPointShapeCommand(), "typed");
			WorkbenchFixture.Run(() => new AddPointShapeByCoordCommand().Run());
			var form = OpenForm<AddPointByCoordForm>();
			WorkbenchFixture.Run(() => {
				var boxes = WorkbenchFixture.All(form).OfType<TextBox>().ToList();
				// The first text box takes the longitude and the second the latitude.
				boxes[0].Text = "110.5";
				boxes[1].Text = "30.25";
				ButtonOf(form, "添加点").PerformClick();
			});

			var c = Assert.Single(WorkbenchFixture.Run(() => layer.DataSet.Features.ToList())).Coordinates[0];
			Assert.Equal(110.5, c.X, 6);
			Assert.Equal(30.25, c.Y, 6);
		}

		[Fact]
		public void PickOnTheMapFillsTheCoordinateDialogsWithTheClickedLonLat()
		{
			NewLayer(() => new NewLineShapeCommand(), "picked");
			View(100, 20, 120, 40);
			WorkbenchFixture.Run(() => new PanCommand().Run());
			WorkbenchFixture.Run(() => new AddLineShapeByCoordCommand().Run());
			var form = OpenForm<AddLineFromProj>();
			// Picking hides the form until the next map click fills its first box.
			WorkbenchFixture.Run(() => ButtonOf(form, "地图拾取").PerformClick());
			Assert.False(WorkbenchFixture.Run(() => form.Visible));
			Click(105, 25);
			Click(110, 30);

			// The second click comes while the dialog is shown again, so only the first one is taken.
			Assert.True(WorkbenchFixture.Run(() => form.Visible));
			string text = WorkbenchFixture.Run(() => WorkbenchFixture.All(form).OfType<TextBox>().First().Text.Trim());
			var xy = text.Split(' ').Select(double.Parse).ToArray();
			Assert.Equal(105, xy[0], 1);
			Assert.Equal(25, xy[1], 1);
		}

		[Fact]
		public void AddLineByCoordinatesNeedsTwoNodesAndALineLayer()
		{
			var layer = NewLayer(() => new NewLineShapeCommand(), "typedline");
			WorkbenchFixture.Run(() => new AddLineShapeByCoordCommand().Run());
			var form = OpenForm<AddLineFromProj>();
			Action<string> add = text => WorkbenchFixture.Run(() => {
				WorkbenchFixture.All(form).OfType<TextBox>().First().Text = text;
				ButtonOf(form, "添加线").PerformClick();
			});
			add("100 30");
			// A space, a comma and a tab are all accepted between x and y, which gives vertices at
			// x 100, 101 and 102.
			add("100 30\r\n101,31\r\n102\t30");
			// With no layer selected, the same valid text is refused.
			WorkbenchFixture.Run(() => { MapOf.Layers.SelectedLayer = null; });
			add("100 30\r\n101 31");

			Assert.Contains(Messages, m => m.Contains("一条线至少需要两个节点"));
			Assert.Contains(Messages, m => m.Contains("请选择一个线图层"));
			var f = Assert.Single(WorkbenchFixture.Run(() => layer.DataSet.Features.ToList()));
			Assert.Equal(new[] { 100.0, 101, 102 }, f.Coordinates.Select(c => Math.Round(c.X, 6)));
		}

		// ---- job 26: delete selected shapes; cut selected shapes to another layer

		[Fact]
		public void DeleteShapeRemovesTheSelectedFeaturesAfterYes()
		{
			var layer = NewLayer(() => new NewPointShapeCommand(), "todelete");
			Add(layer, new DotSpatial.Topology.Point(101, 31));
			Add(layer, new DotSpatial.Topology.Point(105, 35));
			// Only the first point is selected; Yes confirms the delete, and the point at x 105
			// remains.
			WorkbenchFixture.Run(() => layer.Select(0));
			answer = f => {
				var yes = WorkbenchFixture.All(f).OfType<Button>().FirstOrDefault(b => b.Text == "Yes");
				if (yes == null) return false;
				yes.PerformClick();
				return true;
			};
			WorkbenchFixture.Run(() => new DeleteShapeCommand().Run());
			answer = null;

			var left = Assert.Single(WorkbenchFixture.Run(() => layer.DataSet.Features.ToList()));
			Assert.Equal(105, left.Coordinates[0].X);
		}

		[Fact]
		public void DeleteShapeAnsweredNoKeepsAllAndWarnsOnlyWithoutASelectedLayer()
		{
			var layer = NewLayer(() => new NewPointShapeCommand(), "kept");
			Add(layer, new DotSpatial.Topology.Point(101, 31));
			WorkbenchFixture.Run(() => layer.Select(0));
			WorkbenchFixture.Run(() => new DeleteShapeCommand().Run());   // the fixture answers No

			Assert.Equal(1, WorkbenchFixture.Run(() => layer.DataSet.Features.Count));
			Assert.DoesNotContain(Messages, m => m.Contains("没有选中任何图层"));

			WorkbenchFixture.Run(() => { MapOf.Layers.SelectedLayer = null; });
			WorkbenchFixture.Run(() => new DeleteShapeCommand().Run());
			Assert.Contains(Messages, m => m.Contains("没有选中任何图层"));
		}

		static void AnswerSelectLayer(string legendText)
		{
			answer = f => {
				// Picks the named layer in the 选择图层 dialog and confirms it.
				if (f.Text != "选择图层") return false;
				var list = WorkbenchFixture.All(f).OfType<ListBox>().First();
				list.SelectedItem = list.Items.Cast<ILayer>().First(l => l.LegendText == legendText);
				ButtonOf(f, "确定").PerformClick();
				return true;
			};
		}

		[Fact]
		public void CutShapeMovesTheSelectedFeaturesWithTheirAttributesToTheChosenLayer()
		{
			var target = NewLayer(() => new NewTemplateLineShapeCommand(), "target");
			var source = NewLayer(() => new NewTemplateLineShapeCommand(), "source");
			Add(source, Line(100, 30, 101, 31));
			Add(source, Line(102, 30, 103, 31));
			// The attribute value is set on the second line, which is the only one selected; the
			// cut must carry it to the target's first row.
			WorkbenchFixture.Run(() => { source.DataSet.DataTable.Rows[1]["编码"] = "GX-2"; source.Select(1); });
			AnswerSelectLayer("target");
			WorkbenchFixture.Run(() => new CutShapeToOtherLayerCommand().Run());
			answer = null;

			Assert.Equal(1, WorkbenchFixture.Run(() => source.DataSet.Features.Count));
			Assert.Equal(100, WorkbenchFixture.Run(() => source.DataSet.Features[0].Coordinates[0].X));
			var moved = Assert.Single(WorkbenchFixture.Run(() => target.DataSet.Features.ToList()));
			Assert.Equal(102, moved.Coordinates[0].X);
			Assert.Equal("GX-2", WorkbenchFixture.Run(() => target.DataSet.DataTable.Rows[0]["编码"]));
			Assert.Contains(Messages, m => m.Contains("剪切元素成功，操作元素数量1。"));
		}

		[Fact]
		public void CutShapeKeepsTheHoleOfAPolygon()
		{
			var target = NewLayer(() => new NewPolygonShapeCommand(), "ztarget");
			var source = NewLayer(() => new NewPolygonShapeCommand(), "zsource");
			// A square shell from (100,30) to (110,40) with a square hole from (103,33) to
			// (107,37); each ring repeats its first point, so the shell has five coordinates.
			Add(source, new Polygon(new LinearRing(Line(100, 30, 110, 30, 110, 40, 100, 40, 100, 30).Coordinates),
				new[] { new LinearRing(Line(103, 33, 103, 37, 107, 37, 107, 33, 103, 33).Coordinates) }));
			WorkbenchFixture.Run(() => source.Select(0));
			AnswerSelectLayer("ztarget");
			WorkbenchFixture.Run(() => new CutShapeToOtherLayerCommand().Run());
			answer = null;

			var moved = Assert.Single(WorkbenchFixture.Run(() => target.DataSet.Features.ToList()));
			var polygon = Assert.IsType<Polygon>(moved.BasicGeometry);
			Assert.Equal(5, polygon.Shell.Coordinates.Count);
			Assert.Equal(103, Assert.Single(polygon.Holes).Coordinates[0].X);
		}

		[Fact]
		public void CutShapeRefusesALayerOfAnotherFeatureType()
		{
			var points = NewLayer(() => new NewPointShapeCommand(), "points");
			var lines = NewLayer(() => new NewLineShapeCommand(), "lines");
			Add(lines, Line(100, 30, 101, 31));
			WorkbenchFixture.Run(() => lines.Select(0));
			AnswerSelectLayer("points");
			// The target layer holds points while the selection holds lines, so the cut is refused
			// and both layers stay as they were.
			WorkbenchFixture.Run(() => new CutShapeToOtherLayerCommand().Run());
			answer = null;

			Assert.Contains(Messages, m => m.Contains("所选图层类型不一致"));
			Assert.Equal(0, WorkbenchFixture.Run(() => points.DataSet.Features.Count));
			Assert.Equal(1, WorkbenchFixture.Run(() => lines.DataSet.Features.Count));
		}

		// ---- job 27: point equalize

		[Fact]
		public void PointEqualizeSnapsTheSelectedVerticesOfTheSelectedLineLayerTogether()
		{
			var layer = NewLayer(() => new NewLineShapeCommand(), "network");
			// The second line starts at (110.4,30.3), near the end (110,30) of the first; the box
			// from (109.5,29.5) to (111,31) covers both of these vertices, and the third line lies
			// outside it.
			Add(layer, Line(100, 30, 110, 30));
			Add(layer, Line(110.4, 30.3, 115, 35));
			Add(layer, Line(118, 38, 119, 39));
			View(100, 20, 120, 40);
			SelectBox(109.5, 29.5, 111, 31);
			WorkbenchFixture.Run(() => new PointEqualizeCommand().Run());

			var fs = WorkbenchFixture.Run(() => layer.DataSet.Features.ToList());
			// The second line's start snaps to (110,30) while its far end and the third line stay
			// put, and no message is shown.
			Assert.Equal(110, fs[1].Coordinates[0].X);
			Assert.Equal(30, fs[1].Coordinates[0].Y);
			Assert.Equal(115, fs[1].Coordinates[1].X);
			Assert.Equal(118, fs[2].Coordinates[0].X);
			Assert.Empty(Messages);
		}

		[Fact]
		public void PointEqualizeAlsoMovesAnUnselectedLineThatSharedAMovedVertex()
		{
			var layer = NewLayer(() => new NewLineShapeCommand(), "branches");
			Add(layer, Line(100, 30, 110, 30));
			Add(layer, Line(110.4, 30.3, 115, 35));
			// The third line starts at the same (110.4,30.3) as the second.
			Add(layer, Line(110.4, 30.3, 112, 20));
			View(100, 20, 120, 40);
			SelectBox(109.5, 29.5, 111, 31);
			// Rows picked in the attribute table leave the third line out; the box stays the region.
			WorkbenchFixture.Run(() => {
				DataGridView grid = AlbeTroService.GetAlbeTroAttributePad().TableEditorControl.DataGridView;
				grid.ClearSelection();
				grid.Rows[0].Selected = true;
				grid.Rows[1].Selected = true;
			});
			// The attribute grid leaves two selected lines, yet the unselected third line is moved
			// too, because its vertex lay on the moved one.
			Assert.Equal(2, WorkbenchFixture.Run(() => layer.Selection.Count));
			WorkbenchFixture.Run(() => new PointEqualizeCommand().Run());

			var fs = WorkbenchFixture.Run(() => layer.DataSet.Features.ToList());
			Assert.Equal(110, fs[1].Coordinates[0].X);
			Assert.Equal(110, fs[2].Coordinates[0].X);
			Assert.Equal(30, fs[2].Coordinates[0].Y);
		}

		[Fact]
		public void PointEqualizeNeedsALineLayerAndTwoSelectedLines()
		{
			var points = NewLayer(() => new NewPointShapeCommand(), "nodes");
			// A point layer is refused first; then a single selected line is refused, since the
			// command needs several lines.
			WorkbenchFixture.Run(() => new PointEqualizeCommand().Run());
			Assert.Contains(Messages, m => m.Contains("请先在图层窗口选择'线'类型的图层"));

			var layer = NewLayer(() => new NewLineShapeCommand(), "single");
			Add(layer, Line(100, 30, 110, 30));
			View(100, 20, 120, 40);
			SelectBox(109.5, 29.5, 111, 31);
			WorkbenchFixture.Run(() => new PointEqualizeCommand().Run());
			Assert.Contains(Messages, m => m.Contains("坐标等值化功能需要在同一图层有多个线段情况下才能执行"));
		}

		// ---- job 28: spatial adjustment; georeference

		static void Adjust(params double[][] rows) { Adjust(() => new SpatialAdjustmentCommand(), rows); }

		static void Adjust(Func<ICSharpCode.Core.AbstractCommand> command, params double[][] rows)
		{
			WorkbenchFixture.Run(() => command().Run());
			var form = OpenForm<AlbeTroSpatialAdjustmentForm>();
			WorkbenchFixture.Run(() => {
				var grid = WorkbenchFixture.All(form).OfType<DataGridView>().First();
				// Each row is a control pair: source x, source y, target x, target y.
				foreach (var r in rows) grid.Rows.Add(r.Cast<object>().ToArray());
				ButtonOf(form, "校准").PerformClick();
			});
		}

		[Fact]
		public void SpatialAdjustmentShiftsTheSelectedLayerByOnePairAndGeoreferenceWantsAnImageLayer()
		{
			var layer = NewLayer(() => new NewPointShapeCommand(), "shifted");
			Add(layer, new DotSpatial.Topology.Point(100, 30));
			Add(layer, new DotSpatial.Topology.Point(104, 33));
			// One pair gives a pure shift of (+1, +1.5), so (104,33) moves to (105,34.5).
			Adjust(new double[] { 100, 30, 101, 31.5 });

			var cs = WorkbenchFixture.Run(() => layer.DataSet.Features.Select(f => f.Coordinates[0]).ToList());
			Assert.Equal(105, cs[1].X, 6);
			Assert.Equal(34.5, cs[1].Y, 6);
			Assert.Contains(Messages, m => m.Contains("平移，2 个要素"));
			// AlbeTroSAM is on while the adjustment form is open and off once it closes.
			Assert.True(WorkbenchFixture.View.AlbeTroSAM);
			WorkbenchFixture.Run(() => OpenForm<AlbeTroSpatialAdjustmentForm>().Close());
			Assert.False(WorkbenchFixture.View.AlbeTroSAM);

			// With a point layer selected, georeferencing shows a message and opens no form.
			WorkbenchFixture.Run(() => new GeoreferenceCommand().Run());
			Assert.Contains(Messages, m => m.Contains("请从图层窗口选择一个图层"));
			Assert.Null(OpenForm<AlbeTroSpatialAdjustmentForm>());
		}

		[Fact]
		public void GeoreferenceWritesTheWorldFileOfThePickedImageFromThreePairs()
		{
			// 20 x 10 像元，世界文件把它放在 x 99..103、y 29..31；正确位置是 x 100..102、y 29..30
			string png = Path.Combine(dir, "scan.png"), pgw = Path.ChangeExtension(png, ".pgw");
			using (var bmp = new Bitmap(20, 10)) bmp.Save(png, System.Drawing.Imaging.ImageFormat.Png);
			// The world file gives a pixel size of 0.2 and a top-left pixel centre of (99.1,30.9),
			// so the image covers x 99..103 and y 29..31.
			File.WriteAllLines(pgw, new[] { "0.2", "0", "0", "-0.2", "99.1", "30.9" });
			WorkbenchFixture.Run(() => WorkbenchFixture.View.AddLayer(png, ""));
			// The pairs give x' = 100 + (x - 99) / 2 and y' = 29 + (y - 29) / 2; the pixel size
			// halves to 0.1 and the top-left centre moves to (100.05,29.95), so 20 x 10 pixels
			// cover x 100..102 and y 29..30.
			Adjust(() => new GeoreferenceCommand(), new double[] { 99, 31, 100, 30 }, new double[] { 103, 31, 102, 30 }, new double[] { 99, 29, 100, 29 });

			double[] w = File.ReadAllLines(pgw).Select(l => double.Parse(l, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			Assert.Equal(new[] { 0.1, 0, 0, -0.1, 100.05, 29.95 }, w.Select(v => Math.Round(v, 9)));
			var e = WorkbenchFixture.Run(() => ((MapRasterLayer)MapOf.Layers.SelectedLayer).DataSet.Extent);
			Assert.Equal(new[] { 100.0, 29, 102, 30 }, new[] { e.MinX, e.MinY, e.MaxX, e.MaxY }.Select(v => Math.Round(v, 9)));
		}

		[Fact]
		public void SpatialAdjustmentFitsAnAffineTransformToThreePairsAndRefusesCollinearOnes()
		{
			var layer = NewLayer(() => new NewPointShapeCommand(), "affine");
			Add(layer, new DotSpatial.Topology.Point(102, 32));
			// x' = 2x - 100, y' = y + (x - 100)
			Adjust(new double[] { 100, 30, 100, 30 }, new double[] { 101, 30, 102, 31 }, new double[] { 100, 31, 100, 31 });
			var c = WorkbenchFixture.Run(() => layer.DataSet.Features[0].Coordinates[0]);
			// Applied to (102,32), the fitted transform gives x = 2*102 - 100 = 104 and y = 32 + 2
			// = 34.
			Assert.Equal(104, c.X, 6);
			Assert.Equal(34, c.Y, 6);

			// The source points (100,30), (101,31) and (102,32) lie on one line, so no affine fit
			// is made and the point stays at x 104.
			Adjust(new double[] { 100, 30, 100, 30 }, new double[] { 101, 31, 102, 31 }, new double[] { 102, 32, 100, 31 });
			Assert.Contains(Messages, m => m.Contains("控制点共线"));
			Assert.Equal(104, WorkbenchFixture.Run(() => layer.DataSet.Features[0].Coordinates[0].X), 6);
		}
	}
}
