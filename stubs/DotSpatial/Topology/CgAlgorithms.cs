// Stand-in for DotSpatial (DotSpatial.Topology.Algorithm): computational geometry helpers.
using System.Collections.Generic;
using DotSpatial.Topology;

namespace DotSpatial.Topology.Algorithm
{
    public static class CgAlgorithms
    {
        /// <summary>Shoelace area of a ring: positive when the ring runs clockwise, negative when counter-clockwise.</summary>
        public static double SignedArea(IList<Coordinate> ring)
        {
            if (ring.Count < 3) return 0;
            double sum = 0;
            for (int i = 0; i < ring.Count; i++)
            {
                Coordinate a = ring[i], b = ring[(i + 1) % ring.Count];
                sum += (b.X - a.X) * (b.Y + a.Y);
            }
            return sum / 2;
        }
    }
}
