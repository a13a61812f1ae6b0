// Stand-in for DotSpatial (DotSpatial.Projections.Transforms): ESRI projection text to ProjNET, and PROJ.4 strings to ESRI text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ProjNet.CoordinateSystems;

namespace DotSpatial.Projections.Transforms
{
    public static class EsriWkt
    {
        public const string Cgcs2000 =
            "GEOGCS[\"GCS_China_Geodetic_Coordinate_System_2000\",DATUM[\"D_China_2000\",SPHEROID[\"CGCS2000\",6378137.0,298.257222101]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";

        // ESRI projection names that ProjNET knows under another name.
        static readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Mercator_Auxiliary_Sphere", "Pseudo-Mercator" },
            { "Gauss_Kruger", "Transverse_Mercator" },
            { "Mercator", "Mercator_1SP" },
        };

        public static CoordinateSystem Parse(string esriWkt)
        {
            string wkt = Regex.Replace(esriWkt, "PROJECTION\\[\"([^\"]+)\"",
                m => Names.TryGetValue(m.Groups[1].Value, out var n) ? "PROJECTION[\"" + n + "\"" : m.Value);
            return new CoordinateSystemFactory().CreateFromWkt(wkt);
        }

        /// <summary>ESRI text for the PROJ.4 strings of longlat, merc and tmerc.</summary>
        public static string FromProj4(string proj4)
        {
            var p = proj4.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.TrimStart('+').Split('='))
                .ToDictionary(s => s[0], s => s.Length > 1 ? s[1] : "");
            double D(string k, double def) => p.TryGetValue(k, out var v) ? double.Parse(v, CultureInfo.InvariantCulture) : def;
            string F(double v) => v.ToString("R", CultureInfo.InvariantCulture);

            double a = D("a", 6378137.0), b = D("b", double.NaN);
            double invF = double.IsNaN(b) ? 298.257223563 : (a == b ? 0 : a / (a - b));
            string geog = "GEOGCS[\"GCS_" + (invF == 0 ? "Sphere" : "WGS_1984") + "\",DATUM[\"D_" + (invF == 0 ? "Sphere" : "WGS_1984") +
                "\",SPHEROID[\"S\"," + F(a) + "," + F(invF) + "]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";
            string proj = p.TryGetValue("proj", out var pr) ? pr : "";
            string Param(string n, double v) => ",PARAMETER[\"" + n + "\"," + F(v) + "]";
            switch (proj)
            {
                case "longlat":
                case "latlong":
                    return geog;
                case "merc" when invF == 0 && D("lon_0", 0) == 0 && D("x_0", 0) == 0 && D("y_0", 0) == 0:
                    // Spherical Mercator applied to WGS 84 degrees (+nadgrids=@null): Web Mercator.
                    return KnownCoordinateSystems.Projected.World.WebMercator.ToEsriString();
                case "merc":
                    return "PROJCS[\"Mercator\"," + geog + ",PROJECTION[\"Mercator_1SP\"]" + Param("False_Easting", D("x_0", 0)) +
                        Param("False_Northing", D("y_0", 0)) + Param("Central_Meridian", D("lon_0", 0)) +
                        Param("Latitude_Of_Origin", D("lat_ts", 0)) + Param("Scale_Factor", D("k", 1)) + ",UNIT[\"Meter\",1.0]]";
                case "tmerc":
                    return "PROJCS[\"Transverse_Mercator\"," + geog + ",PROJECTION[\"Transverse_Mercator\"]" + Param("False_Easting", D("x_0", 0)) +
                        Param("False_Northing", D("y_0", 0)) + Param("Central_Meridian", D("lon_0", 0)) +
                        Param("Latitude_Of_Origin", D("lat_0", 0)) + Param("Scale_Factor", D("k", 1)) + ",UNIT[\"Meter\",1.0]]";
            }
            throw new NotSupportedException("PROJ.4 projection " + proj);
        }
    }
}
