// Stand-in for gridgen.exe: `gridgen.exe <prm file>` reads the polygon of the prm's input file (one "x y"
// vertex a line; a "1" after it marks a grid corner, "1*" the first corner; four marks in all) and writes
// to its output file an nx by ny grid: the header "## nx x ny", then ny rows of nx "x y" nodes, made by
// transfinite interpolation between the polygon's four sides that the corners bound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static int Main(string[] args)
    {
        try
        {
            string prmFile = Path.GetFullPath(args.Length > 0 ? args[0] : "gridgen.prm");
            var prm = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var line in File.ReadAllLines(prmFile))
            {
                var t = line.Split('#')[0].Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 2) prm[t[0]] = t[1].Trim();
            }
            string dir = Path.GetDirectoryName(prmFile);
            string input = Path.Combine(dir, prm.TryGetValue("input", out var i) ? i : "gridgen.in");
            string output = Path.Combine(dir, prm.TryGetValue("output", out var o) ? o : "gridgen.out");
            int nx = int.Parse(prm["nx"], Inv), ny = int.Parse(prm["ny"], Inv);
            if (nx < 2 || ny < 2) throw new Exception("nx and ny must be at least 2");

            var pts = new List<double[]>();
            var corners = new List<int>();
            int first = 0;
            foreach (var line in File.ReadAllLines(input))
            {
                var t = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length < 2) continue;
                foreach (var mark in t.Skip(2).Where(m => m.TrimEnd('*') == "1"))
                {
                    if (mark.EndsWith("*")) first = corners.Count;
                    corners.Add(pts.Count);
                }
                pts.Add(new[] { double.Parse(t[0], Inv), double.Parse(t[1], Inv) });
            }
            if (corners.Count != 4) throw new Exception("the polygon needs 4 corner marks, it has " + corners.Count);
            var c = Enumerable.Range(0, 4).Select(k => corners[(first + k) % 4]).ToArray();

            var bottom = Side(pts, c[0], c[1], nx);
            var right = Side(pts, c[1], c[2], ny);
            var top = Side(pts, c[3], c[2], nx, true);
            var left = Side(pts, c[0], c[3], ny, true);
            using (var w = new StreamWriter(output))
            {
                w.WriteLine("## " + nx + " x " + ny);
                for (int j = 0; j < ny; j++)
                {
                    double v = (double)j / (ny - 1);
                    for (int k = 0; k < nx; k++)
                    {
                        double u = (double)k / (nx - 1);
                        var p = new double[2];
                        for (int d = 0; d < 2; d++)
                            p[d] = (1 - v) * bottom[k][d] + v * top[k][d] + (1 - u) * left[j][d] + u * right[j][d]
                                - ((1 - u) * (1 - v) * bottom[0][d] + u * (1 - v) * bottom[nx - 1][d]
                                   + (1 - u) * v * top[0][d] + u * v * top[nx - 1][d]);
                        w.WriteLine(p[0].ToString("R", Inv) + " " + p[1].ToString("R", Inv));
                    }
                }
            }
            Console.WriteLine("gridgen: " + nx + " x " + ny + " nodes written to " + output);
            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("gridgen: " + ex.Message);
            return 1;
        }
    }

    // n points spaced evenly by length along the ring from vertex a to vertex b, walking forward through
    // the vertices, or backward from a to b when back is set (the ring is closed from its last vertex to its first).
    static double[][] Side(List<double[]> ring, int a, int b, int n, bool back = false)
    {
        var line = new List<double[]> { ring[a] };
        for (int k = a; k != b; )
        {
            k = (k + (back ? ring.Count - 1 : 1)) % ring.Count;
            line.Add(ring[k]);
        }
        var at = new double[line.Count];
        for (int k = 1; k < line.Count; k++)
            at[k] = at[k - 1] + Math.Sqrt(Math.Pow(line[k][0] - line[k - 1][0], 2) + Math.Pow(line[k][1] - line[k - 1][1], 2));
        var result = new double[n][];
        int s = 0;
        for (int k = 0; k < n; k++)
        {
            double target = at[at.Length - 1] * k / (n - 1);
            while (s < line.Count - 2 && at[s + 1] < target) s++;
            if (line.Count == 1) { result[k] = line[0]; continue; }
            double len = at[s + 1] - at[s], f = len > 0 ? Math.Min(1, (target - at[s]) / len) : 0;
            result[k] = new[] { line[s][0] + f * (line[s + 1][0] - line[s][0]), line[s][1] + f * (line[s + 1][1] - line[s][1]) };
        }
        return result;
    }
}
