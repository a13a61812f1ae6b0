/*
 * Builds a docked workbench pad that shows a data catalogue as a tree: a fixed root, user-made
 * groups, linked folders that list subfolders and .shp files, and PostGIS database links that list
 * their tables. Each TreeNode's Tag holds a node object, and GetNodeType reads it to choose the
 * click behaviour, the right-click menu and the XML form. Folder contents and table lists are not
 * stored; they are filled in when a node is first clicked or when it is linked. Only the root,
 * groups, linked folders and database links are written by Save and rebuilt by Load. The
 * constructor only builds the empty view, so Init or Load must run before anything that reads the
 * root node.
 */
using DotSpatial.Symbology;
using ICSharpCode.SharpDevelop.Widgets;
using AlbeTro.PostGIS;
using AlbeTro.Resources;
using AlbeTro.Resources.DialogForm;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace AlbeTro
{
    /// <summary>
    /// The panel returned by Control holds one TreeView. Menu handlers act on the tree's
    /// SelectedNode rather than on the clicked node, which is why the click handler selects the
    /// node first.
    /// </summary>
    public class AlbeTroTreePad : ICSharpCode.SharpDevelop.Gui.AbstractPadContent
    {
        #region 变量

        //根节点设置
        private TreeView _treeview = null;
        /// <summary>
        /// Icons are stored under the keys in IconKeyList. The list is created once in InitTreeView
        /// and shared by every node through ImageKey and SelectedImageKey.
        /// </summary>
        private ImageList _imageList = null;
        /// <summary>
        /// A new menu replaces this one on every node click, so it only ever holds the items for
        /// the node clicked last.
        /// </summary>
        private ContextMenuStrip rightMenu = null;
        /// <summary>
        /// Init clears this path. Load and Save set it to the path they are given.
        /// </summary>
        private string _xmlFile = string.Empty;           //xml文件name，含path
        private string lastOpenDirectory = string.Empty;  //树视图使用，最近打开数据的目录位置

        /// <summary>
        /// The panel is created along with the object, so Control returns the same panel both
        /// before and after InitTreeView docks the tree inside it.
        /// </summary>
        private Panel _panel = new Panel();

        //根节点信息
        private string RootName = "数据中心";                //根节点信息
        public static string RootDirectory = string.Empty;   //根节点路径，存放所有数据的目录

        /// <summary>
        /// Init sets this to a DataCenter folder one level above the executable's directory and
        /// creates that folder if it is missing.
        /// </summary>
        private string RootDir = string.Empty;               //根节点路径，存放所有数据的目录
        /// <summary>
        /// AddRootNode replaces both the root node and its tag object each time it runs. Any
        /// earlier references to them then point at nodes that are no longer in the view.
        /// </summary>
        private TreeNode RootTreeNode = null;                //根节点
        private RootNode RootTagNode = null;                 //根节点Tag信息

        //icon图标
       private List<string> IconKeyList = new List<string>() { "IconKey0", "IconKey1", "IconKey2", "IconKey3", "IconKey4", "IconKey5", "IconKey6", "IconKey7" };

        // TreeView上一次选中节点 用以记录上次选中节点是否和本次节点相同
        private TreeNode _prevNode = null;

        #endregion

        #region 属性

        //static instance
        private static AlbeTroTreePad instance = null;
        /// <summary>
        /// The instance is created lazily. When the workbench registers this pad type, its
        /// descriptor builds the content and that object is cached, so the docked pad and Instance
        /// are the same object. If that content is not this type, the cast gives null and the next
        /// get tries again. Without a registered pad, a standalone instance is constructed.
        /// </summary>
        public static AlbeTroTreePad Instance
        {
            get
            {
                if (instance == null)
                {
                    ICSharpCode.SharpDevelop.PadDescriptor pad = ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(typeof(AlbeTroTreePad));
                    if (pad != null)
                    {
                        pad.CreatePad();
                        instance = pad.PadContent as AlbeTroTreePad;
                    }
                    else
                        instance = new AlbeTroTreePad();
                }
                return instance;
            }
        }

        /// <summary>
        /// The workbench docks this panel. It is the same object on every call.
        /// </summary>
        public override Control Control
        {
            get { return _panel; }
        }

        public TreeView TreeView
        {
            get { return _treeview; }
        }

        #endregion

        #region 方法

        /// <summary>
        /// The tree view and icons are built here, but no root node is added. Until Init or Load
        /// runs, Nodes is empty and Save returns false.
        /// </summary>
        public AlbeTroTreePad()
        {
            InitTreeView();
        }

        /// <summary>
        /// The pad descriptor is looked up by this object's runtime type, so the call refers to the
        /// pad registered for this class.
        /// </summary>
        public void Show()
        {
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.ShowPad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(GetType()));
        }

        public void Hide()
        {
            ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.WorkbenchLayout.HidePad(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.Workbench.GetPad(GetType()));
        }

        /// <summary>
        /// The tree view, its events and the icon list are all created here. Any exception is shown
        /// as a stack trace and leaves the view only partly set up.
        /// </summary>
        public void InitTreeView()
        {
            try
            {
                _treeview = new TreeView();
                _treeview.ShowNodeToolTips = true;
                _treeview.Location = new System.Drawing.Point(3, 3);
                _treeview.Name = "treeview";
                _treeview.Size = new System.Drawing.Size(214, 226);
                _treeview.TabIndex = 0;
                _treeview.ImeMode = System.Windows.Forms.ImeMode.On;
                _treeview.Dock = System.Windows.Forms.DockStyle.Fill;
                _treeview.HideSelection = false;
                // With owner drawing turned on, _treeview_DrawNode sets DrawDefault, so every node
                // is still drawn by the system.
                _treeview.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
                _treeview.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(_treeview_DrawNode);

                // A mouse click selects the node, which raises AfterSelect and so SelectNode,
                // before NodeMouseClick goes on to load children or build the menu.
                _treeview.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(_treeview_NodeMouseClick);
                _treeview.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Treeview_AfterSelect);

                Helper.SetDoubleBuffered(_treeview);

                _panel.Controls.Add(_treeview);

                // set treeview font
                Font fnt = _treeview.Font;
                // Only the family name of the default font is kept. The tree is set to 10 points,
                // regular style.
                fnt = new Font(fnt.Name, 10, FontStyle.Regular);
                _treeview.Font = new System.Drawing.Font(fnt.Name, fnt.Size, FontStyle.Regular);

                // set treeview icon
                if (_imageList == null)
                {
                    _imageList = new ImageList();
                }
                // The list is assigned before any images are added. Nodes resolve their ImageKey
                // when drawn, so the order does not matter.
                _treeview.ImageList = _imageList;

                _imageList.TransparentColor = System.Drawing.Color.Transparent;
                // The position of each key in IconKeyList is the icon that callers use: 0 for the
                // root, 1 for groups, 2 for linked folders, 3 for database links, 4 for folders, 5
                // for shapefiles and 7 for tables.
                _imageList.Images.Add(IconKeyList[0], Resource._0001);
                _imageList.Images.Add(IconKeyList[1], Resource._0011);
                _imageList.Images.Add(IconKeyList[2], Resource._0021);
                _imageList.Images.Add(IconKeyList[3], Resource._0031);
                _imageList.Images.Add(IconKeyList[4], Resource._0041);
                _imageList.Images.Add(IconKeyList[5], Resource._0051);
                _imageList.Images.Add(IconKeyList[6], Resource._0061);
                _imageList.Images.Add(IconKeyList[7], Resource._0071);
            }
            catch (Exception ex)
            {
                // Errors here only show the stack trace. The exception is not rethrown.
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }

        }

        /// <summary>
        /// The root is cleared as well. Until Init or Load adds it back, Save cannot read Nodes[0]
        /// and returns false.
        /// </summary>
        public void Reset()
        {
            try
            {
                _treeview.Nodes.Clear();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
        }

        /// <summary>
        /// The view is cleared before the new root is added, so calling this discards the whole
        /// current tree. The RootNode tag makes GetNodeType report Root for this node.
        /// </summary>
        private void AddRootNode()
        {
            RootTagNode = new RootNode(RootName);

            RootTreeNode = new TreeNode(RootName);
            RootTreeNode.Tag = RootTagNode;
            RootTreeNode.ToolTipText = "";
            RootTreeNode.ImageKey = RootTreeNode.SelectedImageKey = IconKeyList[0];

            _treeview.Nodes.Clear();
            _treeview.Nodes.Add(RootTreeNode);
        }

        /// <summary>
        /// The path is resolved by GetFullPath. For example, an executable in C:\App\bin gives
        /// C:\App\DataCenter. The existing tree is then replaced by a bare root.
        /// </summary>
        public void Init()
        {
            try
            {
                RootDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "..\\DataCenter"));
                if (!Directory.Exists(RootDir))
                {
                    Directory.CreateDirectory(RootDir);
                }

                _xmlFile = string.Empty;
                AddRootNode();
                // Selecting the root raises AfterSelect. SelectNode returns at once for level 0.
                _treeview.SelectedNode = RootTreeNode;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
        }

        /// <summary>
        /// This runs on every selection change, whether it comes from a click or from code that
        /// sets SelectedNode.
        /// </summary>
        private void Treeview_AfterSelect(object sender, TreeViewEventArgs e)
        {
            SelectNode(e.Node);
        }

        /// <summary>
        /// Its only effects are the cursor and _prevNode. A node two levels below the root is
        /// tracked as its parent, and the root and null are ignored.
        /// </summary>
        public void SelectNode(TreeNode treeNode)
        {
            try
            {
                Control.Cursor = Cursors.WaitCursor;

                // A return here still runs the finally block, so the wait cursor is always reset.
                if (treeNode == null) return;
                if (treeNode.Level == 0) return;     // 根节点不处理
                // For example, a link inside a group at level 1 is recorded as that group.
                if (treeNode.Level == 2) treeNode = treeNode.Parent;

                if (_prevNode != treeNode)
                {
                    _prevNode = treeNode;
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// 为父节点添加一个新节点
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="imageKey">节点图标</param>
        /// <param name="tag">节点内容</param>
        /// <param name="toolTipText">节点鼠标悬停提示</param>
        private TreeNode AddTreeNode(TreeNode parentNode, string nodeName, string imageKey, object tag = null, string toolTipText = "")
        {
            // Names are compared by exact, case-sensitive text against direct children only. A
            // duplicate name, or a null parent, adds nothing and returns null, and callers use
            // that null to see that the node already exists. For example, adding "目录1" twice under
            // one group gives one node and a null.
            if (parentNode != null)
            {
                List<string> nodeList = new List<string>();
                for (int i = 0; i < parentNode.Nodes.Count; i++)
                {
                    nodeList.Add(parentNode.Nodes[i].Text);
                }
                if (!nodeList.Contains(nodeName))
                {
                    // Nodes.Add appends the new node after the existing children.
                    TreeNode node = parentNode.Nodes.Add(nodeName);
                    node.Tag = tag;
                    node.ToolTipText = toolTipText;
                    // Both keys are set to the same icon, so the picture does not change when the
                    // node is selected.
                    node.ImageKey = node.SelectedImageKey = imageKey;

                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// 为节点集合添加一个新节点
        /// </summary>
        /// <param name="treeNodeCollection">节点集合</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="imageKey">节点图标</param>
        /// <param name="tag">节点内容</param>
        /// <param name="toolTipText">节点鼠标悬停提示</param>
        private TreeNode AddTreeNode(TreeNodeCollection treeNodeCollection, string nodeName, string imageKey, object tag = null, string toolTipText = "")
        {
            // The duplicate rule is the same as for the overload that takes a parent node, but
            // this overload has no null guard for the collection.
            List<string> nodeList = new List<string>();
            for (int i = 0; i < treeNodeCollection.Count; i++)
            {
                nodeList.Add(treeNodeCollection[i].Text);
            }
            if (!nodeList.Contains(nodeName))
            {
                TreeNode node = treeNodeCollection.Add(nodeName);
                node.Tag = tag;
                node.ToolTipText = toolTipText;
                node.ImageKey = node.SelectedImageKey = imageKey;

                return node;
            }
            else
                return null;
        }

        /// <summary>
        /// Both buttons select the clicked node first. The menu handlers and the ExpandAll calls
        /// below then all work on SelectedNode, which is e.Node.
        /// </summary>
        private void _treeview_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node == null) return;

            _treeview.SelectedNode = e.Node;
            NodeType nodeType = GetNodeType(e.Node);

            // 左键单击，解析连接到文件夹和数据库更新树视图
            if (e.Button == MouseButtons.Left)
            {
                // Children are loaded only when the node has none, so later clicks do not list the
                // folder again. A folder that listed nothing is scanned again on every click.
                if (nodeType == NodeType.LinkDir)
                {
                    if (e.Node.Nodes.Count == 0)
                    {
                        if (e.Node.Tag is LinkDirNode)
                        {
                            string dir = (e.Node.Tag as LinkDirNode).Directory;
                            // A linked folder that no longer exists is skipped without a message,
                            // and the node stays empty.
                            if (Directory.Exists(dir))
                            {
                                LoadDirFiles(dir, e.Node.Nodes);
                            }
                        }
                        _treeview.SelectedNode.ExpandAll();
                    }
                }
                else if (nodeType == NodeType.LinkDb)
                {
                    // A new PostGISForm is filled from the stored connection fields and asked for
                    // the table list. A null list is taken as a failed connection. An empty list
                    // adds no nodes, and the next click tries again.
                    if (e.Node.Nodes.Count == 0)
                    {
                        if (e.Node.Tag is LinkDbNode)
                        {
                            LinkDbNode linkDbNode = e.Node.Tag as LinkDbNode;
                            PostGISForm postgisForm = new PostGISForm();
                            postgisForm.txtServer.Text = linkDbNode.Server;
                            postgisForm.txtPort.Text = linkDbNode.Port;
                            postgisForm.txtUsername.Text = linkDbNode.User;
                            postgisForm.txtPwd.Text = linkDbNode.Pwd;
                            postgisForm.txtDatabase.Text = linkDbNode.Database;
                            postgisForm.TableList = postgisForm.GetDatabaseTableList();
                            if (postgisForm.TableList == null)
                            {
                                MsgBox.Show("无法连接到数据库!", Msg.Error);
                            }
                            else
                            {
                                // Tables go under SelectedNode, which the click has just set to
                                // this link node.
                                AddTableTreeNode(postgisForm);
                            }
                        }
                        _treeview.SelectedNode.ExpandAll();
                    }
                }
                else if (nodeType == NodeType.Folder)
                {
                    // Subfolders are filled in one level at a time on their first click. Unlike a
                    // linked folder, a missing directory is reported by LoadDirFiles.
                    if (e.Node.Nodes.Count == 0)
                    {
                        if (e.Node.Tag is FolderNode)
                        {
                            string dir = (e.Node.Tag as FolderNode).Directory;
                            LoadDirFiles(dir, e.Node.Nodes);

                            _treeview.SelectedNode.ExpandAll();
                        }
                    }
                }
            }

            // 初始化右键菜单
            rightMenu = new ContextMenuStrip();
            // On a left click the new menu stays empty and is never shown. On a right click, the
            // items offered depend on the node type.
            if (e.Button == MouseButtons.Right)
            {
                //右键单击 数据中心根节点
                if (nodeType == NodeType.Root)
                {
                    // The root can only receive new groups. It cannot be renamed or deleted.
                    ToolStripMenuItem appendMenuItem = new ToolStripMenuItem("添加目录");
                    appendMenuItem.Click += new System.EventHandler(this.appendMenuItem_Click);
                    rightMenu.Items.Add(appendMenuItem);

                    rightMenu.Show(_treeview, e.X, e.Y);
                }
                else if (nodeType == NodeType.Group)
                {
                    // A group can hold further groups, linked folders and database links, and it
                    // can be renamed or removed. Removing it also removes everything below it.
                    ToolStripMenuItem appendMenuItem = new ToolStripMenuItem("添加目录");
                    appendMenuItem.Click += new System.EventHandler(this.appendMenuItem_Click);
                    rightMenu.Items.Add(appendMenuItem);
                    rightMenu.Show(_treeview, e.X, e.Y);

                    ToolStripMenuItem renameMenuItem = new ToolStripMenuItem("重命名");
                    renameMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
                    rightMenu.Items.Add(renameMenuItem);
                    rightMenu.Show(_treeview, e.X, e.Y);

                    ToolStripMenuItem linkDirMenuItem = new ToolStripMenuItem("连接到文件夹");
                    linkDirMenuItem.Click += new System.EventHandler(this.linkDirMenuItem_Click);
                    rightMenu.Items.Add(linkDirMenuItem);

                    ToolStripMenuItem linkDbMenuItem = new ToolStripMenuItem("连接到数据库");
                    linkDbMenuItem.Click += new System.EventHandler(this.linkDbMenuItem_Click);
                    rightMenu.Items.Add(linkDbMenuItem);

                    ToolStripMenuItem deleteMenuItem = new ToolStripMenuItem("删除");
                    deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
                    rightMenu.Items.Add(deleteMenuItem);

                    rightMenu.Show(_treeview, e.X, e.Y);
                }
                else if (nodeType == NodeType.LinkDir)
                {
                    // A linked folder can be renamed, can receive an exported table ("加载到图层" opens
                    // the export form for this folder), and can be removed from the tree.
                    ToolStripMenuItem renameMenuItem = new ToolStripMenuItem("重命名");
                    renameMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
                    rightMenu.Items.Add(renameMenuItem);

                    ToolStripMenuItem exportMenuItem = new ToolStripMenuItem("加载到图层");
                    exportMenuItem.Click += new System.EventHandler(this.exportMenuItem_Click);
                    rightMenu.Items.Add(exportMenuItem);

                    ToolStripMenuItem deleteMenuItem = new ToolStripMenuItem("删除");
                    deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
                    rightMenu.Items.Add(deleteMenuItem);

                    rightMenu.Show(_treeview, e.X, e.Y);
                }
                else if (nodeType == NodeType.LinkDb)
                {
                    // The database link menu is the only place that offers refresh and the
                    // connection details dialog.
                    ToolStripMenuItem renameMenuItem = new ToolStripMenuItem("重命名");
                    renameMenuItem.Click += new System.EventHandler(this.renameMenuItem_Click);
                    rightMenu.Items.Add(renameMenuItem);

                    ToolStripMenuItem importMenuItem = new ToolStripMenuItem("导入");
                    importMenuItem.Click += new System.EventHandler(this.importMenuItem_Click);
                    rightMenu.Items.Add(importMenuItem);

                    ToolStripMenuItem deleteMenuItem = new ToolStripMenuItem("删除");
                    deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
                    rightMenu.Items.Add(deleteMenuItem);

                    ToolStripMenuItem refreshMenuItem = new ToolStripMenuItem("刷新");
                    refreshMenuItem.Click += new System.EventHandler(this.refreshMenuItem_Click);
                    rightMenu.Items.Add(refreshMenuItem);

                    ToolStripMenuItem dataInfoMenuItem = new ToolStripMenuItem("数据库详细信息");
                    dataInfoMenuItem.Click += new System.EventHandler(this.dataInfoMenuItem_Click);
                    rightMenu.Items.Add(dataInfoMenuItem);

                    rightMenu.Show(_treeview, e.X, e.Y);
                }
                else if (nodeType == NodeType.Folder)
                {
                    // Subfolders listed from disk only offer export into that folder.
                    ToolStripMenuItem exportMenuItem = new ToolStripMenuItem("加载到图层");
                    exportMenuItem.Click += new System.EventHandler(this.exportMenuItem_Click);
                    rightMenu.Items.Add(exportMenuItem);

                    rightMenu.Show(_treeview, e.X, e.Y);
                }
                else if (nodeType == NodeType.File)
                {
                    // A listed shapefile can be imported into PostGIS or opened as a map layer.
                    ToolStripMenuItem importMenuItem = new ToolStripMenuItem("导入");
                    importMenuItem.Click += new System.EventHandler(this.importMenuItem_Click);
                    rightMenu.Items.Add(importMenuItem);

                    ToolStripMenuItem addToMapMenuItem = new ToolStripMenuItem("添加到地图");
                    addToMapMenuItem.Click += new System.EventHandler(this.addToMapMenuItem_Click);
                    rightMenu.Items.Add(addToMapMenuItem);

                    rightMenu.Show(_treeview, e.X, e.Y);
                }
                else if (nodeType == NodeType.Table)
                {
                    // A table can be exported to a shapefile. Delete on a table drops it in the
                    // database, not just the tree node.
                    ToolStripMenuItem exportMenuItem = new ToolStripMenuItem("加载到图层");
                    exportMenuItem.Click += new System.EventHandler(this.exportMenuItem_Click);
                    rightMenu.Items.Add(exportMenuItem);

                    ToolStripMenuItem deleteMenuItem = new ToolStripMenuItem("删除");
                    deleteMenuItem.Click += new System.EventHandler(this.deleteMenuItem_Click);
                    rightMenu.Items.Add(deleteMenuItem);

                    rightMenu.Show(_treeview, e.X, e.Y);
                }
            }
        }

        /// <summary>
        /// Only the displayed text changes. The RootNode tag keeps its name, and Load always names
        /// the root RootName.
        /// </summary>
        public void SetRootNodeName(string s)
        {
            if (_treeview.Nodes.Count > 0)
            {
                _treeview.Nodes[0].Text = s;
            }
        }

        public void SetTreeViewFont()
        {

        }

        /// <summary>
        /// Returns null before the view is built, and also if reading the selection throws.
        /// </summary>
        public TreeNode GetSelectedNode()
        {
            try
            {
                if (_treeview == null) return null;
                return _treeview.SelectedNode;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Each ';'-separated piece that contains '=' is split at its first '=' only, so values may
        /// contain '='. Keys are trimmed and matched without regard to case. For example, with
        /// "User ID=pg; Password=a=b", asking for "Password" gives "a=b". Asking for "password"
        /// gives an empty string, because param must exactly match one of the five names. A
        /// repeated key makes ToDictionary throw.
        /// </summary>
        public string GetConnStrValue(string connectionString, string param)
        {
            Dictionary<string, string> parameters =
                connectionString.Split(';')
                                        .Where(kvp => kvp.Contains('='))
                                        .Select(kvp => kvp.Split(new char[] { '=' }, 2))
                                        .ToDictionary(kvp => kvp[0].Trim(),
                                                        kvp => kvp[1].Trim(),
                                                        StringComparer.InvariantCultureIgnoreCase);

            // These five names are the same keys that DropTable and exportMenuItem_Click put into
            // their connection strings.
            string[] plist = new string[] { "User ID", "Password", "Server", "Port", "Database" };
            foreach (var para in plist)
            {
                if (param == para)
                {
                    string val;
                    if (parameters.TryGetValue(para, out val))
                        return val;
                }
            }

            // An empty string is returned for both an unlisted name and a missing key.
            return string.Empty;
        }

        #endregion

        #region 事件
        /// <summary>
        /// This handler only hands drawing back to the system. Without it, owner-draw mode would
        /// leave node text undrawn.
        /// </summary>
        private void _treeview_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
        }

        /// <summary>
        /// The type comes from the Type property of whichever known tag class the Tag is. A null
        /// Tag, or any other object, counts as Root, so it gets the root's right-click menu.
        /// </summary>
        private NodeType GetNodeType(TreeNode treeNode)
        {
            if (treeNode.Tag is RootNode)
                return (treeNode.Tag as RootNode).Type;
            if (treeNode.Tag is GroupNode)
                return (treeNode.Tag as GroupNode).Type;
            else if (treeNode.Tag is LinkDirNode)
                return (treeNode.Tag as LinkDirNode).Type;
            else if (treeNode.Tag is LinkDbNode)
                return (treeNode.Tag as LinkDbNode).Type;
            else if (treeNode.Tag is FolderNode)
                return (treeNode.Tag as FolderNode).Type;
            else if (treeNode.Tag is FileNode)
                return (treeNode.Tag as FileNode).Type;
            else if (treeNode.Tag is DatabaseNode)
                return (treeNode.Tag as DatabaseNode).Type;
            else if (treeNode.Tag is TableNode)
                return (treeNode.Tag as TableNode).Type;
            else
                return NodeType.Root;
        }

        /// <summary>
        /// The default name is "目录" followed by the child count plus one. For example, with
        /// children "目录1" and "目录2" it is "目录3". With children "目录1" and "目录2" renamed to "目录2",
        /// the candidate "目录2" matches and becomes "目录2_1".
        /// </summary>
        private void appendMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = _treeview.SelectedNode;
                if (treeNode == null) return;

                string name = "目录" + (treeNode.Nodes.Count + 1).ToString();
                for (int i = 0; i < treeNode.Nodes.Count; i++)
                {
                    string s = treeNode.Nodes[i].Text;
                    if (s == name)
                    {
                        name = s + "_1";
                    }
                }

                GroupNode groupNode = new GroupNode(name);
                // The group is added under the selected node with the group icon, and the new node
                // becomes the selection.
                TreeNode node = AddTreeNode(_treeview.SelectedNode, name, IconKeyList[1], groupNode, "");
                _prevNode = node;
                _treeview.SelectedNode = node;

                // Pending window messages are processed so that the new node is drawn before the
                // handler returns.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// A blank or all-space name is ignored. Otherwise the untrimmed text is used, so " A "
        /// stays " A ". The tag is updated only for groups, linked folders and database links,
        /// because those are the names that Save writes.
        /// </summary>
        private void renameMenuItem_Click(object sender, EventArgs e)
        {
            if (this._treeview.SelectedNode != null)
            {
                RenameLayerDialog renameLayerDialog = new RenameLayerDialog(this._treeview.SelectedNode.Text);
                renameLayerDialog.StartPosition = FormStartPosition.CenterParent;
                if (renameLayerDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                try
                {
                    if (!string.IsNullOrEmpty(renameLayerDialog.txtName.Text.Trim()))
                    {
                        // 修改节点名称
                        _treeview.SelectedNode.Text = renameLayerDialog.txtName.Text;

                        // 修改标签名称
                        if (_treeview.SelectedNode.Tag is GroupNode)
                        {
                            (_treeview.SelectedNode.Tag as GroupNode).Name = renameLayerDialog.txtName.Text;
                        }
                        else if (_treeview.SelectedNode.Tag is LinkDirNode)
                        {
                            (_treeview.SelectedNode.Tag as LinkDirNode).Name = renameLayerDialog.txtName.Text;
                        }
                        else if (_treeview.SelectedNode.Tag is LinkDbNode)
                        {
                            (_treeview.SelectedNode.Tag as LinkDbNode).Name = renameLayerDialog.txtName.Text;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.StackTrace);
                }
            }
        }

        private void linkDirMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = _treeview.SelectedNode;
                if (treeNode == null) return;

                // A FolderBrowserDialog is used, so the user can pick only one folder per link.
                FolderBrowserDialog dlg = new FolderBrowserDialog();
                dlg.Description = "连接到文件夹";
                dlg.SelectedPath = "d:\\PipeGIS\\DataCenter";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The node text includes the full path. Linking the same folder twice under
                    // one parent hits the duplicate-name check, and node is then null: the
                    // folder is already listed, so nothing more is done.
                    string name = "文件夹 [" + dlg.SelectedPath + "]";
                    LinkDirNode linkDirNode = new LinkDirNode(name);
                    // The full path is kept on the tag for Save and later clicks, and it is also
                    // used as the node's tooltip.
                    linkDirNode.Directory = dlg.SelectedPath;
                    TreeNode node = AddTreeNode(_treeview.SelectedNode, name, IconKeyList[2],
                        linkDirNode, dlg.SelectedPath);
                    if (node == null) return;
                    _prevNode = node;
                    _treeview.SelectedNode = node;

                    // The wait cursor covers the folder listing. The finally block resets it even
                    // if the listing fails.
                    Control.Cursor = Cursors.WaitCursor;

                    // The folder is listed right away, so the node already has children and a
                    // later click does not list it again.
                    LoadDirFiles(dlg.SelectedPath, node.Nodes);
                }

                Application.DoEvents();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Lists one level only: subfolders become Folder nodes and fill in on their own click.
        /// Folders are added before files. Only .shp files are listed, and the extension check
        /// ignores case (".SHP" matches). A folder that cannot be read (removed since it was listed,
        /// or without rights) is reported and lists nothing.
        /// </summary>
        private void LoadDirFiles(string path, TreeNodeCollection treeNodeCollection)
        {
            string[] files, dirs;
            try
            {
                // Both lists are read before any node is added, so a read failure adds nothing at
                // all.
                files = Directory.GetFiles(path);
                dirs = Directory.GetDirectories(path);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
                return;
            }

            // Subfolders are shown by their last path segment, and the full path is kept as the
            // tooltip. Names that already exist under the node are skipped by AddTreeNode.
            foreach (string d in dirs)
            {
                string name = Path.GetFileName(d);
                FolderNode dirNode = new FolderNode(name, d);
                TreeNode node = AddTreeNode(treeNodeCollection, name, IconKeyList[4], dirNode, d);
            }

            foreach (string f in files)
            {
                string name = Path.GetFileName(f);
                // Only the extension decides which files are listed. The companion files with the
                // same base name are not shown.
                if (Path.GetExtension(f).ToLower() == ".shp")
                {
                    FileNode fileNode = new FileNode(name, f);
                    AddTreeNode(treeNodeCollection, name, IconKeyList[5], tag: fileNode, toolTipText: f);
                }
            }
        }

        /// <summary>
        /// The node text is "数据库连接 [" plus the server, followed directly by the database name. For
        /// example, server host1 and database gis give "数据库连接 [host1]gis". If that text already
        /// exists under the parent, node is null and SelectedNode becomes null. AddTableTreeNode
        /// then adds nothing, because AddTreeNode ignores a null parent.
        /// </summary>
        private void linkDbMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = _treeview.SelectedNode;
                if (treeNode == null) return;

                PostGISForm postgisForm = new PostGISForm();
                if (postgisForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string name = "数据库连接 [" + postgisForm.txtServer.Text + "]";
                    // The tag's name is the node text with the database name, which Save writes.
                    LinkDbNode linkDbNode = new LinkDbNode(name + postgisForm.txtDatabase.Text);
                    linkDbNode.Server = postgisForm.txtServer.Text;
                    linkDbNode.Port = postgisForm.txtPort.Text;
                    linkDbNode.User = postgisForm.txtUsername.Text;
                    linkDbNode.Pwd = postgisForm.txtPwd.Text;
                    linkDbNode.Database = postgisForm.txtDatabase.Text;
                    string innerText = name + postgisForm.txtDatabase.Text;
                    TreeNode node = AddTreeNode(_treeview.SelectedNode, innerText, IconKeyList[3], linkDbNode, "");
                    _prevNode = node;
                    _treeview.SelectedNode = node;

                    // The tables come from whatever list the dialog left in TableList. They are
                    // added under SelectedNode, which is the new link node here.
                    AddTableTreeNode(postgisForm);

                    if (node != null)
                    {
                        node.ExpandAll();
                    }
                }

                Application.DoEvents();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
        }

        /// <summary>
        /// Groups, linked folders and database links are only taken out of the tree; nothing on
        /// disk or in the database changes. A table node is removed only after DropTable reports
        /// success. The root, with no parent, is never removed.
        /// </summary>
        private void deleteMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = _treeview.SelectedNode;
                if (treeNode != null)
                {
                    // 根节点不能删除
                    if (treeNode.Parent == null)
                    {
                        return;
                    }

                    // 移除节点
                    if (treeNode.Tag is GroupNode)
                    {
                        treeNode.Remove();
                    }
                    if (treeNode.Tag is LinkDirNode)
                    {
                        treeNode.Remove();
                    }
                    if (treeNode.Tag is LinkDbNode)
                    {
                        treeNode.Remove();
                    }

                    // 删除表
                    if (treeNode.Tag is TableNode)
                    {
                        bool b = DropTable(treeNode);
                        if (b)
                            treeNode.Remove();
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
        }

        /// <summary>
        /// The connection fields come from the table's parent node, which AddTableTreeNode and
        /// importMenuItem_Click always make a database link. If the parent is not a database link,
        /// the null reference is caught and false is returned.
        /// </summary>
        private bool DropTable(TreeNode treeNode)
        {
            try
            {
                LinkDbNode linkDbNode = treeNode.Parent.Tag as LinkDbNode;
                TableNode tableNode = treeNode.Tag as TableNode;
                string constr = "User ID=" + linkDbNode.User
                                            + ";Password=" + linkDbNode.Pwd
                                            + ";Server=" + linkDbNode.Server
                                            + ";Port=" + linkDbNode.Port
                                            + ";Database=" + linkDbNode.Database + ";";
                // The name is quoted as one identifier with case kept, and inner double quotes are
                // doubled. For example, my"tbl becomes "my""tbl".
                string sql = "Drop Table \"" + (tableNode.Name ?? string.Empty).Replace("\"", "\"\"") + "\"";
                string message = "是否要删除表(" + tableNode.Name + ")?";
                DialogResult dr = System.Windows.Forms.MessageBox.Show(null, message, KR.Get("Information"),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                // Only an explicit No cancels. The dialog offers only Yes and No.
                if (dr==DialogResult.No) return false;

                // The returned text is logged, and it also decides success through its prefix.
                string s = PgForm.RunPostGisSql(constr, sql);
                MsgBox.Show(s, Msg.Log);
                // A failed drop (its reason is in the log line) keeps the node.
                return s.StartsWith("执行成功");
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Log);
                return false;
            }
        }

        /// <summary>
        /// The table nodes are cleared and listed again from the stored connection fields. If the
        /// connection fails, TableList is null and the node is left empty without an error message,
        /// unlike a first click.
        /// </summary>
        private void refreshMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = _treeview.SelectedNode;
                if (treeNode != null)
                {
                    if (treeNode.Tag is LinkDbNode)
                    {
                        // 清除节点
                        treeNode.Nodes.Clear();

                        // 更新节点
                        LinkDbNode linkDbNode = (treeNode.Tag as LinkDbNode);
                        PostGISForm postgisForm = new PostGISForm();
                        postgisForm.txtServer.Text = linkDbNode.Server;
                        postgisForm.txtPort.Text = linkDbNode.Port;
                        postgisForm.txtUsername.Text = linkDbNode.User;
                        postgisForm.txtPwd.Text = linkDbNode.Pwd;
                        postgisForm.txtDatabase.Text = linkDbNode.Database;
                        postgisForm.TableList = postgisForm.GetDatabaseTableList();
                        AddTableTreeNode(postgisForm);
                        treeNode.ExpandAll();
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
        }

        private void dataInfoMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode treeNode = _treeview.SelectedNode;
            if (treeNode == null) return;

            LinkDbNode linkDbNode = treeNode.Tag as LinkDbNode;
            // Only the server, port, user and database are passed to the details dialog; the
            // password is not.
            PostGisData dataInformation = new PostGisData(linkDbNode.Server, linkDbNode.Port, linkDbNode.User, linkDbNode.Database);
            dataInformation.ShowDialog();
        }

        /// <summary>
        /// Tables are added under SelectedNode, and names already present are skipped.
        /// spatial_ref_sys is the PostGIS coordinate-system catalogue table, so it is never listed.
        /// </summary>
        private void AddTableTreeNode(PostGISForm postgisForm)
        {
            if (postgisForm.TableList != null && postgisForm.TableList.Count > 0)
            {
                for (int i = 0; i < postgisForm.TableList.Count; i++)
                {
                    string tableName = postgisForm.TableList[i];
                    if (tableName == "spatial_ref_sys")
                    {
                        continue;
                    }
                    TableNode tableNode = new TableNode(tableName);
                    TreeNode node = AddTreeNode(_treeview.SelectedNode, tableName, IconKeyList[7], tableNode, "");
                }
            }
        }

        private void folderMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = _treeview.SelectedNode;
                if (treeNode == null) return;

                bool isShape = false;
                if (treeNode.Text == "供水管网")
                    isShape = true;

                OpenFileDialog dlg = new OpenFileDialog();
                if (isShape)
                    dlg.Filter = "Shape files (*.shp)|*.shp";
                else
                    dlg.Filter = "All files (*.*)|*.*";

                dlg.InitialDirectory = AlbeTroView.AppDir;
                dlg.RestoreDirectory = true;
                dlg.Multiselect = true;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string dir = Path.Combine(RootDir, treeNode.Text);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    foreach (string file in dlg.FileNames)
                    {
                        string name = Path.GetFileNameWithoutExtension(file);
                        string filename = Path.Combine(dir, Path.GetFileName(file));
                        FileNode fileNode = new FileNode(name, filename, NodeType.File);
                        if (isShape)
                            AddTreeNode(treeNode, Path.GetFileName(file), IconKeyList[3], tag: fileNode, toolTipText: "");
                        else
                            AddTreeNode(treeNode, Path.GetFileName(file), IconKeyList[4], tag: fileNode, toolTipText: "");
                        File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);

                        if (isShape)
                        {
                            // shape文件拷贝其它辅助文件
                            string[] subfile = new string[] { ".dbf", ".prj", ".sbn", ".sbx", ".shx", ".xml" };
                            for (int i = 0; i < subfile.Count(); i++)
                            {
                                string f = Path.ChangeExtension(file, subfile[i]);
                                if (File.Exists(f))
                                {
                                    File.Copy(f, Path.Combine(dir, Path.GetFileName(f)), true);
                                }
                            }
                        }
                    }

                    treeNode.ExpandAll();
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// On a shapefile node, the import form opens for that file. On a database link, it opens
        /// for that connection. After OK, a table node named after the chosen file's base name is
        /// added (roads.shp gives "roads"), but only if that file still exists.
        /// </summary>
        private void importMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = _treeview.SelectedNode;
                if (treeNode == null) return;

                FileNode fileNode = treeNode.Tag as FileNode;
                if (fileNode != null)
                {
                    // 导入shape文件到PostGIS
                    Shp2PgForm shp2pg = new Shp2PgForm(fileNode.Filename);
                    shp2pg.ShowDialog();
                }
                else
                {// 导入shape文件到PostGIS
                    LinkDbNode linkDbNode = treeNode.Tag as LinkDbNode;
                    if (linkDbNode != null)
                    {
                        Shp2PgForm shp2pg = new Shp2PgForm(linkDbNode, true);
                        if (shp2pg.ShowDialog() == DialogResult.OK)
                        {
                            if (!string.IsNullOrEmpty(shp2pg.txtShp.Text) && File.Exists(shp2pg.txtShp.Text))
                            {
                                string name = Path.GetFileNameWithoutExtension(shp2pg.txtShp.Text);
                                TableNode tableNode = new TableNode(name);
                                TreeNode node = AddTreeNode(_treeview.SelectedNode, name, IconKeyList[7], tag: tableNode, toolTipText: "");
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// A file removed since it was listed is skipped without a message.
        /// </summary>
        private void addToMapMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = _treeview.SelectedNode;
                if (treeNode == null) return;

                FileNode fileNode = treeNode.Tag as FileNode;
                if (fileNode != null)
                {
                    if (File.Exists(fileNode.Filename))
                    {
                        AlbeTroService.GetAlbeTroView().AddLayer(fileNode.Filename, "");
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }
        }

        private void exportMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode treeNode = _treeview.SelectedNode;
                if (treeNode == null) return;

                // On a folder node or a linked folder, a table is exported into that folder and the
                // resulting shapefile is listed under it.
                FolderNode folderNode = treeNode.Tag as FolderNode;
                LinkDirNode linkDirNode = treeNode.Tag as LinkDirNode;
                if (folderNode != null || linkDirNode != null)
                {
                    // The export target is whichever of the two folder kinds this node is, and
                    // both keep their path in Directory.
                    Pg2ShpForm pg2shp = new Pg2ShpForm(folderNode != null ? folderNode.Directory : linkDirNode.Directory);
                    if (pg2shp.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // A linked folder not opened yet lists the file with the rest on its first click.
                        if (!string.IsNullOrEmpty(pg2shp.shapeFileName) && (folderNode != null || treeNode.Nodes.Count > 0))
                        {
                            string name = Path.GetFileNameWithoutExtension(pg2shp.shapeFileName);
                            FileNode fileNode = new FileNode(name, pg2shp.shapeFileName, NodeType.File);
                            AddTreeNode(treeNode, Path.GetFileName(pg2shp.shapeFileName), IconKeyList[5], tag: fileNode, toolTipText: "");
                        }
                    }
                }
                else
                {
                    // 将PostGIS数据表转出到Shape文件
                    TableNode tableNode = treeNode.Tag as TableNode;
                    if (tableNode != null)
                    {
                        // A table node's parent holds the connection, and the connection string is
                        // built the same way as in DropTable.
                        LinkDbNode linkDbNode = treeNode.Parent.Tag as LinkDbNode;
                        string constr = "User ID=" + linkDbNode.User
                                                    + ";Password=" + linkDbNode.Pwd
                                                    + ";Server=" + linkDbNode.Server
                                                    + ";Port=" + linkDbNode.Port
                                                    + ";Database=" + linkDbNode.Database + ";";

                        Pg2ShpForm pg2shp = new Pg2ShpForm();

                        // The table is exported to the application's temp directory under the
                        // node's text. The resulting path is shown only when the export reports
                        // success.
                        bool b = pg2shp.PostGisToShape(linkDbNode, constr, AlbeTroView.AppTempDir, treeNode.Text, true);
                        if (b)
                        {
                            MsgBox.Show("导出到文件：" + pg2shp.shapeFileName, Msg.Status);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }
        }

        #endregion

        #region 工程文件

        /// <summary>
        /// Each child element needs "name" and "type" attributes. The type is parsed from the enum
        /// names that Save writes, and the match is case-sensitive. Groups recurse. Linked folders
        /// and database links also read their own attributes, and other types are skipped. A
        /// missing attribute or unknown type throws, and the catch then stops only the rest of that
        /// level; the caller's loop continues with its next sibling.
        /// </summary>
        private void LoadNodeRecursively(XmlNode xmlNode, TreeNode treeNode)
        {
            try
            {
                if (xmlNode.ChildNodes.Count == 0) return;
                foreach (XmlNode node in xmlNode.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        string name = node.Attributes["name"].Value;
                        string value = node.Attributes["type"].Value;
                        // Enum.Parse throws on a name that is not in NodeType, which the catch
                        // below logs.
                        NodeType type = (NodeType)Enum.Parse(typeof(NodeType), value);

                        if (type == NodeType.Root)
                        {
                        }
                        else if (type == NodeType.Group)
                        {
                            GroupNode groupNode = new GroupNode(name);
                            TreeNode tn = AddTreeNode(treeNode, name, IconKeyList[1], tag: groupNode, toolTipText: "");
                            // If the group name is a duplicate, tn is null; AddTreeNode then adds
                            // nothing under it, so the group's children are skipped.
                            LoadNodeRecursively(node, tn);
                        }
                        else if (type == NodeType.LinkDir)
                        {
                            LinkDirNode linkDirNode = new LinkDirNode(name);
                            // Unlike linkDirMenuItem_Click, the reloaded node gets no tooltip. The
                            // folder is listed on its first click.
                            linkDirNode.Directory = node.Attributes["path"].Value;
                            TreeNode tn = AddTreeNode(treeNode, name, IconKeyList[2], tag: linkDirNode, toolTipText: "");
                        }
                        else if (type == NodeType.LinkDb)
                        {
                            LinkDbNode linkDbNode = new LinkDbNode(name);
                            linkDbNode.Server = node.Attributes["Server"].Value;
                            linkDbNode.Port = node.Attributes["Port"].Value;
                            linkDbNode.User = node.Attributes["User"].Value;
                            linkDbNode.Pwd = node.Attributes["Pwd"].Value;
                            linkDbNode.Database = node.Attributes["Database"].Value;
                            // The stored password is used as written, and the tables are listed on
                            // the first click.
                            TreeNode tn = AddTreeNode(treeNode, name, IconKeyList[3], tag: linkDbNode, toolTipText: "");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// A missing file gives a tree with only the root. The file is fully parsed before
        /// AddRootNode runs, so a file that cannot be read or parsed leaves the current tree as it
        /// was and shows the error.
        /// </summary>
        public void Load(string filename)
        {
            try
            {
                _xmlFile = filename;
                if (!File.Exists(_xmlFile))
                {
                    AddRootNode();
                    return;
                }

                XmlDocument xmldoc = new XmlDocument();
                XmlReaderSettings settings = new XmlReaderSettings();
                // The reader closes the underlying file when it closes, so the file is not left
                // locked after loading, even when it is not well-formed XML.
                settings.CloseInput = true;
                XmlReader reader = XmlReader.Create(_xmlFile, settings);
                try
                {
                    xmldoc.Load(reader);
                }
                finally
                {
                    reader.Close();
                }

                // Layout is suspended while all nodes are added and then performed once at the
                // end.
                _treeview.SuspendLayout();

                // 载入xml文件内容
                XmlNode parentNode = xmldoc.DocumentElement;

                // 加载文件添加根节点
                AddRootNode();

                // 添加根节点树形结构
                LoadNodeRecursively(parentNode, _treeview.Nodes[0]);

                _treeview.ResumeLayout(false);
                _treeview.PerformLayout();

                if (_treeview.Nodes.Count > 0)
                {
                    _treeview.Nodes[0].ExpandAll();
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
            }
        }

        /// <summary>
        /// The XML is built as text with single-quoted attributes. SecurityElement.Escape turns
        /// characters such as ' and &amp; into entities, so a name like Bob's stays well-formed as
        /// Bob&amp;apos;s. Folder, file and table nodes are not written. Each element string is
        /// built fully before it is appended, so a node whose field throws is left out whole
        /// instead of leaving an open tag.
        /// </summary>
        private void SaveTreeNodeRecursively(TreeNode treeNode, StringBuilder sb)
        {
            try
            {
                NodeType nodeType = GetNodeType(treeNode);

                if (nodeType == NodeType.Root)
                {
                    RootNode rootNode = treeNode.Tag as RootNode;
                    // The root's own name is written but Load ignores it. Only its children are
                    // read back.
                    string xmlStr = "<root name='" + SecurityElement.Escape(rootNode.Name) + "' type='" + rootNode.Type.ToString() + "'>";
                    sb.Append(xmlStr);

                    foreach (TreeNode childNode in treeNode.Nodes)
                    {
                        SaveTreeNodeRecursively(childNode, sb);
                    }
                    sb.Append("</root>");
                }
                else if (nodeType == NodeType.Group)
                {
                    GroupNode groupNode = treeNode.Tag as GroupNode;
                    string xmlStr = "<group name='" + SecurityElement.Escape(groupNode.Name) + "' type='" + groupNode.Type.ToString() + "'>";
                    sb.Append(xmlStr);

                    foreach (TreeNode childNode in treeNode.Nodes)
                    {
                        SaveTreeNodeRecursively(childNode, sb);
                    }
                    sb.Append("</group>");
                }
                else if (nodeType == NodeType.LinkDir)
                {
                    LinkDirNode linkDirNode = treeNode.Tag as LinkDirNode;
                    // The element name differs by type, but loading goes only by the type
                    // attribute.
                    string xmlStr = "<LinkDir name='" + SecurityElement.Escape(linkDirNode.Name) + "' type='" + linkDirNode.Type.ToString() + "' path='" + SecurityElement.Escape(linkDirNode.Directory.ToString()) + "'>";
                    sb.Append(xmlStr);

                    sb.Append("</LinkDir>");
                }
                else if (nodeType == NodeType.LinkDb)
                {
                    LinkDbNode linkDbNode = treeNode.Tag as LinkDbNode;
                    // All five connection fields are written, each escaped, so that Load can
                    // reconnect without asking.
                    string xmlStr = "<LinkDb name='" + SecurityElement.Escape(linkDbNode.Name) + "' type='" + linkDbNode.Type.ToString() + "' Server='" + SecurityElement.Escape(linkDbNode.Server.ToString()) + "' Port='" + SecurityElement.Escape(linkDbNode.Port.ToString()) + "' User='" + SecurityElement.Escape(linkDbNode.User.ToString()) + "' Pwd='" + SecurityElement.Escape(linkDbNode.Pwd.ToString()) + "' Database='" + SecurityElement.Escape(linkDbNode.Database.ToString()) + "'>";
                    sb.Append(xmlStr);

                    sb.Append("</LinkDb>");
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// An empty filename, or a tree with no root, returns false. The text built here is passed
        /// to WriteFormatXmlFile, which parses it again before writing.
        /// </summary>
        public bool Save(string filename)
        {
            try
            {
                _xmlFile = filename;

                if (string.IsNullOrEmpty(_xmlFile)) return false;
                string dir = Path.GetDirectoryName(_xmlFile);

                StringBuilder sb = new StringBuilder();
                // The declaration uses single quotes, which XML allows, so LoadXml in
                // WriteFormatXmlFile accepts it.
                sb.Append("<?xml version='1.0' encoding='utf-8'?>");

                TreeNode treeNode = _treeview.Nodes[0];
                SaveTreeNodeRecursively(treeNode, sb);

                string xml = sb.ToString();
                // WriteFormatXmlFile handles its own errors: a write error shows there and this
                // method returns false.
                return WriteFormatXmlFile(xml, _xmlFile);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Parsing the text first means that malformed XML is reported and false is returned before
        /// the file is opened. Valid XML is written again with one tab per nesting level, and an
        /// existing file is overwritten.
        /// </summary>
        public bool WriteFormatXmlFile(string xml, string filename)
        {
            try
            {
                if (string.IsNullOrEmpty(xml)) return false;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                // Auto conformance lets the writer accept the document content that WriteContentTo
                // writes to it.
                settings.ConformanceLevel = System.Xml.ConformanceLevel.Auto;
                settings.IndentChars = "\t";
                settings.OmitXmlDeclaration = false;
                XmlWriter writer = XmlWriter.Create(filename, settings);
                doc.WriteContentTo(writer);
                writer.Flush();
                writer.Close();
                return true;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.StackTrace, Msg.Error);
                return false;
            }
        }

        #endregion

    }
}
