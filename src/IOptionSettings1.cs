/*
 * Declares an internal contract for application preferences, grouped by its comments into app
 * behaviour, tree view, list view, data grid, media player and database sections. Appearance
 * settings use Font and Color from System.Drawing. The grid settings use the WinForms
 * DataGridViewAutoSizeColumnsMode and this program's EnumGridViewEditMode. The rest are plain
 * flags, strings and integers. Every member is a read-write property, so an implementation must
 * allow both getting and setting each one.
 */
using System.ComponentModel.Composition;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeTro
{
    internal interface IOptionSettings1
    {
        //App
        string AppVersion { get; set; }
        bool ShowStartPage { get; set; }
        bool AutoUpdateNotify { get; set; }
        bool SaveOnClose { get; set; }
        bool AutoSave { get; set; }
        bool EnableDragAndDrop { get; set; }
        bool LoadLastLoadedFile { get; set; }
        bool MonitorClipBoard { get; set; }
        /// <summary>
        /// An ordinary stored flag rather than a computed one, so the implementing code decides
        /// when it is set and cleared.
        /// </summary>
        bool SettingsChanged { get; set; }
        string ApplicationType { get; set; }
        string DefaultFileName { get; set; }

        //TreeView
        Font TreeViewFont { get; set; }
        Color TreeViewForeColor { get; set; }
        Color TreeViewBackColor { get; set; }
        bool TreeViewReadOnly { get; set; }
        bool ListViewReadOnly { get; set; }
        bool TreeViewExpandAll { get; set; }

        //ListView
        Font ListViewFont { get; set; }
        Color ListViewForeColor { get; set; }
        Color ListViewBackColor { get; set; }
        Color ListViewAlterBackColor { get; set; }
        bool ListViewGridLines { get; set; }
        int ListViewHeight { get; set; }
        bool ListViewAutoSort { get; set; }
        bool ListViewEnablePreview { get; set; }
        bool ShowListViewItemIcon { get; set; }

        //DataGridView
        DataGridViewAutoSizeColumnsMode DGVAutoSizeColumnsMode { get; set; }
        /// <summary>
        /// Holds one of InEdit, DialogEdit or PropertyGridEdit, whose Description attributes give
        /// their display labels.
        /// </summary>
        EnumGridViewEditMode GridViewEditMode { get; set; }

        //MediaPlayer
        bool MediaPlayerAutoPlay { get; set; }

        //Database
        string DataBaseServer { get; set; }
        string DataBaseName { get; set; }
        string DataBaseUser { get; set; }

        string PortName { get; set; }



        string Separator { get; set; }

        int Nvarchar { get; set; }
    }
}
