/*
 * Lets the user pick a polygon shapefile of the catchment and a file of discrete station values,
 * turns them into a padded bounding box and a 3-row data array, and passes these with the grid
 * size and contour levels to AlbeTroContour.CreateIsoline. It then adds the two resulting
 * shapefiles to the map. The area button fills the four bound boxes. The point button fills
 * _discreteData for .csv/.txt, or preciptationStationList for .shp, and records the extension in
 * ext. The calculate button reads every box back, validates it, and for .shp rebuilds
 * _discreteData from the station list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DotSpatial.Data;
using DotSpatial.Controls;
using System.IO;
using System.Drawing;
using DotSpatial.Projections;
using DotSpatial.Topology;


namespace AlbeTro
{
    /// <summary>
    /// One station read from a point shapefile. Only id, x, y and preciptation are set by this
    /// form; the other fields keep their defaults. preciptation stays 1 when there is no usable
    /// second attribute column.
    /// </summary>
    public class PreciptationStation
    {
        public string id = null;					    //编号
        public double x = 0;							//x坐标
        public double y = 0;						   //y坐标
        public double preciptation = 1;				//值
        public double area = 0;						// 站点辐射面积
        public double totalarea = 0;					//多边形总面积
        public double weight = 0;						//站点的权重
    }

    public partial class IsolineForm : Form
    {
        /// <summary>
        /// Both references come from the constructor. _view removes old layers and zooms, and _map
        /// receives the output layers and is handed to the contour analyser.
        /// </summary>
        public AlbeTroView _view = null;
        public Map _map = null;
        /// <summary>
        /// Filled by calculateButton_Click from the comma list, but only when ext is .csv, .txt or
        /// .shp. Until then it is null.
        /// </summary>
        double[] isolineValues = null; //等值线的值

        

        /// <summary>
        /// Opened and reprojected by the area button, and used only there to compute the bounds.
        /// The analyser receives the file name, not this object.
        /// </summary>
        Shapefile areaShapeFile = null;								
        string areaShapeFileName = string.Empty;					// 流域面文件
        string pointShapeFileName = string.Empty;					// 离散点文件
        string csvFileName = string.Empty;							// 离散点文件
        /// <summary>
        /// Null until a point shapefile loads, and reset to null each time a .shp is chosen.
        /// </summary>
        List<PreciptationStation> preciptationStationList = null;	// 站点列表

        /// <summary>
        /// These defaults are overwritten by calculateButton_Click from the text boxes. The area
        /// button also writes the four bounds.
        /// </summary>
        int interpolateRowCount = 100;
        int interpolateColCount = 100;
        double leftx = 0;
        double rightx = 0;
        double topy = 0;
        double bottomy = 0;


        /// <summary>
        /// Lower-cased extension of the last chosen point file, for example ".shp".
        /// calculateButton_Click uses it to decide whether to parse levels and whether to rebuild
        /// _discreteData from the station list.
        /// </summary>
        string ext = null; //扩展名

        /// <summary>
        /// Row 0 holds x, row 1 holds y and row 2 holds the value, with one column per station. For
        /// example, two stations give an array of size [3, 2].
        /// </summary>
        double[,] _discreteData = null;       //离散点的值

        
        public IsolineForm(AlbeTroView view, Map map)
        {
            // 初始化对话框组件
            InitializeComponent();
            _view = view;
            _map = map;
        }

        /// <summary>
        /// Appends a line to the output box and scrolls to it. Application.DoEvents lets the box
        /// repaint while work runs on the UI thread. Any exception is swallowed, so logging never
        /// stops the caller.
        /// </summary>
        private void Log(string s)
        {
            try
            {
                outputRichTextBox.Text = outputRichTextBox.Text + s + "\r\n";
                // Starting the selection at the text length puts the caret after the last
                // character, so ScrollToCaret shows the newest line.
                outputRichTextBox.Select(outputRichTextBox.Text.Length, outputRichTextBox.Text.Length);
                outputRichTextBox.ScrollToCaret();
                Application.DoEvents();
            }
            catch
            {
            }
        }

        private void areaFileButton_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = @"Shape files (*.shp)|*.shp";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    areaShapeFileName = openFileDialog.FileName;
                    areaShapeFile = Shapefile.OpenFile(areaShapeFileName);
                    if (areaShapeFile != null)
                    {
                        if (areaShapeFile.FeatureType != FeatureType.Polygon)
                        {
                            MsgBox.Show("请选择面类型的Shape文件,并确保有数据.", Msg.Warning);
                            areaShapeFileName = string.Empty;
                            txtArea.Text = string.Empty;
                            return;
                        }

                        // Reprojecting to WGS1984 puts the bounds in the same geographic system
                        // that the point shapefile is reprojected to.
                        areaShapeFile.Reproject(DotSpatial.Projections.KnownCoordinateSystems.Geographic.World.WGS1984);
                        areaShapeFileName = openFileDialog.FileName;
                        txtArea.Text = areaShapeFileName;
                        Log(areaShapeFileName);

                        // The first vertex seeds all four bounds, so values left over from an
                        // earlier file or the defaults do not leak into the min/max.
                        bool isFirst = false;


                        if (areaShapeFile.FeatureType == FeatureType.Polygon)
                        {
                            for (int i = 0; i < areaShapeFile.Features.Count; i++)
                            {
                                for (int kk = 0; kk < areaShapeFile.Features[i].NumGeometries; kk++)
                                {
                                    
                                    var basicGeometry = areaShapeFile.Features[i].GetBasicGeometryN(kk);
                                    var lst = basicGeometry.Coordinates;
                                    // The final coordinate is skipped. It closes the last ring by
                                    // repeating that ring's first point, so the bounds are
                                    // unchanged.
                                    for (int k = 0; k < lst.Count - 1; k++)
                                    {
                                        var coord = lst[k];

                                        var x1 = coord.X;
                                        var y1 = coord.Y;
                                        if (!isFirst)
                                        {
                                            isFirst = true;
                                            rightx = leftx = x1;
                                            bottomy = topy = y1;
                                        }
                                        if (x1 < leftx)
                                            leftx = x1;
                                        if (x1 > rightx)
                                            rightx = x1;
                                        // topy tracks the largest y and bottomy the smallest, so
                                        // "top" means the northern edge in this y-up system.
                                        if (y1 > topy)
                                            topy = y1;
                                        if (y1 < bottomy)
                                            bottomy = y1;
                                    }
                                }
                            }
                        }

                        // Each side is padded by a tenth of the span. For example, x from 100 to
                        // 120 gives xx = 2 and a range of 98..122, and y from 30 to 40 gives yy =
                        // 1 and a range of 29..41.
                        var xx = Math.Abs(rightx - leftx) / 10;
                        leftx = leftx - xx;
                        rightx = rightx + xx;

                        var yy = Math.Abs(topy - bottomy) / 10;
                        topy = topy + yy;
                        bottomy = bottomy - yy;

                        txtLeft.Text = leftx.ToString();
                        txtRight.Text = rightx.ToString();
                        txtTop.Text = topy.ToString();
                        txtDown.Text = bottomy.ToString();
                    }

                }


            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }
        

        /// <summary>
        /// Fills _discreteData from a comma table whose fields 1, 2 and 3 are x, y and value; field
        /// 0 is ignored. A field that is not a number makes double.Parse throw after _discreteData
        /// has already been replaced by the new, partly filled array.
        /// </summary>
        private void ReadCsvData(string aFile)
        {
            // The table is decoded as the preview reads it (a byte order mark, if any, decides).
            // The first line is a header and is dropped. An empty file throws here, and the
            // caller's catch reports it; the file is closed either way.
            string[] items;
            List<string[]> dataLst = new List<string[]>();
            using (StreamReader sr = new StreamReader(aFile, System.Text.Encoding.Default))
            {
                string strline = sr.ReadLine();
                var ss = strline.Split(new char[] { ',' });
                strline = sr.ReadLine();
                while (strline != null)
                {
                    items = strline.Split(new char[] { ',' });
                    // Rows with fewer than four fields are skipped. A blank line splits into one
                    // field, so it is dropped here.
                    if (items.Length < 4)
                    {
                        strline = sr.ReadLine();
                        continue;
                    }

                    dataLst.Add(items);
                    strline = sr.ReadLine();
                }
            }
            // Column k is the k-th kept row, in file order. Three kept rows give an array of size
            // [3, 3].
            _discreteData = new double[3, dataLst.Count];
            for (int k = 0; k < dataLst.Count; k++)
            {
                _discreteData[0, k] = double.Parse(dataLst[k][1]);
                _discreteData[1, k] = double.Parse(dataLst[k][2]);
                _discreteData[2, k] = double.Parse(dataLst[k][3]);
            }

        }

        private void pointFileButton_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = @"Discrete files (*.csv;*.txt;*.shp)|*.csv;*.txt;*.shp";
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // ext is set before either branch runs, so it reflects this choice even if
                    // loading later fails.
                    ext = Path.GetExtension(openFileDialog.FileName).ToLower();
                    if (ext == ".csv" || ext == ".txt")
                    {
                        csvFileName = openFileDialog.FileName;
                        txtPoint.Text = csvFileName;

                        // The raw text is shown as a preview first. ReadCsvData then reopens the
                        // file and parses it.
                        StreamReader sr = new StreamReader(csvFileName, System.Text.Encoding.Default);
                        pointRichTextBox.Text = sr.ReadToEnd();
                        sr.Close();

                        ReadCsvData(csvFileName);
                       
                    }

                    if (ext == ".shp")
                    {
                        pointShapeFileName = openFileDialog.FileName;
                        txtPoint.Text = pointShapeFileName;
                        // A file that gives no station keeps none from an earlier file.
                        preciptationStationList = null;
                      
                        Shapefile pointShapeFile = Shapefile.OpenFile(pointShapeFileName);
                        if (pointShapeFile != null)
                        {
                            if (pointShapeFile.FeatureType == FeatureType.Point)
                            {
                                pointShapeFile.Reproject(DotSpatial.Projections.KnownCoordinateSystems.Geographic.World.WGS1984);
                                
                                preciptationStationList = new List<PreciptationStation>();
                                for (int i = 0; i < pointShapeFile.Features.Count; i++)
                                {
                                    PreciptationStation obj = new PreciptationStation();

                                    obj.id = i.ToString();
                                    // With more than one attribute column, column 0 becomes the id
                                    // and column 1 the value. Otherwise the id is the feature
                                    // index and the value stays at its default of 1.
                                    if (pointShapeFile.DataTable.Columns.Count>1)
                                    {
                                        obj.id = pointShapeFile.Features[i].DataRow[0].ToString();
                                        double v;
                                        if (double.TryParse(pointShapeFile.Features[i].DataRow[1].ToString(), out v))
                                            obj.preciptation = v;
                                    }   

                                    // Each coordinate overwrites x and y, so the station takes the
                                    // last point of its last geometry. A simple point has exactly
                                    // one.
                                    for (int did = 0; did < pointShapeFile.Features[i].NumGeometries; did++)
                                    {
                                        var basicGeometry = pointShapeFile.Features[i].GetBasicGeometryN(did);
                                        var lst = basicGeometry.Coordinates;
                                        for (int k = 0; k < lst.Count; k++)
                                        {
                                            obj.x = lst[k].X;
                                            obj.y = lst[k].Y;
                                        }
                                    }

                                    preciptationStationList.Add(obj);
                                }
                            }
                        }

                        // This covers a file that did not open, a non-point type and a file with
                        // zero features. In each case the list is null or empty.
                        if (preciptationStationList == null || preciptationStationList.Count == 0)
                        {
                            MsgBox.Show("请选择点类型的Shape文件,并确保有数据.", Msg.Warning);
                            txtPoint.Text = string.Empty;
                            pointShapeFileName = string.Empty;
                            return;
                        }
                        
                        Log(pointShapeFileName);
                        pointRichTextBox.Clear();
                        pointRichTextBox.Text = pointRichTextBox.Text + "ID            X                          Y                 Preciptation\r\n";
                        pointRichTextBox.Text = pointRichTextBox.Text + "-----------------------------------------------------------------------\r\n";
                        for (int i = 0; i < preciptationStationList.Count; i++)
                        {
                            PreciptationStation obj = preciptationStationList[i];
                            pointRichTextBox.Text = pointRichTextBox.Text + obj.id + "\t\t" + obj.x + "\t\t" + obj.y + "\t\t" + obj.preciptation + "\r\n";
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                // The exception text is shown and the point path is emptied, so the failed file is
                // not displayed as the selection.
                MsgBox.Show(ex.Message, Msg.Error);
                txtPoint.Text = string.Empty;
                pointShapeFileName = string.Empty;
            }
        }

       




        /// <summary>
        /// The order is: parse the boxes, validate them, parse the levels, build the data, remove
        /// old layers, run CreateIsoline, then add and zoom the new layers. Any parse error in a
        /// text box throws a FormatException, which the catch reports.
        /// </summary>
        private void calculateButton_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                interpolateRowCount = Convert.ToInt32(txtInterpolationRow.Text);
                interpolateColCount = Convert.ToInt32(txtInterpolationCol.Text);
                leftx = Convert.ToDouble(txtLeft.Text);
                rightx = Convert.ToDouble(txtRight.Text);
                topy = Convert.ToDouble(txtTop.Text);
                bottomy = Convert.ToDouble(txtDown.Text);

                // Every bound and both counts must be strictly greater than zero, so a box with a
                // zero or negative coordinate stops here.
                if (!(leftx > 0 && rightx > 0 && topy > 0 && bottomy > 0 && interpolateRowCount>0 && interpolateColCount>0))
                {
                    MsgBox.Show("参数必须大于零", Msg.Error);
                    return;
                }

                // Left must be strictly less than right. For example, 98 and 122 pass, and equal
                // values are rejected.
                if (leftx >= rightx)
                {
                    MsgBox.Show("左右边界必须从小到大", Msg.Error);
                    return;
                }

                // bottomy holds the smaller y, so it must be below topy, matching how the area
                // button fills them.
                if (bottomy >= topy)
                {
                    MsgBox.Show("上下边界必须从小到大", Msg.Error);
                    return;
                }

                if (ext == ".csv" || ext == ".txt" || ext == ".shp")
                {
                    string[] ss = txtIsoline.Text.Split(new char[] { ',' });
                    if (ss.Length < 1)
                    {
                        MsgBox.Show("请提供需要显示等值线上的值", Msg.Error);
                        return;
                    }

                    isolineValues = new double[ss.Length];
                    for (int k=0;k<ss.Length;k++)
                    {
                        // For example, "-20, -15" gives [-20, -15], since the leading space is
                        // accepted. An empty item, such as one from a trailing comma, throws a
                        // FormatException.
                        isolineValues[k] = Convert.ToDouble(ss[k]);
                    }
                }


                // For point shapefiles the array is rebuilt on every click from the station list,
                // in the same x, y, value row order that ReadCsvData produces.
                if (ext == ".shp")
                {
                    if (preciptationStationList == null)
                    {
                        MsgBox.Show("preciptationStationList is null.", Msg.Error);
                        return;
                    }
                    //站点数据组织成double类型的二维数组
                    _discreteData = new double[3, preciptationStationList.Count];
                    for (int i = 0; i < preciptationStationList.Count; i++)
                    {
                        _discreteData[0, i] = preciptationStationList[i].x;
                        _discreteData[1, i] = preciptationStationList[i].y;
                        _discreteData[2, i] = preciptationStationList[i].preciptation;

                    }

                    if (txtIsoline.Text.Trim() == string.Empty)
                    {
                        MsgBox.Show("请提供需要显示等值线上的值", Msg.Error);
                        return;
                    }

                    // The preview is rewritten from the list in the same layout the point button
                    // uses.
                    pointRichTextBox.Clear();
                    pointRichTextBox.Text = pointRichTextBox.Text + "ID            X                          Y                 Preciptation\r\n";
                    pointRichTextBox.Text = pointRichTextBox.Text + "-----------------------------------------------------------------------\r\n";
                    for (int i = 0; i < preciptationStationList.Count; i++)
                    {
                        PreciptationStation obj = preciptationStationList[i];
                        pointRichTextBox.Text = pointRichTextBox.Text + obj.id + "\t\t" + obj.x + "\t\t" + obj.y + "\t\t" + obj.preciptation + "\r\n";
                    }
                }
                
                // Layers named after the two output files are removed before the run, so the new
                // files can be added in their place.
                _view.RemoveLayer("isoline_polygon");
                _view.RemoveLayer("isoline");
                // 计算等直线
                AlbeTroContour contourAnalyser = new AlbeTroContour();
                // The analyser is given the same map that the output layers are added to.
                contourAnalyser._map = _map;
                // The box is passed as left, bottom, right, top, that is min x, min y, max x, max
                // y.
                bool isSucceed = contourAnalyser.CreateIsoline(areaShapeFileName, _discreteData,
                    interpolateRowCount, interpolateColCount,
                    leftx, bottomy, rightx, topy, isolineValues);
                // CreateIsoline has already said why it failed; no file is added then.
                if (!isSucceed)
                    return;

                // The output names are fixed and placed in the catchment file's folder.
                Log("等值线文件已经生成。");

                //////////////////////////////////////////////////////////////////////////
                // 绘图
                String isolinefullName_polygon = Path.Combine(Path.GetDirectoryName(areaShapeFileName), "isoline_polygon.shp");
                Log(isolinefullName_polygon);
                String isolinefullName = Path.Combine(Path.GetDirectoryName(areaShapeFileName), "isoline.shp");
                Log(isolinefullName);
                // The polygon layer is added first and the view zooms to it. The line layer is
                // added afterwards, so it follows the polygons in the layer list.
                IMapLayer ilayer_po = _map.AddLayer(isolinefullName_polygon);
                
                _view.ZoomToLayer(ilayer_po);

                _map.AddLayer(isolinefullName);
                
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
            finally
            {
                // This also runs after the early validation returns inside the try, so the wait
                // cursor never stays on.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// OK and Cancel both just close the form. The DialogResult each button sets in the
        /// designer becomes the form's result when it is shown as a dialog.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
