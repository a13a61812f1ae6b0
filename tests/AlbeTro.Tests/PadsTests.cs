/*
 * Drives the map commands and the workbench pads from end to end. Each test first opens a new
 * project through NewProjectWith, which loads shapefiles that MakeData generates under a temp
 * folder for this run and clears the recorded dialogs. Commands then run through
 * WorkbenchFixture.Run. Layer, Selected, InFront, DialogsText and GridValue read state back: the
 * map's function mode, layer selections, which pad tab is in front and what each pad shows. Tests
 * that must answer a modal dialog install WorkbenchFixture.OnDialog just before the command and
 * reset it to null in finally, so the handler does not carry over to a later dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlbeTro;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Plugins.Measure;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Symbology.Forms;
using DotSpatial.Topology;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Xunit;

namespace AlbeTro.Tests
{
	/// <summary>Issue 8: select, identify, find, measure, and the pads (jobs 14-20).</summary>
	[Collection("Workbench")]
	public class PadsTests
	{
		/// <summary>
		/// One folder per test run, named by a new GUID, so MakeData's File.Exists check does not
		/// pick up files from an earlier run; being static, it is shared by every test in the
		/// class.
		/// </summary>
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "albetro-pads-" + Guid.NewGuid().ToString("N"));

		/// <summary>Three valves J1-J3 (编码, 名称, 路径 to a picture) and two pipes G1/G2 (管径 200/300), CGCS2000 degrees.</summary>
		static string MakeData(string name)
		{
			Directory.CreateDirectory(Dir);
			string file = Path.Combine(Dir, name + ".shp");
			// A second call for the same name returns the file already written, so OverviewSync
			// can compare a layer's file name with MakeData("points").
			if (File.Exists(file)) return file;
			// The projection is read from the .prj under the application folder, so the data are
			// in degrees and the tests depend on that file being present.
			var prj = ProjectionInfo.Open(Path.Combine(AlbeTroView.AppDir, @"CGCS2000\geographic\China Geodetic Coordinate System 2000.prj"));
			// Each point takes one pair, and line i joins pc[i] to pc[i+1]: G1 runs from the first
			// point to the second, G2 from the second to the third.
			double[][] pc = { new[] { 120.10, 30.20 }, new[] { 120.15, 30.25 }, new[] { 120.20, 30.22 } };
			FeatureSet fs;
			if (name == "points") {
				fs = new FeatureSet(FeatureType.Point) { Projection = prj };
				fs.DataTable.Columns.Add("编码", typeof(string));
				fs.DataTable.Columns.Add("名称", typeof(string));
				fs.DataTable.Columns.Add("路径", typeof(string));
				for (int i = 0; i < 3; i++) {
					string image = Path.Combine(Dir, "p" + (i + 1) + ".png");
					// A real 8 by 6 PNG is written so the image pad has a file to load; J3 is
					// instead given none.png, which nothing here writes.
					using (var b = new Bitmap(8, 6)) b.Save(image);
					IFeature f = fs.AddFeature(new DotSpatial.Topology.Point(pc[i][0], pc[i][1]));
					f.DataRow["编码"] = "J" + (i + 1);
					f.DataRow["名称"] = "阀门" + (i + 1);
					f.DataRow["路径"] = i == 2 ? Path.Combine(Dir, "none.png") : image;
				}
			} else {
				fs = new FeatureSet(FeatureType.Line) { Projection = prj };
				fs.DataTable.Columns.Add("编码", typeof(string));
				fs.DataTable.Columns.Add("管径", typeof(int));
				for (int i = 0; i < 2; i++) {
					IFeature f = fs.AddFeature(new LineString(new List<Coordinate> { new Coordinate(pc[i][0], pc[i][1]), new Coordinate(pc[i + 1][0], pc[i + 1][1]) }));
					f.DataRow["编码"] = "G" + (i + 1);
					// 管径 comes out 200 for G1 and 300 for G2, so the Find test's expression [管径] >
					// 250 matches G2 only.
					f.DataRow["管径"] = 200 + 100 * i;
				}
			}
			fs.SaveAs(file, true);
			return file;
		}

		/// <summary>A new project with the given shapefiles added, as the command line opens one; the last is selected.</summary>
		static AlbeTroView NewProjectWith(params string[] names)
		{
			// With no names the list is empty and the project has no data layers, which the
			// warning tests rely on.
			var files = names.Select(MakeData).ToList();
			WorkbenchFixture.Run(() => {
				new CreateNewFileCommand().Run();
				AlbeTroView view = AlbeTroService.GetAlbeTroView();
				foreach (string f in files) {
					IMapFeatureLayer layer = view.AddShapeFile(f);
					// Each added layer is selected in the legend, so after the loop the last name
					// given is the selected layer that Find and the attribute table act on.
					view.SelectLegendAddedItem();
					view.ZoomToLayer(layer);
				}
			});
			// Opening the project may record dialogs; clearing them lets a test check that
			// DialogsText starts with what its own command produced.
			lock (WorkbenchFixture.Dialogs) WorkbenchFixture.Dialogs.Clear();
			return WorkbenchFixture.View;
		}

		static IMapFeatureLayer Layer(AlbeTroView view, string name)
		{
			// First throws when no feature layer has that legend text; the tests look layers up by
			// their shapefile name.
			return WorkbenchFixture.Run(() => view._map.Layers.OfType<IMapFeatureLayer>().First(l => l.LegendText == name));
		}

		static List<string> Selected(IFeatureLayer layer, string column)
		{
			// Sorted so an assertion compares against a fixed order, whatever order the selection
			// holds the features in.
			return WorkbenchFixture.Run(() => layer.Selection.ToFeatureList().Select(f => f.DataRow[column].ToString()).OrderBy(s => s).ToList());
		}

		/// <summary>Is the pad's tab the one shown in its dock area?</summary>
		static bool InFront(Type padType)
		{
			return WorkbenchFixture.Run(() => {
				PadDescriptor pad = WorkbenchSingleton.Workbench.GetPad(padType);
				TabPage page = pad.PadContent.Control.Parent as TabPage;
				// If the pad's control is not placed directly on a TabPage, the result is false.
				return page != null && ((TabControl)page.Parent).SelectedTab == page;
			});
		}

		static string DialogsText()
		{
			// Joined by newlines, so StartsWith checks only the first recorded dialog, while
			// DoesNotContain looks through all of them.
			lock (WorkbenchFixture.Dialogs) return string.Join("\n", WorkbenchFixture.Dialogs);
		}

		// Job 14
		[Fact]
		public void SelectPutsTheMapInSelectModeAndDeselectAllClearsEveryLayer()
		{
			AlbeTroView view = NewProjectWith("points", "lines");
			IMapFeatureLayer points = Layer(view, "points"), lines = Layer(view, "lines");
			WorkbenchFixture.Run(() => new SelectCommand().Run());
			Assert.Equal(FunctionMode.Select, WorkbenchFixture.Run(() => view._map.FunctionMode));
			WorkbenchFixture.Run(() => { points.Select(new List<int> { 0, 1 }); lines.Select(new List<int> { 1 }); });

			WorkbenchFixture.Run(() => new DeselectAllCommand().Run());
			Assert.Empty(Selected(points, "编码"));
			Assert.Empty(Selected(lines, "编码"));
		}

		// Job 15
		[Fact]
		public void IdentifyPutsTheMapInInfoMode()
		{
			AlbeTroView view = NewProjectWith("points");
			WorkbenchFixture.Run(() => new IdentifyCommand().Run());
			Assert.Equal(FunctionMode.Info, WorkbenchFixture.Run(() => view._map.FunctionMode));
		}

		[Fact]
		public void FindSelectsTheFeaturesOfTheSelectedLayerThatTheExpressionMatches()
		{
			AlbeTroView view = NewProjectWith("points", "lines");
			// Any form that is not the SQL expression dialog is declined with false; for that
			// dialog the handler sets the expression and clicks 确定.
			WorkbenchFixture.OnDialog = f => {
				var dialog = f as SQLExpressionDialog;
				if (dialog == null) return false;
				dialog.Expression = "[管径] > 250";
				WorkbenchFixture.All(dialog).OfType<Button>().First(b => b.Text == "确定").PerformClick();
				return true;
			};
			try {
				// Lines was added last, so it is the selected layer that Find queries, and the
				// points layer stays unselected.
				WorkbenchFixture.Run(() => new FindCommand().Run());
			} finally {
				WorkbenchFixture.OnDialog = null;
			}
			Assert.Equal(new[] { "G2" }, Selected(Layer(view, "lines"), "编码"));
			Assert.Empty(Selected(Layer(view, "points"), "编码"));
		}

		[Fact]
		public void FindWithoutASelectedLayerAsksForOne()
		{
			AlbeTroView view = NewProjectWith("points");
			// With no selected layer Find has nothing to query, so the first recorded dialog must
			// be the Information message and none may show the expression dialog's 查询表达式.
			WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer = null);
			WorkbenchFixture.Run(() => new FindCommand().Run());
			Assert.StartsWith(KR.Get("Information") + ":", DialogsText());
			Assert.DoesNotContain("查询表达式", DialogsText());
		}

		// Job 16
		[Fact]
		public void MeasureHandsTheMouseToOneActiveMeasureFunction()
		{
			AlbeTroView view = NewProjectWith("points");
			try {
				WorkbenchFixture.Run(() => new MeasureCommand().Run());
				// Run twice so the test checks that repeating the command still leaves only one
				// enabled MapFunctionMeasure.
				WorkbenchFixture.Run(() => new MeasureCommand().Run());
				Assert.Equal(FunctionMode.Custom, WorkbenchFixture.Run(() => view._map.FunctionMode));
				Assert.Single(WorkbenchFixture.Run(() => view._map.MapFunctions.OfType<MapFunctionMeasure>().Where(f => f.Enabled).ToList()));
			} finally {
				// Pan runs in finally so that the measure tool is switched off even when an
				// assertion fails.
				WorkbenchFixture.Run(() => new PanCommand().Run());
			}
		}

		// Job 17
		[Fact]
		public void AttributeTableShowsTheSelectedLayerAndFollowsTheLayerSelection()
		{
			AlbeTroView view = NewProjectWith("points", "lines");
			IMapFeatureLayer points = Layer(view, "points");
			// Points is chosen explicitly because NewProjectWith left lines selected.
			WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer = points);
			WorkbenchFixture.Run(() => new ViewFeatureSetCommand().Run());
			Assert.True(InFront(typeof(AlbeTroAttributePad)));
			Assert.Same(points, WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroAttributePad().TableEditorControl.FeatureLayer));

			WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer = Layer(view, "lines"));
			// After the selected layer switches to lines, the grid must reload with two rows, one
			// per pipe.
			WorkbenchFixture.Run(() => new ViewAttributeTableCommand().Run());
			Assert.Equal(2, WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroAttributePad().TableEditorControl.DataGridView.RowCount));
		}

		[Fact]
		public void AttributeTableWithoutAFeatureLayerWarns()
		{
			// No feature layer exists, so the attribute command has nothing to show and must warn.
			AlbeTroView view = NewProjectWith();
			WorkbenchFixture.Run(() => new ViewFeatureSetCommand().Run());
			Assert.StartsWith("警告:", DialogsText());
		}

		[Fact]
		public void ARowPickedInTheAttributeTableFillsTheFeaturePads()
		{
			AlbeTroView view = NewProjectWith("points");
			// No pad command runs here. Selecting only grid row 1, which is J2, must reach the
			// layer's selection and both feature pads.
			WorkbenchFixture.Run(() => {
				DataGridView grid = AlbeTroService.GetAlbeTroAttributePad().TableEditorControl.DataGridView;
				grid.ClearSelection();
				grid.Rows[1].Selected = true;
			});
			Assert.Equal(new[] { "J2" }, Selected(Layer(view, "points"), "编码"));
			Assert.Equal("J2", GridValue("编码"));
			// The test identifies the picture the image pad took by the path held in
			// PictureBox.Tag.
			Assert.Equal(Path.Combine(Dir, "p2.png"), WorkbenchFixture.Run(() => AlbeTroService.GetFeatureImagePad().PictureBox.Tag));
		}

		static string GridValue(string name)
		{
			return WorkbenchFixture.Run(() => {
				// What the grid lists: the properties of its selected object.
				object shown = AlbeTroService.GetFeaturePropertyPad().PropertyGrid.SelectedObject;
				// The property is looked up by column name through TypeDescriptor; with no object
				// or no such property the result is null rather than an exception.
				PropertyDescriptor p = shown == null ? null : TypeDescriptor.GetProperties(shown)[name];
				return p == null ? null : Convert.ToString(p.GetValue(shown));
			});
		}

		// Job 18
		[Fact]
		public void FeaturePropertyAndImagePadsShowTheSelectedFeature()
		{
			AlbeTroView view = NewProjectWith("points");
			// Feature 0 is J1, whose 名称 is 阀门1 and whose picture is p1.png.
			WorkbenchFixture.Run(() => Layer(view, "points").Select(new List<int> { 0 }));
			WorkbenchFixture.Run(() => new ViewFeaturePropertyCommand().Run());
			Assert.True(InFront(typeof(FeaturePropertyPad)));
			Assert.Equal("阀门1", GridValue("名称"));

			WorkbenchFixture.Run(() => new ViewFeatureImageCommand().Run());
			Assert.True(InFront(typeof(FeatureImagePad)));
			Assert.Equal(Path.Combine(Dir, "p1.png"), WorkbenchFixture.Run(() => AlbeTroService.GetFeatureImagePad().PictureBox.Tag));
			Assert.NotNull(WorkbenchFixture.Run(() => AlbeTroService.GetFeatureImagePad().PictureBox.Image));
		}

		[Fact]
		public void FeaturePadsNeedASelectedFeatureAndAnExistingPicture()
		{
			AlbeTroView view = NewProjectWith("points");
			// Nothing is selected yet, so the property command must warn.
			WorkbenchFixture.Run(() => new ViewFeaturePropertyCommand().Run());
			Assert.StartsWith("警告:", DialogsText());

			// J3's 路径 names a file that does not exist: no picture, a note in the status bar.
			WorkbenchFixture.Run(() => Layer(view, "points").Select(new List<int> { 2 }));
			WorkbenchFixture.Run(() => new ViewFeatureImageCommand().Run());
			Assert.Null(WorkbenchFixture.Run(() => AlbeTroService.GetFeatureImagePad().PictureBox.Image));
			Assert.Equal("选中的要素没有图片", WorkbenchFixture.Run(() => StatusBarService.Control.Items[0].Text));
		}

		[Fact]
		public void PropertyAndOutputCommandsBringTheirPadsToTheFront()
		{
			// No data is needed, because only the pad tabs are checked.
			NewProjectWith();
			WorkbenchFixture.Run(() => new ViewPropertyCommand().Run());
			Assert.True(InFront(typeof(AlbeTroPropertyPad)));
			WorkbenchFixture.Run(() => new ViewOutputCommand().Run());
			Assert.True(InFront(typeof(CompilerMessageView)));
		}

		[Fact]
		public void PropertyPadShowsTheLayerPickedInTheLegendAndIsClearedWithoutOne()
		{
			AlbeTroView view = NewProjectWith("points", "lines");
			IMapFeatureLayer points = Layer(view, "points");
			PropertyGrid grid = WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroPropertyPad().PropertyGrid);
			WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer = points);
			// Setting SelectedLayer alone, with no command, must put that layer in the property
			// grid.
			Assert.Same(points, WorkbenchFixture.Run(() => grid.SelectedObject));
			// Removing the shown layer must clear the grid rather than leave the removed layer in
			// it.
			WorkbenchFixture.Run(() => view._map.Layers.Remove(points));
			Assert.Null(WorkbenchFixture.Run(() => grid.SelectedObject));
			WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer = Layer(view, "lines"));
			// The grid was fetched before, so the same pad is checked: a new project must clear it
			// even though lines was selected in the old one.
			NewProjectWith();
			Assert.Null(WorkbenchFixture.Run(() => grid.SelectedObject));
		}

		// Job 19
		[Fact]
		public void SymbologyPadEditsTheSelectedLayer()
		{
			AlbeTroView view = NewProjectWith("points", "lines");
			WorkbenchFixture.Run(() => new ViewGisLayerCommand().Run());
			Assert.True(InFront(typeof(AlbeTroLayerPad)));
			// The legend control itself must be hosted in the layer pad.
			Assert.Contains(view._legend, WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroLayerPad().Control.Controls.Cast<Control>().ToList()));

			WorkbenchFixture.Run(() => new ViewSymbologyCommand().Run());
			Assert.True(InFront(typeof(AlbeTroSymbologyPad)));
			Control pad = WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroSymbologyPad().Control);
			// Lines is the selected layer, and the pad must hold exactly one
			// FeatureCategoryControl and an Apply button.
			Assert.Single(WorkbenchFixture.Run(() => pad.Controls.OfType<FeatureCategoryControl>().ToList()));
			Assert.Contains(KR.Get("Apply"), WorkbenchFixture.Run(() => pad.Controls.OfType<Button>().Select(b => b.Text).ToList()));
		}

		// Job 20
		[Fact]
		public void OverviewDrawsTheMainViewAsARectangleInWebMercator()
		{
			AlbeTroView view = NewProjectWith("points");
			WorkbenchFixture.Run(() => new ViewGisOverviewMapCommand().Run());
			Assert.True(InFront(typeof(AlbeTroOverviewPad)));
			Map overview = WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroOverviewPad().GetMap());

			// Moves the main map to the second point, at 120.15, 30.25 in degrees.
			WorkbenchFixture.Run(() => Helper.FlyToCoordinate(view._map, 120.15, 30.25));
			// The last polygon layer in the overview is taken to be the rectangle drawn for the
			// main view.
			Extent rect = WorkbenchFixture.Run(() => overview.Layers.OfType<IMapPolygonLayer>().Last().DataSet.Extent);
			double[] centre = { 120.15, 30.25 };
			// One point, with a one-element z array, goes from the main map's projection to the
			// overview's, so it can be compared with the rectangle in the overview's units.
			Reproject.ReprojectPoints(centre, new double[1], view._map.Projection, overview.Projection, 0, 1);
			Assert.InRange(centre[0], rect.MinX, rect.MaxX);
			Assert.InRange(centre[1], rect.MinY, rect.MaxY);
			// A width between 1e3 and 1e5 metres shows the rectangle follows the zoomed view
			// rather than covering the world.
			Assert.InRange(rect.MaxX - rect.MinX, 1e3, 1e5);
		}

		[Fact]
		public void OverviewSyncShowsTheLayerAndLeavesTheMainLayerInItsOwnCoordinates()
		{
			AlbeTroView view = NewProjectWith("points");
			AlbeTroOverviewPad pad = WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroOverviewPad());
			// The first item of the pad's first ToolStrip is clicked as the sync button.
			WorkbenchFixture.Run(() => pad.Control.Controls.OfType<ToolStrip>().First().Items[0].PerformClick());

			// The first point still reads 120.10 to six places, so sync must not reproject the
			// main layer's features in place.
			Assert.Equal(120.10, WorkbenchFixture.Run(() => Layer(view, "points").DataSet.Features[0].Coordinates[0].X), 6);
			// The main layer stays on its own file: a project saved now keeps it there, not in temp\overview.shp.
			Assert.Equal(MakeData("points"), WorkbenchFixture.Run(() => Layer(view, "points").DataSet.Filename));
			Extent synced = WorkbenchFixture.Run(() => pad.GetMap().Layers.OfType<IMapFeatureLayer>().First(l => l.DataSet.FeatureType == FeatureType.Point).DataSet.Extent);
			// Longitude 120.1 in Web Mercator is 120.1 / 180 × 20037508 ≈ 1.337e7 metres, inside
			// this range.
			Assert.InRange(synced.MinX, 1.33e7, 1.34e7);
			Assert.InRange(WorkbenchFixture.Run(() => pad.GetMap().ViewExtents.MinX), 1.33e7, 1.34e7);
		}

		[Fact]
		public void OverviewImportAddsTheChosenShapefileOnce()
		{
			NewProjectWith();
			string file = MakeData("lines");
			AlbeTroOverviewPad pad = WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroOverviewPad());
			// Counts only overview layers whose file is exactly the lines shapefile, so one new
			// layer can be told apart from the existing ones.
			Func<int> count = () => WorkbenchFixture.Run(() => pad.GetMap().Layers.OfType<IMapFeatureLayer>().Count(l => l.DataSet.Filename == file));
			int before = count();
			WorkbenchFixture.OnDialog = f => {
				// The file dialog is recognised by an editable name combo box and an Open button;
				// a form missing either is declined with false.
				ComboBox name = WorkbenchFixture.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
				Button open = WorkbenchFixture.All(f).OfType<Button>().FirstOrDefault(b => b.Text == "Open");
				if (name == null || open == null) return false;
				name.Text = file;
				open.PerformClick();
				return true;
			};
			try {
				// Item 4 of the pad's first ToolStrip is clicked as the import button.
				WorkbenchFixture.Run(() => pad.Control.Controls.OfType<ToolStrip>().First().Items[4].PerformClick());
			} finally {
				WorkbenchFixture.OnDialog = null;
			}
			// Exactly one more layer: the import must not add the file twice.
			Assert.Equal(before + 1, count());
		}

		[Fact]
		public void OverviewMouseMovesTheMainMap()
		{
			AlbeTroView view = NewProjectWith("points");
			Map overview = WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroOverviewPad().GetMap());
			// Double click: the main map is centred on the last point the mouse moved over, in degrees.
			WorkbenchFixture.Run(() => {
				// A fixed Web Mercator window makes the centre pixel stand for a known place.
				overview.ViewExtents = new Extent(13360000, 3520000, 13390000, 3550000);
				var at = new MouseEventArgs(MouseButtons.None, 0, overview.Width / 2, overview.Height / 2, 0);
				// The move must come before the double click, which uses the point remembered from
				// the move.
				WorkbenchFixture.Mouse(overview, "MouseMove", at);
				WorkbenchFixture.Mouse(overview, "MouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, at.X, at.Y, 0));
			});
			double[] expected = WorkbenchFixture.Run(() => {
				// The expected centre is taken afterwards, from the same centre pixel and the
				// overview's current transform.
				Coordinate c = overview.PixelToProj(new System.Drawing.Point(overview.Width / 2, overview.Height / 2));
				return new[] { c.X, c.Y };
			});
			Reproject.ReprojectPoints(expected, new double[1], overview.Projection, view._map.Projection, 0, 1);
			Extent main = WorkbenchFixture.Run(() => view._map.ViewExtents);
			Assert.Equal(expected[0], (main.MinX + main.MaxX) / 2, 4);
			Assert.Equal(expected[1], (main.MinY + main.MaxY) / 2, 4);

			// Wheel forward zooms the main map in.
			double width = main.Width;
			// A delta of 120 is one wheel notch forward; the new main width must fall between 40%
			// and 60% of the old one, so it is roughly halved.
			WorkbenchFixture.Run(() => WorkbenchFixture.Mouse(overview, "MouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120)));
			Assert.InRange(WorkbenchFixture.Run(() => view._map.ViewExtents.Width), width * 0.4, width * 0.6);
		}
	}
}
