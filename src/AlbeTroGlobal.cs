/*
 * Holds process-wide static settings: shapefile and project paths, automatic feature sync, and a
 * PostGIS connection. ReadSetting fills the flags and PostGIS values from a stored property
 * section, with a built-in default for each missing key. Until ReadSetting runs, the PostGIS
 * properties are null and both flags are false.
 */
using System;
using System.Resources;
using System.Data.OleDb;
using System.Windows.Forms;

using ICSharpCode.Core;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Data;
using Npgsql;
using Props = ICSharpCode.Core.Properties;



namespace AlbeTro
{
    public class AlbeTroGlobal 
    {
        /// <summary>
        /// ReadSetting leaves these two paths untouched, so they stay empty until something else
        /// assigns them.
        /// </summary>
        public static string ShapeFileName = string.Empty;
        public static string ProjectFileName = string.Empty;
        public static bool AutoSyncFeature = false;
        public static bool IsPostGIS= false;

        #region PostGIS setting

        public static string PostGisDir { get; set; }
        public static string PostGisUser { get; set; }
        public static string PostGisPwd { get; set; }
        public static string PostGisServer { get; set; }
        public static string PostGisPort { get; set; }
        public static string PostGisDatabase { get; set; }
        #endregion

        /// <summary>
        /// Each boolean is stored as text and parsed with Convert.ToBoolean, so a stored value
        /// other than true or false throws FormatException. The catch then shows the message and
        /// skips every later assignment; for example, a bad AutoSyncFeature leaves IsPostGIS and
        /// all PostGis properties at their previous values.
        /// </summary>
        public static void ReadSetting()
        {
            try
            {

                // If the section is absent, an empty Properties object is used, so every Get below
                // returns its default.
                Props properties = PropertyService.Get(InfoVistaOptionDialog.InfoVistaProperty, new Props());

                AutoSyncFeature = Convert.ToBoolean(properties.Get("InfoVista.AutoSyncFeature", "True"));
                IsPostGIS = Convert.ToBoolean(properties.Get("InfoVista.IsPostGIS", "False"));

                PostGisDir = properties.Get("InfoVista.PostGisDir", "F:\\Program Files\\PostgreSQL\\9.5");
                PostGisUser = properties.Get("InfoVista.PostGisUser", "postgres");
                PostGisPwd = properties.Get("InfoVista.PostGisPwd", "YOUR_PASSWORD");
                PostGisServer = properties.Get("InfoVista.PostGisServer", "localhost");
                PostGisPort = properties.Get("InfoVista.PostGisPort", "5432");
                PostGisDatabase = properties.Get("InfoVista.PostGisDatabase", "pipe");
                 
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Log);
            }
        }
    }
}
