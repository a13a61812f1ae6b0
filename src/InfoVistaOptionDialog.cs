/*
 * An options dialog that shows feature-sync and PostGIS settings in a property grid and writes
 * them back to the application's property store. The constructor builds the controls, picks a
 * Chinese or English settings object by KR.IsChinese, fills it from the stored InfoVista group and
 * sets the captions. The title is set again when the form loads. Pressing OK saves the values,
 * copies the connection values into AlbeTroGlobal and closes only on success. The memento methods
 * use a separate file beside the executable, and the attribute and converter classes at the end
 * pass grid labels and boolean text through KR.Get.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.Core;

namespace AlbeTro
{
    /// <summary>
    /// As an IMementoCapable the form can hand out its state as Properties; the memento methods go
    /// through the file named by InfoVistaPropertyFileName, while the grid settings go through
    /// PropertyService.
    /// </summary>
    public class InfoVistaOptionDialog : System.Windows.Forms.Form, IMementoCapable
    {
        #region 成员定义
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Panel leftPanel;
        private System.Windows.Forms.Panel rightPanel;
        private System.Windows.Forms.Button CelButton;
        private System.Windows.Forms.Button OkButton;
        /// <summary>
        /// The grid's SelectedObject is the settings object created in the constructor, and edits
        /// made in the grid change that object directly.
        /// </summary>
        public System.Windows.Forms.PropertyGrid OptionsPropertyGrid;
        private IContainer components = null;

        /// <summary>
        /// Resolves to PipeGisProperties.xml in the folder that holds the executable, for example
        /// bin\PipeGisProperties.xml when the program starts from bin.
        /// </summary>
        public static readonly string InfoVistaPropertyFileName =
            Path.Combine(Application.StartupPath + @"\PipeGisProperties.xml");

        /// <summary>
        /// Name of the PropertyService group that LoadSetting reads and SaveSetting writes; every
        /// key inside it carries the InfoVista. prefix.
        /// </summary>
        public static readonly string InfoVistaProperty = "InfoVista";

        private IOptionSettings1 option1 = null;

        /// <summary>
        /// The object shown in the grid: LoadSetting assigns the stored values to it, and
        /// SaveSetting reads the edited values back from it.
        /// </summary>
        private IOptionSettings option = null;

        #endregion

        #region 初始化
        public InfoVistaOptionDialog()
        {
            // Must run first, because it creates OptionsPropertyGrid and the buttons that the
            // following lines use.
            InitializeComponent();

            // Load fires after the constructor has finished, so DoLocalize's title replaces the
            // one LoadResource sets below unless KR.Get throws.
            Load += new EventHandler(InfoVistaOptionDialog_Load);
            // Each resize clamps the form to its minimum size and puts the buttons back near the
            // bottom of their panel.
            SizeChanged += new EventHandler(Form_SizeChanged);
            //加入PropertyGrid
            if (KR.IsChinese) option = new OptionsSettingsChinese();
            else option = new OptionsSettingsEnglish();
            // The object is bound before LoadSetting runs, so the stored values go into the same
            // object the grid displays.
            OptionsPropertyGrid.SelectedObject = option;
            LoadSetting();
            LoadResource();
        }

        ///<summary>
        ///本地化资源
        ///</summary>
        private void DoLocalize()
        {
            // Any exception from KR.Get is swallowed, and the title set by LoadResource stays in
            // place.
            try
            {
                Text = KR.Get("Options");
            }
            catch (Exception)
            {
            }
        }

        private void InfoVistaOptionDialog_Load(object sender, System.EventArgs e)
        {
            DoLocalize();
            // Puts the buttons 4 pixels above the bottom of their parent: with that panel 39 high
            // and a button 28 high, Top = 39 - 28 - 4 = 7, which is the designer position.
            OkButton.Top = CelButton.Top = OkButton.Parent.Height - OkButton.Height - 4;
        }

        private void LoadResource()
        {
            // The title comes from the ${res:InfoVista.Options} resource through StringParser. The
            // button captions from KR.Get replace the designer's English text.
            Text = StringParser.Parse("${res:InfoVista.Options}");
            OkButton.Text = KR.Get("OK");
            CelButton.Text = KR.Get("Cancel");
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on explicit disposal; the base call runs in
            // both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.OptionsPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.rightPanel = new System.Windows.Forms.Panel();
            this.CelButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.bottomPanel.SuspendLayout();
            this.rightPanel.SuspendLayout();
            this.SuspendLayout();

            this.OptionsPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OptionsPropertyGrid.Font = new System.Drawing.Font("Microsoft Sans Serif",
            9.75F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point,
            ((byte)(0)));
            this.OptionsPropertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.OptionsPropertyGrid.Location = new System.Drawing.Point(4, 4);
            this.OptionsPropertyGrid.Name = "OptionsPropertyGrid";
            this.OptionsPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.OptionsPropertyGrid.Size = new System.Drawing.Size(624, 373);
            this.OptionsPropertyGrid.TabIndex = 25;
            this.OptionsPropertyGrid.ToolbarVisible = false;

            this.bottomPanel.Controls.Add(this.rightPanel);
            this.bottomPanel.Controls.Add(this.leftPanel);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(4, 377);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(624, 39);
            this.bottomPanel.TabIndex = 20;

            this.rightPanel.BackColor = System.Drawing.SystemColors.Control;
            this.rightPanel.Controls.Add(this.CelButton);
            this.rightPanel.Controls.Add(this.OkButton);
            this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightPanel.Location = new System.Drawing.Point(431, 0);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(193, 39);
            this.rightPanel.TabIndex = 31;

            this.CelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CelButton.Font = new System.Drawing.Font("Microsoft Sans Serif",
            9.75F, System.Drawing.FontStyle.Regular,
            System.Drawing.GraphicsUnit.Point,
            ((byte)(0)));
            this.CelButton.Location = new System.Drawing.Point(113, 7);
            this.CelButton.Name = "CelButton";
            this.CelButton.Size = new System.Drawing.Size(80, 28);
            this.CelButton.TabIndex = 31;
            this.CelButton.Text = "Cancel";
            this.CelButton.Click += new System.EventHandler(this.CelButton_Click);

            // OkButton_Click gives the OK result only once the settings are saved.
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.OkButton.Font = new System.Drawing.Font("Microsoft Sans Serif",
           9.75F, System.Drawing.FontStyle.Regular,
           System.Drawing.GraphicsUnit.Point,
           ((byte)(0)));
            this.OkButton.Location = new System.Drawing.Point(27, 7);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(80, 28);
            this.OkButton.TabIndex = 30;
            this.OkButton.Text = "OK";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);

            this.leftPanel.BackColor = System.Drawing.SystemColors.Control;
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftPanel.Location = new System.Drawing.Point(0, 0);
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(624, 39);
            this.leftPanel.TabIndex = 1;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 420);
            this.Controls.Add(this.OptionsPropertyGrid);
            this.Controls.Add(this.bottomPanel);
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(500, 373);
            this.Name = "InfoVistaOptionDialog";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "设置窗口";
            this.bottomPanel.ResumeLayout(false);
            this.rightPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion

        #region 成员方法

        /// <summary>
        /// Returns null when the path is not valid or the file does not exist, so callers must
        /// handle a missing memento.
        /// </summary>
        public Properties GetStoredMemento()
        {
            //若属性文件存在
            if (FileUtility.IsValidPath(InfoVistaPropertyFileName) && File.Exists(InfoVistaPropertyFileName))
            {
                return Properties.Load(InfoVistaPropertyFileName);
            }
            else return null;
        }

        public void StoreMemento()
        {
            // The memento is built fresh by CreateMemento and is not read from the grid, so only
            // the keys CreateMemento adds are saved.
            Properties properties = CreateMemento();
            // When the path is not valid, nothing is written and no error is raised; otherwise the
            // save goes through ObservedSave with the Inform error policy.
            if (FileUtility.IsValidPath(InfoVistaPropertyFileName))
            {
                FileUtility.ObservedSave(new NamedFileOperationDelegate(properties.Save), InfoVistaPropertyFileName, FileErrorPolicy.Inform);
            }
        }

        public Properties CreateMemento()
        {
            // The result holds the single key InfoVista.AppVersion, so a file written from it
            // carries just that entry.
            Properties properties = new Properties();
            properties["InfoVista.AppVersion"] = "AppVersion";
            return properties;
        }

        public void SetMemento(Properties properties)
        {
            if (properties != null)
            {
                if (properties.Contains("InfoVista.AppVersion"))
                {
                    string appVersion = properties["InfoVista.AppVersion"];
                }
            }
        }

        ///<summary>
        ///获取DataGridView自动改变大小模式
        ///</summary>
        public static DataGridViewAutoSizeColumnsMode GetDgvAutoSizeColumnMode(string mode)
        {
            try
            {
                // Matching is exact and case-sensitive: "Fill" maps to Fill, but "fill", null or
                // any unknown text falls through to None.
                if (mode == "AllCells") return DataGridViewAutoSizeColumnsMode.AllCells;
                else if (mode == "AllCellsExceptHeader") return DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
                else if (mode == "ColumnHeader") return DataGridViewAutoSizeColumnsMode.ColumnHeader;
                else if (mode == "DisplayedCells") return DataGridViewAutoSizeColumnsMode.DisplayedCells;
                else if (mode == "DisplayedCellsExceptHeader") return DataGridViewAutoSizeColumnsMode.DisplayedCellsExceptHeader;
                else if (mode == "Fill") return DataGridViewAutoSizeColumnsMode.Fill;
            }
            catch
            {
            }
            // The stored text "None" also ends here, because it has no branch of its own.
            return DataGridViewAutoSizeColumnsMode.None;
        }
        ///<summary>
        ///完成窗口尺寸改变
        ///</summary>
        private void Form_SizeChanged(object sender, EventArgs e)
        {
            // Setting Width or Height raises SizeChanged again, but that second pass finds the
            // size in range and changes it no further; the 400 height floor is above the
            // designer's 373 MinimumSize.
            if (Width < 500) Width = 500;
            if (Height < 400) Height = 400;
            // Uses the same placement as on Load, so the buttons stay at Top 7 while their panel
            // stays 39 high.
            OkButton.Top = CelButton.Top = OkButton.Parent.Height - OkButton.Height - 4;
        }

        private void LoadSetting()
        {
            // Reads the InfoVista group, or an empty Properties when none is stored, so on a first
            // run each key below falls back to its default.
            Properties properties = PropertyService.Get(InfoVistaProperty, new Properties());

            // Booleans are stored as text, and Convert.ToBoolean accepts "true" or "True" in any
            // letter case; stored text that is not a boolean throws a FormatException out of the
            // constructor.
            option.AutoSyncFeature = Convert.ToBoolean(properties.Get<string>("InfoVista.AutoSyncFeature", "true"));
            option.IsPostGIS = Convert.ToBoolean(properties.Get<string>("InfoVista.IsPostGIS", "false"));
            // Text values are taken as stored, without checks; the port stays a string such as
            // "5432" and is not parsed here.
            option.PostGisDir = properties.Get<string>("InfoVista.PostGisDir", @"F:\Program Files\PostgreSQL\9.5");
            option.PostGisUser = properties.Get<string>("InfoVista.PostGisUser", "postgres");
            option.PostGisPwd = properties.Get<string>("InfoVista.PostGisPwd", "<postgis-password>");
            option.PostGisServer = properties.Get<string>("InfoVista.PostGisServer", "localhost");
            option.PostGisPort = properties.Get<string>("InfoVista.PostGisPort", "5432");
            option.PostGisDatabase = properties.Get<string>("InfoVista.PostGisDatabase", "pipe");
        }

        private bool SaveSetting()
        {
            try
            {
                // Fetches the stored group, or a new empty one when none exists yet.
                Properties properties = PropertyService.Get<Properties>(InfoVistaProperty, new Properties());
                // The object is registered before it is filled, so a newly created group is stored
                // as well; the Set calls below then update that same object.
                PropertyService.Set(InfoVistaProperty, properties);

                // bool.ToString gives "True" or "False", which LoadSetting's Convert.ToBoolean
                // reads back.
                properties.Set("InfoVista.AutoSyncFeature", option.AutoSyncFeature.ToString());
                properties.Set("InfoVista.IsPostGIS", option.IsPostGIS.ToString());
                properties.Set("InfoVista.PostGisDir", option.PostGisDir);
                properties.Set("InfoVista.PostGisUser", option.PostGisUser);
                properties.Set("InfoVista.PostGisPwd", option.PostGisPwd);
                properties.Set("InfoVista.PostGisServer", option.PostGisServer);
                properties.Set("InfoVista.PostGisPort", option.PostGisPort);
                properties.Set("InfoVista.PostGisDatabase", option.PostGisDatabase);

                // Copies the connection values into AlbeTroGlobal's static fields so other code
                // sees them at once; AutoSyncFeature and IsPostGIS are stored in the group but not
                // copied.
                AlbeTroGlobal.PostGisServer = option.PostGisServer;
                AlbeTroGlobal.PostGisPort = option.PostGisPort;
                AlbeTroGlobal.PostGisUser = option.PostGisUser;
                AlbeTroGlobal.PostGisPwd = option.PostGisPwd;
                AlbeTroGlobal.PostGisDir = option.PostGisDir;
                AlbeTroGlobal.PostGisDatabase = option.PostGisDatabase;

                return true;
            }
            catch (Exception x)
            {
                // On any failure the message is shown in a box and false goes back to
                // OkButton_Click.
                MsgBox.Show(x.Message, Msg.Error);
                return false;
            }
        }

        private void LoadSetting1()
        {
            try
            {
                Version version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
                option1.AppVersion = version.ToString();
            }
            catch
            {
            }
            Properties properties = PropertyService.Get(InfoVistaProperty, new Properties());

            // The default data file lives in an xml folder beside the startup folder's parent, for
            // example bin\..\xml\FenreLin.xml.
            string defaultFilename = System.IO.Path.GetFullPath(Application.StartupPath + @"\..\xml\" + InfoVistaConst.InfoVistaXmlFileName);
            option1.DefaultFileName = properties.Get<string>("InfoVista.DefaultFileName", defaultFilename);
            option1.ApplicationType = properties.Get<string>("InfoVista.ApplicationType", "Normal");
            option1.TreeViewFont = new System.Drawing.Font(properties.Get<string>("InfoVista.TreeViewFontName", "Arial"),
                Convert.ToSingle(properties.Get<string>("InfoVista.TreeViewFontSize", "10")), System.Drawing.FontStyle.Regular);
            option1.TreeViewForeColor = properties.Get<Color>("InfoVista.TreeViewForeColor", System.Drawing.Color.Black);
            option1.TreeViewBackColor = properties.Get<Color>("InfoVista.TreeViewBackColor", System.Drawing.Color.White);
            option1.TreeViewReadOnly = Convert.ToBoolean(properties.Get<string>("InfoVista.TreeViewReadOnly", "false"));
            option1.ListViewReadOnly = Convert.ToBoolean(properties.Get<string>("InfoVista.ListViewReadOnly", "false"));
            option1.TreeViewExpandAll = Convert.ToBoolean(properties.Get<string>("InfoVista.TreeViewExpandAll", "false"));
            option1.ListViewFont = new System.Drawing.Font(properties.Get<string>("InfoVista.ListViewFontName", "Arial"),
                Convert.ToSingle(properties.Get<string>("InfoVista.ListViewFontSize", "10")), System.Drawing.FontStyle.Regular);
            option1.ListViewForeColor = properties.Get<Color>("InfoVista.ListViewForeColor", System.Drawing.Color.Black);
            option1.ListViewBackColor = properties.Get<Color>("InfoVista.ListViewBackColor", System.Drawing.Color.White);
            option1.ListViewAlterBackColor = properties.Get<Color>("InfoVista.ListViewAlterBackColor", System.Drawing.Color.White);
            option1.ListViewGridLines = Convert.ToBoolean(properties.Get<string>("InfoVista.ListViewGridLines", "true"));
            option1.ListViewHeight = Convert.ToInt32(properties.Get<string>("InfoVista.ListViewHeight", "400"));
            option1.ShowListViewItemIcon = Convert.ToBoolean(properties.Get<string>("InfoVista.ShowListViewItemIcon", "true"));
            option1.ListViewAutoSort = Convert.ToBoolean(properties.Get<string>("InfoVista.ListViewAutoSort", "false"));
            option1.ListViewEnablePreview = Convert.ToBoolean(properties.Get<string>("InfoVista.ListViewEnablePreview", "false"));
            string xvalue = properties.Get<string>("InfoVista.DataGridViewAutoSizeColumnsMode", "None");
            option1.DGVAutoSizeColumnsMode = GetDgvAutoSizeColumnMode(xvalue);
            xvalue = properties.Get<string>("InfoVista.GridViewEditMode", "InEdit");
            if (xvalue == "InEdit") option1.GridViewEditMode = EnumGridViewEditMode.InEdit;
            else if (xvalue == "DialogEdit") option1.GridViewEditMode = EnumGridViewEditMode.DialogEdit;
            else if (xvalue == "PropertyGridEdit") option1.GridViewEditMode = EnumGridViewEditMode.PropertyGridEdit;

            option1.AutoSave = Convert.ToBoolean(properties.Get<string>("InfoVista.AutoSave", "true"));
            option1.EnableDragAndDrop = Convert.ToBoolean(properties.Get<string>("InfoVista.EnableDragAndDrop", "false"));
            option1.LoadLastLoadedFile = Convert.ToBoolean(properties.Get<string>("InfoVista.LoadLastLoadedFile", "false"));
            option1.MediaPlayerAutoPlay = Convert.ToBoolean(properties.Get<string>("InfoVista.MediaPlayerAutoPlay", "false"));
            option1.ShowStartPage = Convert.ToBoolean(properties.Get<string>("InfoVista.ShowStartPage", "true"));
            option1.AutoUpdateNotify = Convert.ToBoolean(properties.Get<string>("InfoVista.AutoUpdateNotify", "true"));
            option1.MonitorClipBoard = Convert.ToBoolean(properties.Get<string>("InfoVista.MonitorClipBoard", "false"));
            option1.DataBaseServer = properties.Get<string>("InfoVista.DataBaseServer", "localhost");
            option1.DataBaseName = properties.Get<string>("InfoVista.DataBaseName", "kssms");
            option1.DataBaseUser = properties.Get<string>("InfoVista.DataBaseUser", "sa");
            option1.PortName = properties.Get<string>("InfoVista.PortName", "COM1");
            option1.Separator = properties.Get<string>("InfoVista.Separator", InfoVistaConst.Separator);
            option1.Nvarchar = Convert.ToInt32(properties.Get<string>("InfoVista.Nvarchar", "128"));
            if (option1.Nvarchar < 1) option1.Nvarchar = 1;
            if (option1.Nvarchar > 4000) option1.Nvarchar = 4000;
        }

        ///<summary>
        ///完成保存设置内容.
        ///</summary>
        private bool SaveSetting1()
        {
            try
            {
                //设置应用程序版本
                PropertyService.Set("InfoVista.AppVersion", option1.AppVersion);
                Properties properties = PropertyService.Get<Properties>(InfoVistaProperty, new Properties());
                //设置
                properties.Set("InfoVista.DefaultFileName", option1.DefaultFileName.ToString());
                properties.Set("InfoVista.ApplicationType", option1.ApplicationType.ToString());
                properties.Set("InfoVista.TreeViewFontName", option1.TreeViewFont.Name.ToString());
                properties.Set("InfoVista.TreeViewFontSize", option1.TreeViewFont.Size.ToString());
                properties.Set("InfoVista.TreeViewForeColor", option1.TreeViewForeColor.Name.ToString());
                properties.Set("InfoVista.TreeViewBackColor", option1.TreeViewBackColor.Name.ToString());
                properties.Set("InfoVista.TreeViewReadOnly", option1.TreeViewReadOnly.ToString());
                properties.Set("InfoVista.ListViewReadOnly", option1.ListViewReadOnly.ToString());
                properties.Set("InfoVista.TreeViewExpandAll", option1.TreeViewExpandAll.ToString());
                properties.Set("InfoVista.ListViewFontName", option1.ListViewFont.Name.ToString());
                properties.Set("InfoVista.ListViewFontSize", option1.ListViewFont.Size.ToString());
                properties.Set("InfoVista.ListViewForeColor", option1.ListViewForeColor.Name.ToString());
                properties.Set("InfoVista.ListViewBackColor", option1.ListViewBackColor.Name.ToString());
                properties.Set("InfoVista.ListViewAlterBackColor", option1.ListViewAlterBackColor.Name.ToString());
                properties.Set("InfoVista.ListViewGridLines", option1.ListViewGridLines.ToString());
                properties.Set("InfoVista.ListViewHeight", option1.ListViewHeight.ToString());
                properties.Set("InfoVista.ShowListViewItemIcon", option1.ShowListViewItemIcon.ToString());
                properties.Set("InfoVista.ListViewAutoSort", option1.ListViewAutoSort.ToString());
                properties.Set("InfoVista.ListViewEnablePreview", option1.ListViewEnablePreview.ToString());
                properties.Set("InfoVista.DataGridViewAutoSizeColumnsMode", option1.DGVAutoSizeColumnsMode.ToString());
                properties.Set("InfoVista.GridViewEditMode", option1.GridViewEditMode.ToString());
                properties.Set("InfoVista.AutoSave", option1.AutoSave.ToString());
                properties.Set("InfoVista.EnableDragAndDrop", option1.EnableDragAndDrop.ToString());
                properties.Set("InfoVista.AutoUpdateNotify", option1.AutoUpdateNotify.ToString());
                properties.Set("InfoVista.LoadLastLoadedFile", option1.LoadLastLoadedFile.ToString());
                properties.Set("InfoVista.MonitorClipBoard", option1.MonitorClipBoard.ToString());
                properties.Set("InfoVista.MediaPlayerAutoPlay", option1.MediaPlayerAutoPlay.ToString());
                properties.Set("InfoVista.ShowStartPage", option1.ShowStartPage.ToString());
                properties.Set("InfoVista.DataBaseServer", option1.DataBaseServer.ToString());
                properties.Set("InfoVista.DataBaseName", option1.DataBaseName.ToString());
                properties.Set("InfoVista.DataBaseUser", option1.DataBaseUser.ToString());
                properties.Set("InfoVista.PortName", option1.PortName.ToString());
                properties.Set("InfoVista.Separator", option1.Separator.ToString());
                properties.Set("InfoVista.Nvarchar", option1.Nvarchar.ToString());
                PropertyService.Set(InfoVistaProperty, properties);
                return true;
            }
            catch (Exception x)
            {
                MsgBox.Show(x.Message, Msg.Error);
                return false;
            }
        }

        #endregion

        #region 事件处理

        ///<summary>
        ///执行保存参数操作
        ///</summary>
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // The click saves only the PostGIS settings, and the dialog closes only when saving
            // succeeds, with the OK result.
            if (SaveSetting()) { DialogResult = DialogResult.OK; Close(); }
        }
        ///<summary>
        ///退出参数设置
        ///</summary>
        private void CelButton_Click(object sender, System.EventArgs e)
        {
            // Closes without saving; the caller sees the Cancel result set on this button in the
            // designer.
            Close();
        }

        #endregion
    }

    /// <summary>
    /// The getter passes the stored text through KR.Get every time DisplayName is read, so a grid
    /// shows the result of KR.Get("Some Prop") for Foo.Bar, not the literal.
    /// </summary>
    internal class MyDisplayNameAttribute : DisplayNameAttribute
    {
        public MyDisplayNameAttribute(string displayName)
            : base(displayName)
        {

        }
        public override string DisplayName
        {
            get { return KR.Get(base.DisplayName); }
        }
    }

    internal class MyBooleanConverter : BooleanConverter
    {
        /// <summary>
        /// The texts for true and false are fetched once, when the converter is constructed; a
        /// later change in what KR.Get returns does not reach this instance.
        /// </summary>
        private readonly string trueVal;
        private readonly string falseVal;

        public MyBooleanConverter()
        {
            trueVal = KR.Get("true");
            falseVal = KR.Get("false");
        }

        public override System.Object ConvertFrom(
            ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, System.Object value)
        {
            // A string is first compared exactly with the two stored texts; any other string, and
            // any value that is not a string, goes to the base BooleanConverter.
            string stringValue = value as string;
            if (stringValue != null)
            {
                // If the two texts are equal, true wins because it is tested first.
                if (stringValue == trueVal) return true;
                if (stringValue == falseVal) return false;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override System.Object ConvertTo(ITypeDescriptorContext context,
          System.Globalization.CultureInfo culture,
            System.Object value, System.Type destinationType)
        {
            // Only a bool converted to string gets the stored texts; other values and other target
            // types use the base conversion.
            if (((destinationType == typeof(string)) && (value != null))
             && (value is bool))
            {
                return ((bool)value) ? trueVal : falseVal;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    internal class Foo
    {
        [MyDisplayName("Some Prop")]
        [TypeConverter(typeof(MyBooleanConverter))]
        public bool Bar { get; set; }
    }
}
