// Stand-in for DotSpatial (DotSpatial.Projections): ProjectionInfo, LinearUnit, Reproject, KnownCoordinateSystems; the work is done by ProjNET.
using System;
using System.Collections.Generic;
using System.IO;
using DotSpatial.Projections.Transforms;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace DotSpatial.Projections
{
    public class LinearUnit
    {
        public LinearUnit(string name, double meters) { Name = name; Meters = meters; }
        public string Name { get; }
        public double Meters { get; }
    }

    public class ProjectionInfo
    {
        readonly string _esri;
        CoordinateSystem _cs;

        ProjectionInfo(string esriWkt) { _esri = esriWkt.Trim(); }

        /// <summary>The ProjNET coordinate system that this projection stands for (parsed when first needed).</summary>
        public CoordinateSystem CoordinateSystem => _cs ?? (_cs = EsriWkt.Parse(_esri));
        public string Name => CoordinateSystem.Name;
        public bool IsLatLon => _esri.StartsWith("GEOGCS", StringComparison.OrdinalIgnoreCase);

        public LinearUnit Unit =>
            CoordinateSystem is ProjectedCoordinateSystem p
                ? new LinearUnit(p.LinearUnit.Name, p.LinearUnit.MetersPerUnit)
                : new LinearUnit("Meter", 1);

        public static ProjectionInfo Open(string prjFile) => FromEsriString(File.ReadAllText(prjFile));
        public static ProjectionInfo FromEsriString(string esriString) => new ProjectionInfo(esriString);
        /// <summary>
        /// Gives back the text it was made from, only trimmed, so the spacing and number formats of
        /// the input stay as they were; DotSpatial's ProjectionInfo writes the ESRI string anew
        /// from the parameters it parsed.
        /// </summary>
        public string ToEsriString() => _esri;

        /// <summary>True when both stand for the same coordinate system (names aside).</summary>
        public bool Matches(ProjectionInfo other) => other != null && CoordinateSystem.EqualParams(other.CoordinateSystem);

        public override string ToString() => Name;
    }

    public static class Reproject
    {
        static readonly Dictionary<Tuple<ProjectionInfo, ProjectionInfo>, MathTransform> Cache =
            new Dictionary<Tuple<ProjectionInfo, ProjectionInfo>, MathTransform>();

        /// <summary>Reprojects numPoints x,y pairs of xy from startIndex in place (z is left as it is); a null projection fails, as in DotSpatial.</summary>
        public static void ReprojectPoints(double[] xy, double[] z, ProjectionInfo source, ProjectionInfo dest, int startIndex, int numPoints)
        {
            if (source == null || dest == null) throw new ArgumentNullException(source == null ? nameof(source) : nameof(dest));
            if (ReferenceEquals(source, dest)) return;
            MathTransform mt;
            var key = Tuple.Create(source, dest);
            lock (Cache)
                if (!Cache.TryGetValue(key, out mt))
                    Cache[key] = mt = new CoordinateTransformationFactory()
                        .CreateFromCoordinateSystems(source.CoordinateSystem, dest.CoordinateSystem).MathTransform;
            for (int i = startIndex; i < startIndex + numPoints; i++)
            {
                var r = mt.Transform(xy[2 * i], xy[2 * i + 1]);
                xy[2 * i] = r.x;
                xy[2 * i + 1] = r.y;
            }
        }
    }

    public static class ProjCloneableEM
    {
        public static T Copy<T>(this T original) where T : ICloneable => (T)original.Clone();
    }

    /// <summary>
    /// Only one World category, with one system, is given for each kind here, while DotSpatial's
    /// KnownCoordinateSystems offers many categories of geographic and projected systems.
    /// </summary>
    public static class KnownCoordinateSystems
    {
        public static readonly GeographicSystems Geographic = new GeographicSystems();
        public static readonly ProjectedSystems Projected = new ProjectedSystems();
    }

    public class GeographicSystems
    {
        public readonly GeographicCategories.World World = new GeographicCategories.World();
    }

    public class ProjectedSystems
    {
        public readonly ProjectedCategories.World World = new ProjectedCategories.World();
    }
}

namespace DotSpatial.Projections.GeographicCategories
{
    public class World
    {
        public readonly ProjectionInfo WGS1984 = ProjectionInfo.FromEsriString(
            "GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]");
    }
}

namespace DotSpatial.Projections.ProjectedCategories
{
    public class World
    {
        public readonly ProjectionInfo WebMercator = ProjectionInfo.FromEsriString(
            "PROJCS[\"WGS_1984_Web_Mercator_Auxiliary_Sphere\",GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137.0,298.257223563]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]],PROJECTION[\"Mercator_Auxiliary_Sphere\"],PARAMETER[\"False_Easting\",0.0],PARAMETER[\"False_Northing\",0.0],PARAMETER[\"Central_Meridian\",0.0],PARAMETER[\"Standard_Parallel_1\",0.0],PARAMETER[\"Auxiliary_Sphere_Type\",0.0],UNIT[\"Meter\",1.0]]");
    }
}
