/*
 * Two tests run against the shared workbench: one checks what start-up leaves behind (a New1.map
 * view in CGCS2000, DataTree.xml, the legend in the layer pad), the other hides the CGCS2000
 * projection file and expects an error dialog naming it.
 */
using System;
using System.IO;
using System.Linq;
using AlbeTro;
using ICSharpCode.SharpDevelop.Gui;
using Xunit;

namespace AlbeTro.Tests
{
	[Collection("Workbench")]
	public class StartTests
	{
		[Fact]
		public void StartMakesANewCgcs2000ProjectWithItsPads()
		{
			AlbeTroView view = WorkbenchFixture.View;
			Assert.NotNull(view);
			Assert.True(AlbeTroStartPageCommand.FirstRun);
			Assert.Equal("New1.map", Path.GetFileName(view.PrimaryFileName));
			// The projection is read through Run, on the workbench's UI thread.
			Assert.Contains("China_2000", WorkbenchFixture.Run(() => view._map.Projection.ToEsriString()));
			Assert.True(File.Exists(Path.Combine(AlbeTroView.AppDataDir, "DataTree.xml")));
			Assert.Contains(view._legend, WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroLayerPad().Control.Controls.Cast<object>().ToList()));
		}

		[Fact]
		public void NewProjectWhoseProjectionFileIsMissingSaysSo()
		{
			string prj = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "examples", "CGCS2000", "geographic", "China Geodetic Coordinate System 2000.prj");
			string aside = prj + ".aside";
			// The file is put back in the finally block, so later tests find it even if the
			// command throws.
			File.Move(prj, aside);
			// AnswerDialogs adds to Dialogs from the UI thread's timer, so the list is cleared
			// under its lock.
			lock (WorkbenchFixture.Dialogs) WorkbenchFixture.Dialogs.Clear();
			try {
				WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
			} finally {
				File.Move(aside, prj);
			}
			lock (WorkbenchFixture.Dialogs)
				Assert.Contains(WorkbenchFixture.Dialogs, d => d.StartsWith("错误:") && d.Contains("China Geodetic Coordinate System 2000.prj"));
			// The command is run again with the file restored, which leaves the active view a
			// project made with its projection.
			WorkbenchFixture.Run(() => new CreateNewFileCommand().Run());
		}
	}
}
