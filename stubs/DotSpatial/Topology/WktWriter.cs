// Stand-in for DotSpatial (DotSpatial.Topology.IO): well-known text of a geometry, written by NetTopologySuite.
using DotSpatial.Topology;

namespace DotSpatial.Topology.IO
{
    public static class WktWriter
    {
        public static string Write(IBasicGeometry geometry) => Geometry.NtsOf(geometry).AsText();
    }
}
