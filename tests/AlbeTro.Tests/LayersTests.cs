/*
 * Tests the map view of the AlbeTro workbench: adding, exporting and removing layers, zoom and pan
 * with history, the web base map, mouse coordinates, the legend, the attribute pad and the scale
 * bar. Each test starts a fresh project through NewProject and does every UI touch inside
 * WorkbenchFixture.Run. Modal dialogs are answered by a handler that WithDialog installs in
 * WorkbenchFixture.OnDialog, and the recorded Dialogs list lets a test assert on warnings. Point
 * shapefiles are written to a temporary folder that all tests in the class share.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlbeTro;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using ICSharpCode.SharpDevelop.Gui;
using Xunit;

namespace AlbeTro.Tests
{
	/// <summary>
	/// Jobs 8-13: layers from files, navigation, base map, mouse coordinates, legend and scale bar.
	/// </summary>
	[Collection("Workbench")]
	public class LayersTests
	{
		/// <summary>
		/// A GUID makes the folder unique per test run, and every helper writes into this same
		/// folder, so files with the same name overwrite one another.
		/// </summary>
		static readonly string Dir = Path.Combine(Path.GetTempPath(), "albetro-layers-" + Guid.NewGuid().ToString("N"));

		static AlbeTroView NewProject()
		{
			// The command runs through the fixture, and the recorded dialogs are then cleared, so
			// the Dialogs assertions that follow see only what this test raised.
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			lock (WorkbenchFixture.Dialogs) WorkbenchFixture.Dialogs.Clear();
			return WorkbenchFixture.View;
		}

		/// <summary>A point shapefile in the map's CGCS2000 (so no reprojection prompt) with a NAME column.</summary>
		static string MakePoints(string name, params double[] xy)
		{
			// xy holds x,y pairs, so its length must be even or xy[i + 1] runs past the end.
			// Feature k is named "w" + k, so the pair at i = 2 becomes "w1".
			Directory.CreateDirectory(Dir);
			var fs = new FeatureSet(FeatureType.Point);
			fs.Projection = ProjectionInfo.Open(Path.Combine(AlbeTroView.AppExamplesDir, @"CGCS2000\geographic\China Geodetic Coordinate System 2000.prj"));
			fs.DataTable.Columns.Add("NAME", typeof(string));
			for (int i = 0; i < xy.Length; i += 2)
				fs.AddFeature(new DotSpatial.Topology.Point(xy[i], xy[i + 1])).DataRow["NAME"] = "w" + i / 2;
			string file = Path.Combine(Dir, name + ".shp");
			fs.SaveAs(file, true);
			return file;
		}

		/// <summary>
		/// Three wells spanning 116.30..116.45 longitude and 39.85..39.95 latitude. Later tests
		/// work out extents from these bounds.
		/// </summary>
		static string WellsFile() { return MakePoints("wells", 116.30, 39.90, 116.40, 39.95, 116.45, 39.85); }

		/// <summary>Fills the file name of a file dialog and presses Open / Save.</summary>
		static Func<Form, bool> FileDialog(string path)
		{
			return f => {
				var controls = WorkbenchFixture.All(f).ToList();
				// Skips DropDownList combos such as a type filter, so that the editable file-name
				// box is the one that gets filled.
				var name = controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle != ComboBoxStyle.DropDownList);
				var button = controls.OfType<Button>().FirstOrDefault(b => b.Text == "Open" || b.Text == "Save" || b.Text == "打开" || b.Text == "保存");
				// Returning false means this form was not handled, for example a form that is not
				// a file dialog.
				if (name == null || button == null) return false;
				name.Text = path;
				button.PerformClick();
				return true;
			};
		}

		/// <summary>Presses Yes in a message box.</summary>
		static bool Yes(Form f)
		{
			// Matches either the button's DialogResult or one of the listed captions, so the
			// handler works whatever the UI language.
			var yes = WorkbenchFixture.All(f).OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.Yes || b.Text == "Yes" || b.Text == "是");
			if (yes == null) return false;
			yes.PerformClick();
			return true;
		}

		static T WithDialog<T>(Func<Form, bool> answer, Func<T> f)
		{
			WorkbenchFixture.OnDialog = answer;
			// The handler is cleared in finally so that no later dialog, even after a failed
			// assertion, is answered by a stale handler.
			try { return WorkbenchFixture.Run(f); } finally { WorkbenchFixture.OnDialog = null; }
		}

		static void WithDialog(Func<Form, bool> answer, Action a) { WithDialog(answer, () => { a(); return 0; }); }

		static string[] Dialogs() { lock (WorkbenchFixture.Dialogs) return WorkbenchFixture.Dialogs.ToArray(); }

		static IMapLayer Layer(AlbeTroView view, string legend)
		{
			// Returns the first layer whose legend text matches, or null when none does. Tests
			// rely on that null after a removal.
			return WorkbenchFixture.Run(() => view._map.Layers.FirstOrDefault(l => l.LegendText == legend));
		}

		/// <summary>Moves the mouse over the map as the user does (the map's own mouse-move handling).</summary>
		static void MouseMove(Map map, System.Drawing.Point p)
		{
			// The map's own MouseMove handling is raised through the fixture, so the status bar
			// and the stored cursor position update just as they do for a real mouse.
			WorkbenchFixture.Mouse(map, "MouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
		}

		static Extent View(AlbeTroView view)
		{
			// Copies the four bounds into a new Extent, so this snapshot keeps its values when the
			// map's view changes later.
			return WorkbenchFixture.Run(() => { var e = view._map.ViewExtents; return new Extent(e.MinX, e.MinY, e.MaxX, e.MaxY); });
		}

		#region jobs

		[Fact]
		public void Job8_AddRemoveAndExportALayerFromTheMapMenu()
		{
			AlbeTroView view = NewProject();
			string wells = WellsFile();
			// The dialog handler types the wells path into the open dialog. The added layer is
			// expected to become the selected layer.
			WithDialog(FileDialog(wells), () => new AddLayerCommand().Run());
			IMapFeatureLayer layer = Layer(view, "wells") as IMapFeatureLayer;
			Assert.NotNull(layer);
			Assert.Same(layer, WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer));

			string copy = Path.Combine(Dir, "wells_copy.shp");
			WithDialog(FileDialog(copy), () => new ExportLayerCommand().Run());
			IFeatureSet exported = FeatureSet.OpenFile(copy);
			Assert.Equal(3, exported.Features.Count);
			// Feature 1 is the second pair (116.40, 39.95), which MakePoints named "w1".
			Assert.Equal("w1", exported.Features[1].DataRow["NAME"]);
			// Exporting writes a copy but keeps the layer bound to its original file.
			Assert.Equal(wells, layer.DataSet.Filename);

			WithDialog(Yes, () => new RemoveLayerCommand().Run());
			Assert.Null(Layer(view, "wells"));
		}

		[Fact]
		public void Job9_PanZoomFullExtentPreviousAndNext()
		{
			AlbeTroView view = NewProject();
			WorkbenchFixture.Run(() => view.AddLayer(WellsFile(), ""));
			WorkbenchFixture.Run(() => new ZoomInCommand().Run());
			// Each tool command switches only the map's function mode. The view extent stays the
			// same.
			Assert.Equal(FunctionMode.ZoomIn, WorkbenchFixture.Run(() => view._map.FunctionMode));
			WorkbenchFixture.Run(() => new ZoomOutCommand().Run());
			Assert.Equal(FunctionMode.ZoomOut, WorkbenchFixture.Run(() => view._map.FunctionMode));
			WorkbenchFixture.Run(() => new PanCommand().Run());
			Assert.Equal(FunctionMode.Pan, WorkbenchFixture.Run(() => view._map.FunctionMode));

			Extent china = View(view);
			WorkbenchFixture.Run(() => new ZoomFullExtentCommand().Run());
			Extent full = View(view);
			// The full extent has to contain all three wells, so only containment is checked and
			// not exact bounds.
			Assert.True(full.MinX <= 116.30 && full.MaxX >= 116.45 && full.MinY <= 39.85 && full.MaxY >= 39.95);
			WorkbenchFixture.Run(() => new ZoomPreviousCommand().Run());
			// Previous returns to the initial view that was saved before zooming to the full
			// extent. Next then goes forward again, compared to 6 decimals.
			Assert.Equal(china.MinX, View(view).MinX, 6);
			WorkbenchFixture.Run(() => new ZoomNextCommand().Run());
			Assert.Equal(full.MinX, View(view).MinX, 6);
		}

		[Fact]
		public void Job10_ZoomToTheSelectedLayerAndToATypedCoordinate()
		{
			AlbeTroView view = NewProject();
			WorkbenchFixture.Run(() => view.AddLayer(WellsFile(), ""));
			WorkbenchFixture.Run(() => new ZoomToLayerCommand().Run());
			Extent e = View(view);
			// The layer (0.15 x 0.10 degrees) with a tenth of its size on each side.
			Assert.Equal(116.30 - 0.015, e.MinX, 6);
			Assert.Equal(39.95 + 0.01, e.MaxY, 6);

			WithDialog(f => {
				var boxes = WorkbenchFixture.All(f).OfType<TextBox>().ToList();
				// The coordinate dialog is recognised by its two text boxes: longitude first, then
				// latitude.
				if (boxes.Count != 2) return false;
				boxes[0].Text = "116.45";
				boxes[1].Text = "39.85";
				WorkbenchFixture.All(f).OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
				return true;
			}, () => new ZoomToCoordinateCommand().Run());
			Extent c = View(view);
			Assert.Equal(116.45, (c.MinX + c.MaxX) / 2, 6);
			Assert.Equal(39.85, (c.MinY + c.MaxY) / 2, 6);
			// Zooming to a coordinate re-centres the view but keeps the width from the layer zoom.
			Assert.Equal(e.Width, c.Width, 6);
		}

		[Fact]
		public void Job11_TheToolBarComboSwitchesTheWebBaseMap()
		{
			AlbeTroView view = NewProject();
			ComboBox combo = WorkbenchFixture.Run(() => {
				var bar = WorkbenchFixture.All(WorkbenchSingleton.MainForm).OfType<ToolStrip>().First(t => t.Items.OfType<ToolStripComboBox>().Any());
				return bar.Items.OfType<ToolStripComboBox>().First().ComboBox;
			});
			Assert.True(WorkbenchFixture.Run(() => combo.Enabled));
			// The test expects combo index 3 to select web map type 4 (Open Street Map) in both
			// the view and the plugin.
			WorkbenchFixture.Run(() => { combo.SelectedIndex = 3; new SwitchWebMapCommand().Run(); });
			Assert.Equal(4, view._CurWebMapType);
			Assert.Equal(4, view._webMapPlugin.ChinaRayWebMapType);
			Assert.Equal(KR.Get("Open Street Map"), view._webMapPlugin.BaseMapLayer.LegendText);
			Assert.True(view._webMapPlugin.BaseMapLayer.IsVisible);
			// The legend shows the new caption.
			Assert.Contains(KR.Get("Open Street Map"), WorkbenchFixture.Run(() => LegendNodes(view).Select(n => n.Text).ToList()));
		}

		[Fact]
		public void Job12_MouseCoordinatesGoToTheStatusBarAndTheClipboard()
		{
			AlbeTroView view = NewProject();
			WorkbenchFixture.Run(() => {
				view._map.ViewExtents = new Extent(116.3, 39.9, 116.5, 40.0);
				// ProjToPixel returns whole pixels, so the coordinate read back can drift slightly
				// from 116.4. That is why the patterns and tolerances below allow 116.39 or
				// 116.40.
				MouseMove(view._map, view._map.ProjToPixel(new DotSpatial.Topology.Coordinate(116.4, 39.95)));
			});
			string status = WorkbenchFixture.Run(() => StatusBarService.Control.Items[0].Text);
			// The status text puts two spaces between the longitude and latitude parts.
			Assert.Matches("^" + KR.Get("Longitude") + @": 116\.(39|40)\d*  " + KR.Get("Latitude") + @": 39\.95", status);

			string lonLat = WorkbenchFixture.Run(() => { new ClipBoardLonLatCommand().Run(); return Clipboard.GetText(); });
			string[] ll = lonLat.Split(' ');
			// The clipboard holds "lon lat" separated by one space and written with a point
			// decimal, so it is parsed with the invariant culture.
			Assert.Equal(116.4, double.Parse(ll[0], CultureInfo.InvariantCulture), 2);
			Assert.Equal(39.95, double.Parse(ll[1], CultureInfo.InvariantCulture), 2);

			string xy = WorkbenchFixture.Run(() => { new ClipBoardXYCommand().Run(); return Clipboard.GetText(); });
			string[] p = xy.Split(' ');
			// A geographic map's plane coordinates are Web Mercator metres.
			Assert.Equal(116.4 * 20037508.34 / 180, double.Parse(p[0], CultureInfo.InvariantCulture), 1000.0);
		}

		[Fact]
		public void Job13_LegendTickHidesAndClickSelectsALayerAndTheScaleBarFollows()
		{
			AlbeTroView view = NewProject();
			string wells = WellsFile();
			string zone = MakePoints("zone", 116.2, 39.8);
			// Adding zone after wells puts two feature layers in the legend, so the click below
			// has to pick wells out by its text.
			WorkbenchFixture.Run(() => { view.AddLayer(wells, ""); view.AddLayer(zone, ""); });
			IMapLayer wellsLayer = Layer(view, "wells");

			WorkbenchFixture.Run(() => {
				TreeNode node = LegendNodes(view).First(n => n.Text == "wells");
				// OnNodeMouseClick is protected, so reflection calls it to raise the legend's
				// click handlers the way a left click on the node would.
				typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(node.TreeView, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
				LegendNodes(view).First(n => n.Text == "wells").Checked = false;
			});
			Assert.False(wellsLayer.IsVisible);
			Assert.Same(wellsLayer, WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer));
			// Selecting wells fills the attribute pad with its three feature rows.
			Assert.Equal(3, WorkbenchFixture.Run(() => AttributeRows()));

			MapScaleControllerView scale = WorkbenchFixture.Run(() => view._map.Controls.OfType<MapScaleControllerView>().Single());
			int chinaLevel = WorkbenchFixture.Run(() => scale.CurrentZoomLevel);
			WorkbenchFixture.Run(() => new ZoomToLayerCommand().Run());
			// Zooming in on the small wells layer has to raise the scale control's zoom level
			// above the level of the starting view.
			Assert.True(WorkbenchFixture.Run(() => scale.CurrentZoomLevel) > chinaLevel);
		}

		static System.Collections.Generic.List<TreeNode> LegendNodes(AlbeTroView view)
		{
			TreeView tree = WorkbenchFixture.All(view._legend).OfType<TreeView>().First();
			// Layer nodes sit one level below the top nodes of the legend tree. Only that second
			// level is returned.
			return tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).ToList();
		}

		static int AttributeRows()
		{
			DataGridView grid = WorkbenchFixture.All(AlbeTroService.GetAlbeTroAttributePad().Control).OfType<DataGridView>().First();
			// The grid's empty new-row placeholder is left out, so only data rows are counted.
			return grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow);
		}

		#endregion

		#region rules

		[Fact]
		public void ExtentHistory_NextAfterPreviousReturns_AndANewViewDropsTheNextViews()
		{
			AlbeTroView view = NewProject();
			WorkbenchFixture.Run(() => view.AddLayer(WellsFile(), ""));
			Extent china = View(view);
			WorkbenchFixture.Run(() => new ZoomToLayerCommand().Run());
			Extent layer = View(view);
			WorkbenchFixture.Run(() => new ZoomPreviousCommand().Run());
			Assert.Equal(china.MinX, View(view).MinX, 6);
			WorkbenchFixture.Run(() => new ZoomNextCommand().Run());
			Assert.Equal(layer.MinX, View(view).MinX, 6);

			// Going back and then setting a new view (full extent) drops the forward history. Next
			// then leaves the view at the full extent.
			WorkbenchFixture.Run(() => { new ZoomPreviousCommand().Run(); new ZoomFullExtentCommand().Run(); });
			Extent full = View(view);
			WorkbenchFixture.Run(() => new ZoomNextCommand().Run());
			Assert.Equal(full.MinX, View(view).MinX, 6);
		}

		[Fact]
		public void ClipboardText_IsPointDecimalUnderACommaCultureAndSplitsIntoLonAndLat()
		{
			AlbeTroView view = NewProject();
			string text = WorkbenchFixture.Run(() => {
				CultureInfo old = Thread.CurrentThread.CurrentCulture;
				// de-DE writes a comma as its decimal mark. The old culture is restored in finally
				// so later code on this thread is not affected.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				try {
					view._map.ViewExtents = new Extent(116.3, 39.9, 116.5, 40.0);
					MouseMove(view._map, view._map.ProjToPixel(new DotSpatial.Topology.Coordinate(116.4, 39.95)));
					new ClipBoardLonLatCommand().Run();
					return Clipboard.GetText();
				} finally {
					Thread.CurrentThread.CurrentCulture = old;
				}
			});
			// The whole text has to be two point-decimal numbers joined by exactly one space.
			Assert.Matches(@"^116\.(39|40)\d* 39\.9\d*$", text);
		}

		[Fact]
		public void ClipboardText_OfAProjectedMapGivesItsOwnXYAndConvertedLonLat()
		{
			AlbeTroView view = NewProject();
			string[] texts = WorkbenchFixture.Run(() => {
				// On a Web Mercator map the plane coordinates are the map's own metres, and
				// longitude and latitude are converted from them.
				view._map.Projection = KnownCoordinateSystems.Projected.World.WebMercator;
				view._map.ViewExtents = new Extent(12900000, 4800000, 13000000, 4900000);
				MouseMove(view._map, view._map.ProjToPixel(new DotSpatial.Topology.Coordinate(12957000, 4858000)));
				new ClipBoardXYCommand().Run();
				string xy = Clipboard.GetText();
				new ClipBoardLonLatCommand().Run();
				return new[] { xy, Clipboard.GetText() };
			});
			Assert.Equal(12957000, double.Parse(texts[0].Split(' ')[0], CultureInfo.InvariantCulture), 1000.0);
			// 12957000 m east converts to about 116.39 degrees, checked within 0.01.
			Assert.Equal(116.39, double.Parse(texts[1].Split(' ')[0], CultureInfo.InvariantCulture), 0.01);
			Assert.Equal(39.95, double.Parse(texts[1].Split(' ')[1], CultureInfo.InvariantCulture), 0.01);
		}

		[Fact]
		public void RemoveLayer_RemovesOnlyTheSelectedOfTwoLayersWithOneName()
		{
			AlbeTroView view = NewProject();
			string wells = WellsFile();
			// The same file added twice gives two layers with the legend text "wells". The later
			// one is the selected one.
			WorkbenchFixture.Run(() => { view.AddLayer(wells, ""); view.AddLayer(wells, ""); });
			IMapLayer top = WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer);
			WithDialog(Yes, () => new RemoveLayerCommand().Run());
			var left = WorkbenchFixture.Run(() => view._map.Layers.Where(l => l.LegendText == "wells").ToList());
			Assert.Single(left);
			// The remaining layer has to be the other instance, which proves removal goes by the
			// selection and not by the name.
			Assert.NotSame(top, left[0]);
		}

		[Fact]
		public void RemoveLayer_AnsweredNoKeepsTheLayer_AndWithNoSelectionWarns()
		{
			AlbeTroView view = NewProject();
			WorkbenchFixture.Run(() => view.AddLayer(WellsFile(), ""));
			// With no answer handler installed, the confirmation is only recorded. The layer
			// stays, and the dialog text is checked by its prefix.
			WorkbenchFixture.Run(() => new RemoveLayerCommand().Run());
			Assert.NotNull(Layer(view, "wells"));
			Assert.Contains(Dialogs(), d => d.StartsWith(KR.Get("Information") + ": Yes No"));

			NewProject();
			// A fresh project has no selected layer, so removing shows a warning dialog instead of
			// a confirmation.
			WorkbenchFixture.Run(() => new RemoveLayerCommand().Run());
			Assert.Contains(Dialogs(), d => d.StartsWith("警告"));
		}

		[Fact]
		public void ExportAndZoomTo_WarnWhenNoFeatureLayerIsSelected_AndZoomToCoordinateRejectsBadText()
		{
			AlbeTroView view = NewProject();
			// The base map layer is not a feature layer, so exporting it raises a warning.
			WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer = view._webMapPlugin.BaseMapLayer);
			WorkbenchFixture.Run(() => new ExportLayerCommand().Run());
			Assert.Contains(Dialogs(), d => d.StartsWith("警告"));

			Extent before = View(view);
			WithDialog(f => {
				var boxes = WorkbenchFixture.All(f).OfType<TextBox>().ToList();
				if (boxes.Count != 2) return false;
				// A comma decimal and non-numeric text are both rejected.
				boxes[0].Text = "116,4";
				boxes[1].Text = "abc";
				WorkbenchFixture.All(f).OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
				return true;
			}, () => new ZoomToCoordinateCommand().Run());
			// Two warnings in total: one from the export and one from the bad coordinate text. The
			// view has to stay where it was.
			Assert.Equal(2, Dialogs().Count(d => d.StartsWith("警告")));
			Assert.Equal(before.MinX, View(view).MinX, 6);
		}

		[Fact]
		public void ZoomToLayer_OfOnePointKeepsAViewAroundIt()
		{
			AlbeTroView view = NewProject();
			WorkbenchFixture.Run(() => view.AddLayer(MakePoints("one", 116.4, 39.95), ""));
			WorkbenchFixture.Run(() => new ZoomToLayerCommand().Run());
			Extent e = View(view);
			// A one-point layer has a zero-size extent, yet the zoom still has to give a view with
			// positive width and height, centred on the point.
			Assert.True(e.Width > 0 && e.Height > 0);
			Assert.Equal(116.4, (e.MinX + e.MaxX) / 2, 6);
			Assert.Equal(39.95, (e.MinY + e.MaxY) / 2, 6);
		}

		[Fact]
		public void WorldMap_AddedByItsPrjLiesUnderTheProjectLayersInTheMapProjection()
		{
			// AddWorldMap hands <exe>\..\albetro\shape\world\world.shp to AddShapeFileByPrj (the test host has no entry exe).
			AlbeTroView view = NewProject();
			Directory.CreateDirectory(Dir);
			var fs = new FeatureSet(FeatureType.Polygon);
			fs.Projection = KnownCoordinateSystems.Geographic.World.WGS1984;
			// A WGS84 rectangle covering longitude 73..135 and latitude 18..53 stands in as the
			// world layer.
			fs.AddFeature(new Polygon(new[] { new Coordinate(73, 18), new Coordinate(73, 53), new Coordinate(135, 53), new Coordinate(135, 18), new Coordinate(73, 18) }));
			string world = Path.Combine(Dir, "world.shp");
			fs.SaveAs(world, true);
			WorkbenchFixture.Run(() => view.AddLayer(WellsFile(), ""));
			IMapFeatureLayer layer = WorkbenchFixture.Run(() => view.AddShapeFileByPrj(world));
			// The world layer goes to index 0, under the project layers, while wells stays on top.
			Assert.Same(layer, WorkbenchFixture.Run(() => view._map.Layers[0]));
			Assert.Equal("wells", WorkbenchFixture.Run(() => view._map.Layers[view._map.Layers.Count - 1].LegendText));
			// The layer's data is reprojected to the map's CGCS2000 projection, and the empty
			// Dialogs list shows no reprojection prompt appeared.
			Assert.Contains("China_2000", layer.DataSet.Projection.ToEsriString());
			Assert.Empty(Dialogs());
		}

		[Fact]
		public void LegendTick_OnTheBaseMapStopsAndRestartsItsPlugin()
		{
			AlbeTroView view = NewProject();
			string caption = view._webMapPlugin.BaseMapLayer.LegendText;
			// Unticking the base map's legend node deactivates the web map plugin. Ticking it
			// again reactivates the plugin and shows the layer.
			WorkbenchFixture.Run(() => LegendNodes(view).First(n => n.Text == caption).Checked = false);
			Assert.False(view._webMapPlugin.IsActive);
			WorkbenchFixture.Run(() => LegendNodes(view).First(n => n.Text == caption).Checked = true);
			Assert.True(view._webMapPlugin.IsActive);
			Assert.True(view._webMapPlugin.BaseMapLayer.IsVisible);
		}

		#endregion
	}
}
