/*
 * Translates short UI texts between English and Chinese through two static lists searched by Get.
 * The static constructor picks the language from the UI culture of the thread that first touches
 * the class, then InitRes fills xlist with English keys and their Chinese text; reslist starts
 * empty and InitRes adds nothing to it. Get scans xlist first, then reslist, comparing keys
 * without regard to case, and returns the caller's text unchanged when nothing matches. IsChinese
 * is read on each call, so changing it later switches the language of every following lookup.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using AlbeTro;
using SD = System.Diagnostics;


namespace AlbeTro
{
    /// <summary> Class is used to provide resources in English and Chinese.</summary>
    public static class KR
    {
        /// <summary>
        /// Initial By Default!
        /// </summary>
        public static bool IsChinese = true;

        /// <summary>
        /// Absolute logograme-based resource database.
        /// </summary>
        public static System.Collections.Generic.List<ResPair> reslist = new System.Collections.Generic.List<ResPair>();

        /// <summary>
        /// Relative English-based resource database.
        /// </summary>
        public static System.Collections.Generic.List<XPair> xlist = new System.Collections.Generic.List<XPair>();

        /// <summary> Class constructor. </summary>
        static KR()
        {
            // Chinese is the default for every UI culture except the two exact names tested below;
            // for example "en-GB" or "fr-FR" keeps IsChinese true.
            IsChinese = true;
            // The == compare is exact and case-sensitive, so only these two culture names switch
            // the language to English.
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "en-US") IsChinese = false;
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "en") IsChinese = false;
            // InitRes runs once here. Calling it again appends a second copy of every pair, which
            // leaves results unchanged because Get returns the first match.
            InitRes();
        }

        /// <summary> Init resource database. </summary>
        public static void InitRes()
        {
            #region Res
            // Each local only holds the key text that is added; Get matches on that text, never on
            // the local's name.
            string Ready;
            // Each XPair puts the English key first and its Chinese text second. List order
            // matters only when two keys compare equal ignoring case, since the earlier one wins.
            Ready = "Ready"; xlist.Add(new XPair(Ready, "准备"));

            string Initialize;
            Initialize = "Initialize"; xlist.Add(new XPair(Initialize, "初始化"));

            string True;
            True = "True"; xlist.Add(new XPair(True, "是"));

            string False;
            False = "False"; xlist.Add(new XPair(False, "否"));

            string t_rue;
            t_rue = "true"; xlist.Add(new XPair(t_rue, "是"));

            string f_alse;
            f_alse = "false"; xlist.Add(new XPair(f_alse, "否"));

            string Confirm;
            Confirm = "Confirm"; xlist.Add(new XPair(Confirm, "确认"));

            string Ln;
            Ln = "Ln"; xlist.Add(new XPair(Ln, "行"));

            string Col;
            Col = "Col"; xlist.Add(new XPair(Col, "列"));

            string OK;
            OK = "OK"; xlist.Add(new XPair(OK, "确定"));

            string Cancel;
            Cancel = "Cancel"; xlist.Add(new XPair(Cancel, "取消"));

            string Edit;
            Edit = "Edit"; xlist.Add(new XPair(Edit, "编辑"));

            string Rename;
            Rename = "Rename"; xlist.Add(new XPair(Rename, "改名"));

            string Replace;
            Replace = "Replace"; xlist.Add(new XPair(Replace, "替换"));

            string Login;
            Login = "Login"; xlist.Add(new XPair(Login, "登录"));

            string User;
            User = "User"; xlist.Add(new XPair(User, "用户名"));

            string Password;
            Password = "Password"; xlist.Add(new XPair(Password, "密码"));

            string Update;
            Update = "Update"; xlist.Add(new XPair(Update, "更新"));

            string Options;
            Options = "Options"; xlist.Add(new XPair(Options, "设置"));

            string Scope;
            Scope = "Scope"; xlist.Add(new XPair(Scope, "范围"));

            string AWarning;
            AWarning = "Warning"; xlist.Add(new XPair(AWarning, "警告"));

            string Information;
            Information = "Information"; xlist.Add(new XPair(Information, "信息"));

            string Error;
            Error = "Error"; xlist.Add(new XPair(Error, "错误"));

            string Type;
            Type = "Type"; xlist.Add(new XPair(Type, "类型"));

            string Extension;
            Extension = "Extension"; xlist.Add(new XPair(Extension, "扩展名"));

            string All;
            All = "All"; xlist.Add(new XPair(All, "全部"));

            string ADone;
            ADone = "Done"; xlist.Add(new XPair(ADone, "完成"));

            // "Done" and "Finish" map to the same Chinese text, so the Chinese UI shows them alike
            // while the English UI keeps them distinct.
            string Finish;
            Finish = "Finish"; xlist.Add(new XPair(Finish, "完成"));

            string Readonly;
            Readonly = "Readonly"; xlist.Add(new XPair(Readonly, "只读"));

            string Add;
            Add = "Add"; xlist.Add(new XPair(Add, "添加"));

            string Delete;
            Delete = "Delete"; xlist.Add(new XPair(Delete, "删除"));

            string Structure;
            Structure = "Structure"; xlist.Add(new XPair(Structure, "结构"));

            string SysAdmin;
            SysAdmin = "SysAdmin"; xlist.Add(new XPair(SysAdmin, "系统管理"));

            string ColumnList;
            ColumnList = "ColumnList"; xlist.Add(new XPair(ColumnList, "多个列名"));

            // The key includes the trailing colon, and only letter case is ignored in matching, so
            // Get("Addition") without the colon finds no entry and returns "Addition" unchanged.
            string AddProp;
            AddProp = "Addition:"; xlist.Add(new XPair(AddProp, "属性:"));

            string ACopy;
            ACopy = "Copy"; xlist.Add(new XPair(ACopy, "复制"));

            string Description;
            Description = "Description"; xlist.Add(new XPair(Description, "说明"));

            string ASuccess;
            ASuccess = "Success"; xlist.Add(new XPair(ASuccess, "成功"));

            string AFail;
            AFail = "Fail"; xlist.Add(new XPair(AFail, "失败"));

            // The key is "Self", not the local's name, so Get("Name") is answered by the later
            // "Name" entry instead.
            string AName;
            AName = "Self"; xlist.Add(new XPair(AName, "自己"));

            string Item;
            Item = "Item"; xlist.Add(new XPair(Item, "项目"));

            string AFile;
            AFile = "File"; xlist.Add(new XPair(AFile, "文件"));

            string Size;
            Size = "Size"; xlist.Add(new XPair(Size, "大小"));

            string Path;
            Path = "Path"; xlist.Add(new XPair(Path, "路径"));

            string Root;
            Root = "Root"; xlist.Add(new XPair(Root, "根目录"));

            string Folder;
            Folder = "Folder"; xlist.Add(new XPair(Folder, "子目录"));

            string Directory;
            Directory = "Directory"; xlist.Add(new XPair(Directory, "目录"));

            string Refresh;
            Refresh = "Refresh"; xlist.Add(new XPair(Refresh, "刷新"));

            string Charge;
            Charge = "Charge"; xlist.Add(new XPair(Charge, "充值"));

            string Deal;
            Deal = "Deal"; xlist.Add(new XPair(Deal, "消费"));

            string Title;
            Title = "Title"; xlist.Add(new XPair(Title, "标题"));

            string Time;
            Time = "Time"; xlist.Add(new XPair(Time, "时间"));

            string Reference;
            Reference = "Reference"; xlist.Add(new XPair(Reference, "参考"));

            string Name;
            Name = "Name"; xlist.Add(new XPair(Name, "名称"));

            string Active;
            Active = "Active"; xlist.Add(new XPair(Active, "活动"));

            string Visible;
            Visible = "Visible"; xlist.Add(new XPair(Visible, "可见"));

            // Keys may contain spaces; "Min Zoom" matches only when the space is included.
            string MinZoom;
            MinZoom = "Min Zoom"; xlist.Add(new XPair(MinZoom, "最小放大率"));

            string MaxZoom;
            MaxZoom = "Max Zoom"; xlist.Add(new XPair(MaxZoom, "最大放大率"));

            string SnapToGrid;
            SnapToGrid = "Snap to Grid"; xlist.Add(new XPair(SnapToGrid, "对齐到网格"));

            string SnapDistance;
            SnapDistance = "Snap Distance"; xlist.Add(new XPair(SnapDistance, "对齐间距"));

            string GridSize;
            GridSize = "Grid Size"; xlist.Add(new XPair(GridSize, "网格尺寸"));

            string ShowGrid;
            ShowGrid = "Show Grid"; xlist.Add(new XPair(ShowGrid, "显示网格"));

            string ResizeHandleShape;
            ResizeHandleShape = "Resize Handle Shape"; xlist.Add(new XPair(ResizeHandleShape, "重置图形大小"));

            string GridSettings;
            GridSettings = "Grid Settings"; xlist.Add(new XPair(GridSettings, "网格设置"));

            string Gridcolor;
            Gridcolor = "Grid color"; xlist.Add(new XPair(Gridcolor, "网格颜色"));

            string ControlPointSettings;
            ControlPointSettings = "Control Point Settings"; xlist.Add(new XPair(ControlPointSettings, "控制点设置"));

            string ControlPointSize;
            ControlPointSize = "ControlPoint Size"; xlist.Add(new XPair(ControlPointSize, "控制点尺寸"));

            string ConnectionPointShape;
            ConnectionPointShape = "Connection Point Shape"; xlist.Add(new XPair(ConnectionPointShape, "连接点图形"));

            string Permissions;
            Permissions = "Permissions"; xlist.Add(new XPair(Permissions, "显示权限"));

            string ShowNShapecontextmenus;
            ShowNShapecontextmenus = "Show NShape context menus"; xlist.Add(new XPair(ShowNShapecontextmenus, "显示右键菜单"));

            // This key is added without a local; its full sentence, punctuation included, must be
            // passed to Get to match.
            xlist.Add(new XPair("Hide menu items that are not allowed due to insufficent permissions.", "隐藏那些未经允许显示的菜单"));

            string DisplaySettings;
            DisplaySettings = "Display Settings"; xlist.Add(new XPair(DisplaySettings, "显示设置"));

            string Diagram;
            Diagram = "Diagram"; xlist.Add(new XPair(Diagram, "图形数目"));

            string Display;
            Display = "Display"; xlist.Add(new XPair(Display, "显示范围"));

            string Mouse;
            Mouse = "Mouse"; xlist.Add(new XPair(Mouse, "鼠标"));

            string Zoom;
            Zoom = "Zoom"; xlist.Add(new XPair(Zoom, "放大倍数"));

            string Range;
            Range = "Range"; xlist.Add(new XPair(Range, "宽高"));

            // Sentence keys include their final period, so the lookup text must end with it too.
            string Closeprojectfailed;
            Closeprojectfailed = "Close project failed."; xlist.Add(new XPair(Closeprojectfailed, "关闭工程出错了。"));

            // The {0} slot appears in both texts, so formatting the result of Get with the same
            // argument works in either language.
            string DoyouwanttosavethecurrentprojectXbeforeclosingit = "Do you want to save the current project '{0}' before closing it?";
            xlist.Add(new XPair(DoyouwanttosavethecurrentprojectXbeforeclosingit, "是否保存工程:\r\n '{0}' ?"));

            string Savechanges;
            Savechanges = "Save changes"; xlist.Add(new XPair(Savechanges, "保存"));

            // The Chinese text ends with a full-width question mark and the English key with an
            // ASCII one; only the key has to match the lookup text.
            string Doyouwanttoloadshapelibraries;
            Doyouwanttoloadshapelibraries = "Do you want to load shape libraries?"; xlist.Add(new XPair(Doyouwanttoloadshapelibraries, "是否加载图形库？"));

            string Loadshapelibraries;
            Loadshapelibraries = "Load shape libraries"; xlist.Add(new XPair(Loadshapelibraries, "加载图形库"));

            string Erroroccurredwhileopeningrepository;
            // The key text is "Error while opening Repository.", and Get needs that exact text
            // apart from case.
            Erroroccurredwhileopeningrepository = "Error while opening Repository."; xlist.Add(new XPair(Erroroccurredwhileopeningrepository, "打开资源库出错了。"));

            string Loadinglibraryfailed;
            Loadinglibraryfailed = "Loading library '{0}' failed"; xlist.Add(new XPair(Loadinglibraryfailed, "不能加载库 '{0}'"));

            string Therenostorecomponentattachedtotherepository;
            Therenostorecomponentattachedtotherepository = "There is no store component attached to the repository."; xlist.Add(new XPair(Therenostorecomponentattachedtotherepository, "资源库里找不到存储元件"));

            string Unsupportedstoretype;
            Unsupportedstoretype = "Unsupported store type: '{0}'."; xlist.Add(new XPair(Unsupportedstoretype, "不支持的存储类型: '{0}'."));

            string Filenotfound;
            Filenotfound = "File not found"; xlist.Add(new XPair(Filenotfound, "文件没有找到"));

            string RecentlyopenedprojectfileswerenotfoundremovefromthelistButton;
            // Slots {0}, {1} and {2} appear in both texts in the same pattern, {1}{2}{1} in the
            // middle, so formatting with three arguments fills either language.
            RecentlyopenedprojectfileswerenotfoundremovefromthelistButton = "{0} recently opened project files were not found:{1}{2}{1}Do you want to decide for each project whether to remove it from the 'Recently opened projects' list?";
            xlist.Add(new XPair(RecentlyopenedprojectfileswerenotfoundremovefromthelistButton, "{0} 最近打开的工程文件没有找到:{1}{2}{1}是否把它从最近项目列表中移除？"));

            // Both texts use {0} three times and {1} once, in the same order.
            string Arecentlyopenedprojectfilewasnotfoundremovefromthelist = "A recently opened project file was not found:{0}{1}{0}{0}Do you want to remove it from the 'Recently opened projects' list?";
            xlist.Add(new XPair(Arecentlyopenedprojectfilewasnotfoundremovefromthelist, "一个最近打开的工程文件没有找到:{0}{1}{0}{0}是否把它从最近项目列表中移除？"));

            string Commandexecutionfailed;
            Commandexecutionfailed = "Command execution failed"; xlist.Add(new XPair(Commandexecutionfailed, "命令执行出错了"));

            // The key is "Close Project"; Get("Close") matches nothing in the list.
            string Close;
            Close = "Close Project"; xlist.Add(new XPair(Close, "关闭工程"));

            string ImportingXMLfromClipboardrequirestheprojecttobeclosedDoyouwanttoclosethecurrentprojectnow = "Importing XML from Clipboard requires the project to be closed. Do you want to close the current project now?";
            xlist.Add(new XPair(ImportingXMLfromClipboardrequirestheprojecttobeclosedDoyouwanttoclosethecurrentprojectnow, "从剪贴板导入XML需要关闭当前工程，是否现在关闭工程？"));

            string InvalidData;
            InvalidData = "Invalid Data"; xlist.Add(new XPair(InvalidData, "无效数据"));

            string ClipboarddoesnotcontainvalidUTF8encodedXMLtext;
            // Long keys are declared and assigned on separate lines; the pair added is the same as
            // in the one-line form.
            ClipboarddoesnotcontainvalidUTF8encodedXMLtext = "Clipboard does not contain valid UTF-8 encoded XML text.";
            xlist.Add(new XPair(ClipboarddoesnotcontainvalidUTF8encodedXMLtext, "剪贴板中未包含有效的UTF-8编码的XML文本"));

            string ClipboarddoesnotcontainvalidXMLrepositorydata;
            ClipboarddoesnotcontainvalidXMLrepositorydata = "Clipboard does not contain valid XML repository data.";
            xlist.Add(new XPair(ClipboarddoesnotcontainvalidXMLrepositorydata, "剪贴板中未包含有效的XML资料库数据"));

            string FitDiagrams;
            // The key is "Fit Shapes", even though the local is named FitDiagrams.
            FitDiagrams = "Fit Shapes"; xlist.Add(new XPair(FitDiagrams, "适合图形"));

            // The key text here is "New File" and the next one is "Open File"; lookups must use
            // those texts.
            string ImportSchemaScriptFile;
            ImportSchemaScriptFile = "New File"; xlist.Add(new XPair(ImportSchemaScriptFile, "新建文件"));

            string ExportSchemaScriptFile;
            ExportSchemaScriptFile = "Open File"; xlist.Add(new XPair(ExportSchemaScriptFile, "打开文件"));

            string SchemaScriptExecution;
            // The key includes the three trailing dots.
            SchemaScriptExecution = "Running..."; xlist.Add(new XPair(SchemaScriptExecution, "运行中..."));

            string SchemaScriptSaving;
            SchemaScriptSaving = "Saving..."; xlist.Add(new XPair(SchemaScriptSaving, "存盘中..."));

            // The symbology pad's Apply button gets its label from this entry through
            // KR.Get("Apply").
            string Apply = "Apply"; xlist.Add(new XPair(Apply, "应用"));

            string Point = "Point"; xlist.Add(new XPair(Point, "点"));
            string Line = "Line"; xlist.Add(new XPair(Line, "线"));
            string Polygon = "Polygon"; xlist.Add(new XPair(Polygon, "面"));
            string Image = "Image"; xlist.Add(new XPair(Image, "图"));
            string Projection = "Projection"; xlist.Add(new XPair(Projection, "坐标系"));
            string Lon = "Lon"; xlist.Add(new XPair(Lon, "经度"));
            string Lat = "Lat"; xlist.Add(new XPair(Lat, "纬度"));

            // Lon and Longitude, like Lat and Latitude, lead to the same Chinese text.
            string Longitude = "Longitude"; xlist.Add(new XPair(Longitude, "经度"));
            string Latitude = "Latitude"; xlist.Add(new XPair(Latitude, "纬度"));

            string Layer = "Layer"; xlist.Add(new XPair(Layer, "图层"));
            string WebMap = "WebMap"; xlist.Add(new XPair(WebMap, "网络地图"));
            // WebMap and OnlineMap share one Chinese text.
            string OnlineMap = "OnlineMap"; xlist.Add(new XPair(OnlineMap, "网络地图"));

            // Map source names are keys with spaces and mixed case; case does not matter, so
            // Get("tian di map") finds the "Tian Di Map" pair.
            string TianDiStreetMap = "Tian Di Street Map"; xlist.Add(new XPair(TianDiStreetMap, "天地矢量图"));
            string TianDiMap = "Tian Di Map"; xlist.Add(new XPair(TianDiMap, "天地影像图"));
            string BingMap = "Bing map"; xlist.Add(new XPair(BingMap, "微软必应卫星图"));
            string OpenStreetMap = "Open Street Map"; xlist.Add(new XPair(OpenStreetMap, "OSM开源地图"));
            string GoogleMap = "Google map"; xlist.Add(new XPair(GoogleMap, "谷歌地图"));
            string GoogleTerrainMap = "Google terrain map"; xlist.Add(new XPair(GoogleTerrainMap, "谷歌卫星图"));

            // The key is "TianDiMark"; only that exact text, in any case, finds it.
            string TianDiMark = "TianDiMark"; xlist.Add(new XPair(TianDiMark, "地名"));

            string ConfirmDeleteLayer = "Delete layer?"; xlist.Add(new XPair(ConfirmDeleteLayer, "删除图层吗？"));

            string Selectstr = "Please select a feature layer."; xlist.Add(new XPair(Selectstr, "请从图层窗口选择一个图层"));
            // The key ends with a space and a newline, so a lookup must include both to match; the
            // Chinese text ends the same way.
            string Whereitisnotquitestr = "The syntax of that query isn't quite right: \n"; xlist.Add(new XPair(Whereitisnotquitestr, "查询字符串格式不正确： \n"));
            string Selectappropriate = "Select a layer before move point."; xlist.Add(new XPair(Selectappropriate, "移动某一点的坐标前要选择相应图层"));
            // These two prompts are separate keys, and each must be looked up by its own full
            // sentence.
            string Selectappropriateorationfeaturelayer = "Select a layer before operation."; xlist.Add(new XPair(Selectappropriateorationfeaturelayer, "操作前选择相应图层"));


            // These three keys end with a colon that is kept in the Chinese texts.
            string ShapeFile = "Shape File:"; xlist.Add(new XPair(ShapeFile, "Shape文件:"));
            string ShapeDir = "Shape Dir:"; xlist.Add(new XPair(ShapeDir, "Shape目录:"));
            string DestFolder = "Dest Folder:"; xlist.Add(new XPair(DestFolder, "目标文件夹:"));

            // Status messages for the spatial adjustment step; each key is a whole sentence with
            // its period.
            string AdjustSpatial = "Spatial Adjustment"; xlist.Add(new XPair(AdjustSpatial, "空间校准"));
            string SpatialAdjustOK = "Spatial Adjustment is OK."; xlist.Add(new XPair(SpatialAdjustOK, "空间校准成功"));
            string SpatialAdjustNotOK = "Spatial Adjustment is not OK."; xlist.Add(new XPair(SpatialAdjustNotOK, "空间校准失败"));
            string SpatialAdjustCompleted = "Spatial Adjustment finished."; xlist.Add(new XPair(SpatialAdjustCompleted, "空间校准完成"));
            string FileNonexist = "File not exist."; xlist.Add(new XPair(FileNonexist, "文件不存在"));
            string DirectoryNonexist = "Directory not exist."; xlist.Add(new XPair(DirectoryNonexist, "目录不存在"));
            string FormatWrong = "Format not correct."; xlist.Add(new XPair(FormatWrong, "格式不正确"));
            string DestFolderNonexist = "Dest folder not exist."; xlist.Add(new XPair(DestFolderNonexist, "目标文件夹不存在"));
            string SrcFolderNonexist = "Source folder not exist."; xlist.Add(new XPair(SrcFolderNonexist, "源文件夹不存在"));
            string SameDirectory = "Directory cannot be same."; xlist.Add(new XPair(SameDirectory, "两个目录不能相同"));

            // The last pair added. Lookups scan in this order, so a key added after here would
            // lose to any earlier key that compares equal.
            string RoutingCompleted = "Routing finished."; xlist.Add(new XPair(RoutingCompleted, "路径规划任务完成。"));

            #endregion Res
        }


        /// <summary>
        /// Get according to current UI culture.
        /// </summary>
        /// <param name="s">key text, compared case-insensitively</param>
        /// <returns>according to current UI culture</returns>
        public static string Get(string s)
        {
            // Each call walks the lists from the start, so the cost grows with the number of
            // pairs, and the first match ends the search.
            foreach (var p in xlist)
            {
                // String.Compare with ignoreCase true returns 0 only for text that is equal apart
                // from case. A null s compares unequal to every non-null key, so Get(null) falls
                // through and returns null.
                if (String.Compare(p.English, s, true) == 0)
                {
                    // The stored English is returned, not the caller's text: with IsChinese false,
                    // Get("ok") returns "OK", and with IsChinese true it returns that pair's
                    // Chinese text.
                    if (IsChinese) return p.Chinese; else return p.English;
                }
            }

            // reslist is searched only after no xlist key matched, so an xlist entry wins over a
            // reslist entry with the same text. Here the match uses Logogram, and the result is
            // that pair's English or Chinese field.
            foreach (var q in reslist)
            {
                if (String.Compare(q.Logogram, s, true) == 0)
                {
                    if (IsChinese) return q.Chinese; else return q.English;
                }
            }

            // With no match, the input comes back as given in both languages; for example,
            // Get("Unknown") returns "Unknown".
            return s;
        }

        /// <summary>
        /// Three-field entry for reslist: Logogram is the lookup key, and English or Chinese is
        /// what Get returns for it.
        /// </summary>
        public class ResPair
        {
            public string Logogram;
            public string English;
            public string Chinese;
            public ResPair(string logogram, string english, string chinese)
            {
                Logogram = logogram;
                English = english;
                Chinese = chinese;
            }
        }

        /// <summary>
        /// Two-field entry for xlist: English is both the lookup key and the text Get returns when
        /// IsChinese is false.
        /// </summary>
        public class XPair
        {
            public string English;
            public string Chinese;
            public XPair(string english, string chinese)
            {
                English = english;
                Chinese = chinese;
            }
        }
    }
}
