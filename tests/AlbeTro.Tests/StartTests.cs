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
			Assert.Contains("China_2000", WorkbenchFixture.Run(() => view._map.Projection.ToEsriString()));
			Assert.True(File.Exists(Path.Combine(AlbeTroView.AppDataDir, "DataTree.xml")));
			Assert.Contains(view._legend, WorkbenchFixture.Run(() => AlbeTroService.GetAlbeTroLayerPad().Control.Controls.Cast<object>().ToList()));
		}
	}
}
