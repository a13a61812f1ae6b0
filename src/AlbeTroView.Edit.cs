/*
 * Editing commands for the map view. SegmentLine splits the line features of the selected line
 * layer into two-point segments and saves them to a new shapefile. SegmentLineInLayer splits only
 * the selected features and does so in place. Other commands measure all line layers at the start
 * and end of an editing session and log the difference to a work record, import shapes, delete
 * features, move features to another layer, and switch the map's function mode. The commands share
 * _map, and GetAllLineLayersLength shares editStartLength and editStartTime between its two modes,
 * so the start call (false) must come before the end call (true).
 */
#pragma warning disable 1591

using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
//
using Microsoft.Win32;
using ICSharpCode.Core;
using ICSharpCode.Core.WinForms;
using ICSharpCode.SharpDevelop.Gui;
//
using DotSpatial.Data;
using DotSpatial.Topology;
using DotSpatial.Plugins.Measure;
using DotSpatial.Plugins.ShapeEditor;
using DotSpatial.Serialization;
using DotSpatial.Symbology;
using DotSpatial.Symbology.Forms;
using DotSpatial.Projections;
using DotSpatial.Controls;
using AlbeTro.WelvaFen;



namespace AlbeTro
{
    /// <summary>
    /// AlbeTroView
    /// </summary>	
    public partial class AlbeTroView : AbstractViewContent
    {
        /// <summary>
        /// Writes every two-point segment of every line feature in the selected line layer to
        /// line_segment.shp, in the folder of _FileName, and leaves the layer itself unchanged. A
        /// part with points A, B, C, D yields the features AB, BC and CD. The new set copies the
        /// projection and the column names and types, but this code writes no attribute values into
        /// the new features.
        /// </summary>
        public void SegmentLine()
        {
            try
            {
                // With no map or no layers the method returns silently. Only a wrong layer type
                // gets a warning.
                if (_map == null)
                    return;
                if (_map.Layers.Count == 0)
                    return;
                // The as cast gives null for any layer that is not a line layer and for no
                // selection at all, and both cases lead to the warning.
                DotSpatial.Controls.IMapLineLayer curLayer = _map.Layers.SelectedLayer as IMapLineLayer;
                if (curLayer == null)
                {
                    string no_have_line_layer = KR.Get("请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!");
                    MsgBox.Show(no_have_line_layer, Msg.Warning);
                    return;
                }
                IFeatureSet fs = curLayer.DataSet;
                // Copying the schema gives the saved attribute table the same columns as the
                // source layer, even though the rows stay empty.
                FeatureSet fs_new = new FeatureSet(FeatureType.Line);
                fs_new.Projection = fs.Projection;
                foreach (System.Data.DataColumn column in fs.GetColumns())
                {
                    fs_new.DataTable.Columns.Add(
                        new System.Data.DataColumn(column.ColumnName, column.DataType));
                }
                // Features that are not of Line type are skipped. Each part is handled on its own,
                // so no segment joins the end of one part to the start of the next.
                for (int loop1 = 0; loop1 < fs.Features.Count; loop1++)
                {
                    if (fs.Features[loop1].FeatureType == FeatureType.Line)
                    {
                        for (int loop2 = 0; loop2 < fs.Features[loop1].NumGeometries; loop2++)
                        {
                            IBasicGeometry bg = fs.Features[loop1].GetBasicGeometryN(loop2);
                            IList<Coordinate> arrPoint = bg.Coordinates;

                            // The loop runs Count - 1 times, so a part with fewer than two
                            // coordinates produces no feature.
                            for (int loop3 = 0; loop3 < arrPoint.Count - 1; loop3++)
                            {
                                IList<Coordinate> listcenter = new List<Coordinate>();
                                Coordinate _a = arrPoint[loop3];
                                Coordinate _b = arrPoint[loop3 + 1];
                                // The new coordinates take only X and Y, so the segments share no
                                // coordinate objects with the source layer and carry no other
                                // ordinates over.
                                Coordinate coodinate_a = new Coordinate(_a.X, _a.Y);
                                listcenter.Add(coodinate_a);
                                Coordinate coodinate_b = new Coordinate(_b.X, _b.Y);
                                listcenter.Add(coodinate_b);
                                IFeature feature = new Feature(FeatureType.Line, listcenter); 
                                fs_new.Features.Add(feature);
                            }
                        }
                    }
                }
                string shpName = "line_segment.shp";
                // The output sits beside _FileName, and SaveAs with true overwrites any earlier
                // line_segment.shp in that folder.
                string shpDir = Path.GetDirectoryName(_FileName);
                string savepath = Path.Combine(shpDir, shpName);
                fs_new.SaveAs(savepath, true);
                MsgBox.Show("转换结果保存到文件：\r\n" + savepath, Msg.Info);
            }
            catch (System.Exception ex)
            {
                // Any exception, including a failed file write, is shown as a message and does not
                // reach the caller.
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// Splits the selected line features of the selected line layer in place. In each part of a
        /// feature with more than two points, the original keeps only its first segment, and every
        /// later segment becomes a new feature in the same layer. Attributes are copied, with
        /// special handling for OBJECTID, FID, 编码, 图纸长度 and 勘测长度 columns. For a part with points A,
        /// B, C, D, the original becomes AB and new features BC and CD are added. The layer is then
        /// redrawn with the first selected feature selected again.
        /// </summary>
        public void SegmentLineInLayer()
        {
            try
            {
                if (_map == null)
                    return;
                if (_map.Layers.Count == 0)
                    return;
                DotSpatial.Controls.IMapLineLayer curLayer = _map.Layers.SelectedLayer as IMapLineLayer;
                if (curLayer == null)
                {
                    string no_have_line_layer = KR.Get("请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!");
                    MsgBox.Show(no_have_line_layer, Msg.Warning);
                    return;
                }

                // The selection is copied to a list before any edit, so features added below are
                // not visited by this loop.
                List<IFeature> sel = curLayer.Selection.ToFeatureList();
                if (!(sel.Count > 0))
                {
                    MsgBox.Show("未选中任何元素：\r\n", Msg.Info);
                    return;
                }

                curLayer.EditMode = true;
                for (int i = 0; i < sel.Count; i++)//变量每一条被选中的线段
                {
                    IFeature selFe = sel[i];
                    // A feature whose Fid lies outside the current feature range is skipped
                    // without a message.
                    int selIndex = sel[i].Fid;
                    if (selIndex < 0 || selIndex >= curLayer.DataSet.Features.Count)
                        continue;

                    if (selFe.FeatureType == FeatureType.Line)
                    {
                        // NumPoints counts the points of all parts together. A single-part line
                        // with exactly two points has one segment and is left as it is.
                        int num_pt = selFe.NumPoints;//只有2个点的话就不用打断了；
                        if(num_pt > 2)
                        {
                            // The length of the whole line over all its parts, and the sum of each
                            // part's first segment, which the original keeps. 勘测长度 is shared out
                            // over the whole line, so every part takes its share of the same total.
                            double lenAll = 0.0;
                            double lenFirst = 0.0;
                            for (int loop2 = 0; loop2 < selFe.NumGeometries; loop2++)
                            {
                                IList<Coordinate> partPoints = selFe.GetBasicGeometryN(loop2).Coordinates;
                                for (int loop3 = 0; loop3 < partPoints.Count - 1; loop3++)
                                {
                                    double dist = GetDist(partPoints[loop3], partPoints[loop3 + 1]);
                                    lenAll += dist;
                                    if (loop3 == 0) lenFirst += dist;
                                }
                            }
                            // These record the type of the 图纸长度 and 勘测长度 columns met while
                            // building new rows, for the write-back to the original after the last
                            // part. The flags become true only if a matching column was found,
                            // which also needs at least one new feature to have been built.
                            System.Type lenType = typeof(double);
                            System.Type lenType_map = typeof(double);
                            bool useLenth = false;
                            bool useLentMap = false;
                            for (int loop2 = 0; loop2 < selFe.NumGeometries; loop2++)
                            {
                                IBasicGeometry bg = selFe.GetBasicGeometryN(loop2);
                                IList<Coordinate> arrPoint = bg.Coordinates;

                                double lenTotal = 0.0;
                                double lenTotal_map = 0.0;
                                List<double> seglineArr = new List<double>();

                                #region //统计总长
                                // The part's per-segment lengths and their total are collected
                                // first. The new features take their share of the whole line's
                                // length (lenAll) from these values.
                                for (int loop3 = 0; loop3 < arrPoint.Count - 1; loop3++)
                                {
                                    double dist = GetDist(arrPoint[loop3], arrPoint[loop3 + 1]);
                                    lenTotal += dist;
                                    seglineArr.Add(dist);
                                }
                                #endregion
                                // Starting at 1 leaves segment 0 with the original, and
                                // seglineArr[loop3] is the length of exactly the segment being
                                // copied. A part with 4 points runs loop3 = 1 and 2, which makes
                                // two new features.
                                for (int loop3 = 1; loop3 < arrPoint.Count - 1; loop3++)//从第2个点开始，倒数第2个点停止 打断
                                {
                                    IList<Coordinate> listcenter = new List<Coordinate>();
                                    Coordinate _a = arrPoint[loop3];
                                    Coordinate _b = arrPoint[loop3 + 1];
                                    Coordinate coodinate_a = new Coordinate(_a.X, _a.Y);
                                    listcenter.Add(coodinate_a);
                                    Coordinate coodinate_b = new Coordinate(_b.X, _b.Y);
                                    listcenter.Add(coodinate_b);
                                    Feature feature = new Feature(FeatureType.Line, listcenter);
                                    // Afterwards the feature's coordinate list holds exactly the
                                    // two endpoints of this segment.
                                    feature.Coordinates.Clear();
                                    feature.Coordinates.Add(coodinate_a);
                                    feature.Coordinates.Add(coodinate_b);

                                    // The row comes from the layer's own table, so it has every
                                    // column, and the loop below fills it. Names are matched with
                                    // Contains and the branches are tried in order, so a column
                                    // whose name contains both OBJECTID and FID takes the OBJECTID
                                    // branch and is left empty.
                                    feature.DataRow = curLayer.DataSet.DataTable.NewRow();//添加属性值
                                    for (int iColumn = 0; iColumn < curLayer.DataSet.DataTable.Columns.Count; iColumn++)
                                    {
                                        if (curLayer.DataSet.DataTable.Columns[iColumn].ColumnName.Contains("OBJECTID"))
                                        {//如果是OBJECTID 跳过 不要添加。

                                        }
                                        else if (curLayer.DataSet.DataTable.Columns[iColumn].ColumnName.Contains("FID"))
                                        {
                                            // maxFID ends as one more than the largest integer FID
                                            // among the existing rows. For FIDs 0 to 9 it is 10,
                                            // written as text. Values that are not integers are
                                            // ignored. If none parse to zero or more, maxFID stays
                                            // at or below 0 and the column keeps the new row's
                                            // default.
                                            int maxFID = -1;
                                            for (int iRow = 0; iRow < curLayer.DataSet.DataTable.Rows.Count ; iRow++)
                                            {
                                                int out_fid = 0;
                                                if (int.TryParse(curLayer.DataSet.Features[iRow].DataRow[iColumn].ToString(), out out_fid))
                                                {
                                                    if (maxFID < out_fid + 1) maxFID = out_fid + 1;
                                                }
                                            }
                                            if (maxFID > 0)
                                            {
                                                feature.DataRow[iColumn] = maxFID.ToString();
                                            }
                                        }
                                        else if(curLayer.DataSet.DataTable.Columns[iColumn].ColumnName.Contains("编码") &&
                                            curLayer.DataSet.DataTable.Columns[iColumn].DataType == typeof(string))
                                        {
                                            // For a string 编码 column, the new value is the
                                            // original's 编码 plus "_" and the segment index, as
                                            // "A12_1" and "A12_2". Numbering restarts at 1 in each
                                            // part.
                                            feature.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName] = 
                                                selFe.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName].ToString() + "_" + loop3.ToString();
                                        }
                                        else if (curLayer.DataSet.DataTable.Columns[iColumn].ColumnName.Contains("图纸长度"))
                                        {
                                            // The type is recorded even for a column that is
                                            // neither numeric nor string. Such a column gets no
                                            // value, but the flag still asks for the write-back.
                                            lenType = curLayer.DataSet.DataTable.Columns[iColumn].DataType;
                                            useLenth = true;

                                            if (curLayer.DataSet.DataTable.Columns[iColumn].DataType == typeof(double) ||
                                                curLayer.DataSet.DataTable.Columns[iColumn].DataType == typeof(float))
                                            {
                                                // The segment length is rounded to 3 decimals away
                                                // from zero, so 2.0005 becomes 2.001. The value is
                                                // stored as a decimal for a double or float column
                                                // and as its text for a string column.
                                                feature.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName] = Math.Round((decimal)seglineArr[loop3], 3, MidpointRounding.AwayFromZero);
                                            }
                                            else if (curLayer.DataSet.DataTable.Columns[iColumn].DataType == typeof(string))
                                            {
                                                feature.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName] = Math.Round((decimal)seglineArr[loop3], 3, MidpointRounding.AwayFromZero).ToString();
                                            }
                                        }
                                        else if (curLayer.DataSet.DataTable.Columns[iColumn].ColumnName.Contains("勘测长度") &&
                                            selFe.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName].ToString() != "")
                                        {
                                            lenType_map = curLayer.DataSet.DataTable.Columns[iColumn].DataType;
                                            useLentMap = true;
                                            // 勘测长度 is shared out in proportion to geometric
                                            // length. With segments 3 and 6 (total 9) and a
                                            // surveyed 90, the parts get 30 and 60. The value is
                                            // read from the original's row, which is still
                                            // unchanged at this point. An empty 勘测长度 is
                                            // copied as it is (the branch below).
                                            double value_map = Convert.ToDouble(selFe.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName]) * (seglineArr[loop3] / lenAll);
                                            value_map = (double)Math.Round((decimal)value_map, 3, MidpointRounding.AwayFromZero);

                                            if (curLayer.DataSet.DataTable.Columns[iColumn].DataType == typeof(double) ||
                                                curLayer.DataSet.DataTable.Columns[iColumn].DataType == typeof(float))
                                            {
                                                feature.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName] = value_map;
                                                lenTotal_map = Convert.ToDouble(selFe.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName]) * (seglineArr[loop3] / lenAll);
                                            }
                                            else if (curLayer.DataSet.DataTable.Columns[iColumn].DataType == typeof(string))
                                            {
                                                feature.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName] = value_map.ToString();
                                            }
                                        }
                                        else
                                        {
                                            // Every other column is copied as it is from the
                                            // original's row.
                                            feature.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName] =
                                                selFe.DataRow[curLayer.DataSet.DataTable.Columns[iColumn].ColumnName];
                                        }
                                    }
                                    
