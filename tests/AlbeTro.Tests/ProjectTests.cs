/*
 * Exercises the project life cycle through the workbench commands: new, save, save as, close,
 * open, export and start-up with a file name. Most tests build a project with MakeProject in a
 * fresh temp folder, then run commands and check the view, its layers and the written .map XML.
 * File dialogs and the save question are answered by AnswerFileDialog or AnswerSaveQuestion, each
 * installed just before one command and cleared in finally so it serves only that command; SaveAs
 * and Open wrap this pattern. Adding zones or valves a second time creates a layer with the same
 * legend text, so several tests count <LegendText> entries in the saved file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using AlbeTro;
using ICSharpCode.SharpDevelop.Gui;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using Xunit;

namespace AlbeTro.Tests
{
	/// <summary>Issue 6: open, close, save, save as, export a project; a .map or .shp from the command line.</summary>
	[Collection("Workbench")]
	public class ProjectTests
	{
		static string NewDir()
		{
			// A GUID-named folder per call, so tests do not see each other's files.
			string dir = Path.Combine(Path.GetTempPath(), "albetro-project-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>A shapefile of the given features in the map's projection, with NAME (and PHOTOPATH when given).</summary>
		static string Shp(string dir, string name, FeatureType type, ProjectionInfo proj, string photo, params IBasicGeometry[] shapes)
		{
			// The caller supplies the projection; MakeProject passes the map's own, so the files
			// are written in the map's projection.
			var fs = new FeatureSet(type) { Projection = proj };
			fs.DataTable.Columns.Add("NAME", typeof(string));
			if (photo != null) fs.DataTable.Columns.Add("PHOTOPATH", typeof(string));
			for (int i = 0; i < shapes.Length; i++) {
				IFeature f = fs.AddFeature(shapes[i]);
				// NAME is the given name plus a 1-based index (valves1, valves2, and so on), which
				// the [NAME] label expression displays.
				f.DataRow["NAME"] = name + (i + 1);
				// Only the first feature gets the photo path and the rest get an empty string, so
				// the export test can check that one path was rewritten.
				if (photo != null) f.DataRow["PHOTOPATH"] = i == 0 ? photo : "";
			}
			string file = Path.Combine(dir, name + ".shp");
			fs.SaveAs(file, true);
			return file;
		}

		static Coordinate C(double x, double y) { return new Coordinate(x, y); }

		/// <summary>
		/// A new project holding valves (points, hidden), pipes (lines 4 wide, labelled by NAME) and zones (polygon),
		/// added as the layer menu adds files; the data lives in dir\data, valve 1 has a photo there.
		/// </summary>
		static AlbeTroView MakeProject(string dir)
		{
			// The view is read from the fixture after the command, because the command replaces
			// it.
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			AlbeTroView view = WorkbenchFixture.View;
			string data = Path.Combine(dir, "data");
			Directory.CreateDirectory(data);
			string photo = Path.Combine(data, "v1.png");
			// A real 2 by 2 PNG gives the export a photo file to copy.
			using (var bmp = new Bitmap(2, 2)) bmp.Save(photo);
			WorkbenchFixture.Run(() => {
				ProjectionInfo proj = view._map.Projection;
				// Each shapefile is written by Shp, in the projection read from the map inside the
				// same delegate, and is then added.
				view.AddLayer(Shp(data, "valves", FeatureType.Point, proj, photo, new DotSpatial.Topology.Point(116.3, 39.9), new DotSpatial.Topology.Point(116.4, 39.95)), "");
				view.AddLayer(Shp(data, "pipes", FeatureType.Line, proj, null, new LineString(new[] { C(116.3, 39.9), C(116.4, 39.95) }), new LineString(new[] { C(116.4, 39.95), C(116.5, 39.85) })), "");
				view.AddLayer(Shp(data, "zones", FeatureType.Polygon, proj, null, new Polygon(new[] { C(116.25, 39.8), C(116.25, 40.0), C(116.55, 40.0), C(116.55, 39.8), C(116.25, 39.8) })), "");
				// These settings are made after adding the layers: valves hidden, pipes 4 wide and
				// labelled by [NAME]. The open test expects all of them back from the saved file.
				Layer(view, "valves").IsVisible = false;
				var pipes = (MapLineLayer)Layer(view, "pipes");
				((LineSymbolizer)pipes.Symbolizer).SetWidth(4);
				pipes.LabelLayer = new MapLabelLayer("[NAME]");
				pipes.ShowLabels = true;
				// Centred on (116.2 + 116.6) / 2 = 116.4 and (39.7 + 40.1) / 2 = 39.9, which the
				// open test checks to six places.
				view._map.ViewExtents = new Extent(116.2, 39.7, 116.6, 40.1);
			});
			return view;
		}

		static IMapLayer Layer(AlbeTroView view, string legend)
		{
			// Returns null when no layer has that legend; every caller here runs it inside a
			// WorkbenchFixture.Run delegate.
			return view._map.Layers.FirstOrDefault(l => l.LegendText == legend);
		}

		static List<string> Legends(AlbeTroView view)
		{
			return WorkbenchFixture.Run(() => view._map.Layers.Select(l => l.LegendText).ToList());
		}

		/// <summary>The file dialog that opens next gets this file name and its Save/Open button.</summary>
		static void AnswerFileDialog(string fileName)
		{
			WorkbenchFixture.OnDialog = f => {
				// The file dialog is recognised by an editable name combo box plus a Save or Open
				// button. Accepting both texts lets one handler serve both save as and open; any
				// other form is declined with false.
				ComboBox name = WorkbenchFixture.All(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
				Button ok = WorkbenchFixture.All(f).OfType<Button>().FirstOrDefault(b => b.Text == "Save" || b.Text == "Open");
				if (name == null || ok == null) return false;
				name.Text = fileName;
				ok.PerformClick();
				return true;
			};
		}

		/// <summary>The save question gets the button whose text is one of these.</summary>
		static void AnswerSaveQuestion(params string[] texts)
		{
			WorkbenchFixture.OnDialog = f => {
				// Only a form captioned with the Save changes text is answered. The texts list
				// carries both English and Chinese labels, so whichever set the message box shows
				// is matched.
				if (f.Text != KR.Get("Save changes")) return false;
				Button b = WorkbenchFixture.All(f).OfType<Button>().FirstOrDefault(x => texts.Contains(x.Text));
				if (b == null) return false;
				b.PerformClick();
				return true;
			};
		}

		static string SaveAs(string file)
		{
			AnswerFileDialog(file);
			// Cleared in finally even if the command throws, so the handler cannot answer a later
			// dialog.
			try { WorkbenchFixture.Run(() => new SaveFileAsCommand().Run()); }
			finally { WorkbenchFixture.OnDialog = null; }
			return file;
		}

		static AlbeTroView Open(string file)
		{
			AnswerFileDialog(file);
			try { WorkbenchFixture.Run(() => new OpenFileCommand().Run()); }
			finally { WorkbenchFixture.OnDialog = null; }
			// Opening gives the workbench a new view, so the fixture's current one is returned.
			return WorkbenchFixture.View;
		}

		// Job 3 -------------------------------------------------------------------------------------------

		[Fact]
		public void OpenFileGivesBackLayersSymbologyLabelsExtentAndBaseMap()
		{
			string dir = NewDir();
			AlbeTroView view = MakeProject(dir);
			// The base map is switched only when online, and the final checks branch on the same
			// flag.
			bool online = wininet.IsConnectedToInternet();
			if (online) WorkbenchFixture.Run(() => view.SwitchWebMap(3));
			string map = SaveAs(Path.Combine(dir, "p.map"));
			WorkbenchFixture.Run(() => new CloseFileCommand().Run());

			view = Open(map);

			Assert.Equal(Path.GetFullPath(map), view.PrimaryFileName);
			List<string> legends = Legends(view);
			// Only the three data layers are compared, in their order; base-map entries in the
			// legend are filtered out.
			Assert.Equal(new[] { "valves", "pipes", "zones" }, legends.Where(l => l == "valves" || l == "pipes" || l == "zones"));
			WorkbenchFixture.Run(() => {
				Assert.IsType<MapPointLayer>(Layer(view, "valves"));
				Assert.False(Layer(view, "valves").IsVisible);
				var pipes = (MapLineLayer)Layer(view, "pipes");
				Assert.Equal(4, ((LineSymbolizer)pipes.Symbolizer).Width);
				Assert.True(pipes.ShowLabels);
				Assert.Equal("[NAME]", ((LabelLayer)pipes.LabelLayer).Expression);
				Assert.Equal(2, pipes.DataSet.Features.Count);
				Assert.IsType<MapPolygonLayer>(Layer(view, "zones"));
				Extent e = view._map.ViewExtents;
				Assert.Equal(116.4, (e.MinX + e.MaxX) / 2, 6);
				Assert.Equal(39.9, (e.MinY + e.MaxY) / 2, 6);
			});
			if (online) {
				Assert.Equal(3, view._CurWebMapType);
				Assert.Contains(KR.Get("Bing map"), legends);
			}
			else {
				// Offline the saved base-map choice brings the world map instead.
				Assert.Contains("world", legends);
			}
		}

		// Job 4 -------------------------------------------------------------------------------------------

		[Fact]
		public void CloseAsksToSaveCancelKeepsTheProjectNoClosesIt()
		{
			string dir = NewDir();
			AlbeTroView view = MakeProject(dir);
			string map = SaveAs(Path.Combine(dir, "p.map"));
			// The saved text is kept so the test can later prove that closing with No left the
			// file unchanged.
			string saved = File.ReadAllText(map);
			// Adding zones.shp a second time creates another layer with the same legend and marks
			// the project changed.
			WorkbenchFixture.Run(() => view.AddLayer(Path.Combine(dir, "data", "zones.shp"), ""));
			lock (WorkbenchFixture.Dialogs) WorkbenchFixture.Dialogs.Clear();

			AnswerSaveQuestion("Cancel", "取消");
			try { WorkbenchFixture.Run(() => new CloseFileCommand().Run()); }
			finally { WorkbenchFixture.OnDialog = null; }
			Assert.Same(view, WorkbenchFixture.View);
			Assert.NotNull(view._map);
			// Two zones layers show that Cancel kept the unsaved change.
			Assert.Equal(2, Legends(view).Count(l => l == "zones"));

			// Unanswered, the question gets No: the project closes unsaved.
			WorkbenchFixture.Run(() => new CloseFileCommand().Run());
			// The recorded dialogs show the question was asked.
			Assert.Contains(WorkbenchFixture.Dialogs, d => d.StartsWith(KR.Get("Save changes")));
			Assert.Null(view._map);
			Assert.NotSame(view, WorkbenchFixture.View);
			Assert.Equal(saved, File.ReadAllText(map));
		}

		[Fact]
		public void NewOrOpenCancelledAtTheSaveQuestionKeepsTheProjectAndOpensNothing()
		{
			AlbeTroView view = MakeProject(NewDir());
			lock (WorkbenchFixture.Dialogs) WorkbenchFixture.Dialogs.Clear();
			// Cancel is answered for both New and Open: neither may replace the view, and Open
			// must not reach its file dialog.
			AnswerSaveQuestion("Cancel", "取消");
			try {
				WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
				WorkbenchFixture.Run(() => new OpenFileCommand().Run());
			}
			finally { WorkbenchFixture.OnDialog = null; }
			Assert.Same(view, WorkbenchFixture.View);
			Assert.Contains("pipes", Legends(view));
			// No file dialog came up for Open.
			Assert.Empty(WorkbenchFixture.Dialogs);
		}

		[Fact]
		public void CloseOfANewProjectAnsweredYesThenSaveAsCancelledKeepsIt()
		{
			AlbeTroView view = MakeProject(NewDir());
			var answered = new List<string>();
			WorkbenchFixture.OnDialog = f => {
				// Yes goes to the save question and Cancel to the next dialog shown for the
				// never-saved project, so exactly two answers must be recorded.
				Button b = WorkbenchFixture.All(f).OfType<Button>().FirstOrDefault(x => x.Text == (f.Text == KR.Get("Save changes") ? "Yes" : "Cancel"));
				if (b != null) { answered.Add(f.Text); b.PerformClick(); }
				return b != null;
			};
			try { WorkbenchFixture.Run(() => new CloseFileCommand().Run()); }
			finally { WorkbenchFixture.OnDialog = null; }
			Assert.Equal(2, answered.Count);
			Assert.Same(view, WorkbenchFixture.View);
			Assert.Contains("pipes", Legends(view));
		}

		[Fact]
		public void ClosingTheMainWindowAsksToSaveCancelKeepsItYesSaves()
		{
			string dir = NewDir();
			AlbeTroView view = MakeProject(dir);
			string map = SaveAs(Path.Combine(dir, "p.map"));
			string saved = File.ReadAllText(map);
			WorkbenchFixture.Run(() => view.AddLayer(Path.Combine(dir, "data", "zones.shp"), ""));
			// OnFormClosing is protected, so it is invoked through reflection on the main form;
			// the lambda reports whether the handler set Cancel.
			Func<bool> close = () => WorkbenchFixture.Run(() => {
				// As the window's close button raises it.
				var e = new FormClosingEventArgs(CloseReason.UserClosing, false);
				typeof(Form).GetMethod("OnFormClosing", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(WorkbenchSingleton.MainForm, new object[] { e });
				return e.Cancel;
			});
			AnswerSaveQuestion("Cancel", "取消");
			// Cancel at the question must cancel the closing and leave the file as saved.
			try { Assert.True(close()); }
			finally { WorkbenchFixture.OnDialog = null; }
			Assert.Equal(saved, File.ReadAllText(map));

			AnswerSaveQuestion("Yes", "是");
			try { Assert.False(close()); }
			finally { WorkbenchFixture.OnDialog = null; }
			// Splitting on a string gives n + 1 pieces for n matches, so a count of 2 means the
			// added zones layer was saved.
			Assert.Equal(2, File.ReadAllText(map).Split(new[] { "<LegendText>zones</LegendText>" }, StringSplitOptions.None).Length - 1);
		}

		[Fact]
		public void VisibilitySymbologyAndBaseMapChangesMarkTheProjectChanged()
		{
			string dir = NewDir();
			MakeProject(dir);
			AlbeTroView view = Open(SaveAs(Path.Combine(dir, "p.map")));
			// The changes are unchecking zones in the legend tree, setting the pipes symbology
			// width to 6 and applying it, and switching the base map.
			var changes = new Action[] {
				() => WorkbenchFixture.All(view._legend).OfType<TreeView>().First().Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "zones").Checked = false,
				() => {
					view._map.Layers.SelectedLayer = Layer(view, "pipes");
					new ViewSymbologyCommand().Run();
					Control pad = AlbeTroService.GetAlbeTroSymbologyPad().Control;
					WorkbenchFixture.All(pad).OfType<NumericUpDown>().First().Value = 6;
					pad.Controls.OfType<Button>().First(b => b.Text == KR.Get("Apply")).PerformClick();
				},
				() => view.SwitchWebMap(3),
			};
			// Offline there is no web base map to switch.
			foreach (Action change in changes.Take(view._webMapPlugin != null ? 3 : 2)) {
				// Each round starts clean because the previous round saved, and its change must
				// make the project dirty.
				Assert.False(view.PrimaryFile.IsDirty);
				WorkbenchFixture.Run(change);
				Assert.True(view.PrimaryFile.IsDirty);
				WorkbenchFixture.Run(() => new SaveFileCommand().Run());
			}
		}

		// Job 5 -------------------------------------------------------------------------------------------

		[Fact]
		public void SaveOfANewProjectAsksForANameThenSavesInPlace()
		{
			string dir = NewDir();
			AlbeTroView view = MakeProject(dir);
			string map = Path.Combine(dir, "p.map");
			// A project that has never been saved makes Save ask for a file name, which is
			// answered here.
			AnswerFileDialog(map);
			try { WorkbenchFixture.Run(() => new SaveFileCommand().Run()); }
			finally { WorkbenchFixture.OnDialog = null; }
			Assert.Contains("<LegendText>zones</LegendText>", File.ReadAllText(map));

			// The file exists now: Save writes it again without a dialog.
			WorkbenchFixture.Run(() => { view.AddLayer(Path.Combine(dir, "data", "valves.shp"), ""); Layer(view, "zones").LegendText = "areas"; });
			// No handler is installed, so this save must complete without a file dialog.
			WorkbenchFixture.Run(() => new SaveFileCommand().Run());
			Assert.Contains("<LegendText>areas</LegendText>", File.ReadAllText(map));
			// Valves appears twice, once from MakeProject and once from the layer just added.
			Assert.Equal(2, File.ReadAllText(map).Split(new[] { "<LegendText>valves</LegendText>" }, StringSplitOptions.None).Length - 1);
			Assert.Equal("文件已保存：" + map, WorkbenchFixture.Run(() => StatusBarService.Control.Items[0].Text));
		}

		[Fact]
		public void SaveAsWritesTheNewFileAndLaterSavesGoThere()
		{
			string dir = NewDir();
			AlbeTroView view = MakeProject(dir);
			// After two save-as calls in a row the project belongs to second.map; first.map's text
			// is kept for comparison.
			string first = SaveAs(Path.Combine(dir, "first.map"));
			string second = SaveAs(Path.Combine(dir, "second.map"));
			string firstText = File.ReadAllText(first);
			Assert.Contains("<LegendText>pipes</LegendText>", File.ReadAllText(second));

			WorkbenchFixture.Run(() => Layer(view, "pipes").LegendText = "mains");
			WorkbenchFixture.Run(() => new SaveFileCommand().Run());
			Assert.Contains("<LegendText>mains</LegendText>", File.ReadAllText(second));
			// first.map is unchanged, so Save writes only to the latest save-as target.
			Assert.Equal(firstText, File.ReadAllText(first));
		}

		// Job 6 -------------------------------------------------------------------------------------------

		[Fact]
		public void ExportCopiesProjectDataAndPhotosIntoANewFolderAndLeavesTheSourceAlone()
		{
			string dir = NewDir();
			MakeProject(dir);
			SaveAs(Path.Combine(dir, "p.map"));
			string data = Path.Combine(dir, "data");
			// The bytes of every source data file are recorded, so the test can prove the export
			// only copies.
			Dictionary<string, byte[]> before = Directory.GetFiles(data).ToDictionary(f => f, File.ReadAllBytes);
			string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// Existing PipeGIS folders are listed first, so the export's folder is the single new
			// name.
			string[] folders = Directory.GetDirectories(personal, "PipeGIS*");

			// The folder dialog is answered OK: the export goes into a new PipeGISn under the Personal folder.
			WorkbenchFixture.Run(() => new SaveFileAsExportCommand().Run());
			string export = Directory.GetDirectories(personal, "PipeGIS*").Except(folders).Single();
			try {
				Assert.StartsWith("PipeGIS", Path.GetFileName(export));
				string map = Path.Combine(export, "New1.map");
				var doc = new XmlDocument();
				doc.Load(map);
				// The layer file paths from the exported map are made full so their folder can be
				// compared.
				List<string> files = doc.SelectNodes("//layer/file").Cast<XmlNode>().Select(n => Path.GetFullPath(n.InnerText)).ToList();
				Assert.Equal(3, files.Count);
				foreach (string f in files) {
					// Every layer file must sit in the export's shapefiles folder along with its
					// .shp, .shx, .dbf and .prj.
					Assert.Equal(Path.Combine(export, "shapefiles"), Path.GetDirectoryName(f));
					foreach (string ext in new[] { ".shp", ".shx", ".dbf", ".prj" })
						Assert.True(File.Exists(Path.ChangeExtension(f, ext)), Path.ChangeExtension(f, ext));
				}
				Assert.True(File.Exists(Path.Combine(export, "v1.png")));
				IFeatureSet valves = FeatureSet.Open(Path.Combine(export, "shapefiles", "valves.shp"));
				// The PHOTOPATH in the copied valves table must point at the copied photo.
				Assert.Equal(Path.Combine(export, "v1.png"), valves.DataTable.Rows[0]["PHOTOPATH"].ToString());

				foreach (var pair in before)
					Assert.Equal(pair.Value, File.ReadAllBytes(pair.Key));
				// No shapefiles folder may appear inside the source data folder.
				Assert.False(Directory.Exists(Path.Combine(data, "shapefiles")));
			}
			finally {
				// The export lands under the Personal folder rather than temp, so it is deleted
				// whatever the outcome.
				Directory.Delete(export, true);
			}
		}

		// Job 7 -------------------------------------------------------------------------------------------

		[Fact]
		public void MapGivenOnTheCommandLineIsOpenedAtStart()
		{
			string dir = NewDir();
			MakeProject(dir);
			string map = SaveAs(Path.Combine(dir, "p.map"));
			WorkbenchFixture.Run(() => new CloseFileCommand().Run());

			WorkbenchFixture.Run(() => {
				// The start page command reads the file name from AlbeTroGlobal, as a command-line
				// argument would supply it, with FirstRun set to false.
				AlbeTroGlobal.ProjectFileName = map;
				AlbeTroStartPageCommand.FirstRun = false;
				new AlbeTroStartPageCommand().Run();
			});

			AlbeTroView view = WorkbenchFixture.View;
			Assert.Equal(Path.GetFullPath(map), view.PrimaryFileName);
			Assert.Contains("pipes", Legends(view));
			// The start page empties the name once it has been used.
			Assert.Equal(string.Empty, AlbeTroGlobal.ProjectFileName);
		}

		[Fact]
		public void ShapefileGivenOnTheCommandLineOpensInANewProject()
		{
			string dir = NewDir();
			MakeProject(dir);
			string cwd = Environment.CurrentDirectory;
			// The working folder is changed so the relative path data\pipes.shp resolves, and is
			// restored in finally.
			Environment.CurrentDirectory = dir;
			try {
				// As typed in dir: a path relative to the working folder.
				WorkbenchFixture.Run(() => {
					AlbeTroGlobal.ShapeFileName = Path.Combine("data", "pipes.shp");
					AlbeTroStartPageCommand.FirstRun = false;
					new AlbeTroStartPageCommand().Run();
				});
			}
			finally { Environment.CurrentDirectory = cwd; }

			AlbeTroView view = WorkbenchFixture.View;
			Assert.Equal("New1.map", Path.GetFileName(view.PrimaryFileName));
			// Exactly one pipes layer and no valves: the new project holds only the given file.
			Assert.Equal(1, Legends(view).Count(l => l == "pipes"));
			Assert.DoesNotContain("valves", Legends(view));
			Assert.Equal("pipes", WorkbenchFixture.Run(() => view._map.Layers.SelectedLayer.LegendText));
			Assert.Equal(string.Empty, AlbeTroGlobal.ShapeFileName);
			// The project keeps the full path, so it opens from any working folder.
			var doc = new XmlDocument();
			doc.Load(SaveAs(Path.Combine(dir, "q.map")));
			Assert.Equal(Path.Combine(dir, "data", "pipes.shp"), doc.SelectSingleNode("//layer[LegendText='pipes']/file").InnerText);
		}

		// The rules the jobs rest on ----------------------------------------------------------------------

		[Fact]
		public void ProjectFileHoldsExtentLayersAndBaseMapTypeInOrder()
		{
			string dir = NewDir();
			AlbeTroView view = MakeProject(dir);
			string map = SaveAs(Path.Combine(dir, "p.map"));

			var doc = new XmlDocument();
			doc.Load(map);
			XmlNode root = doc.DocumentElement;
			Assert.Equal("ALBETRO", root.Name);
			// The root's children must be exactly these three, in this order.
			Assert.Equal(new[] { "MapViewExtents", "layers", "WebMapType" }, root.ChildNodes.Cast<XmlNode>().Select(n => n.Name));
			Assert.Equal(view._CurWebMapType.ToString(), root["WebMapType"].InnerText);
			XmlNode pipes = doc.SelectNodes("//layer").Cast<XmlNode>().Single(n => n["LegendText"].InnerText == "pipes");
			Assert.Equal(typeof(MapLineLayer).FullName, pipes["type"].InnerText);
			Assert.Equal(Path.Combine(dir, "data", "pipes.shp"), Path.GetFullPath(pipes["file"].InnerText));
			Assert.Equal("True", pipes["Visible"].InnerText);
			// Symbolizer, scheme and labels are whole serialized objects that read back as their types.
			var de = new DotSpatial.Serialization.XmlDeserializer();
			// Width 4, set by MakeProject, must come back from the symbolizer and from the
			// scheme's first category.
			Assert.Equal(4, de.Deserialize<LineSymbolizer>(pipes["Symbolizer"].InnerXml).Width);
			Assert.Equal(4, ((LineSymbolizer)de.Deserialize<LineScheme>(pipes["Symbology"].InnerXml).Categories[0].Symbolizer).Width);
			Assert.Equal("[NAME]", de.Deserialize<MapLabelLayer>(pipes["LabelLayer"].InnerXml).Expression);
		}

		[Fact]
		public void OpenedProjectIsCleanUntilALayerIsAddedAndYesSavesBeforeClosing()
		{
			string dir = NewDir();
			MakeProject(dir);
			string map = SaveAs(Path.Combine(dir, "p.map"));
			AlbeTroView view = Open(map);
			lock (WorkbenchFixture.Dialogs) WorkbenchFixture.Dialogs.Clear();
			Assert.False(view.PrimaryFile.IsDirty);

			// Adding a layer is what makes the freshly opened project dirty.
			WorkbenchFixture.Run(() => view.AddLayer(Path.Combine(dir, "data", "zones.shp"), ""));
			Assert.True(view.PrimaryFile.IsDirty);
			AnswerSaveQuestion("Yes", "是");
			try { WorkbenchFixture.Run(() => new CloseFileCommand().Run()); }
			finally { WorkbenchFixture.OnDialog = null; }

			Assert.Null(view._map);
			// Two zones entries mean Yes saved the added layer before closing.
			Assert.Equal(2, File.ReadAllText(map).Split(new[] { "<LegendText>zones</LegendText>" }, StringSplitOptions.None).Length - 1);
		}

		[Fact]
		public void OpenSkipsALayerWhoseFileIsGoneAndKeepsTheOthers()
		{
			string dir = NewDir();
			MakeProject(dir);
			string map = SaveAs(Path.Combine(dir, "p.map"));
			WorkbenchFixture.Run(() => new CloseFileCommand().Run());
			// Every pipes.* file is deleted after saving, so the project names a missing
			// shapefile.
			foreach (string f in Directory.GetFiles(Path.Combine(dir, "data"), "pipes.*")) File.Delete(f);

			AlbeTroView view = Open(map);

			List<string> legends = Legends(view);
			Assert.DoesNotContain("pipes", legends);
			Assert.Contains("valves", legends);
			Assert.Contains("zones", legends);
		}

		[Fact]
		public void OfflineWorldMapIsTheShippedWorldShapefileInTheMapProjection()
		{
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			AlbeTroView view = WorkbenchFixture.View;
			// AddWorldMap's path, <exe folder>\..\albetro\shape\world\world.shp (the test host is no entry assembly).
			string world = Path.Combine(Path.GetDirectoryName(AlbeTroView.AppDataDir), "albetro", "shape", "world", "world.shp");

			// The world shapefile is loaded through AddShapeFileByPrj; the checks below compare
			// its projection with the map's.
			WorkbenchFixture.Run(() => view.AddShapeFileByPrj(world));

			WorkbenchFixture.Run(() => {
				var world = Layer(view, "world") as MapPolygonLayer;
				Assert.NotNull(world);
				Assert.True(world.DataSet.Features.Count >= 6);
				Assert.Contains("Asia", world.DataSet.DataTable.Rows.Cast<System.Data.DataRow>().Select(r => r["NAME"].ToString()));
				Assert.Equal(view._map.Projection.ToEsriString(), world.DataSet.Projection.ToEsriString());
				// Edges near -180 and 180 show the layer spans the globe in degrees.
				Assert.InRange(world.DataSet.Extent.MinX, -181, -170);
				Assert.InRange(world.DataSet.Extent.MaxX, 170, 181);
			});
		}
	}
}
