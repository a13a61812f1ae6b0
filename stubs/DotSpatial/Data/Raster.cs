// Stand-in for DotSpatial (DotSpatial.Data): image rasters (a picture file placed by its world file) and DataManager.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using DotSpatial.Projections;

namespace DotSpatial.Data
{
    public interface IRaster : IDataSet
    {
        int NumRows { get; }
        int NumColumns { get; }
        Bitmap Image { get; }
    }

    /// <summary>A picture file (tif, png, jpg, bmp, gif) with its world file (.tfw/.pgw/.jgw/.wld...) and .prj.</summary>
    public class Raster : IRaster
    {
        Bitmap _image;

        public string Filename { get; set; }
        public string Name { get; set; }
        public ProjectionInfo Projection { get; set; }
        public Extent Extent { get; private set; }
        public int NumRows => Image.Height;
        public int NumColumns => Image.Width;
        public Bitmap Image => _image ?? (_image = new Bitmap(Filename));

        public static IRaster OpenFile(string fileName)
        {
            var r = new Raster { Filename = fileName, Name = Path.GetFileNameWithoutExtension(fileName) };
            string prj = Path.ChangeExtension(fileName, ".prj");
            if (File.Exists(prj)) r.Projection = ProjectionInfo.Open(prj);
            string ext = Path.GetExtension(fileName);
            string[] worlds = { ext.Length > 2 ? "." + ext[1] + ext[ext.Length - 1] + "w" : ".wld", ext + "w", ".wld" };
            string world = worlds.Select(w => Path.ChangeExtension(fileName, w)).FirstOrDefault(File.Exists);
            if (world != null)
            {
                var v = File.ReadAllLines(world).Where(l => l.Trim().Length > 0)
                    .Select(l => double.Parse(l.Trim(), CultureInfo.InvariantCulture)).ToArray();
                // v: pixel width, rotation, rotation, -pixel height, x and y of the upper-left pixel's centre.
                double left = v[4] - v[0] / 2, top = v[5] - v[3] / 2;
                r.Extent = new Extent(left, top + v[3] * r.NumRows, left + v[0] * r.NumColumns, top);
            }
            else r.Extent = new Extent(0, -r.NumRows, r.NumColumns, 0);
            return r;
        }

        public void Close() { _image?.Dispose(); _image = null; }
    }

    /// <summary>Opens data files by extension: .shp as a feature set, picture files as rasters.</summary>
    public class DataManager
    {
        public static DataManager DefaultDataManager { get; } = new DataManager();

        public IDataSet OpenFile(string fileName)
        {
            if (string.Equals(Path.GetExtension(fileName), ".shp", StringComparison.OrdinalIgnoreCase))
                return FeatureSet.OpenFile(fileName);
            return Raster.OpenFile(fileName);
        }

        public override string ToString() => "DataManager";
    }
}

namespace DotSpatial.Data.Forms
{
    /// <summary>The file dialog filter for the files that DataManager opens.</summary>
    public static class DataFilters
    {
        public const string Read = "Shapefiles (*.shp)|*.shp|Images (*.tif;*.tiff;*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.tif;*.tiff;*.png;*.jpg;*.jpeg;*.bmp;*.gif|All files (*.*)|*.*";
    }
}