                                    // The new feature goes into the selected layer itself, so the
                                    // split is visible without saving to a new file.
                                    curLayer.AddFeature(feature);
                                }
                                // The original's lengths are rewritten only after the new features
                                // of every part are built, at the last part. Writing them first
                                // would make the later segments take their share of an already
                                // reduced 勘测长度. The lenAll > 0 check avoids dividing by zero on a
                                // line of zero length.
                                if (useLenth && lenAll > 0 && loop2 == selFe.NumGeometries - 1)
                                {
                                    // The original, now cut down to the first segment of each
                                    // part, gets the sum of those first-segment lengths, rounded
                                    // to 3 decimals.
                                    double value = (double)Math.Round((decimal)lenFirst, 3, MidpointRounding.AwayFromZero);
                                    if (lenType == typeof(double) || lenType == typeof(float))
                                    {
                                        selFe.DataRow["图纸长度"] = value;
                                    }
                                    else if(lenType == typeof(string))
                                    {
                                        selFe.DataRow["图纸长度"] = value.ToString();
                                    }
                                }
                                if (useLentMap && lenAll > 0 && loop2 == selFe.NumGeometries - 1)
                                {
                                    // The original keeps the first segments' share. With the
                                    // example above, that is 90 × 3 / 9 = 30.
                                    double value = Convert.ToDouble(selFe.DataRow["勘测长度"]) * (lenFirst / lenAll);
                                    value = (double)Math.Round((decimal)value, 3, MidpointRounding.AwayFromZero);
                                    if (lenType_map == typeof(double) || lenType_map == typeof(float))
                                    {
                                        selFe.DataRow["勘测长度"] = value;
                                    }
                                    else if (lenType_map == typeof(string))
                                    {
                                        selFe.DataRow["勘测长度"] = value.ToString();
                                    }
                                }

                                //移除多余点
                                // Removed by position from the part's own list: removal by value
                                // would take the first of equal points, as on a closed line.
                                for (int loop3 = arrPoint.Count - 1; loop3 >= 2; loop3--)
                                {
                                    // Walking from the end keeps the lower indices valid. With 5
                                    // points, indices 4, 3 and 2 are removed, leaving points 0 and
                                    // 1. Because arrPoint is the part's own Coordinates list, this
                                    // changes the original feature's geometry directly.
                                    arrPoint.RemoveAt(loop3);
                                }
                            }
                        }
                        
                    }
                }
                // Edit mode stays on for the whole loop of adding features and trimming
                // coordinates, and is turned off only once every selected feature is done.
                curLayer.EditMode = false;
                curLayer.UnSelectAll();
                // The check runs again because the first selected feature's Fid may no longer lie
                // in the feature range after the edits.
                if (sel[0].Fid >= 0 && sel[0].Fid < curLayer.DataSet.Features.Count)
                {
                    curLayer.Select(sel[0].Fid);
                }
                curLayer.ZoomToSelectedFeatures();
                // Dropping ShapeIndices and updating the extent and vertices keeps the cached
                // drawing data from describing the geometry as it was before trimming.
                curLayer.DataSet.ShapeIndices = null;
                curLayer.DataSet.UpdateExtent();
                curLayer.AssignFastDrawnStates();
                curLayer.DataSet.InvalidateVertices();
                curLayer.Invalidate();
                _map.Invalidate();
                Map.Refresh();
                Map.ResetBuffer();
                MsgBox.Show("转换结果保存到当前图层：\r\n", Msg.Info);
            }
            catch (System.Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// Sums the GetDist value of each consecutive coordinate pair in every part of every
        /// feature of each line layer in the map. Selection and feature type are ignored. With end
        /// false, the rounded sum and the time are stored as the session start. With end true, the
        /// end is stored, the absolute change from the start is computed, and an item is appended
        /// to the work record file.
        /// </summary>
        public void GetAllLineLayersLength(bool end)
        {
            try
            {
                if (_map == null)
                    return;
                if (_map.Layers.Count == 0)
                    return;

                // The user name is read from the loginName app setting and stored as it is, null
                // included, in both the item and the file.
                string username = ConfigurationManager.AppSettings["loginName"];
                double lenAll = 0.0;
                List<double> lenArr = new List<double>();
                for (int loop1 = 0; loop1 < _map.Layers.Count; loop1++)
                {
                    DotSpatial.Controls.MapLineLayer line_map = Map.Layers[loop1] as DotSpatial.Controls.MapLineLayer;
                    // Layers that are not MapLineLayer instances, and line layers without a
                    // FeatureSet, add nothing to the total.
                    if (line_map == null || line_map.FeatureSet == null)
                        continue;
                    double lenEach = 0.0;
                    {
                        for (int loop2 = 0; loop2 < line_map.DataSet.Features.Count; loop2++)
                        {
                            for (int loop3 = 0; loop3 < line_map.DataSet.Features[loop2].NumGeometries; loop3++)
                            {
                                IBasicGeometry bg = line_map.DataSet.Features[loop2].GetBasicGeometryN(loop3);
                                IList<Coordinate> arrPoint = bg.Coordinates;

                                for (int loop4 = 0; loop4 < arrPoint.Count - 1; loop4++)
                                {
                                    double dist = GetDist(arrPoint[loop4], arrPoint[loop4 + 1]);
                                    lenEach += dist;
                                    lenArr.Add(dist);
                                }
                            }
                        }
                    }
                    lenAll += lenEach;
                }

                string msg = "";
                if(end)
                {
                    // Start and end are rounded to 2 decimals before the difference is taken, and
                    // the difference is rounded again.
                    editEndLength = (double)Math.Round((decimal)lenAll, 2, MidpointRounding.AwayFromZero);
                    editEndTime = GetTimeStr();
                    double lenChangeAbs = Math.Abs(editEndLength - editStartLength);
                    lenChangeAbs = (double)Math.Round((decimal)lenChangeAbs, 2, MidpointRounding.AwayFromZero);
                    // Below 5000 the change is shown in 米, otherwise divided by 1000 and shown in
                    // 公里. A change of 12345.68 shows as 12.35. Math.Round with no mode here rounds
                    // half to even, unlike the decimal rounding above.
                    if (lenChangeAbs < 5000)
                    {
                        msg = "此次编辑管长：" + Math.Round(lenChangeAbs, 2).ToString() + "（米）";
                    }
                    else
                    {
                        msg = "此次编辑管长：" + Math.Round(lenChangeAbs / 1000.0, 2).ToString() + "（公里）";
                    }

                    AlbeTroWorkRecord record = new AlbeTroWorkRecord();
                    // The whole record file is read, one item is appended, and the file is written
                    // back. A null list is created first. A read or write failure is caught below,
                    // and by then the end length and time are already stored in the fields.
                    AlbeTroWorkRecord.WorkRecord cache = record.ReadRecordFile();
                    AlbeTroWorkRecord.WorkRecordItem item = new AlbeTroWorkRecord.WorkRecordItem();
                    item.startLen = editStartLength;
                    item.startTime = editStartTime;
                    item.endLen = editEndLength;
                    item.endTime = editEndTime;
                    item.username = username;
                    item.workLen = lenChangeAbs;
                    if(cache.list == null)
                    {
                        cache.list = new List<AlbeTroWorkRecord.WorkRecordItem>();
                    }
                    cache.list.Add(item);
                    cache.username = username;
                    record.WriteRecordFile(cache);

                    MsgBox.Show(KR.Get(msg + editEndTime), Msg.Info);
                }
                else
                {
                    editStartLength = (double)Math.Round((decimal)lenAll, 2, MidpointRounding.AwayFromZero);
                    editStartTime = GetTimeStr();
                    // The start message tests the unrounded sum against 5000, while
                    // editStartLength keeps the value rounded to 2 decimals.
                    if (lenAll < 5000)
                    {
                        msg = "记录起始编辑管网长度：" + Math.Round(lenAll, 2).ToString() + "（米）";
                    }
                    else
                    {
                        msg = "记录起始编辑管网长度：" + Math.Round(lenAll / 1000.0, 2).ToString() + "（公里）";
                    
                    }
                    MsgBox.Show(KR.Get(msg + editStartTime), Msg.Info);
                }

            }
            catch (System.Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// Reads the work record file and shows it in WorkRecordForm as a modal dialog. The result
        /// is not acted on. No exception is caught here, so a failed read reaches the caller.
        /// </summary>
        public void GetEditWorkHistory()
        {
            AlbeTroWorkRecord record = new AlbeTroWorkRecord();
            AlbeTroWorkRecord.WorkRecord cache = record.ReadRecordFile();
            WorkRecordForm form = new WorkRecordForm(cache);
            if (form.ShowDialog() == DialogResult.OK)
            {
            }
        }

        /// <summary>
        /// Opens ImportShapeForm for the selected layer, which must be a point, line or polygon
        /// layer. After OK, the layer's vertices and drawing state are refreshed and the map is
        /// redrawn so the imported features appear.
        /// </summary>
        public void BatchImportPointLine()
        {
            try
            {
                if (_map == null)
                    return;
                if (_map.Layers.Count == 0)
                    return;
                if (_map.Layers.SelectedLayer == null)
                {
                    string _info = KR.Get("Please select a feature layer.");
                    MessageBox.Show(null, _info, KR.Get("Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // Import is only offered for a point, line or polygon layer. Any other selected
                // layer gets the message below.
                IFeatureLayer selLayer = _map.Layers.SelectedLayer as MapPointLayer;
                if(selLayer == null)
                    selLayer = _map.Layers.SelectedLayer as MapLineLayer;
                if(selLayer == null)
                    selLayer = _map.Layers.SelectedLayer as MapPolygonLayer;
                if (selLayer == null)
                {
                    string _info = "请选择一个节点/管段/面图层。";
                    MessageBox.Show(null, _info, KR.Get("Information"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // The form gets the selected layer itself. selLayer is that same object, seen as a
                // feature layer.
                ImportShapeForm form = new ImportShapeForm(_map.Layers.SelectedLayer);
                if(form.ShowDialog() == DialogResult.OK)
                {
                    // selLayer cannot be null here, since the method returned above in that case.
                    if (selLayer != null)
                    {
                        selLayer.DataSet.InitializeVertices();
                        selLayer.DataSet.Close();
                        selLayer.AssignFastDrawnStates();
                        selLayer.DataSet.InvalidateVertices();
                        selLayer.Invalidate();
                        _map.ResetBuffer();
                        _map.Refresh();
                    }
                }
            }
            catch (System.Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// Switches the map to selection mode. It does nothing when there is no map.
        /// </summary>
        public void Select()
        {
            try
            {
                if (_map == null)
                    return;
                _map.FunctionMode = FunctionMode.Select;
            }
            catch (System.Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }
        /// <summary>
        /// Walks every layer in the map frame, nested ones included, looking for feature layers
        /// with legend text that are selected in the legend. The user is asked to confirm for each
        /// such layer in turn. On Yes, that layer's selected features are removed and the walk
        /// stops. On No, the walk goes on to the next legend-selected layer and asks again.
        /// </summary>
        public void DeleteShape()
        {
            try
            {
                bool bRefresh = false;
                if (_map == null)
                    return;
                // bSEL records that some layer was selected in the legend, and bOPSEL records that
                // a deletion took place. The final message depends on both.
                bool bOPSEL = false;
                bool bSEL = false;
                foreach (ILayer layer in DotSpatial.Controls.MapFrameExt.GetAllLayers(Map.MapFrame))
                {
                    IFeatureLayer myLayer1 = layer as IFeatureLayer;
                    if (myLayer1 == null)
                        continue;
                    if (myLayer1.LegendText == null)
                        continue;
                    if (myLayer1.IsWithinLegendSelection())
                    {
                        bSEL = true;
                        string _info = "删除并保存后不可恢复，确定要删除吗？";
                        DialogResult ret = MessageBox.Show(null, _info, KR.Get("Information"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if(ret == DialogResult.Yes)
                        {
                            bOPSEL = true;
                            // IndexMode is switched off before removing the features and is not
                            // switched back afterwards.
                            myLayer1.DataSet.IndexMode = false;
                            myLayer1.RemoveSelectedFeatures();
                            Map.Refresh();
                            Map.ResetBuffer();
                            bRefresh = true;
                            break;
                        }
                    }
                }


                // The warning is shown only when no layer is selected in the legend.
                if (!bOPSEL)
                {
                    if (!bSEL)
                        MessageBox.Show("没有选中任何图层，无法删除。");
                }
                if (bRefresh && Map != null)
                    Map.MapFrame.Invalidate();
            }
            catch (System.Exception ex)
            {
                // Errors here are shown with Msg.Status, not Msg.Error as in the other commands.
                MsgBox.Show(ex.Message, Msg.Status);
            }
        }
        /// <summary>
        /// Moves the selected features of the selected feature layer to a layer chosen in a dialog.
        /// The geometry and the attributes with matching column names are copied, and then the
        /// destination's FID column is renumbered. The originals are removed from the source only
        /// if it is selected in the legend. Exceptions are not caught in this method and reach the
        /// caller.
        /// </summary>
        public void CutShapeToOtherLayer()
        {
            IMapFeatureLayer _canCutFeatureLayer = _map.Layers.SelectedLayer as IMapFeatureLayer;
            if (_canCutFeatureLayer == null)
                return;
            IList<DotSpatial.Symbology.ILayer> mapLayers = _map.MapFrame.GetLayers();
            IList<DotSpatial.Symbology.ILayer> targetLayers = new List<DotSpatial.Symbology.ILayer>();
            for (int loop1 = 0; loop1 < mapLayers.Count; loop1++)
            {
                // The choices exclude the layer named 地名, any layer whose legend text contains 天地,
                // and any layer whose legend text equals the source's.
                if (mapLayers[loop1].LegendText != "地名" && mapLayers[loop1].LegendText.Contains("天地") == false &&
                   mapLayers[loop1].LegendText != _canCutFeatureLayer.LegendText)
                {
                    targetLayers.Add(mapLayers[loop1]);
                }

            }
            DotSpatial.Symbology.Forms.SelectLayer selForm = new DotSpatial.Symbology.Forms.SelectLayer(targetLayers);
            if (selForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The dialog's layer1 must be a feature layer. Otherwise the method ends without a
            // message.
            IFeatureLayer destinationLayer = selForm.layer1 as IFeatureLayer;
            if (destinationLayer == null)
                return;
            // Both data sets must have the same feature type. Without that check, the copied
            // geometry would not match the layer it lands in.
            if (destinationLayer.DataSet.FeatureType != _canCutFeatureLayer.DataSet.FeatureType)
            {
                MsgBox.Show(KR.Get("所选图层类型不一致"), Msg.Warning);
                return;
            }


            MsgBox.Show(KR.Get("剪切中..."), Msg.Status);
            System.Windows.Forms.Application.DoEvents();
            _shell.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            int count1 = 0;
            // The selection is captured once. listIndex keeps each feature's Fid so the same
            // features can be selected and removed from the source later.
            List<IFeature> sels = _canCutFeatureLayer.Selection.ToFeatureList();
            count1 = sels.Count;


            List<int> listIndex = new List<int>();
            for (int i = 0; i < sels.Count; i++)
            {
                listIndex.Add(sels[i].Fid);
                // A copy of the whole geometry keeps the holes of a polygon and the parts of a
                // multi-part feature apart.
                IFeature selFe = sels[i].Copy();
                // After the geometry is added, attribute values are written into the destination
                // table's last row, taken as the row of the feature just added.
                destinationLayer.DataSet.AddFeature(selFe.BasicGeometry);
                for (int iColumn = 0; iColumn < destinationLayer.DataSet.DataTable.Columns.Count; iColumn++)
                {
                    if (destinationLayer.DataSet.DataTable.Columns[iColumn].ColumnName.Contains("OBJECTID"))
                    {//如果是OBJECTID 跳过 不要添加。

                    }
                    else
                    {
                        // Columns are matched by name. A destination column with no source column
                        // of that name keeps its default, and OBJECTID columns are never written.
                        int sourceColumn = sels[i].DataRow.Table.Columns.IndexOf(destinationLayer.DataSet.DataTable.Columns[iColumn].ColumnName);
                        if (sourceColumn >= 0 && sourceColumn < sels[i].DataRow.Table.Columns.Count)
                        {
                            destinationLayer.DataSet.DataTable.Rows[destinationLayer.DataSet.DataTable.Rows.Count - 1][iColumn] =
                                                sels[i].DataRow[sourceColumn];
                        }
                    }

                }
            }
            // If the destination has no FID column, an int one is added. Then every row is
            // renumbered in table order, replacing older values. With 3 existing rows and 2 cut
            // features, FIDs become 0 to 4.
            if (!destinationLayer.DataSet.DataTable.Columns.Contains("FID"))
            {
                destinationLayer.DataSet.DataTable.Columns.Add("FID", typeof(int));
            }
            for (int iColumn = 0; iColumn < destinationLayer.DataSet.DataTable.Rows.Count; iColumn++)
            {
                destinationLayer.DataSet.DataTable.Rows[iColumn]["FID"] = iColumn;
            }
            // The extent, vertices and labels are rebuilt so the new features draw and are
            // labelled in the destination.
            destinationLayer.DataSet.UpdateExtent();
            destinationLayer.DataSet.InitializeVertices();
            if (destinationLayer.LabelLayer != null)
            {
                destinationLayer.LabelLayer.CreateLabels();
            }
            destinationLayer.AssignFastDrawnStates();
            Map.Refresh();
            Map.ResetBuffer();

            bool bRefresh = false;
            _canCutFeatureLayer.EditMode = true;
            // Removal happens only if the source layer is selected in the legend. Otherwise the
            // features stay in the source as well, so the result is a copy.
            if (_canCutFeatureLayer.IsWithinLegendSelection())
            {
                _canCutFeatureLayer.Select(listIndex);
                _canCutFeatureLayer.DataSet.IndexMode = false;
                _canCutFeatureLayer.RemoveSelectedFeatures();
                Map.Refresh();
                Map.ResetBuffer();
                bRefresh = true;
            }

            _canCutFeatureLayer.EditMode = false;
            if (bRefresh && Map != null)
                Map.MapFrame.Invalidate();

            // The same count is shown twice, once as status and once as information.
            MsgBox.Show(KR.Get("剪切元素成功，操作元素数量" + count1.ToString() + "。"), Msg.Status);
            MsgBox.Show(KR.Get("剪切元素成功，操作元素数量" + count1.ToString() + "。"), Msg.Info);
            this.Control.Cursor = System.Windows.Forms.Cursors.Default;
            _shell.Cursor = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Clears the selection in every layer of the map frame. The envelope from ClearSelection
        /// is not used.
        /// </summary>
        public void DeselectAll()
        {
            try
            {
                if (_map == null)
                    return;
                _map.MapFrame.ClearSelection(out IEnvelope _ie);
            }
            catch (System.Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }
        /// <summary>
        /// Switches the map to identify (Info) mode. It does nothing when there is no map.
        /// </summary>
        public void Identify()
        {
            try
            {
                if (_map == null)
                    return;
                _map.FunctionMode = FunctionMode.Info;
            }
            catch (System.Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }
    }
}
#pragma warning restore 1591
