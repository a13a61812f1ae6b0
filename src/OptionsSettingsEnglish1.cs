/*
 * Backs an options page shown in a PropertyGrid. Each public property is a plain get/set over a
 * private field, and the field's initializer supplies the first value. The attributes only steer
 * how the grid groups, labels, edits and resets the properties. No setter validates, converts or
 * raises a change event, and none sets SettingsChanged, so any range or flag must be handled by
 * whoever reads these values. Fields are initialized per instance, so every new object starts from
 * the same defaults.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.IO;
using System.Drawing.Design;
using System.Drawing.Text;
using Microsoft.Win32;
using System.Security.Cryptography;
using ICSharpCode.Core;
using Props = ICSharpCode.Core.Properties;

namespace AlbeTro
{
	/// <summary>
	/// The grid selects AppVersion first when an instance is shown.
	/// </summary>
	[DefaultProperty("AppVersion")]
	public class OptionsSettingsEnglish1 : IOptionSettings1
	{
		#region Variables

		private string appVersion = "3.1.0.0";
		private Boolean bShowStartPage = true;
		private bool bAutoUpdateNotify = true;
		private bool saveOnClose = true;
		private bool autoSave = true;
		private bool enableDragAndDrop = false;
		private bool loadLastLoadedFile = false;
		private bool monitorClipBoard = false;
		private bool settingsChanged = false;
		private string applicationType = "Normal";
		/// <summary>
		/// Resolved once per instance, relative to the executable's folder; GetFullPath collapses
		/// the "..", so a startup path of C:\App\bin gives C:\App\xml\ followed by the file name.
		/// </summary>
		private string defaultFileName = System.IO.Path.GetFullPath(Application.StartupPath + @"\..\xml\" + InfoVistaConst.InfoVistaXmlFileName);

		private Font treeViewFont = new Font("Arial", 10, FontStyle.Regular);
		private Color treeViewForeColor = Color.Black;
		private Color treeViewBackColor = Color.White;
		private bool treeViewReadOnly = false;
		private bool treeViewExpandAll = false;

		private bool listViewReadOnly = false;
		private Font listViewFont = new Font("Arial", 10, FontStyle.Regular);
		private Color listViewForeColor = Color.Black;
		private Color listViewBackColor = Color.White;
		private Color listViewAlterBackColor = Color.White;
		private bool  gridLine = true;
		/// <summary>
		/// Starts at None, as GetDgvAutoSizeColumnMode does: zero is not a member of this enum.
		/// </summary>
		private DataGridViewAutoSizeColumnsMode m_DataGridViewAutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
		private int listViewHeight = 400;
		private bool bListViewAutoSort = false;
		private bool bListViewEnablePreview = false;
		private bool bShowListViewItemIcon = true;
		/// <summary>
		/// No initializer, so it starts at the enum's zero value.
		/// </summary>
		private EnumGridViewEditMode m_GridViewEditMode;

		private bool bMediaPlayerAutoPlay = false;
		/// <summary>
		/// Kept as text rather than a number, so any string can be stored here.
		/// </summary>
		private string verycdIndex = "0";

 		private string dataBaseServer = "localhost";
		private string dataBaseName = "kssms";
 		private string dataBaseUser = "sa";
		private string gsmModemPortName = "COM1";
		/// <summary>
		/// Copied from the constant when the instance is built; later edits change only this
		/// instance.
		/// </summary>
		private string separator = InfoVistaConst.Separator;
		/// <summary>
		/// Any int is stored as is, including zero or negative values; the 1-4000 range in the
		/// property's description is not enforced here.
		/// </summary>
		private int nvarchar = 128;   

		#endregion

		#region Global Setting
 
		/// <summary>
		/// ReadOnly(true) only greys the value out in the grid; the public setter still lets code
		/// change it.
		/// </summary>
		[Category("Global Setting"),
		Description("Version"),
		ReadOnly(true)]
		public string AppVersion
		{
			get
			{
				return this.appVersion;
			}
			set
			{
				appVersion = value;
			}
		}

		[Category("Global Setting"),
		Description("Show Start Web Page"),
		ReadOnly(true)]
		public bool ShowStartPage
		{
			get
			{
				return this.bShowStartPage;
			}
			set
			{
				this.bShowStartPage = value;
			}
		}

		[Category("Global Setting"),
		Description("When new version comes, notify me!"),
		ReadOnly(false)]
		public bool AutoUpdateNotify
		{
			get
			{
				return bAutoUpdateNotify;
			}
			set
			{
				bAutoUpdateNotify = value;
			}
		}
		
		/// <summary>
		/// Because of DefaultValue, the grid bolds a value other than true and offers Reset back to
		/// true; properties without DefaultValue, such as AutoSave, get no Reset.
		/// </summary>
		[Category("Global Setting"),
		DefaultValue(true)]
		public bool SaveOnClose
		{
			get
			{
				return saveOnClose;
			}
			set
			{
				saveOnClose = value;
			}
		}

		[Category("Global Setting")]
		public bool AutoSave
		{
			get
			{
				return autoSave;
			}
			set
			{
				autoSave = value;
			}
		}

		[Category("Global Setting"),
		Description("When readonly, allow drag and drop"),
		ReadOnly(false)]
		public bool EnableDragAndDrop
		{
			get
			{
				return enableDragAndDrop;
			}
			set
			{
				enableDragAndDrop = value;
			}
		}

		[Category("Global Setting")]
		public bool LoadLastLoadedFile
		{
			get
			{
				return loadLastLoadedFile;
			}
			set
			{
				loadLastLoadedFile = value;
			}
		}

		[Category("Global Setting")]
		public bool MonitorClipBoard
		{
			get
			{
				return monitorClipBoard;
			}
			set
			{
				monitorClipBoard = value;
			}
		}

		/// <summary>
		/// Hidden from the grid by Browsable(false); no setter in this class changes it, so it only
		/// becomes true when assigned from outside.
		/// </summary>
		[Browsable(false),
		DefaultValue(false)]
		public bool SettingsChanged
		{
			get
			{
				return settingsChanged;
			}
			set
			{
				settingsChanged = value;
			}
		}

		[Category("Global Setting"),
		Description("InfoVista Application Type")]
		public string ApplicationType
		{
			get
			{
				return applicationType;
			}
			set
			{
				applicationType = value;
			}
		}

		/// <summary>
		/// FileNameEditor adds a button in the grid that opens a file dialog; the chosen path is
		/// stored without checking that it exists.
		/// </summary>
		[Category("Global Setting"),
		Description("InfoVista Default File Name"),
		ReadOnly(false),
		EditorAttribute(typeof(FileNameEditor),typeof(UITypeEditor))]    
		public string DefaultFileName
		{
			get
			{
				return defaultFileName;
			}
			set
			{
				defaultFileName = value;
			}
		}

		#endregion

		#region TreeView
		/// <summary>
		/// The TreeView group and the ListView group below share the Visual Style category, so they
		/// appear mixed together in one grid section.
		/// </summary>
		[Category("Visual Style"),
		ReadOnly(false)]
		public Font TreeViewFont
		{
			get
			{
				return this.treeViewFont;
			}
			set
			{
				this.treeViewFont = value;
			}
		}

		[Category("Visual Style"),
		ReadOnly(false)]
		public Color TreeViewForeColor
		{
			get
			{
				return this.treeViewForeColor;
			}
			set
			{
				this.treeViewForeColor = value;
			}
		}
	
		[Category("Visual Style"),
		ReadOnly(false)]
		public Color TreeViewBackColor
		{
			get
			{
				return this.treeViewBackColor;
			}
			set
			{
				this.treeViewBackColor = value;
			}
		}

		[Category("Visual Style"),
		ReadOnly(false)]
		public bool TreeViewReadOnly
		{
			get
			{
				return this.treeViewReadOnly;
			}
			set
			{
				this.treeViewReadOnly = value;
			}
		}
		
		[Category("Visual Style"), 
		ReadOnly(false)]
		public bool TreeViewExpandAll
		{
			get
			{
				return this.treeViewExpandAll;
			}
			set
			{
				this.treeViewExpandAll = value;
			}
		}
		#endregion

		#region ListView
		/// <summary>
		/// From here on, DisplayName labels the ListView members as GridView in the grid, while
		/// code still refers to them by their ListView names.
		/// </summary>
		[DisplayName("GridViewReadOnly"),		
		Category("Visual Style"),
		ReadOnly(false)]
		public bool ListViewReadOnly
		{
			get
			{
				return this.listViewReadOnly;
			}
			set
			{
				this.listViewReadOnly = value;
			}
		}

		[DisplayName("GridViewFont"),
		Category("Visual Style"),
		Description("GridViewFont"),
		ReadOnly(false)]
		public Font ListViewFont
		{
			get
			{
				return this.listViewFont;
			}
			set
			{
				this.listViewFont = value;
			}
		}

		[DisplayName("GridViewForeColor"),
		Category("Visual Style"),
		Description("GridViewForeColor"),
		ReadOnly(false)]
		public Color ListViewForeColor
		{
			get
			{
				return this.listViewForeColor;
			}
			set
			{
				this.listViewForeColor = value;
			}
		}
		
		[DisplayName("GridViewBackColor"),
		Category("Visual Style"),
		Description("GridViewBackColor"),
		ReadOnly(false)]
		public Color ListViewBackColor
		{
			get
			{
				return this.listViewBackColor;
			}
			set
			{
				this.listViewBackColor = value;
			}
		}

		[DisplayName("GridViewAlterBackColor"),
		Category("Visual Style"),
		Description("GridViewAlterBackColor"),
		ReadOnly(false)]
		public Color ListViewAlterBackColor
		{
			get
			{
				return this.listViewAlterBackColor;
			}
			set
			{
				this.listViewAlterBackColor = value;
			}
		}

		[DisplayName("GridViewGridLines"),
		Category("Visual Style"),
		Description("GridViewGridLines"),
		ReadOnly(false)]
		public bool ListViewGridLines
		{
			get
			{
				return this.gridLine;
			}
			set
			{
				this.gridLine = value;
			}
		}

		/// <summary>
		/// DefaultValue(400) matches the field initializer, so Reset in the grid returns to the
		/// starting height; no lower or upper bound is applied.
		/// </summary>
		[DisplayName("GridViewHeight"),
		Category("Visual Style"),
		ReadOnly(false),
		DefaultValue(400)]
		public int ListViewHeight
		{
			get
			{
				return this.listViewHeight;
			}
			set
			{
				this.listViewHeight = value;
			}
		}

		[DisplayName("GridViewAutoSort"),
		Category("Visual Style"),
		Description("GridView Auto Sort"),
		DefaultValue(false)]
		public bool ListViewAutoSort
		{
			get
			{
				return this.bListViewAutoSort;
			}
			set
			{
				this.bListViewAutoSort = value;
			}
		}

		[Category("Visual Style"),
		DisplayName("Enable Preview Window"),
		Description("Enable Preview Window"),
		DefaultValue(false)]
		public bool ListViewEnablePreview
		{
			get
			{
				return this.bListViewEnablePreview;
			}
			set
			{
				this.bListViewEnablePreview = value;
			}
		}

		[DisplayName("ShowGridViewItemIcon"),
		Category("Visual Style"),
		Description("Show ListView Item Icon"),
		DefaultValue(true)]
		public bool ShowListViewItemIcon
		{
			get
			{
				return this.bShowListViewItemIcon;
			}
			set
			{
				this.bShowListViewItemIcon = value;
			}
		}
		
		/// <summary>
		/// The grid converts and lists values through OptionConverter instead of the default enum
		/// converter.
		/// </summary>
		[DisplayName("GridViewAutoSizeColumnsMode"),
		Description("GridViewAutoSizeColumnsMode"),
		Category("Visual Style"),
		TypeConverter(typeof(OptionConverter))]
		public DataGridViewAutoSizeColumnsMode DGVAutoSizeColumnsMode
		{
			get
			{
				return this.m_DataGridViewAutoSizeColumnsMode;
			}
			set
			{
				this.m_DataGridViewAutoSizeColumnsMode = value;
			}
		}
		
		/// <summary>
		/// GridViewEditMode also uses OptionConverter, and its starting value is the enum's zero
		/// value from the field.
		/// </summary>
		[DisplayName("GridViewEditMode"),
		Description("GridViewEditMode (InEdit/DialogEdit/PropertyGridEdit)"),
		Category("Visual Style"),
		TypeConverter(typeof(OptionConverter))]
		public EnumGridViewEditMode GridViewEditMode
		{
			get
			{
				return this.m_GridViewEditMode;
			}
			set
			{
				this.m_GridViewEditMode = value;
			}
		}
		
		#endregion

		#region MediaPlay
		[Category("Media Player"),
		ReadOnly(false),
		DefaultValue(false)]
		public bool MediaPlayerAutoPlay
		{
			get
			{
				return this.bMediaPlayerAutoPlay;
			}
			set
			{
				this.bMediaPlayerAutoPlay = value;
			}
		}
		#endregion

		#region VeryCD
		/// <summary>
		/// Falls under its own VeryCD category, and the grid edits it as free text.
		/// </summary>
		[Category("VeryCD"),
		Description("VeryCD Latest Imported Index"),
		ReadOnly(false)]
		public string VerycdIndex
		{
			get
			{
				return this.verycdIndex;
			}
			set
			{
				this.verycdIndex = value;
			}
		}
		#endregion

		#region DataBase
		/// <summary>
		/// These three values are stored as plain strings; nothing here builds or tests a
		/// connection from them.
		/// </summary>
		[Category("DataBase Setting"),
		Description("DataBase ServerName/IpAddress")]
		public string DataBaseServer
		{
			get
			{
				return this.dataBaseServer;
			}
			set
			{
				this.dataBaseServer = value;
			}
		}

		[Category("DataBase Setting"),
		Description("DataBase Name")]
		public string DataBaseName
		{
			get
			{
				return this.dataBaseName;
			}
			set
			{
				this.dataBaseName = value;
			}
		}

		[Category("DataBase Setting"),
		Description("DataBase UserName/IpAddress")]
		public string DataBaseUser
		{
			get
			{
				return this.dataBaseUser;
			}
			set
			{
				dataBaseUser = value;
			}
		}

		#endregion

		#region GSM Modem Setting
		/// <summary>
		/// Any text is accepted; the COM names in the description are examples, not a checked list.
		/// </summary>
		[Category("GSM Modem Setting"),
		Description("GSM Modem Port Name (COM1, COM2, ...)")]
		public string PortName
		{
			get
			{
				return this.gsmModemPortName;
			}
			set
			{
				this.gsmModemPortName = value;
			}
		}
		#endregion

		#region Field Name Setting
		/// <summary>
		/// Shown under Global Setting despite its region; the setter accepts any string, including
		/// an empty string or several characters.
		/// </summary>
		[Category("Global Setting"),
		Description("Separator by one of below chars\r\n\t, ~!@#$%^&*-_+=|'\":;<.\\/")]
		public string Separator
		{
			get
			{
				return this.separator;
			}
			set
			{
				this.separator = value;
			}
		}

		/// <summary>
		/// DefaultValue(128) matches the field, so Reset in the grid restores 128.
		/// </summary>
		[Category("Global Setting"),
		DefaultValue(128),
		Description("Max number of Chars in the column\r\n default value is 128, range (1-4000) Sql Server Type (*.mssql)")]
		public int Nvarchar
		{
			get
			{
				return this.nvarchar;
			}
			set
			{
				this.nvarchar = value;
			}
		}
		#endregion

	}
}
