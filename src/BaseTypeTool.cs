/*
 * Defines two enums with explicit values: location kinds numbered from 1 and tree node kinds
 * numbered from 0.
 */
using DotSpatial.Projections.Transforms;
using System.IO;

namespace AlbeTro
{
    public enum LocationType
    {
        /// <summary>
        /// Numbering starts at 1, so a default LocationType of 0 matches no named member.
        /// </summary>
        WGS84 = 1,
        GCJ02 = 2,
        XA80 = 3,
        BG54 = 4,
        BD09 = 5,
    }

    public enum NodeType
    {
        Root = 0,
        Group = 1,
        LinkDir = 2,
        LinkDb = 3,
        Folder = 4,
        File = 5,
        Database = 6,
        Table = 7
    }
}
