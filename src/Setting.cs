 /*
  * Two option classes for a property grid that expose the same eight settings with the same
  * starting values and differ in their attribute text. One labels map-feature sync, the PostGIS
  * switch and the PostGIS connection fields in Chinese, the other in English. Each property simply
  * reads and writes its private field, with no checks and no DefaultValue, so the grid offers no
  * Reset for any of them.
  */
 using System.ComponentModel;
using System.Drawing.Design;


namespace AlbeTro
{

    public class OptionsSettingsChinese:IOptionSettings
    {
        /// <summary>
        /// These are the starting values the grid shows. The port is kept as a string, so any text
        /// can be entered, not only digits.
        /// </summary>
        private bool bAutoSyncFeature = true;  //地图要素关联
        private bool _IsPostGIS = false;
        private string _PostGisDir = "F:\\Program Files\\PostgreSQL\\9.5";
        private string _PostGisUser = "postgres";
        private string _PostGisPwd = "<password>";
        private string _PostGisServer = "localhost";
        private string _PostGisPort = "5432";
        private string _PostGisDatabase = "pipe";

        [TypeConverter(typeof(MyBooleanConverter)), Category("全局设置"),
         DisplayName("要素同步"), Description("要素集合窗口点击点线面等要素，地图上同步高亮该要素。"), ReadOnly(false)]
        public bool AutoSyncFeature
        {
            get { return bAutoSyncFeature; }
            set { bAutoSyncFeature = value; }
        }

        /// <summary>
        /// The switch sits in the global category, while the connection details below form their
        /// own PostGIS category.
        /// </summary>
        [TypeConverter(typeof(MyBooleanConverter)), Category("全局设置"),
         DisplayName("使用PostGIS"), Description("是否使用PostGIS数据库。"), ReadOnly(false)]
        public bool IsPostGIS
        {
            get { return _IsPostGIS; }
            set { _IsPostGIS = value; }
        }

        /// <summary>
        /// Only stored here; nothing in this class checks that the folder exists.
        /// </summary>
        [Category("PostGIS"), DisplayName("数据库安装路径"), Description("PostGIS数据库安装路径")]
        public string PostGisDir
        {
            get { return _PostGisDir; }
            set { _PostGisDir = value; }
        }

        [Category("PostGIS"), DisplayName("数据库用户名"), Description("数据库用户名")]
        public string PostGisUser
        {
            get { return _PostGisUser; }
            set { _PostGisUser = value; }
        }

        [Category("PostGIS"), DisplayName("数据库密码"), Description("数据库密码")]
        public string PostGisPwd
        {
            get { return _PostGisPwd; }
            set { _PostGisPwd = value; }
        }

        [Category("PostGIS"), DisplayName("数据库服务器"), Description("数据库服务器")]
        public string PostGisServer
        {
            get { return _PostGisServer; }
            set { _PostGisServer = value; }
        }

        [Category("PostGIS"), DisplayName("数据库端口"), Description("数据库端口")]
        public string PostGisPort
        {
            get { return _PostGisPort; }
            set { _PostGisPort = value; }
        }

        [Category("PostGIS"), DisplayName("数据库名称"), Description("数据库名称")]
        public string PostGisDatabase
        {
            get { return _PostGisDatabase; }
            set { _PostGisDatabase = value; }
        }

    }

    public class OptionsSettingsEnglish:IOptionSettings
    {
        /// <summary>
        /// Same defaults as the Chinese class, but kept as a separate copy, so changing an
        /// initializer in one class does not change the other.
        /// </summary>
        private bool bAutoSyncFeature = true;  //地图要素关联
        private bool _IsPostGIS = false;
        private string _PostGisDir = "F:\\Program Files\\PostgreSQL\\9.5";
        private string _PostGisUser = "postgres";
        private string _PostGisPwd = "<password>";
        private string _PostGisServer = "localhost";
        private string _PostGisPort = "5432";
        private string _PostGisDatabase = "pipe";

        /// <summary>
        /// Unlike its Chinese counterpart, this property has no MyBooleanConverter and no
        /// DisplayName, so the grid shows the name AutoSyncFeature and the standard boolean
        /// converter's text.
        /// </summary>
        [Category("Global Setting"),
         Description("Sync shape feature between table and map."), ReadOnly(false)]
        public bool AutoSyncFeature
        {
            get { return bAutoSyncFeature; }
            set { bAutoSyncFeature = value; }
        }

        /// <summary>
        /// Uses MyBooleanConverter like both booleans in the Chinese class, so AutoSyncFeature is
        /// the only property whose converter differs between the two classes.
        /// </summary>
        [TypeConverter(typeof(MyBooleanConverter)), Category("Global Setting"),
         DisplayName("Use PostGIS"), Description("User PostGIS"), ReadOnly(false)]
        public bool IsPostGIS
        {
            get { return _IsPostGIS; }
            set { _IsPostGIS = value; }
        }

        [Category("PostGIS"), DisplayName("PostGIS Directory"), Description("PostGIS Directory")]
        public string PostGisDir
        {
            get { return _PostGisDir; }
            set { _PostGisDir = value; }
        }

        [Category("PostGIS"), DisplayName("User"), Description("PostGISUser")]
        public string PostGisUser
        {
            get { return _PostGisUser; }
            set { _PostGisUser = value; }
        }

        [Category("PostGIS"), DisplayName("Password"), Description("Password")]
        public string PostGisPwd
        {
            get { return _PostGisPwd; }
            set { _PostGisPwd = value; }
        }

        [Category("PostGIS"), DisplayName("Server"), Description("Server")]
        public string PostGisServer
        {
            get { return _PostGisServer; }
            set { _PostGisServer = value; }
        }

        [Category("PostGIS"), DisplayName("Port"), Description("Port")]
        public string PostGisPort
        {
            get { return _PostGisPort; }
            set { _PostGisPort = value; }
        }

        [Category("PostGIS"), DisplayName("Database"), Description("Database")]
        public string PostGisDatabase
        {
            get { return _PostGisDatabase; }
            set { _PostGisDatabase = value; }
        }
    }
 
}
