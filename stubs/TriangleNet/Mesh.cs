// Stand-in for Triangle.NET (TriangleNet, TriangleNet.Meshing, TriangleNet.Topology): the mesh and its
// triangles, built by NetTopologySuite's triangulators.
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Algorithm;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using NetTopologySuite.Triangulate.Polygon;
using TriangleNet.Meshing;
using TriangleNet.Topology;
using Vertex = TriangleNet.Geometry.Vertex;
using Triangle = TriangleNet.Topology.Triangle;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace TriangleNet
{
    public class Mesh
    {
        public List<Triangle> Triangles { get; } = new List<Triangle>();
        public List<Vertex> Vertices { get; } = new List<Vertex>();
        // The meshed area: the polygon given by the contours, or the convex hull of loose vertices.
        internal NtsGeometry Region;

        // Contours give the constrained Delaunay triangulation of the polygon (its triangles stay inside
        // it, corners are the input vertices); loose vertices give the Delaunay triangulation of their
        // convex hull.
        internal static Mesh Build(TriangleNet.Geometry.Polygon input)
        {
            var f = new GeometryFactory();
            var mesh = new Mesh();
            var known = new Dictionary<Coordinate, Vertex>();
            foreach (var v in input.Points.Concat(input.Shells.Concat(input.Holes).SelectMany(c => c.Points)))
                known[new Coordinate(v.X, v.Y)] = v;
            NtsGeometry result;
            if (input.Shells.Count > 0)
            {
                mesh.Region = f.BuildGeometry(input.Shells.Select(c => (NtsGeometry)f.CreatePolygon(Ring(c))).ToList()).Union();
                foreach (var hole in input.Holes)
                    mesh.Region = mesh.Region.Difference(f.CreatePolygon(Ring(hole)));
                result = ConstrainedDelaunayTriangulator.Triangulate(mesh.Region);
            }
            else
            {
                mesh.Region = f.CreateMultiPointFromCoords(known.Keys.ToArray()).ConvexHull();
                var builder = new DelaunayTriangulationBuilder();
                builder.SetSites(known.Keys.ToList());
                result = builder.GetTriangles(f);
            }
            for (int i = 0; i < result.NumGeometries; i++)
            {
                var c = result.GetGeometryN(i).Coordinates;
                bool cw = Orientation.Index(c[0], c[1], c[2]) == OrientationIndex.Clockwise;
                mesh.Triangles.Add(new Triangle(Get(known, c[0]), Get(known, cw ? c[2] : c[1]), Get(known, cw ? c[1] : c[2])));
            }
            mesh.Vertices.AddRange(mesh.Triangles.SelectMany(t => t.Corners).Distinct());
            return mesh;
        }

        static Coordinate[] Ring(TriangleNet.Geometry.Contour contour)
        {
            var ring = contour.Points.Select(v => new Coordinate(v.X, v.Y)).ToList();
            ring.Add(ring[0].Copy());
            return ring.ToArray();
        }

        static Vertex Get(Dictionary<Coordinate, Vertex> known, Coordinate c)
        {
            if (!known.TryGetValue(c, out var v))
                known[c] = v = new Vertex(c.X, c.Y);
            return v;
        }
    }
}

namespace TriangleNet.Meshing
{
    public class ConstraintOptions
    {
        // Accepted; the polygon's segments are never split (the mesh adds no Steiner points).
        public int SegmentSplitting { get; set; }
    }

    public class QualityOptions
    {
        // Accepted, not enforced: NetTopologySuite has no quality mesher that adds Steiner points.
        public double MinimumAngle { get; set; }
    }
}

namespace TriangleNet.Topology
{
    public class Triangle
    {
        // Counter-clockwise.
        internal readonly Vertex[] Corners;
        internal Triangle(Vertex a, Vertex b, Vertex c) { Corners = new[] { a, b, c }; }
    }

    public struct Otri
    {
        public Triangle Triangle { get; set; }
        public Vertex Org() { return Triangle.Corners[0]; }
        public Vertex Dest() { return Triangle.Corners[1]; }
        public Vertex Apex() { return Triangle.Corners[2]; }
    }
}
