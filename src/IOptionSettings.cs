/*
 * Declares an internal settings contract made of a feature-sync flag, a PostGIS switch and the
 * PostGIS connection details, all read-write.
 */
using System.ComponentModel.Composition;
using System.Windows.Forms;

namespace AlbeTro
{
    internal interface IOptionSettings
    {
        bool AutoSyncFeature { get; set; }

        bool IsPostGIS { get; set; }

        string PostGisDir { get; set; }
        string PostGisUser { get; set; }
        string PostGisPwd { get; set; }
        string PostGisServer { get; set; }
        /// <summary>
        /// The port is held as a string like the other connection fields.
        /// </summary>
        string PostGisPort { get; set; }
        string PostGisDatabase { get; set; }




    }
}
