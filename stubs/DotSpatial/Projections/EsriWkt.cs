// Stand-in for DotSpatial (DotSpatial.Projections.Transforms): ESRI projection text to ProjNET.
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
    }
}
