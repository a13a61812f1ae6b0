/*
 * Exercises the analysis commands and the AlbeTroService calls end to end: each test writes small
 * WGS84 shapefiles or CSV files into a private temp folder, drives a command or service call, and
 * then reads the written files and the map's layers back. Modal forms are driven in two ways.
 * RunForm registers a WorkbenchFixture.OnDialog handler for a titled form, and inside that handler
 * Nested, ChooseFile and ClickOk answer the file dialogs and message boxes the form opens in turn.
 * The shared state is the fixture's map and its OnDialog and Dialogs members, so tests in this
 * collection depend on them being reset between runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlbeTro;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Topology;
using Xunit;

namespace AlbeTro.Tests
{
	/// <summary>Jobs 34-40: the analysis menu and the public calls of AlbeTroService.</summary>
	[Collection("Workbench")]
	public class AnalysisTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets its own folder under the
		/// temp path; every output the commands write beside their inputs lands here.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "albetro-analysis-" + Guid.NewGuid().ToString("N"));

		// A catchment (pentagon, 0.0675 square degrees) and stations inside it, in lon/lat.
		static readonly double[][] Catchment = { new[] { 116.0, 39.8 }, new[] { 116.0, 40.0 }, new[] { 116.15, 40.05 }, new[] { 116.3, 40.0 }, new[] { 116.3, 39.8 } };
		/// <summary>
		/// Shoelace check: the 0.3 by 0.2 rectangle gives 0.06, and the roof triangle with base 0.3
		/// and height 0.05 adds 0.0075, for 0.0675.
		/// </summary>
		const double CatchmentArea = 0.0675;
		/// <summary>
		/// Each row is id, longitude, latitude, rain, which is the layout Points reads; the rain
		/// values average 25.
		/// </summary>
		static readonly object[][] Stations = {
			new object[] { "S1", 116.05, 39.85, 10.0 }, new object[] { "S2", 116.25, 39.85, 20.0 }, new object[] { "S3", 116.05, 39.97, 30.0 },
			new object[] { "S4", 116.25, 39.97, 40.0 }, new object[] { "S5", 116.15, 39.92, 25.0 } };

		/// <summary>
		/// Opens a new workbench file before each test so layers added by earlier tests do not stay
		/// selected.
		/// </summary>
		public AnalysisTests()
		{
			Directory.CreateDirectory(dir);
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
		}

		/// <summary>
		/// OnDialog is cleared here as well because RunForm and the save test leave it set when a
		/// command throws, and a stale handler would answer the next test's dialogs.
		/// </summary>
		public void Dispose()
		{
			WorkbenchFixture.OnDialog = null;
			// A failure to delete is swallowed so that cleanup can never fail a test that has
			// already passed.
			try { Directory.Delete(dir, true); } catch { }
		}

		/// <summary>
		/// Closes the ring by repeating the first point, so five pentagon corners become six
		/// coordinates; this is why each triangle further on counts four coordinates.
		/// </summary>
		static List<Coordinate> Ring(double[][] pts)
		{
			var ring = pts.Select(p => new Coordinate(p[0], p[1])).ToList();
			ring.Add(new Coordinate(pts[0][0], pts[0][1]));
			return ring;
		}

		/// <summary>
		/// Writes one polygon feature per ring, named p0, p1 and so on, to a WGS84 shapefile in the
		/// temp folder, overwriting any file of that name, and returns the .shp path.
		/// </summary>
		string Polygons(string name, params double[][][] polys)
		{
			var fs = new FeatureSet(FeatureType.Polygon);
			fs.Projection = KnownCoordinateSystems.Geographic.World.WGS1984;
			fs.DataTable.Columns.Add("NAME", typeof(string));
			for (int i = 0; i < polys.Length; i++)
				fs.AddFeature(new DotSpatial.Topology.Polygon(new LinearRing(Ring(polys[i])))).DataRow["NAME"] = "p" + i;
			string file = Path.Combine(dir, name + ".shp");
			fs.SaveAs(file, true);
			return file;
		}

		/// <summary>
		/// Like Polygons, but writes a single feature whose shell has one interior ring taken from
		/// hole.
		/// </summary>
		string Holed(string name, double[][] shell, double[][] hole)
		{
			var fs = new FeatureSet(FeatureType.Polygon);
			fs.Projection = KnownCoordinateSystems.Geographic.World.WGS1984;
			fs.DataTable.Columns.Add("NAME", typeof(string));
			fs.AddFeature(new DotSpatial.Topology.Polygon(new LinearRing(Ring(shell)), new[] { new LinearRing(Ring(hole)) })).DataRow["NAME"] = "h";
			string file = Path.Combine(dir, name + ".shp");
			fs.SaveAs(file, true);
			return file;
		}

		/// <summary>
		/// Each station array must hold an id, boxed doubles for x and y, and the rain value; an
		/// int in positions 1 or 2 would make the casts throw InvalidCastException.
		/// </summary>
		string Points(string name, IEnumerable<object[]> stations)
		{
			var fs = new FeatureSet(FeatureType.Point);
			fs.Projection = KnownCoordinateSystems.Geographic.World.WGS1984;
			fs.DataTable.Columns.Add("ID", typeof(string));
			fs.DataTable.Columns.Add("RAIN", typeof(double));
			foreach (var s in stations) {
				IFeature f = fs.AddFeature(new DotSpatial.Topology.Point(new Coordinate((double)s[1], (double)s[2])));
				f.DataRow["ID"] = s[0];
				f.DataRow["RAIN"] = s[3];
			}
			string file = Path.Combine(dir, name + ".shp");
			fs.SaveAs(file, true);
			return file;
		}

		/// <summary>
		/// Relies on AddLayer leaving the new layer selected; the as cast yields null when the
		/// selection is not a feature layer.
		/// </summary>
		static IMapFeatureLayer AddLayer(string file)
		{
			return WorkbenchFixture.Run(() => {
				AlbeTroView view = AlbeTroService.GetAlbeTroView();
				view.AddLayer(file, "");
				return view._map.Layers.SelectedLayer as IMapFeatureLayer;
			});
		}

		/// <summary>
		/// Gives the summed area in square degrees, which is the unit of CatchmentArea and of the
		/// hand-computed expected areas.
		/// </summary>
		static double Area(IFeatureSet fs)
		{
			return fs.Features.Sum(f => f.Area());
		}

		/// <summary>
		/// First throws when no control carries the text, so a renamed button fails the test at
		/// once rather than passing silently.
		/// </summary>
		static T Find<T>(Form f, string text) where T : Control
		{
			return WorkbenchFixture.All(f).OfType<T>().First(c => c.Text == text);
		}

		/// <summary>
		/// Runs click, answering the modal dialogs it opens with answer (the fixture's timer does not tick while
		/// it is itself in a dialog's handler).
		/// </summary>
		static void Nested(Action click, Action<Form> answer)
		{
			// Forms that are already open, such as the workbench or an outer dialog, are recorded
			// so that only forms opened by click are answered.
			var outer = Application.OpenForms.Cast<Form>().ToList();
			// A Windows Forms timer ticks through the message loop, and a modal dialog pumps its
			// own loop, so the timer still fires while click is blocked inside ShowDialog.
			var timer = new Timer { Interval = 200 };
			timer.Tick += delegate {
				// The list is copied first because answer may close forms, and closing one changes
				// OpenForms while it is being walked.
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
					if (!outer.Contains(f) && f.Visible) answer(f);
			};
			timer.Start();
			// The timer is stopped in finally so that a throwing click cannot leave it answering
			// dialogs of later tests.
			try { click(); }
			finally { timer.Stop(); timer.Dispose(); }
		}

		/// <summary>Answers the file dialog that clicking button opens with file; closes the message boxes that
		/// follow and returns what they said.</summary>
		static List<string> ChooseFile(Button button, string file)
		{
			// A file dialog is recognised by its editable combo box together with an Open or Save
			// button; any other window counts as a message box, its text is kept and it is closed.
			var said = new List<string>();
			Nested(button.PerformClick, f => {
				var name = WorkbenchFixture.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
				var open = WorkbenchFixture.All(f).OfType<Button>().FirstOrDefault(b => b.Text == "Open" || b.Text == "Save");
				if (name == null || open == null) { said.Add(WorkbenchFixture.TextOf(f)); f.Close(); return; }
				// Typing the full path into the name box and pressing the button lets the dialog
				// return it as its chosen file.
				name.Text = file;
				open.PerformClick();
			});
			return said;
		}

		/// <summary>Clicks button and answers the message boxes it shows (No, else OK); returns their captions.</summary>
		static List<string> ClickOk(Button button)
		{
			// Prefers a No button so that yes/no questions decline, and otherwise presses OK; each
			// button is matched under either of its two labels.
			var captions = new List<string>();
			Nested(button.PerformClick, f => {
				captions.Add(f.Text);
				var buttons = WorkbenchFixture.All(f).OfType<Button>().ToList();
				(buttons.FirstOrDefault(b => b.Text == "No" || b.Text == "否") ?? buttons.First(b => b.Text == "OK" || b.Text == "确定")).PerformClick();
			});
			return captions;
		}

		/// <summary>Runs command; when the form titled title shows, act runs on it once and the form is closed.</summary>
		static void RunForm(Func<AbstractMenuCommandLike> command, string title, Action<Form> act)
		{
			// The form is captured on its first appearance so that the handler can tell it apart
			// from the dialogs it opens later.
			Form form = null;
			WorkbenchFixture.OnDialog = f => {
				// Once the form is known, only that same form counts as handled; nested dialogs
				// return false and are left to Nested inside act.
				if (form != null) return f == form;
				if (f.Text != title) return false;
				form = f;
				act(f);
				// When act already closed the form through a DialogResult it is left alone;
				// otherwise it is closed here so that the command's ShowDialog returns.
				if (f.DialogResult == DialogResult.None) f.Close();
				return true;
			};
			WorkbenchFixture.Run(() => command().Run());
			WorkbenchFixture.OnDialog = null;
			// Fails with the title when the command never showed that form, for example when it
			// stopped earlier with a message box.
			Assert.True(form != null, title + " was not shown");
		}

		// Lets RunForm take any of the commands (they share only Run()).
		public interface AbstractMenuCommandLike { void Run(); }
		/// <summary>
		/// Adapts any action, such as running a menu command, to the single Run method that RunForm
		/// calls.
		/// </summary>
		class Cmd : AbstractMenuCommandLike
		{
			readonly Action run;
			public Cmd(Action run) { this.run = run; }
			public void Run() { run(); }
		}

		// ---------------------------------------------------------------- jobs

		[Fact]
		public void CurvilinearGridOfThePolygonIsAddedWithItsPrj()
		{
			// The catchment layer is added and left selected, and the grid command reads that
			// selection.
			string area = Polygons("area", Catchment);
			AddLayer(area);
			WorkbenchFixture.Run(() => new CurvilinearGridCommand().Run());

			// The grid is expected beside its source, named after it with _Grid appended.
			string grid = Path.Combine(dir, "area_Grid.shp");
			Assert.True(File.Exists(grid));
			// The .prj text must match byte for byte, so the grid keeps the source's coordinate
			// system.
			Assert.Equal(File.ReadAllText(Path.ChangeExtension(area, ".prj")), File.ReadAllText(Path.ChangeExtension(grid, ".prj")));
			var layer = WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.SelectedLayer as IMapFeatureLayer);
			Assert.Equal("area_Grid", layer.LegendText);
			// gridgen.prm: nx 21, ny 11 -> 11 row lines and 21 column lines; every node lies in the polygon's box
			Assert.Equal(32, layer.DataSet.Features.Count);
			// Every node's longitude must fall within the polygon's 116.0 to 116.3 box, with 1e-9
			// allowed for rounding.
			Assert.All(layer.DataSet.Features.SelectMany(f => f.Coordinates), c => Assert.InRange(c.X, 116.0 - 1e-9, 116.3 + 1e-9));
		}

		[Fact]
		public void TriangleSplitsEachPolygonIntoTrianglesCoveringIt()
		{
			// Two parcels: the pentagon, which splits into three triangles, and a 0.1 by 0.1
			// square, which splits into two.
			string parcels = Polygons("parcels", Catchment, new[] { new[] { 116.4, 39.8 }, new[] { 116.4, 39.9 }, new[] { 116.5, 39.9 }, new[] { 116.5, 39.8 } });
			IMapFeatureLayer source = AddLayer(parcels);
			string cwd = Environment.CurrentDirectory;
			// The command runs with the working directory set to the temp folder, and the previous
			// directory is restored even if the command throws.
			Environment.CurrentDirectory = dir;
			try { WorkbenchFixture.Run(() => new TriangleCommand().Run()); }
			finally { Environment.CurrentDirectory = cwd; }

			Assert.True(File.Exists(Path.Combine(dir, "parcels_Triangle.shp")));
			var tin = WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.SelectedLayer as IMapFeatureLayer);
			Assert.Equal("parcels_Triangle", tin.LegendText);
			Assert.Equal(FeatureType.Polygon, tin.DataSet.FeatureType);
			Assert.Equal(5, tin.DataSet.Features.Count);
			// Four coordinates means three corners plus the closing point.
			Assert.All(tin.DataSet.Features, f => Assert.Equal(4, f.Coordinates.Count));
			Assert.Equal(Area(source.DataSet), Area(tin.DataSet), 9);
			// The FeatureId values trace each triangle to its source: three from the first polygon
			// and two from the second, counted from 1.
			Assert.Equal(new[] { 1, 1, 1, 2, 2 }, tin.DataSet.Features.Select(f => Convert.ToInt32(f.DataRow["FeatureId"])).OrderBy(i => i));
		}

		[Fact]
		public void TrianglesAndThiessenEdgesOfAPolygonWithAHoleLeaveTheHoleOut()
		{
			// A 0.1 by 0.08 hole of 0.008, so the triangles must cover 0.0675 − 0.008 = 0.0595.
			double[][] hole = { new[] { 116.1, 39.86 }, new[] { 116.2, 39.86 }, new[] { 116.2, 39.94 }, new[] { 116.1, 39.94 } };
			string ring = Holed("ring", Catchment, hole);
			AddLayer(ring);
			string cwd = Environment.CurrentDirectory;
			Environment.CurrentDirectory = dir;
			try { WorkbenchFixture.Run(() => new TriangleCommand().Run()); }
			finally { Environment.CurrentDirectory = cwd; }
			Assert.Equal(CatchmentArea - 0.1 * 0.08, Area(FeatureSet.OpenFile(Path.Combine(dir, "ring_Triangle.shp"))), 9);

			string tin = Path.Combine(dir, "tin.shp"), edges = Path.Combine(dir, "edges.shp");
			// The service call has to give the same hole-free cover as the menu command.
			Assert.True(AlbeTroService.TriangleShapeFile(ring, tin));
			Assert.Equal(CatchmentArea - 0.1 * 0.08, Area(FeatureSet.OpenFile(tin)), 9);
			Assert.True(AlbeTroService.ThiessenPolygonShapeFile(ring, edges));
			// An edge counts as inside the hole only when its average point lies more than 1e-4
			// within it, so edges along the hole's border are allowed.
			Assert.DoesNotContain(FeatureSet.OpenFile(edges).Features, e => e.Coordinates.Average(c => c.X) > 116.1 + 1e-4 && e.Coordinates.Average(c => c.X) < 116.2 - 1e-4
				&& e.Coordinates.Average(c => c.Y) > 39.86 + 1e-4 && e.Coordinates.Average(c => c.Y) < 39.94 - 1e-4);
		}

		/// <summary>Runs the Thiessen dialog on the files; returns the text of its output box.</summary>
		string AreaPrecipitation(string area, string stations)
		{
			// The two "..." buttons are told apart by their vertical position: the upper one picks
			// the area file and the lower one the station file.
			string output = null;
			RunForm(() => new Cmd(() => new ThiessenPolygonCommand().Run()), "泰森多边形法计算面平均降雨量", f => {
				var buttons = WorkbenchFixture.All(f).OfType<Button>().Where(b => b.Text == "...").OrderBy(b => b.Top).ToList();
				ChooseFile(buttons[0], area);
				ChooseFile(buttons[1], stations);
				// ClickOk returns every message box caption; the assertion accepts any caption
				// except the two listed ones.
				Assert.Empty(ClickOk(Find<Button>(f, "面雨量计算")).Intersect(new[] { "警告", "错误" }));
				// The lowest rich text box on the form is taken to be the output.
				output = WorkbenchFixture.All(f).OfType<RichTextBox>().OrderBy(b => b.Top).Last().Text;
			});
			return output;
		}

		/// <summary>
		/// Reads the last labelled line and parses its second space-separated token with the
		/// invariant culture, so a line of the label, one space and 24.84 yields 24.84.
		/// </summary>
		static double Mean(string output)
		{
			string line = output.Split('\n').Last(l => l.StartsWith("面平均降雨量"));
			return double.Parse(line.Split(' ')[1], CultureInfo.InvariantCulture);
		}

		[Fact]
		public void ThiessenPolygonsTileTheCatchmentAndGiveTheAreaPrecipitation()
		{
			// The output files are expected in the temp folder beside the inputs, under fixed
			// names.
			string output = AreaPrecipitation(Polygons("area", Catchment), Points("stations", Stations));

			var thiessen = FeatureSet.OpenFile(Path.Combine(dir, "Thiessen.shp"));
			// One cell per station, and their areas together must equal the catchment.
			Assert.Equal(5, thiessen.Features.Count);
			Assert.Equal(CatchmentArea, Area(thiessen), 6);
			// The weights are each cell's share of the area, so over all cells they add up to 1.
			Assert.Equal(1.0, thiessen.Features.Sum(f => Convert.ToDouble(f.DataRow["weight"])), 6);
			// each cell holds its own station
			Assert.All(thiessen.Features, f => Assert.Contains(Stations, s => (string)s[0] == (string)f.DataRow["id"] && (double)s[3] == Convert.ToDouble(f.DataRow["p"])));
			// The weighted sum rebuilt from the written fields has to agree with the printed mean
			// to three decimals.
			double mean = thiessen.Features.Sum(f => Convert.ToDouble(f.DataRow["p"]) * Convert.ToDouble(f.DataRow["weight"]));
			Assert.Equal(mean, Mean(output), 3);
			Assert.InRange(Mean(output), 24.8, 24.9);   // area-weighted by sampling the nearest station: 24.84
			Assert.True(File.Exists(Path.Combine(dir, "voronoi.shp")) && File.Exists(Path.Combine(dir, "Thiessen_Line.shp")));
		}

		[Fact]
		public void AreaPrecipitationUsesEveryGauge()
		{
			// Twelve gauges on a 4 by 3 grid, named S1 to S12 with rain 10 to 120; S12, at the
			// north-eastern corner, is the last one read.
			var gauges = new List<object[]>();
			int k = 0;
			foreach (double y in new[] { 39.83, 39.9, 39.97 })
				foreach (double x in new[] { 116.03, 116.11, 116.19, 116.27 })
					gauges.Add(new object[] { "S" + ++k, x, y, 10.0 * k });
			string output = AreaPrecipitation(Polygons("area", Catchment), Points("gauges", gauges));

			var thiessen = FeatureSet.OpenFile(Path.Combine(dir, "Thiessen.shp"));
			// S12 owning a cell shows that the final gauge is not dropped.
			Assert.Contains(thiessen.Features, f => (string)f.DataRow["id"] == "S12");
			Assert.Equal(CatchmentArea, Area(thiessen), 6);
			Assert.InRange(Mean(output), 69.3, 69.6);   // by sampling: 69.45 (67.44 with the first 11 only)
		}

		[Fact]
		public void AreaPrecipitationOfASecondCatchmentWeighsOnlyItsOwnPiecesAndLeavesItsHoleOut()
		{
			// The first run computes on the whole catchment, and the second reuses the same
			// stations on another area.
			string area = Polygons("area", Catchment), stations = Points("stations", Stations);
			// the western strip of the catchment, with a hole across the S1/S3 cell border: S2 and S4 own no piece of it
			string west = Holed("west", new[] { new[] { 116.0, 39.8 }, new[] { 116.0, 40.0 }, new[] { 116.12, 40.0 }, new[] { 116.12, 39.8 } },
				new[] { new[] { 116.02, 39.89 }, new[] { 116.02, 39.93 }, new[] { 116.08, 39.93 }, new[] { 116.08, 39.89 } });
			string output = null;
			RunForm(() => new Cmd(() => new ThiessenPolygonCommand().Run()), "泰森多边形法计算面平均降雨量", f => {
				var buttons = WorkbenchFixture.All(f).OfType<Button>().Where(b => b.Text == "...").OrderBy(b => b.Top).ToList();
				ChooseFile(buttons[0], area);
				ChooseFile(buttons[1], stations);
				// The result of this first run is not checked; it only leaves state behind for the
				// second run.
				ClickOk(Find<Button>(f, "面雨量计算"));
				ChooseFile(buttons[0], west);
				Assert.Empty(ClickOk(Find<Button>(f, "面雨量计算")).Intersect(new[] { "警告", "错误" }));
				output = WorkbenchFixture.All(f).OfType<RichTextBox>().OrderBy(b => b.Top).Last().Text;
			});

			var thiessen = FeatureSet.OpenFile(Path.Combine(dir, "Thiessen.shp"));
			// The strip is 0.12 by 0.2 = 0.024 and its hole 0.06 by 0.04 = 0.0024, leaving 0.0216.
			Assert.Equal(0.12 * 0.2 - 0.06 * 0.04, Area(thiessen), 6);
			Assert.Equal(thiessen.Features.Sum(f => Convert.ToDouble(f.DataRow["p"]) * Convert.ToDouble(f.DataRow["weight"])), Mean(output), 3);
		}

		[Fact]
		public void AStationFileWithoutPointsLeavesNoStationsOfTheFileBefore()
		{
			// Picking a polygon file as the station file must raise the message and also drop the
			// stations loaded before it, so the later computation writes no Thiessen.shp.
			string area = Polygons("area", Catchment);
			RunForm(() => new Cmd(() => new ThiessenPolygonCommand().Run()), "泰森多边形法计算面平均降雨量", f => {
				var buttons = WorkbenchFixture.All(f).OfType<Button>().Where(b => b.Text == "...").OrderBy(b => b.Top).ToList();
				ChooseFile(buttons[0], area);
				ChooseFile(buttons[1], Points("stations", Stations));
				Assert.Contains(ChooseFile(buttons[1], area), d => d.Contains("请选择点类型的Shape文件"));
				ClickOk(Find<Button>(f, "面雨量计算"));
			});
			Assert.False(File.Exists(Path.Combine(dir, "Thiessen.shp")));
		}

		/// <summary>Runs the isoline dialog on the files with the levels; returns the isoline file read back.</summary>
		IFeatureSet Isolines(string area, string points, string levels)
		{
			// The levels go into the form's single multiline text box, and the same caption check
			// as for the Thiessen dialog applies.
			RunForm(() => new Cmd(() => new IsolineCommand().Run()), "等值线生成", f => {
				var buttons = WorkbenchFixture.All(f).OfType<Button>().Where(b => b.Text == "...").OrderBy(b => b.Top).ToList();
				ChooseFile(buttons[0], area);
				ChooseFile(buttons[1], points);
				WorkbenchFixture.All(f).OfType<TextBox>().First(t => t.Multiline).Text = levels;
				Assert.Empty(ClickOk(Find<Button>(f, "等值线计算")).Intersect(new[] { "警告", "错误" }));
			});
			// Both the line layer and the band layer must have been added to the map.
			var names = WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.Select(l => l.LegendText).ToList());
			Assert.Contains("isoline", names);
			Assert.Contains("isoline_polygon", names);
			return FeatureSet.OpenFile(Path.Combine(dir, "isoline.shp"));
		}

		/// <summary>
		/// Gives the distinct levels that actually produced lines, in ascending order.
		/// </summary>
		static double[] Values(IFeatureSet fs)
		{
			return fs.Features.Select(f => Convert.ToDouble(f.DataRow["value"])).Distinct().OrderBy(v => v).ToArray();
		}

		[Fact]
		public void IsolinesFromAUtf8CsvAreTracedAtTheAskedLevels()
		{
			string csv = Path.Combine(dir, "stations.csv");
			// The station arrays are passed as the params array itself, so their four elements
			// fill {0} to {3}; File.WriteAllLines writes UTF-8 without a BOM, which the header's
			// non-ASCII text exercises.
			File.WriteAllLines(csv, new[] { "编号,x,y,降雨量" }.Concat(Stations.Select(s => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", s))));
			var lines = Isolines(Polygons("area", Catchment), csv, "15, 35, 50");
			// 50 is above every station value: no line there
			Assert.Equal(new[] { 15.0, 35.0 }, Values(lines));
			// The bands between levels must tile the catchment with no gap or overlap.
			var bands = FeatureSet.OpenFile(Path.Combine(dir, "isoline_polygon.shp"));
			Assert.Equal(CatchmentArea, Area(bands), 6);
		}

		[Fact]
		public void IsolinesFromAPointShapefileUseTheStationValues()
		{
			var lines = Isolines(Polygons("area", Catchment), Points("stations", Stations), "15, 35");
			Assert.Equal(new[] { 15.0, 35.0 }, Values(lines));
			// the pieces of each band join without slivers: here no band has a hole
			var bands = FeatureSet.OpenFile(Path.Combine(dir, "isoline_polygon.shp"));
			// The cast assumes each band is a single polygon; a multipart band would throw here.
			Assert.All(bands.Features, f => Assert.Empty(((DotSpatial.Topology.Polygon)f.BasicGeometry).Holes));
		}

		[Fact]
		public void IsolinesThatFailAddNoStaleLayerAndLogNoSuccess()
		{
			string area = Polygons("area", Catchment), csv = Path.Combine(dir, "none.csv");
			// This successful run leaves an isoline layer on the map, which the assertion at the
			// end requires to be gone.
			Isolines(area, Points("stations", Stations), "15, 35");
			// The CSV holds only its header, so there are no points, and the only caption expected
			// is the listed warning.
			File.WriteAllLines(csv, new[] { "编号,x,y,降雨量" });
			string log = null;
			RunForm(() => new Cmd(() => new IsolineCommand().Run()), "等值线生成", f => {
				var buttons = WorkbenchFixture.All(f).OfType<Button>().Where(b => b.Text == "...").OrderBy(b => b.Top).ToList();
				ChooseFile(buttons[0], area);
				ChooseFile(buttons[1], csv);
				Assert.Equal(new[] { "警告" }, ClickOk(Find<Button>(f, "等值线计算")));
				log = WorkbenchFixture.All(f).OfType<RichTextBox>().OrderBy(b => b.Top).Last().Text;
			});
			Assert.DoesNotContain("等值线文件已经生成", log);
			Assert.DoesNotContain("isoline", WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.Select(l => l.LegendText).ToList()));
		}

		[Fact]
		public void TimeSeriesOpensEditsAndSavesTimeValueRows()
		{
			// The rows use the date-and-hour format the editor has to read and write back
			// unchanged.
			string input = Path.Combine(dir, "ts.csv"), output = Path.Combine(dir, "ts2.csv");
			File.WriteAllLines(input, new[] { "time,value", "2024-07-01 08:00,1.5", "2024-07-01 09:00,3.25" });
			int rows = 0;
			RunForm(() => new Cmd(() => new TimeSeriesEditorCommand().Run()), "时间序列", f => {
				ChooseFile(Find<Button>(f, "打开..."), input);
				var grid = WorkbenchFixture.All(f).OfType<DataGridView>().Single();
				rows = grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);
				// Changes the value cell of the second data row; the saved file must differ from
				// the input only on that line.
				grid.Rows[1].Cells[1].Value = "4.5";
				ChooseFile(Find<Button>(f, "保存..."), output);
			});
			Assert.Equal(2, rows);
			Assert.Equal(new[] { "time,value", "2024-07-01 08:00,1.5", "2024-07-01 09:00,4.5" }, File.ReadAllLines(output));
		}

		[Fact]
		public void TimeSeriesSavesNoValueThatItCannotReadBackAndNamesTheRow()
		{
			string output = Path.Combine(dir, "bad.csv");
			string said = null;
			RunForm(() => new Cmd(() => new TimeSeriesEditorCommand().Run()), "时间序列", f => {
				var grid = WorkbenchFixture.All(f).OfType<DataGridView>().Single();
				// Rows are added straight into the grid, so the second row holds text that cannot
				// be read as a number.
				grid.Rows.Add("2024-07-01 08:00", "1.5");
				grid.Rows.Add("2024-07-01 09:00", "abc");
				// Any file dialog gets a name; any other window is a message box whose text is
				// kept, so said stays null when only the save dialog appears.
				Nested(Find<Button>(f, "保存...").PerformClick, d => {
					var name = WorkbenchFixture.All(d).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
					if (name != null) { name.Text = output; Find<Button>(d, "Save").PerformClick(); }
					else { said = WorkbenchFixture.TextOf(d); d.Close(); }
				});
			});
			Assert.Contains("第2行：格式不正确", said);
			// No file is written when a row fails to parse.
			Assert.False(File.Exists(output));
		}

		/// <summary>Imports text into the selected layer through the point/line/polygon import dialog.</summary>
		static List<string> Import(string text)
		{
			// The editor is the rich text box already holding the header text; it is replaced with
			// text, and the form's close button is pressed after the import.
			List<string> captions = null;
			RunForm(() => new Cmd(() => new PointLinePolygonCommand().Run()), "批量导入节点/管线到当前图层", f => {
				var editor = WorkbenchFixture.All(f).OfType<RichTextBox>().First(r => r.Text.StartsWith("经度"));
				editor.Text = text;
				captions = ClickOk(Find<Button>(f, "导入图层"));
				Find<Button>(f, "关闭").PerformClick();
			});
			return captions;
		}

		[Fact]
		public void PolygonsSeparatedByBlankLinesAreImportedIntoThePolygonLayer()
		{
			IMapFeatureLayer layer = AddLayer(Polygons("parcels", Catchment));
			// Triangle c has legs of 0.06 and 0.06, giving 0.0018; triangle d has a 0.06 base and
			// a 0.05 height, giving 0.0015. NAME is given only on the first row of each polygon.
			Assert.Equal(new[] { "信息" }, Import("经度 纬度 NAME\n116.32 39.82 c\n116.38 39.82\n116.38 39.88\n\n116.32 39.92 d\n116.38 39.92\n116.35 39.97\n"));

			var fs = layer.DataSet;
			// The original pentagon plus the two imported polygons.
			Assert.Equal(3, fs.Features.Count);
			Assert.Equal(new[] { "c", "d" }, fs.Features.Skip(1).Select(f => (string)f.DataRow["NAME"]));
			Assert.Equal(0.0018 + 0.0015, fs.Features.Skip(1).Sum(f => f.Area()), 6);
		}

		[Fact]
		public void PointsAndTwoPointLinesAreImportedIntoTheirLayers()
		{
			IMapFeatureLayer points = AddLayer(Points("stations", Stations));
			// Columns after the coordinates are matched to the layer's ID and RAIN fields by name.
			Import("经度 纬度 ID RAIN\n116.1 39.9 S9 12.5\n");
			Assert.Equal(6, points.DataSet.Features.Count);
			IFeature p = points.DataSet.Features.Last();
			Assert.Equal("S9", p.DataRow["ID"]);
			Assert.Equal(12.5, Convert.ToDouble(p.DataRow["RAIN"]));
			Assert.Equal(116.1, p.Coordinates[0].X, 6);

			var fs = new FeatureSet(FeatureType.Line);
			fs.Projection = KnownCoordinateSystems.Geographic.World.WGS1984;
			fs.DataTable.Columns.Add("NAME", typeof(string));
			// The closed pentagon ring is stored as one line so that the new layer is a line
			// layer.
			fs.AddFeature(new LineString(Ring(Catchment))).DataRow["NAME"] = "l0";
			fs.SaveAs(Path.Combine(dir, "pipes.shp"), true);
			IMapFeatureLayer lines = AddLayer(Path.Combine(dir, "pipes.shp"));
			// A row with a second coordinate pair becomes a two-point line.
			Import("经度 纬度 经度2 纬度2 NAME\n116.0 39.8 116.3 40.05 l1\n");
			IFeature l = lines.DataSet.Features.Last();
			Assert.Equal("l1", l.DataRow["NAME"]);
			Assert.Equal(2, l.Coordinates.Count);
			Assert.Equal(40.05, l.Coordinates[1].Y, 6);
		}

		[Fact]
		public void ImportRowsMayBeAlignedWithRunsOfSpaces()
		{
			IMapFeatureLayer points = AddLayer(Points("stations", Stations));
			// Leading spaces and runs of spaces between the fields must be read as single
			// separators.
			Assert.Equal(new[] { "信息" }, Import("经度 纬度 ID RAIN\n 116.1   39.9   S9   12.5\n"));
			IFeature p = points.DataSet.Features.Last();
			Assert.Equal(new object[] { "S9", 12.5, 116.1 }, new object[] { p.DataRow["ID"], Convert.ToDouble(p.DataRow["RAIN"]), Math.Round(p.Coordinates[0].X, 6) });
		}

		[Fact]
		public void PointsImportedIntoA2DPointLayerAreSavedAsZPointsThatReadBack()
		{
			string file = Points("wells", Stations);
			AddLayer(file);
			Import("经度 纬度 ID RAIN\n116.1 39.9 S9 12.5\n");
			// Only the save dialog whose name box ends with .map is answered; other dialogs are
			// declined, and Dispose clears this handler.
			WorkbenchFixture.OnDialog = f => {
				var name = WorkbenchFixture.All(f).OfType<ComboBox>().FirstOrDefault(c => c.Text.EndsWith(".map"));
				if (name == null) return false;
				name.Text = Path.Combine(dir, "wells.map");
				Find<Button>(f, "Save").PerformClick();
				return true;
			};
			WorkbenchFixture.Run(() => new SaveFileCommand().Run());
			// Adding the file again reads back what the save wrote to disk.
			IFeatureSet fs = AddLayer(file).DataSet;
			Assert.Equal(6, fs.Features.Count);
			// The points written with the layer come back with Z equal to 0.
			Assert.Equal(new[] { 116.05, 39.85, 0 }, new[] { fs.Features[0].Coordinates[0].X, fs.Features[0].Coordinates[0].Y, fs.Features[0].Coordinates[0].Z });
			Assert.Equal(116.1, fs.Features[5].Coordinates[0].X, 6);
		}

		[Fact]
		public void ServiceCallsConvertReadAndAddLayers()
		{
			double x = 0, y = 0;
			Assert.True(AlbeTroService.ConvertCoordinate(KnownCoordinateSystems.Geographic.World.WGS1984, 116, 40,
				KnownCoordinateSystems.Projected.World.WebMercator, ref x, ref y));
			// Web Mercator x is 6378137 m times 116° in radians, giving about 12913060.93; y
			// follows from the latitude.
			Assert.Equal(12913060.93, x, 1);
			Assert.Equal(4865942.28, y, 1);

			Polygons("area", Catchment);
			Points("stations", Stations);
			int before = WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.Count);
			// Both shapefiles in the folder are expected to be added as layers.
			Assert.True(WorkbenchFixture.Run(() => AlbeTroService.AddShapeFromDir(WorkbenchFixture.View._map, dir)));
			Assert.False(WorkbenchFixture.Run(() => AlbeTroService.AddShape(WorkbenchFixture.View._map, Path.Combine(dir, "none.shp"))));
			var layers = WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.Skip(before).OfType<IMapFeatureLayer>().ToList());
			Assert.Equal(new[] { "area", "stations" }, layers.Select(l => l.LegendText).OrderBy(n => n));
			// Both layers are WGS84, so whichever comes first can be checked.
			Assert.True(AlbeTroService.GetLayerProjection(layers[0]).Matches(KnownCoordinateSystems.Geographic.World.WGS1984));
		}

		[Fact]
		public void ServiceTriangleAndThiessenFilesAreWritten()
		{
			string area = Polygons("area", Catchment), stations = Points("stations", Stations);
			string tin = Path.Combine(dir, "tin.shp"), tin2 = Path.Combine(dir, "tin2.shp"), edges = Path.Combine(dir, "edges.shp");

			Assert.True(AlbeTroService.TriangleShapeFile(area, tin));
			var t = FeatureSet.OpenFile(tin);
			Assert.Equal(FeatureType.Polygon, t.FeatureType);
			Assert.Equal(CatchmentArea, Area(t), 9);

			// from points: the triangles of their hull, saved as polygons
			Assert.True(AlbeTroService.TriangleShapeFile(stations, tin2, 0));
			var t2 = FeatureSet.OpenFile(tin2);
			Assert.Equal(FeatureType.Polygon, t2.FeatureType);
			Assert.Equal(4, t2.Features.Count);
			Assert.Equal(0.2 * 0.12, Area(t2), 9);

			Assert.True(AlbeTroService.ThiessenPolygonShapeFile(stations, edges, 0));
			var e = FeatureSet.OpenFile(edges);
			Assert.Equal(FeatureType.Line, e.FeatureType);
			Assert.True(e.Features.Count >= 4);
			// A missing input yields false rather than an exception.
			Assert.False(AlbeTroService.TriangleShapeFile(Path.Combine(dir, "none.shp"), tin));
		}

		[Fact]
		public void ServiceShowsHidesAndClearsTheTreePad()
		{
			var pad = WorkbenchFixture.Run(() => ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroTreePad)));
			Func<bool> visible = () => WorkbenchFixture.Run(() => ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.IsVisible(pad));
			// Called without an argument, ShowTreePad shows the pad.
			WorkbenchFixture.Run(() => AlbeTroService.ShowTreePad(false));
			Assert.False(visible());
			WorkbenchFixture.Run(() => AlbeTroService.ShowTreePad());
			Assert.True(visible());

			// The tree is looked up once and then counted again after clearing.
			var tree = WorkbenchFixture.Run(() => WorkbenchFixture.All(AlbeTroTreePad.Instance.Control).OfType<TreeView>().First());
			WorkbenchFixture.Run(() => AlbeTroService.ClearTreePad());
			Assert.Equal(0, WorkbenchFixture.Run(() => tree.Nodes.Count));
		}

		// ---------------------------------------------------------------- rules

		// -10 at the two western corners, 40 at the two eastern ones: the field is symmetric about x = 116.15,
		// where it is their mean, 15.
		static readonly double[][] Corners = { new[] { 115.9, 39.7, -10 }, new[] { 116.4, 39.7, 40 }, new[] { 115.9, 40.1, -10 }, new[] { 116.4, 40.1, 40 } };

		[Fact]
		public void ContourLevelsAreSortedOnceAndBandsTileTheArea()
		{
			var data = new double[3, 4];
			// Transposes each corner into one column of data: row 0 holds x, row 1 y and row 2 the
			// value.
			for (int i = 0; i < 4; i++) for (int r = 0; r < 3; r++) data[r, i] = Corners[i][r];
			string area = Polygons("area", Catchment);
			// The levels hold a duplicate 15 and arrive unsorted; they are expected to be sorted
			// and deduplicated to −30, 5, 15 and 20.
			Assert.True(WorkbenchFixture.Run(() => new AlbeTroContour().CreateIsoline(area, data, 41, 51, 115.9, 39.7, 116.4, 40.1, new[] { 15.0, 5, 15, 20, -30 })));

			var lines = FeatureSet.OpenFile(Path.Combine(dir, "isoline.shp"));
			Assert.Equal(new[] { 5.0, 15.0, 20.0 }, Values(lines));   // -30 is below every value: no line
			foreach (IFeature f in lines.Features.Where(f => Convert.ToDouble(f.DataRow["value"]) == 15))
				Assert.All(f.Coordinates, c => Assert.Equal(116.15, c.X, 6));
			var bands = FeatureSet.OpenFile(Path.Combine(dir, "isoline_polygon.shp"));
			Assert.Equal(CatchmentArea, Area(bands), 6);
			// −30 still bounds the lowest band even though no line is drawn at it.
			Assert.Equal(new[] { -30.0, 5, 15, 20 }, bands.Features.Select(f => Convert.ToDouble(f.DataRow["min"])).Distinct().OrderBy(v => v));
			Assert.True(File.Exists(Path.Combine(dir, "isoline.prj")));
		}

		[Fact]
		public void ContourNeedsPointsAndLevels()
		{
			string area = Polygons("area", Catchment);
			// Earlier dialogs are cleared so that only the two warnings of this test are counted.
			WorkbenchFixture.Dialogs.Clear();
			// A data array with zero columns means no points, and the second call passes no
			// levels; each must fail, warn, and write no file.
			Assert.False(WorkbenchFixture.Run(() => new AlbeTroContour().CreateIsoline(area, new double[3, 0], 10, 10, 116, 39.8, 116.3, 40.05, new[] { 1.0 })));
			Assert.False(WorkbenchFixture.Run(() => new AlbeTroContour().CreateIsoline(area, new double[3, 1], 10, 10, 116, 39.8, 116.3, 40.05, new double[0])));
			Assert.Equal(2, WorkbenchFixture.Dialogs.Count(d => d.StartsWith("警告")));
			Assert.False(File.Exists(Path.Combine(dir, "isoline.shp")));
		}

		[Fact]
		public void ContourReadsACsvOfIdXYValueRows()
		{
			string csv = Path.Combine(dir, "points.csv");
			// The CSV rows are p0 to p3 with the same corners, so the 15 line has to fall on x =
			// 116.15 as it does from the array.
			File.WriteAllLines(csv, new[] { "id,x,y,value" }.Concat(Corners.Select((c, i) => string.Format(CultureInfo.InvariantCulture, "p{0},{1},{2},{3}", i, c[0], c[1], c[2]))));
			string area = Polygons("area", Catchment);
			Assert.True(WorkbenchFixture.Run(() => new AlbeTroContour().CreateIsoline(area, csv, 41, 51, 115.9, 39.7, 116.4, 40.1, new[] { 15.0 })));
			var lines = FeatureSet.OpenFile(Path.Combine(dir, "isoline.shp"));
			Assert.Equal(new[] { 15.0 }, Values(lines));
			Assert.All(lines.Features.SelectMany(f => f.Coordinates), c => Assert.Equal(116.15, c.X, 6));
		}

		[Fact]
		public void PointLinePolygonImportNeedsAFeatureLayer()
		{
			WorkbenchFixture.Dialogs.Clear();
			// First throws when every layer is a feature layer, so the test needs a non-feature
			// layer on the map.
			WorkbenchFixture.Run(() => WorkbenchFixture.View._map.Layers.SelectedLayer = WorkbenchFixture.View._map.Layers.First(l => !(l is IMapFeatureLayer)));
			WorkbenchFixture.Run(() => new PointLinePolygonCommand().Run());
			Assert.Contains(WorkbenchFixture.Dialogs, d => d.StartsWith("信息"));
		}
	}
}
