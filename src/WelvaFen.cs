/*
 * A dialog that turns typed or loaded coordinate text into features on one map layer, which can be
 * a point, line or polygon layer. The constructor picks the layer kind from the runtime type of
 * the layer passed in, keeps that layer's feature set, and pre-fills the input box with a header
 * line built from the feature set's columns. btnRun_Click parses the text: row 0 is the header,
 * later rows are coordinates plus attributes, and blank rows separate polygons. It collects
 * WelvaFenPoint, WelvaFenLine or WelvaFenPolygon objects and passes them in one batch call to
 * WelvaFenClass, which writes them into the feature set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;

namespace AlbeTro
{
    #region WELVAFEN 导入SHAPE等附属类定义

    /// <summary>
    /// One error record in which every field is a string, including LineNumber. Each field starts
    /// as an empty string rather than null.
    /// </summary>
    public class CsvError
    {
        public string Id = string.Empty;
        public string Level = string.Empty;
        public string ErrorType = string.Empty;
        public string FileType = string.Empty;
        public string LineNumber = string.Empty;
        public string Description = string.Empty;               
    }
    #endregion

    #region FORM

    //////////////////////////////////////////////////////////////////////////
    //// 导入节点
    //////////////////////////////////////////////////////////////////////////
    public class ImportShapeForm : Form
    {
        /// <summary>
        /// Each of these fields holds the constructor's layer when it is of that kind, and is null
        /// otherwise.
        /// </summary>
        private MapPointLayer pointlayer;        //点图层
        private MapLineLayer linelayer;          //线图层        
        private MapPolygonLayer polygonlayer;    //面图层
        private Button btnImport;
        private Label label1;
        private TextBox txtInputFile;
        private Button btnRun;
        private GroupBox groupBoxRight;
        private RichTextBox richTextBox2;
        private GroupBox groupBox3;
        private RadioButton radioButton5;
        private RadioButton radioButton6;
        private Button btnClose;
        private GroupBox groupBoxLeft;
        private RichTextBox richTextBox1;        

        /// <summary>
        /// Resolved once, from the folder of the running executable, to its parent's examples
        /// folder.
        /// </summary>
        public static string ExamplesDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), @"..\examples"));
        private string projectionFile1 = Path.Combine(ExamplesDir, @"CGCS2000\geographic\China Geodetic Coordinate System 2000.prj");
        private string projectionFile2 = Path.Combine(ExamplesDir, @"CGCS2000\WGS_1984_Web_Mercator_Auxiliary_Sphere.prj");

        /// <summary>
        /// Set by btnImport_Click to the path of the chosen file.
        /// </summary>
        private string inputfile = string.Empty;
        private string outputfile = string.Empty;

        /// <summary>
        /// 0 means point layer, 1 line layer and 2 polygon layer. It is set only in the
        /// constructor and selects both the parse layout and the batch call.
        /// </summary>
        private int topo = 0;//importshape  0:点 1:线 2:面
        /// <summary>
        /// Header tokens taken from the first row of the input box, replaced on every run.
        /// </summary>
        List<string> HeaderList = new List<string>();    //属性
        /// <summary>
        /// The layer's feature set, used in the constructor for the header columns and cast to
        /// FeatureSet for the batch write.
        /// </summary>
        IFeatureSet featureset = null; //Shape文件节点数据

        /// <summary>
        /// Recreated at the start of each run, so a second click does not carry features over from
        /// the first.
        /// </summary>
        List<WelvaFenPoint> kPointList = new List<WelvaFenPoint>();
        List<WelvaFenLine> kLineList = new List<WelvaFenLine>();  //带NODEID线集  
        List<WelvaFenPolygon> kPolygonList = new List<WelvaFenPolygon>();  //面集

        public ImportShapeForm(IMapLayer layer)
        {
            InitializeComponent();

            //点图层            
            pointlayer = layer as MapPointLayer;
            // The layer must be a MapPointLayer, MapLineLayer or MapPolygonLayer. Otherwise
            // featureset stays null, and GetColumns below throws from the constructor.
            if (pointlayer != null)
            {
                topo = 0;
                featureset = pointlayer.FeatureSet;

            }
            //线图层
            linelayer = layer as MapLineLayer;
            if (linelayer != null)
            {
                topo = 1;
                featureset = linelayer.FeatureSet;        
            }
            //面图层：每行一个顶点，面之间用空行隔开
            polygonlayer = layer as MapPolygonLayer;
            if (polygonlayer != null)
            {
                topo = 2;
                featureset = polygonlayer.FeatureSet;
            }

            // Builds the template first row. For a line layer whose feature set has columns 名称 and
            // ID, the row is "经度 纬度 经度2 纬度2 名称 ID". It is appended to the box's existing text,
            // which is empty at this point.
            richTextBox1.LanguageOption = RichTextBoxLanguageOptions.UIFonts;
            string HeaderStr = @"经度 纬度 ";
            if (topo == 1)
            {
                HeaderStr += @"经度2 纬度2 ";
            }
            DataColumn[] dataColArray = featureset.GetColumns();
            for (int i = 0; i < dataColArray.Length; i++)
            {
                HeaderStr += dataColArray[i].ColumnName;
                if (i < dataColArray.Length - 1) HeaderStr += @" ";
            }
            richTextBox1.Text += HeaderStr + "\r\n";

            // Select(start, length) with start at the text's end puts the caret after the header,
            // so typing starts on the next row.
            richTextBox1.Select(richTextBox1.Text.Length, richTextBox1.Text.Length);
            richTextBox1.ScrollToCaret();
        }

        public void Log(string s)
        {
            try
            {
            }
            catch
            {

            }
        }

        /// <summary>
        /// Fills the read-only help box with the format rules and a sample: two points, a blank
        /// row, then two more points, which would form two polygons on a polygon layer.
        /// </summary>
        private void ImportShapeForm_Load(object sender, EventArgs e)
        {
            try
            {
                Log("准备");

                String ss = "点线面生成工具:\r\n" +
                    "第一行是标题字段\r\n" +
                    "第二行以后是坐标\r\n" +
                    "线图层前两列为起点坐标，第三、四列为终点坐标\r\n" +
                    "如果线面有多个，行间加一个空行来间隔区分\r\n" +
                    "每行的数据见的分隔符可以是：逗号TAB或者空格\r\n" +
                    "示例：\r\n" +
                    "\r\n";
                richTextBox2.AppendText(ss);             
                richTextBox2.AppendText(@"经度 纬度 名称" + "\r\n");
                richTextBox2.AppendText(@"116.405285 39.904989 北京" + "\r\n");
                richTextBox2.AppendText(@"121.472644 31.231706 上海" + "\r\n");
                richTextBox2.AppendText("\r\n");                
                richTextBox2.AppendText(@"114.085947 22.547000 深圳" + "\r\n");
                richTextBox2.AppendText(@"113.280637 23.125178 广州" + "\r\n");

            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
        }
     
        /// <summary>
        /// Validates and parses the whole box before writing anything, so an early return on a bad
        /// row leaves the layer untouched. The batch method's result decides between the error and
        /// success messages.
        /// </summary>
        private void btnRun_Click(object sender, EventArgs e)
        {
            try
            {
                if (richTextBox1.Lines.Length < 2)
                {
                    MsgBox.Show("请提供节点/管线内容", Msg.Warning);
                    return;
                }
                if (topo == 0)
                {
                    if (richTextBox1.Lines.Length < 1)
                    {
                        MsgBox.Show("请提供节点内容", Msg.Warning);
                        return;
                    }
                }
                if (topo == 1)
                {
                    if (richTextBox1.Lines.Length < 2)
                    {
                        MsgBox.Show("请提供管线内容", Msg.Warning);
                        return;
                    }
                }
                string header = richTextBox1.Lines[0];
                if (string.IsNullOrEmpty(header))
                {
                    MsgBox.Show("请提供第一行的属性列表，如: (经度 纬度 名称 其他)", Msg.Warning);
                    return;
                }
                // Tabs and commas become spaces. The double-space replacement runs once, so a run
                // of four spaces shrinks to two rather than one.
                header = header.Replace("\t", @" ");
                header = header.Replace(",", @" ");
                header = header.Replace(@"  ", @" ");
                String[] hea = header.Split(new Char[] { ' ' });
                HeaderList = hea.ToList();

                kPointList = new List<WelvaFenPoint>();
                kLineList = new List<WelvaFenLine>();
                kPolygonList = new List<WelvaFenPolygon>();
                // item is replaced after every row, while poly keeps growing until a blank row or
                // the end of the text closes it.
                WelvaFenLine item = new WelvaFenLine();
                WelvaFenPolygon poly = new WelvaFenPolygon();

                // Running id given to each point. It is not reset between polygons, and both
                // endpoints of one line row get the same id.
                int nod = 0;
                for (int i = 1; i < richTextBox1.Lines.Length; i++)
                {
                    string line = richTextBox1.Lines[i];
                    //是空行了
                    if (line.Trim() == string.Empty)
                    {
                        // Only a polygon with at least one vertex is stored, so several blank rows
                        // in a row do not produce empty polygons. On point and line layers, blank
                        // rows are simply skipped.
                        if (topo == 2 && poly.Count > 0)
                        {
                            kPolygonList.Add(poly);
                            poly = new WelvaFenPolygon();
                        }
                        if (i == richTextBox1.Lines.Length - 1)
                        {
                            break;
                        }
                        continue;
                    }
                    // Same normalisation as the header, then a split that drops empty tokens. For
                    // example, "116.4,  39.9" becomes ["116.4", "39.9"].
                    line = line.Replace("\t", @" ");
                    line = line.Replace(",", @" ");
                    line = line.Replace(@"  ", @" ");
                    // Runs of spaces (aligned columns) and a leading space give no empty token.
                    String[] lin = line.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    // i + 1 turns the zero-based index into the row number the user sees, where
                    // the header is row 1.
                    if (lin.Length < 2)
                    {
                        MsgBox.Show("第" + (i + 1).ToString() + "行需要提供经纬度信息！", Msg.Warning);
                        return;
                    }

                    List<string> attr = new List<string>();
                    List<string> attr2 = new List<string>();
                    double lon1 = 0.0;
                    double lat1 = 0.0;
                    double lon2 = 0.0;
                    double lat2 = 0.0;
                    try
                    {
                        lon1 = Convert.ToDouble(lin[0]);
                        lat1 = Convert.ToDouble(lin[1]);
                        // The coordinates are stored as re-formatted strings, so "116.4050"
                        // becomes "116.405". Attribute tokens follow them in the same order as the
                        // header.
                        attr.Add(lon1.ToString());
                        attr.Add(lat1.ToString());

                        if (topo == 1)
                        {
                            lon2 = Convert.ToDouble(lin[2]);
                            lat2 = Convert.ToDouble(lin[3]);
                            attr2.Add(lon2.ToString());
                            attr2.Add(lat2.ToString());
                        }
                    }
                    catch (Exception)
                    {
                        MsgBox.Show("第" + (i + 1).ToString() + "行需要提供正确的经纬度信息！", Msg.Warning);
                        //如果数据提供不足，则放弃该行处理，等待用户输入
                        return;
                    }

                    // Example line row "116.4 39.9 121.4 31.2 pipeA" gives attr [116.4, 39.9,
                    // pipeA] for the start point and attr2 [121.4, 31.2, pipeA] for the end point.
                    // Both points carry the same trailing attributes.
                    if (topo == 1)
                    {
                        for (int j = 4; j < lin.Length; j++)//线第五列开始才是属性
                        {
                            attr.Add(lin[j]);
                            attr2.Add(lin[j]);
                        }                        
                    }
                    if (topo == 0 || topo == 2)
                    {
                        for (int j = 2; j < lin.Length; j++)//点第三列开始才是属性
                        {
                            attr.Add(lin[j]);
                            attr2.Add(lin[j]);
                        }
                    }
                    // One point feature per row.
                    if (topo == 0)
                    {
                        WelvaFenPoint kp = new WelvaFenPoint(nod.ToString(), lon1, lat1, 0.0, attr);
                        kPointList.Add(kp);
                        nod++;
                    }
                    if (topo == 1)
                    {
                        WelvaFenPoint kp1 = new WelvaFenPoint(nod.ToString(), lon1, lat1, 0.0, attr);
                        WelvaFenPoint kp2 = new WelvaFenPoint(nod.ToString(), lon2, lat2, 0.0, attr2);
                        item.Add(kp1);
                        item.Add(kp2);
                        // One row always yields one two-point line; the fresh WelvaFenLine below
                        // keeps later rows from appending to a line already in the list.
                        kLineList.Add(item);
                        item = new WelvaFenLine();
                        nod++;
                    }
                    // Each row adds one vertex to the polygon that is still open.
                    if (topo == 2)
                    {
                        poly.Add(new WelvaFenPoint(nod.ToString(), lon1, lat1, 0.0, attr));
                        nod++;
                    }
                }              
                // Closes the last polygon when the text does not end in a blank row. If it did end
                // in one, poly is already empty, so nothing is added twice.
                if (poly.Count > 0)
                {
                    kPolygonList.Add(poly);
                }
                Log("读取数据");
                // The wait cursor is reset in finally, which also runs on the error return below.
                this.Cursor = Cursors.WaitCursor;
                string errMsg = string.Empty;
                bool ok = true;
               
                // Exactly one batch call runs, chosen by topo. Its errMsg is shown only when it
                // returns false.
                if (topo == 0)
                {
                    ok = WelvaFenClass.BatchPoint2Shape(featureset as FeatureSet, kPointList, out errMsg);
                }
                else if (topo == 1)
                {
                    ok = WelvaFenClass.BatchLine2Shape(featureset as FeatureSet, kLineList, out errMsg);
                }
                else if (topo == 2)
                {
                    ok = WelvaFenClass.BatchPolygon2Shape(featureset as FeatureSet, kPolygonList, out errMsg);
                }
                if (!ok)
                {
                    MsgBox.Show(errMsg, Msg.Error);
                    Log(errMsg);
                    return;
                }

                string s = "数据已导入到图层";
                MsgBox.Show(s, Msg.Info);
                Log(s);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
                Log(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Closes the form.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Loads the chosen file as plain text and replaces everything in the input box, including
        /// the generated header. The file's own first row therefore has to be the header.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "Text files (*.txt;*.csv)|*.txt;*.csv";
                ofd.RestoreDirectory = true;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    inputfile = ofd.FileName;
                    this.txtInputFile.Text = inputfile;
                    this.richTextBox1.LoadFile(inputfile, RichTextBoxStreamType.PlainText);
                }
            }
            catch (Exception ex)
            {
                // A failed file read is shown, and the path box no longer names the file.
                MsgBox.Show(ex.Message, Msg.Error);
                this.txtInputFile.Text = string.Empty;
                Log(ex.Message);
            }
        }

        public void test()
        {
            try
            {

                List<WelvaFenPoint> shapeList = new List<WelvaFenPoint>();
                shapeList.Add(new WelvaFenPoint(@"北京", 116.405285, 39.904989, 0.0));
                shapeList.Add(new WelvaFenPoint(@"上海", 121.472644, 31.231706, 0.0));
                shapeList.Add(new WelvaFenPoint(@"深圳", 114.085947, 22.547, 0.0));

                List<WelvaFenPoint> shapeList2 = new List<WelvaFenPoint>();
                shapeList2.Add(new WelvaFenPoint(@"昆明", 102.73333, 25.05, 0.0));
                shapeList2.Add(new WelvaFenPoint(@"成都", 104.06667, 30.66667, 0.0));
                shapeList2.Add(new WelvaFenPoint(@"乌鲁木齐", 87.68333, 43.76667, 0.0));
                shapeList2.Add(new WelvaFenPoint(@"西安", 108.95000, 34.26667, 0.0));
                shapeList2.Add(new WelvaFenPoint(@"广州", 113.280637, 23.125178, 0.0));


                string shapefile = string.Empty;
                string errmsg = string.Empty;
               
                Log(errmsg);
                List<WelvaFenLine> kshapelineList = new List<WelvaFenLine>();
                WelvaFenLine kshapeline1 = new WelvaFenLine();
                kshapeline1.AddRange(shapeList.ToArray());
                kshapelineList.Add(kshapeline1);
                WelvaFenLine kshapeline2 = new WelvaFenLine();
                kshapeline2.AddRange(shapeList2.ToArray());
                kshapelineList.Add(kshapeline2);
               
                Log(errmsg);

                List<WelvaFenPolygon> kshapepolyList = new List<WelvaFenPolygon>();
                WelvaFenPolygon kshapepoly1 = new WelvaFenPolygon();
                kshapepoly1.AddRange(shapeList.ToArray());
                kshapepolyList.Add(kshapepoly1);

                WelvaFenPolygon kshapepoly2 = new WelvaFenPolygon();
                kshapepoly2.AddRange(shapeList2.ToArray());
                kshapepolyList.Add(kshapepoly2);
               
                Log(errmsg);


            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
        }

        /// <summary>
        /// btnClose has DialogResult set to OK, so a caller using ShowDialog gets OK when the form
        /// closes this way.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Recomputes the layout from the form size. At the designer's client width of 784 with
        /// btnClose 224 wide: btnClose.Left = 784 - 224 - 16 = 544, groupBoxLeft.Width = 784 - 224
        /// - 24 - 14 = 522, and btnRun.Left = 784 - 224 - 24 - 224 = 312.
        /// </summary>
        private void ImportShapeForm_Resize(object sender, EventArgs e)
        {
            btnClose.Top = btnRun.Top = this.Height - btnRun.Height * 2-16;
            // groupBox3's height is subtracted even though that box is hidden. At client height
            // 546 this gives 546 - 26 - 40 - 46 = 434.
            groupBoxRight.Height = groupBoxLeft.Height = this.ClientSize.Height - btnRun.Height-40-this.groupBox3.Height;
            btnClose.Left = groupBoxRight.Left = this.ClientSize.Width - btnClose.Width-16;
            groupBoxLeft.Width = this.ClientSize.Width - btnClose.Width - 24-groupBoxLeft.Left;
            btnRun.Left = this.ClientSize.Width - btnClose.Width - 24 - btnRun.Width;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Container for designer components, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires the Load, Resize and button handlers. The input
        /// box uses Consolas with WordWrap off, so each data row stays on one visual line.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnImport = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtInputFile = new System.Windows.Forms.TextBox();
            this.btnRun = new System.Windows.Forms.Button();
            this.groupBoxRight = new System.Windows.Forms.GroupBox();
            this.richTextBox2 = new System.Windows.Forms.RichTextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.btnClose = new System.Windows.Forms.Button();
            this.groupBoxLeft = new System.Windows.Forms.GroupBox();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.groupBoxRight.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBoxLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnImport
            // 
            this.btnImport.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.btnImport.Location = new System.Drawing.Point(471, 19);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 24);
            this.btnImport.TabIndex = 1;
            this.btnImport.Text = "...";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.label1.Location = new System.Drawing.Point(13, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 19);
            this.label1.TabIndex = 5;
            this.label1.Text = "导入坐标文件：";
            // 
            // txtInputFile
            // 
            this.txtInputFile.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.txtInputFile.Location = new System.Drawing.Point(119, 20);
            this.txtInputFile.Name = "txtInputFile";
            this.txtInputFile.Size = new System.Drawing.Size(346, 25);
            this.txtInputFile.TabIndex = 6;
            // 
            // btnRun
            // 
            this.btnRun.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.btnRun.Location = new System.Drawing.Point(322, 516);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(224, 26);
            this.btnRun.TabIndex = 10;
            this.btnRun.Text = "导入图层";
            this.btnRun.UseVisualStyleBackColor = true;
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            // 
            // groupBoxRight
            // 
            this.groupBoxRight.Controls.Add(this.richTextBox2);
            this.groupBoxRight.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.groupBoxRight.Location = new System.Drawing.Point(552, 12);
            this.groupBoxRight.Name = "groupBoxRight";
            this.groupBoxRight.Padding = new System.Windows.Forms.Padding(8);
            this.groupBoxRight.Size = new System.Drawing.Size(224, 499);
            this.groupBoxRight.TabIndex = 11;
            this.groupBoxRight.TabStop = false;
            this.groupBoxRight.Text = "功能说明";
            // 
            // richTextBox2
            // 
            this.richTextBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.richTextBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox2.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.richTextBox2.Location = new System.Drawing.Point(0, 7);
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.ReadOnly = true;
            this.richTextBox2.Size = new System.Drawing.Size(216, 484);
            this.richTextBox2.TabIndex = 0;
            this.richTextBox2.Text = "";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.radioButton5);
            this.groupBox3.Controls.Add(this.radioButton6);
            this.groupBox3.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.groupBox3.Location = new System.Drawing.Point(552, 10);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(224, 46);
            this.groupBox3.TabIndex = 13;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "CGSC200 坐标单位";
            this.groupBox3.Visible = false;
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Checked = true;
            this.radioButton5.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.radioButton5.Location = new System.Drawing.Point(10, 19);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(40, 23);
            this.radioButton5.TabIndex = 1;
            this.radioButton5.TabStop = true;
            this.radioButton5.Text = "度";
            this.radioButton5.UseVisualStyleBackColor = true;
            // 
            // radioButton6
            // 
            this.radioButton6.AutoSize = true;
            this.radioButton6.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.radioButton6.Location = new System.Drawing.Point(76, 19);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(40, 23);
            this.radioButton6.TabIndex = 0;
            this.radioButton6.Text = "米";
            this.radioButton6.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.btnClose.Location = new System.Drawing.Point(552, 516);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(224, 26);
            this.btnClose.TabIndex = 14;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // groupBoxLeft
            // 
            this.groupBoxLeft.Controls.Add(this.richTextBox1);
            this.groupBoxLeft.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.groupBoxLeft.Location = new System.Drawing.Point(14, 62);
            this.groupBoxLeft.Name = "groupBoxLeft";
            this.groupBoxLeft.Padding = new System.Windows.Forms.Padding(8);
            this.groupBoxLeft.Size = new System.Drawing.Size(532, 449);
            this.groupBoxLeft.TabIndex = 15;
            this.groupBoxLeft.TabStop = false;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Font = new System.Drawing.Font("Consolas", 12F);
            this.richTextBox1.Location = new System.Drawing.Point(8, 26);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(516, 415);
            this.richTextBox1.TabIndex = 1;
            this.richTextBox1.Text = "";
            this.richTextBox1.WordWrap = false;
            // 
            // ImportShapeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 546);
            this.Controls.Add(this.groupBoxLeft);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBoxRight);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.txtInputFile);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnImport);
            this.DoubleBuffered = true;
            this.Name = "ImportShapeForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "批量导入节点/管线到当前图层";
            this.Load += new System.EventHandler(this.ImportShapeForm_Load);
            this.Resize += new System.EventHandler(this.ImportShapeForm_Resize);
            this.groupBoxRight.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBoxLeft.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

    #endregion
}
