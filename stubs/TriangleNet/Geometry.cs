// Stand-in for Triangle.NET (TriangleNet.Geometry): the input polygon, its vertices and contours.
using System.Collections.Generic;
using System.Linq;
using TriangleNet.Meshing;

namespace TriangleNet.Geometry
{
    public class Vertex
    {
        public Vertex(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Contour
    {
        internal readonly List<Vertex> Points;
        public Contour(IEnumerable<Vertex> points) { Points = points.ToList(); }
    }

    // An edge between two vertices, given as indexes into a vertex list.
    public class Edge
    {
        public Edge(int p0, int p1) { P0 = p0; P1 = p1; }
        public int P0 { get; }
        public int P1 { get; }
    }

    public class Polygon
    {
        internal readonly List<Vertex> Points;
        internal readonly List<Contour> Shells = new List<Contour>();
        internal readonly List<Contour> Holes = new List<Contour>();

        public Polygon(int capacity) { Points = new List<Vertex>(capacity); }

        public void Add(Vertex vertex) { Points.Add(vertex); }

        public void Add(Contour contour, bool hole = false) { (hole ? Holes : Shells).Add(contour); }

        /// <summary>
        /// Both option arguments are ignored here, while Triangle.NET applies them, for example by
        /// adding points to reach a minimum angle.
        /// </summary>
        public Mesh Triangulate(ConstraintOptions options, QualityOptions quality) { return Mesh.Build(this); }
    }
}
