// Dead test code of AlbeTroView.ProjectWebMap.cs, moved here unchanged; kept out of the build (README): nothing calls it,
// and AlbeTroContour has no TestContour.
using System.Windows.Forms;

namespace AlbeTro
{
    public partial class AlbeTroView
    {
        private void AddContour()
        {

            Control.Cursor = Cursors.WaitCursor;
            AlbeTroContour sc = new AlbeTroContour();
            sc.TestContour(this._map);

            Control.Cursor = Cursors.Default;
        }

        private void loadTest()
        {
            // This loads a fixed local shapefile and then runs the contour test on the map.
            string shapeFile = @"d:\PipeGIS\albetro\shape\china\china.shp";
            AddShapeFile(shapeFile);


            AddContour();
        }
    }
}
