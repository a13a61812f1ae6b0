/*
 * Holds the application's option values as plain properties for a property grid, with Chinese
 * category, name and description text on each. Each property is backed by a private field whose
 * initializer is its starting value. Getters and setters only read and write that field, with no
 * validation and no change events. Every boolean goes through MyBooleanConverter for its grid
 * text, and the two enum properties go through OptionConverter. Where a DefaultValue attribute is
 * present it equals the field's initializer, which lets the grid reset the value and mark changed
 * values.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;

namespace AlbeTro
{
    /// <summary>
    /// The grid selects AppVersion first when an instance is shown.
    /// </summary>
    [DefaultProperty("AppVersion")]
    public class OptionsSettingsChinese1 : IOptionSettings1
    {
        #region 全局设置
        private string appVersion = "3.1.0.0";
        /// <summary>
        /// ReadOnly(true) only greys the value out in the grid; code can still call the setter.
        /// </summary>
        [Category("全局设置"), DisplayName("版本"), Description("版本")]
        [ReadOnly(true)]
        public string AppVersion
        {
            get { return this.appVersion; }
            set { appVersion = value; }
        }
      
        /// <summary>
        /// Read-only in the grid like AppVersion, so the user cannot switch it there, while the
        /// public setter still works from code.
        /// </summary>
        private bool bShowStartPage = true;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("全局设置"), DisplayName("显示Zentrix网站"), Description("显示Zentrix网站")]
        [ReadOnly(true)]
        public bool ShowStartPage
        {
            get { return bShowStartPage; }
            set { bShowStartPage = value; }
        }

        /// <summary>
        /// ReadOnly(false) is that attribute's default and changes nothing; with no DefaultValue,
        /// the grid offers no Reset here.
        /// </summary>
        private bool bAutoUpdateNotify=true;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("全局设置"), DisplayName("有新版本通知我"), Description("有新版本通知我")]
        [ReadOnly(false)]
        public bool AutoUpdateNotify
        {
            get { return bAutoUpdateNotify; }
            set { bAutoUpdateNotify = value; }
        }

        /// <summary>
        /// DefaultValue(true) matches the initializer, so the grid shows this in normal type and
        /// offers Reset only once it is set to false.
        /// </summary>
        private bool saveOnClose = true;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("全局设置"), DisplayName("关闭时候存盘"), Description("关闭时候存盘"), DefaultValue(true)]
        public bool SaveOnClose
        {
            get { return this.saveOnClose; }
            set { this.saveOnClose = value; }
        }

        /// <summary>
        /// DefaultValue(true) matches the field, so a false value is saved and Reset restores true.
        /// </summary>
        private bool autoSave = true;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("全局设置"), DisplayName("自动存盘"), Description("自动存盘"), DefaultValue(true)]
        public bool AutoSave
        {
            get { return this.autoSave; }
            set { this.autoSave = value; }
        }

        /// <summary>
        /// The description ties drag-and-drop to read-only mode; this class only stores the flag
        /// and applies nothing itself.
        /// </summary>
        private bool bEnableDragAndDrop = false;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("全局设置"), DisplayName("支持拖拽动作"), Description("只读模式下支持拖拽动作"), DefaultValue(false)]
        public bool EnableDragAndDrop
        {
            get { return bEnableDragAndDrop; }
            set { bEnableDragAndDrop = value; }
        }

        private bool loadLastLoadedFile = false;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("全局设置"), DisplayName("启动时候打开上次的文件"), Description("启动时候打开上次的文件"), DefaultValue(false)]
        public bool LoadLastLoadedFile
        {
            get { return this.loadLastLoadedFile; }
            set { this.loadLastLoadedFile = value; }
        }

        private bool monitorClipBoard = false;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("全局设置"), DisplayName("监视剪贴板"), Description("可自动添加记录"), DefaultValue(false)]
        public bool MonitorClipBoard
        {
            get { return this.monitorClipBoard; }
            set { this.monitorClipBoard = value; }
        }

        /// <summary>
        /// Browsable(false) keeps this flag out of the grid, so only code can change it, never the
        /// user through the options page.
        /// </summary>
        private bool settingsChanged = false;
        [TypeConverter(typeof(MyBooleanConverter)), Browsable(false), DefaultValue(false)]
        public bool SettingsChanged
        {
            get { return this.settingsChanged; }
            set { this.settingsChanged = value; }
        }

        /// <summary>
        /// Free text; nothing here limits it to a set of names such as the starting "Normal".
        /// </summary>
        private string applicationType = "Normal";
        [Category("全局设置"), DisplayName("应用类型"), Description("应用类型")]
        public string ApplicationType
        {
            get { return this.applicationType; }
            set { this.applicationType = value; }
        }

        /// <summary>
        /// Computed once per instance: StartupPath plus "\..\xml\" and the file name, with
        /// GetFullPath folding the ".." away, so a startup folder of ...\App\bin gives ...\App\xml\
        /// followed by InfoVistaConst.InfoVistaXmlFileName.
        /// </summary>
        private string defaultFileName = System.IO.Path.GetFullPath(Application.StartupPath + "\\..\\xml\\" + InfoVistaConst.InfoVistaXmlFileName);
        /// <summary>
        /// FileNameEditor adds a browse button that fills the value from a file dialog; typing a
        /// path by hand still works.
        /// </summary>
        [Category("全局设置"), DisplayName("缺省文件名"), Description("缺省文件名"), ReadOnly(false)]
        [Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor))]
        public string DefaultFileName
        {
            get { return defaultFileName; }
            set { defaultFileName = value; }
        }
        #endregion

        #region 外观设置
        /// <summary>
        /// Font is a reference type, so the getter hands out the same object the setter stored.
        /// </summary>
        Font treeViewFont = new Font("Arial", 10, FontStyle.Regular);
        [Category("外观设置"), DisplayName("树结构字体"), Description("树结构字体"), ReadOnly(false)]
        public Font TreeViewFont
        {
            get { return treeViewFont; }
            set { treeViewFont = value; }
        }

        Color treeViewForeColor = Color.Black;
        [Category("外观设置"), DisplayName("树结构前景颜色"), Description("树结构前景颜色"), ReadOnly(false)]
        public Color TreeViewForeColor
        {
            get { return treeViewForeColor; }
            set { treeViewForeColor = value; }
        }

        Color treeViewBackColor = Color.White;
        [Category("外观设置"), DisplayName("树结构背景颜色"), Description("树结构背景颜色"), ReadOnly(false)]
        public Color TreeViewBackColor
        {
            get { return treeViewBackColor; }
            set { treeViewBackColor = value; }
        }

        private bool treeViewReadOnly= false;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("外观设置"), DisplayName("树结构只读"), Description("树结构只读"), ReadOnly(false)]
        public bool TreeViewReadOnly
        {
            get { return treeViewReadOnly; }
            set { treeViewReadOnly = value; }
        }


        private bool treeViewExpandAll= false;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("外观设置"), DisplayName("树结构展开"), Description("树结构初始化时展开"), ReadOnly(false)]
        public bool TreeViewExpandAll
        {
            get { return treeViewExpandAll; }
            set { treeViewExpandAll = value; }
        }

        private bool listViewReadOnly= false;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("外观设置"), DisplayName("表格只读"), Description("表格只读"), ReadOnly(false)]
        public bool ListViewReadOnly
        {
            get { return listViewReadOnly; }
            set { listViewReadOnly = value; }
        }

        /// <summary>
        /// A separate Font from the tree view's, though both start as Arial 10 regular.
        /// </summary>
        Font listViewFont = new Font("Arial", 10, FontStyle.Regular);
        [Category("外观设置"), DisplayName("表格字体"), Description("表格字体"), ReadOnly(false)]
        public Font ListViewFont
        {
            get { return listViewFont; }
            set { listViewFont = value; }
        }

        Color listViewForeColor = Color.Black;
        [Category("外观设置"), DisplayName("表格前景颜色"), Description("表格前景颜色"), ReadOnly(false)]
        public Color ListViewForeColor
        {
            get { return listViewForeColor; }
            set { listViewForeColor = value; }
        }

        Color listViewBackColor = Color.White;
        [Category("外观设置"), DisplayName("表格背景颜色"), Description("表格背景颜色"), ReadOnly(false)]
        public Color ListViewBackColor
        {
            get { return listViewBackColor; }
            set { listViewBackColor = value; }
        }

        /// <summary>
        /// Starts equal to ListViewBackColor, so alternate rows look the same as the others until
        /// one of the two colours is changed.
        /// </summary>
        Color listViewAlterBackColor = Color.White;
        [Category("外观设置"), DisplayName("表格行分隔颜色"), Description("表格行分隔颜色"), ReadOnly(false)]
        public Color ListViewAlterBackColor
        {
            get { return listViewAlterBackColor; }
            set { listViewAlterBackColor = value; }
        }

        /// <summary>
        /// The grid lists this under the property name ListViewGridLines, not the field name.
        /// </summary>
        private bool gridLine = true;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("外观设置"), DisplayName("显示表格行"), Description("显示表格行"), ReadOnly(false)]
        public bool ListViewGridLines
        {
            get { return gridLine; }
            set { gridLine = value; }
        }

        /// <summary>
        /// Stored as given; nothing here rejects zero or negative heights.
        /// </summary>
        private int listViewHeight = 400;
        [Category("外观设置"), DisplayName("表格高度"), Description("表格高度"), ReadOnly(false),DefaultValue(400)]
        public int ListViewHeight
        {
            get { return listViewHeight; }
            set { listViewHeight = value; }
        }

        private bool bListViewAutoSort = false;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("外观设置"), DisplayName("表格自动排序"), Description("表格自动排序"), DefaultValue(false)]
        public bool ListViewAutoSort
        {
            get { return bListViewAutoSort; }
            set { bListViewAutoSort = value; }
        }

        private bool bListViewEnablePreview = false;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("外观设置"), DisplayName("显示预览窗口"), Description("显示预览窗口"), DefaultValue(false)]
        public bool ListViewEnablePreview
        {
            get { return bListViewEnablePreview; }
            set { bListViewEnablePreview = value; }
        }

        private bool bShowListViewItemIcon = true;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("外观设置"), DisplayName("显示表格图标"), Description("显示表格图标"), DefaultValue(true)]
        public bool ShowListViewItemIcon
        {
            get { return bShowListViewItemIcon; }
            set { bShowListViewItemIcon = value; }
        }

        /// <summary>
        /// Starts at None, as GetDgvAutoSizeColumnMode does: zero is not a member of this enum.
        /// OptionConverter shows its Description text where a member has one and its name otherwise.
        /// </summary>
        private DataGridViewAutoSizeColumnsMode m_DataGridViewAutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        /// <summary>
        /// DataGridView列宽调整模式
        /// </summary>
        [Category("外观设置"), DisplayName("表格列宽自动调整模式"), Description("表格列宽自动调整模式")]
        [TypeConverter(typeof(OptionConverter))]
        public DataGridViewAutoSizeColumnsMode DGVAutoSizeColumnsMode
        {
            get { return m_DataGridViewAutoSizeColumnsMode; }
            set { m_DataGridViewAutoSizeColumnsMode = value; }
        }

        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value, which OptionConverter shows
        /// through the same Description lookup as DGVAutoSizeColumnsMode.
        /// </summary>
        private EnumGridViewEditMode m_GridViewEditMode;
        /// <summary>
        /// 表格编辑模式
        /// </summary>
        [Category("外观设置"), DisplayName("表格编辑模式"), Description("表格编辑模式 （双击编辑/对话框编辑/属性页编辑）")]
        [TypeConverter(typeof(OptionConverter))]
        public EnumGridViewEditMode GridViewEditMode
        {
            get { return m_GridViewEditMode; }
            set { m_GridViewEditMode = value; }
        }
        #endregion

        #region 媒体播放器
        /// <summary>
        /// Alone in its category, so the grid shows it under its own heading.
        /// </summary>
        private bool bMediaPlayerAutoPlay = false;
        [TypeConverter(typeof(MyBooleanConverter)),
         Category("媒体播放器"), DisplayName("媒体自动播放"), Description("媒体自动播放"), ReadOnly(false), DefaultValue(false)]
        public bool MediaPlayerAutoPlay
        {
            get { return bMediaPlayerAutoPlay; }
            set { bMediaPlayerAutoPlay = value; }
        }
        #endregion

        #region 数据库设置
        /// <summary>
        /// The database settings are free strings with no format check; the server may be a name or
        /// an address, as its description says.
        /// </summary>
        private string dataBaseServer = "localhost";
        [Category("数据库设置"), DisplayName("数据库服务器名称"), Description("数据库服务器名称或者IP地址")]
        public string DataBaseServer
        {
            get { return dataBaseServer; }
            set { dataBaseServer = value; }
        }

        private string dataBaseName = "kssms";
        [Category("数据库设置"), DisplayName("数据库名称"), Description("数据库名称")]
        public string DataBaseName
        {
            get { return dataBaseName; }
            set { dataBaseName = value; }
        }

        private string dataBaseUser = "sa";
        [Category("数据库设置"), DisplayName("数据库用户名"), Description("数据库用户名")]
        public string DataBaseUser
        {
            get { return dataBaseUser; }
            set { dataBaseUser = value; }
        }
        #endregion

        #region GSM Modem 设置
        /// <summary>
        /// The public name PortName drops the field's gsmModem prefix; any string is accepted,
        /// whether or not such a port exists.
        /// </summary>
        private string gsmModemPortName = "COM1";
        [Category("GSM Modem 设置"), DisplayName("GSM Modem 端口设置"), Description("GSM Modem 端口设置 (COM1, COM2, ...)")]
        public string PortName
        {
            get { return gsmModemPortName; }
            set { gsmModemPortName = value; }
        }
        #endregion

        #region 全局设置

        /// <summary>
        /// This second region repeats the same Category string, so the grid lists Separator and
        /// Nvarchar together with the global settings above; region markers have no effect on
        /// grouping.
        /// </summary>
        private string separator = InfoVistaConst.Separator;
        /// <summary>
        /// The starting value comes from InfoVistaConst.Separator. The setter accepts any string,
        /// including an empty one or several characters, though the description asks for a single
        /// character from the list.
        /// </summary>
        [Category("全局设置"), DisplayName("分隔符"), Description("分隔符 (以下字符选其一)\r\n\t, ~!@#$%^&*-_+=|'\":;<.\\/")]
        public string Separator
        {
            get { return separator; }
            set { separator = value; }
        }

        /// <summary>
        /// The setter stores any int, including values outside the range named in the description,
        /// such as 0 or 5000.
        /// </summary>
        private int nvarchar = 128;
        [Category("全局设置"), DisplayName("列容纳最大字符数"), Description("列容纳最大字符数 [1-4000]"), DefaultValue(128)]
        public int Nvarchar
        {
            get { return nvarchar; }
            set { nvarchar = value; }
        }
        #endregion
    }
}
