// Stand-in for Triangle.NET (TriangleNet.Voronoi, TriangleNet.Rendering): the bounded Voronoi diagram of a
// mesh's vertices, built by NetTopologySuite's VoronoiDiagramBuilder, and its flattening into plain arrays.
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using NetTopologySuite.Triangulate;
using TriangleNet.Geometry;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace TriangleNet.Voronoi
{
    public abstract class VoronoiBase
    {
        public List<Vertex> Vertices { get; } = new List<Vertex>();
        // Each edge once; P0 and P1 index Vertices.
        public List<Edge> Edges { get; } = new List<Edge>();
    }

    // The Voronoi cells cut at the mesh's boundary; the edges are the cells' sides, the boundary included.
    public class BoundedVoronoi : VoronoiBase
    {
        public BoundedVoronoi(Mesh mesh)
        {
            var f = new GeometryFactory();
            var builder = new VoronoiDiagramBuilder();
            builder.SetSites(mesh.Vertices.Select(v => new Coordinate(v.X, v.Y)).ToList());
            var cells = builder.GetDiagram(f);
            var sides = new List<NtsGeometry>();
            for (int i = 0; i < cells.NumGeometries; i++)
            {
                var side = cells.GetGeometryN(i).Intersection(mesh.Region).Boundary;
                if (!side.IsEmpty) sides.Add(side);
            }
            if (sides.Count == 0) return;
            var net = f.BuildGeometry(sides).Union();
            var index = new Dictionary<Coordinate, int>();
            var seen = new HashSet<long>();
            for (int i = 0; i < net.NumGeometries; i++)
            {
                if (!(net.GetGeometryN(i) is LineString line)) continue;
                var c = line.Coordinates;
                for (int k = 0; k + 1 < c.Length; k++)
                {
                    int a = Index(index, c[k]), b = Index(index, c[k + 1]);
                    if (a != b && seen.Add((long)System.Math.Min(a, b) << 32 | (uint)System.Math.Max(a, b)))
                        Edges.Add(new Edge(a, b));
                }
            }
        }

        int Index(Dictionary<Coordinate, int> index, Coordinate c)
        {
            if (!index.TryGetValue(c, out int i))
            {
                index[c] = i = Vertices.Count;
                Vertices.Add(new Vertex(c.X, c.Y));
            }
            return i;
        }
    }
}

namespace TriangleNet.Rendering
{
    public class Buffer<T>
    {
        public T[] Data { get; internal set; } = new T[0];
    }

    public class RenderLayer
    {
        // x, y of each point side by side.
        public Buffer<float> Points { get; } = new Buffer<float>();
        // Two point indexes per edge.
        public Buffer<int> Indices { get; } = new Buffer<int>();
        public bool IsEnabled { get; set; }

        public void SetPoints(IList<Vertex> points)
        {
            Points.Data = points.SelectMany(p => new[] { (float)p.X, (float)p.Y }).ToArray();
        }

        public void SetMesh(IEnumerable<Edge> edges)
        {
            Indices.Data = edges.SelectMany(e => new[] { e.P0, e.P1 }).ToArray();
        }
    }
}
