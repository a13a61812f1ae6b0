/*
 * Adds grid generation, isoline and pipe-network check commands to the map view. CurvilinearGrid
 * writes the first polygon of the selected layer to gridgen.in and lets the user edit gridgen.prm.
 * It then runs gridgen.exe in the gridgen folder next to the executable's folder, reads
 * gridgen.out and saves the grid lines as a new shapefile added to the map. IsolineTest and
 * Isoline2 call AlbeTroContour.CreateIsoline on fixed inputs, while Isoline leaves the work to
 * IsolineForm. ModelChecking2 and ModelChecking look for isolated points, overlapping points,
 * overlapping lines and isolated lines and report them through Log; ModelChecking needs
 * GetLineData and IsolatedLine to fill shared lists, which it resets at the end.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Linq;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;

using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Dom;

using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Topology;
using DotSpatial.Symbology;
using DotSpatial.Serialization;

namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
        /// <summary>
        /// Writes the vertices of the first polygon in shpfilename to gridgen.in, one "X Y" line
        /// per vertex, and returns false only when an exception was caught and shown. If the
        /// shapefile yields no polygon, nothing is written and true is still returned.
        /// </summary>
        private bool createGridParameterFile(string shpfilename)
        {
            try
            {
                var shapes = WelvaFenClass.ReadPolygonFromShape(shpfilename);
                if (shapes != null && shapes.Count > 0)
                {
                    // Only the first polygon is used; any further polygons in the file are
                    // ignored.
                    WelvaFenPolygon polygon = shapes[0];

                    List<string> ls = new List<string>();
                    int count = polygon.Count;
                    // The loop ends at count - 2, so the last stored vertex of the polygon is
                    // never written.
                    for (int i = 0; i < count - 1; i++)
                    {
                        var point = polygon[i];
                        string line = point.X + " " + point.Y;
                        // Marks vertex 0 with " 1*" and three more with " 1": the last written
                        // vertex and the two around the middle of the run. Example: count 9 writes
                        // vertices 0..7, (9 - 1) / 2 = 4, so 0, 3, 4 and 7 are marked. The tests
                        // are not exclusive: with count 3, vertex 0 gets " 1* 1" and vertex 1 gets
                        // " 1 1".
                        if (i == 0) line += " 1*";
                        if (i == count - 2) line += " 1";
                        if (i == (count - 1)/2 - 1) line += " 1";
                        if (i == (count - 1)/2) line += " 1";
                        ls.Add(line);
                    }
                    if (ls.Count > 0)
                    {
                        string gridgenin = "gridgen.in";
                        // The path is the gridgen folder beside the executable's folder, the same
                        // folder CurvilinearGrid uses for gridgen.prm, the run and gridgen.out;
                        // WriteAllLines replaces any earlier gridgen.in.
                        gridgenin = Path.GetDirectoryName(Application.ExecutablePath) + "\\..\\gridgen\\" + gridgenin;
                        File.WriteAllLines(gridgenin, ls.ToArray());
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The exception is reported here, and the caller shows a second message on the
                // false result.
                MsgBox.Show(ex.Message, Msg.Error);
                return false;
            }
        }

        /// <summary>
        /// Builds a curvilinear grid for the selected polygon layer: saved file check, gridgen.in,
        /// parameter dialog, external gridgen.exe run, parsing of gridgen.out into row and column
        /// polylines, and a new "_Grid" shapefile added to the map. Every return inside try passes
        /// through finally, which restores the default cursor.
        /// </summary>
        public void CurvilinearGrid()
        {
            bool rt = false;
            try
            {
                if (_map == null)
                    return;
                if (_map.Layers.SelectedLayer == null)
                {
                    MsgBox.Show(KR.Get("Select a layer before operation."), Msg.Info);
                    return;
                }
                Control.Cursor = Cursors.WaitCursor;
                // DoEvents lets the wait cursor show before the long work starts on the UI thread.
                Application.DoEvents();

                IMapLayer ml = _map.Layers.SelectedLayer;
                FeatureLayer fl = ml as FeatureLayer;
                // A selected layer that is not a FeatureLayer ends the method with no message.
                if (fl != null)
                {
                    if (fl.FeatureSet.FeatureType != FeatureType.Polygon)
                    {
                        MsgBox.Show("当前文件不是多边形的Shape文件!", Msg.Error);
                        return;
                    }

                    // The file on disk is needed because createGridParameterFile rereads the
                    // polygon from it, and the output is named after it; edits not saved to the
                    // file are not seen.
                    string path = fl.DataSet.Filename;
                    if (path == null)
                    {
                        MsgBox.Show("请先存盘Save layer firstly", Msg.Error);
                        return;
                    }
                    if (!File.Exists(path))
                    {
                        MsgBox.Show(KR.Get("File not exist.") + "\r\n" + path, Msg.Error);
                        return;
                    }

                    // After a failure here, the message is shown and the run stops, so the
                    // generator never reads a gridgen.in left from an earlier run.
                    rt = createGridParameterFile(path);
                    if (!rt)
                    {
                        MsgBox.Show("Pa", Msg.Error);
                        return;
                    }

                    GridGenForm gridForm = new GridGenForm();
                    string prm = "gridgen.prm";
                    prm = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\..\\gridgen\\gridgen.prm";
                    gridForm.PrmFile = prm;
                    // The form gets the full path of gridgen.prm; any result other than OK stops
                    // before gridgen runs.
                    if (gridForm.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    string cmd = "grid.bat";
                    // Both are named from the working directory (the gridgen folder, below): a full
                    // path with a space in it would split the command line.
                    cmd = "gridgen.exe gridgen.prm";
                    Control.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    string ppath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\..\\gridgen\\";
                    string error = string.Empty;
                    // The command runs with ppath as working directory. A return of 1 counts as
                    // failure and shows the command with its error text; any other value goes on
                    // to read the output.
                    int nc = Helper.RunCommand(cmd, out error, ppath);
                    if (nc == 1)
                    {
                        MsgBox.Show(cmd + "\r\n" + error, Msg.Error);
                        return;
                    }
                    Control.Cursor = Cursors.WaitCursor;
                    Application.DoEvents();
                    string gridgenout = "gridgen.out";
                    gridgenout = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\..\\gridgen\\" + gridgenout;
                    // Without gridgen.out there is nothing to parse, so the run stops with a
                    // message.
                    if (!File.Exists(gridgenout))
                    {
                        MsgBox.Show("Grid output file not exist.", Msg.Error);
                        return;
                    }
                    string[] grids = File.ReadAllLines(gridgenout);
                    if (grids != null && grids.Length > 0)
                    {
                        List<WelvaFenLine> lines = new List<WelvaFenLine>();
                        // The header is split on single spaces: token 1 gives c1 (points in each
                        // row) and token 3 gives c2 (number of rows). Consecutive spaces produce
                        // empty tokens and shift these indexes, so the header must use single
                        // spaces.
                        string line1 = grids[0];
                        string[] line1_subs = line1.Split(new char[] { ' ' });
                        int c1 = Convert.ToInt32(line1_subs[1]);
                        int c2 = Convert.ToInt32(line1_subs[3]);
                        for (int i = 0; i < c2; i++)
                        {
                            WelvaFenLine line = new WelvaFenLine();
                            lines.Add(line);
                            for (int j = 0; j < c1; j++)
                            {
                                int c = i * c1 + j + 1;
                                if (c < grids.Length)
                                {
                                    string l = grids[c];
                                    string[] l_subs = l.Split(new char[] { ' ' });
                                    double x = Convert.ToDouble(l_subs[0]);
                                    double y = Convert.ToDouble(l_subs[1]);
                                    line.Add(new WelvaFenPoint((c - 1).ToString(), x, y, 0));
                                }
                            }
                        }
                        for (int j = 0; j < c1; j++)
                        {
                            WelvaFenLine line = new WelvaFenLine();
                            lines.Add(line);
                            for (int i = 0; i < c2; i++)
                            {
                                int c = i * c1 + j + 1;
                                if (c < grids.Length)
                                {
                                    string l = grids[c];
                                    string[] l_subs = l.Split(new char[] { ' ' });
                                    double x = Convert.ToDouble(l_subs[0]);
                                    double y = Convert.ToDouble(l_subs[1]);
                                    line.Add(new WelvaFenPoint((c - 1).ToString(), x, y, 0));
                                }
                            }
                        }
                        if (lines.Count > 0)
                        {
                            string epsg = string.Empty;
                            string error2 = string.Empty;
                            // The result goes beside the source file as <name>_Grid.shp with an
                            // empty EPSG string; its projection comes only from the .prj copy
                            // below.
                            string spath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + "_Grid.shp");
                            rt = WelvaFenClass.Line2Shape(spath, epsg, lines, ref error2);
                            string oprj = Path.ChangeExtension(path, ".prj");
                            string nprj = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + "_Grid.prj");
                            // The .prj copy overwrites any existing one and happens whether or not
                            // Line2Shape succeeded; the layer is added to the map only when it
                            // did.
                            if (File.Exists(oprj))
                                File.Copy(oprj, nprj, true);

                            if (rt)
                            {
                                AddShapeFile(spath);
                                SelectLegendAddedItem();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
            finally
            {
                Control.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs CreateIsoline on fixed shapefile and CSV paths, on a 100 by 100 grid, with 13
        /// contour levels from -20 to 40 in steps of 5. Its return value is not used, and nothing
        /// is added to the map here.
        /// </summary>
        public void IsolineTest()
        {
            try
            {
                if (_map == null)
				    return;

                Control.Cursor = Cursors.WaitCursor;

                AlbeTroContour ic = new AlbeTroContour();

                string shp = @"D:\DhiShape\北京水系\mian.shp";
                string csv = @"D:\DhiShape\北京水系\mian.csv";
                int xCount = 100;
                int yCount = 100;

                double orgx = 40;
                double orgy = 0;
                double dstx = 140;
                double dsty = 60;

                // These four bounds replace the extent set just above, so only they reach
                // CreateIsoline.
                orgx = 115.960491823973;
                dstx = 116.723783717181;
                dsty = 40.1782354230415;
                orgy = 39.7397850974059;

                double[] isolines = {-20, -15, -10, -5, 0, 5, 10, 15, 20, 25, 30, 35, 40};
                bool bret = ic.CreateIsoline(shp, csv, xCount, yCount, orgx, orgy, dstx, dsty, isolines);

                Control.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// IsolineForm gets this view and the map and does all the work; nothing happens after the
        /// dialog closes, whatever its result.
        /// </summary>
        public void Isoline()
        {
            try
            {
                IsolineForm f = new IsolineForm(this, _map);
                if (f.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// Makes the same CreateIsoline call as IsolineTest, but with other fixed input files and
        /// the extent x 40..140, y 0..60 used as set.
        /// </summary>
        public void Isoline2()
        {
            try
            {
                if (_map == null)
                    return;
                
                Control.Cursor = Cursors.WaitCursor;

                AlbeTroContour ic = new AlbeTroContour();

                string shp = @"d:\PipeGIS\albetro\shape\china\china.shp";
                string csv = @"d:\PipeGIS\src\Libraries\wContour\Temp_2010101420.csv";
                int xCount = 100;
                int yCount = 100;
                double orgx = 40;
                double orgy = 0;
                double dstx = 140;
                double dsty = 60;
                double[] isolines = { -20, -15, -10, -5, 0, 5, 10, 15, 20, 25, 30, 35, 40 };
                bool bret = ic.CreateIsoline(shp, csv, xCount, yCount, orgx, orgy, dstx, dsty, isolines);

                Control.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// Asks the user for one point layer and one line layer, then logs every point that is not
        /// at the first or last coordinate of any line in the line layer, with its attribute names
        /// and values.
        /// </summary>
        public void ModelChecking2()
        {
            try
            {
                if (Map == null)
                    return;

                int k = 0;

                SelectLayerForm f = new SelectLayerForm();
                f.pointCheckedListBox.Items.Clear();
                f.lineCheckedListBox.Items.Clear();

                // The tables map legend text back to the layer picked in the dialog. Two layers
                // with the same legend text make Add throw, which the catch at the end shows as a
                // message.
                Hashtable hPoints = new Hashtable();
                Hashtable hLines = new Hashtable();

                for (int i = 0; i < Map.Layers.Count; i++)
                {
                    MapPointLayer pl = Map.Layers[i] as MapPointLayer;
                    if (pl != null)
                    {
                        // continue skips the line-layer test too; a layer cast to MapPointLayer is
                        // not also handled as a line layer here.
                        if (pl.FeatureSet == null)
                            continue;

                        string text = pl.LegendText;
                        if (!string.IsNullOrEmpty(text))
                        {
                            f.pointCheckedListBox.Items.Add(text);
                            hPoints.Add(text, pl);
                            k++;
                        }
                    }

                    MapLineLayer ll = Map.Layers[i] as MapLineLayer;
                    if (ll != null)
                    {
                        if (ll.FeatureSet == null)
                            continue;

                        string text = ll.LegendText;
                        if (!string.IsNullOrEmpty(text))
                        {
                            f.lineCheckedListBox.Items.Add(text);
                            hLines.Add(text, ll);
                            k++;
                        }
                    }
                }

                // k counts point and line layers together, so two point layers and no line layer
                // still pass; the checks below then require exactly one checked item in each list.
                if (k < 2)
                {
                    MsgBox.Show("请添加点和线图层到地图。", Msg.Warning);
                    return;
                }

                if (f.ShowDialog() != DialogResult.OK)
                    return;

                // Check Point Layer
                int count = 0;
                string selectedPointLayer = string.Empty;
                // If several items are checked, count exceeds 1 and the check stops;
                // selectedPointLayer then holds only the last checked item.
                for (int i = 0; i < f.pointCheckedListBox.Items.Count; i++)
                {
                    if (f.pointCheckedListBox.GetItemCheckState(i) == CheckState.Checked)
                    {
                        selectedPointLayer = f.pointCheckedListBox.Items[i].ToString();
                        count++;
                    }
                }
                if (count != 1)
                {
                    MsgBox.Show("请选中一个点状图层!", Msg.Warning);
                    return;
                }

                // Check Line Layer
                count = 0;
                string selectedLineLayer = string.Empty;
                for (int i = 0; i < f.lineCheckedListBox.Items.Count; i++)
                {
                    if (f.lineCheckedListBox.GetItemCheckState(i) == CheckState.Checked)
                    {
                        selectedLineLayer = f.lineCheckedListBox.Items[i].ToString();
                        count++;
                    }
                }
                if (count != 1)
                {
                    MsgBox.Show("请选中一个线状图层!", Msg.Warning);
                    return;
                }

                WorkbenchSingleton.Workbench.GetPad(typeof(CompilerMessageView)).BringPadToFront();

                // Point 孤立
                Log("管线孤立点检查:");
                int itemc = 0;
                MapPointLayer pointLayer = hPoints[selectedPointLayer] as MapPointLayer;
                if (pointLayer != null)
                {
                    if (pointLayer.FeatureSet != null)
                    {
                        IFeatureSet fs = pointLayer.FeatureSet;
                        DataColumn[] cs = fs.GetColumns();
                        if (fs.FeatureType == FeatureType.Point || fs.FeatureType == FeatureType.MultiPoint)
                        {
                            // Only the first coordinate of each feature's first geometry is
                            // tested, so further parts of a MultiPoint are ignored.
                            for (int j = 0; j < fs.Features.Count; j++)
                            {
                                DataRow dr = fs.Features[j].DataRow;
                                IBasicGeometry pt = fs.Features[j].GetBasicGeometryN(0);
                                // A point with no coordinates ends the whole check with return, so
                                // the final summary line is never logged.
                                if (pt.Coordinates.Count < 1)
                                {
                                    Log("找到无效点：" + j);
                                    return;
                                }
                                Coordinate p = pt.Coordinates[0];

                                bool connected = false;
                                // The line layer is looked up again for every point, and all line
                                // features are scanned, so the work grows with points times lines.
                                // If the layer is not FeatureType.Line, no point can be connected
                                // and every point is reported as isolated.
                                MapLineLayer lineLayer = hLines[selectedLineLayer] as MapLineLayer;
                                if (lineLayer != null)
                                {
                                    if (lineLayer.FeatureSet != null)
                                    {
                                        if (lineLayer.FeatureSet.FeatureType == FeatureType.Line)
                                        {
                                            IFeatureSet ls = lineLayer.FeatureSet;
                                            DataColumn[] c2 = fs.GetColumns();
                                            for (int k2 = 0; k2 < ls.Features.Count; k2++)
                                            {
                                                DataRow dr2 = ls.Features[k2].DataRow;
                                                IBasicGeometry line = ls.Features[k2].GetBasicGeometryN(0);
                                                // One line with fewer than two coordinates stops the
                                                // whole check, including the points not yet tested.
                                                if (line.Coordinates.Count < 2)
                                                {
                                                    Log("找到无效线段：" + k2);
                                                    return;
                                                }
                                                Coordinate start = line.Coordinates[0];
                                                Coordinate end = line.Coordinates[line.Coordinates.Count - 1];
                                                // A point counts as connected only when Equal
                                                // matches it to a line's first or last coordinate; a
                                                // point on an interior vertex is still reported as
                                                // isolated.
                                                if (Equal(p, start) || Equal(p, end))
                                                {
                                                    connected = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (!connected)
                                {
                                    ++itemc;
                                    Log("" + itemc + "\t孤立点 " + j);

                                    string log1 = string.Empty;
                                    string log2 = string.Empty;
                                    // Column names and the row's values are each joined with "|",
                                    // with a trailing "|", and logged as one line each.
                                    foreach (var c in cs) log1 += c.ColumnName + "|";
                                    foreach (var val in dr.ItemArray) log2 += val.ToString() + "|";
                                    Log(log1);
                                    Log(log2);
                                }
                            }
                        }
                    }
                }
                Log("管线孤立点检查完成，发现孤立点个数：" + itemc);
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// Runs three checks on the selected layer: overlapping points, overlapping lines and
        /// isolated lines. Each logs its findings with attribute rows and then a summary.
        /// </summary>
        public void ModelChecking()
        {
            try
            {
                if (Map == null)
                    return;

                if (Map.Layers.SelectedLayer == null)
                {
                    MsgBox.Show("请先选中一个矢量（点线面）图层。", Msg.Warning);
                    return;
                }

                WorkbenchSingleton.Workbench.GetPad(typeof(CompilerMessageView)).BringPadToFront();

                // Check OverlappedPoint
                Log("管线重叠点检查:");
                int c = 0;
                // Each check casts the selected layer itself. A point layer runs only the point
                // check and a line layer only the two line checks; the checks that do not apply
                // find nothing and log their "normal" line.
                MapPointLayer pointLayer = Map.Layers.SelectedLayer as MapPointLayer;
                if (pointLayer != null)
                {
                    if (pointLayer.FeatureSet != null)
                    {
                        IFeatureSet fs = pointLayer.FeatureSet;
                        DataColumn[] cs = fs.GetColumns();
                        if (fs.FeatureType == FeatureType.Point || fs.FeatureType == FeatureType.MultiPoint)
                        {
                            for (int i = 0; i < fs.Features.Count; i++)
                            {
                                DataRow dr1 = fs.Features[i].DataRow;
                                IBasicGeometry pt = fs.Features[i].GetBasicGeometryN(0);
                                // An invalid point returns at once, which skips the remaining
                                // checks and the list reset at the end.
                                if (pt.Coordinates.Count < 1)
                                {
                                    Log("找到无效点：" + i);
                                    return;
                                }
                                Coordinate p1 = pt.Coordinates[0];

                                // j starts at i + 1, so each pair is compared once. Three points
                                // at one place give pairs 0-1, 0-2 and 1-2 and c = 3, so c counts
                                // pairs, not points.
                                for (int j = i + 1; j < fs.Features.Count; j++)
                                {
                                    DataRow dr2 = fs.Features[j].DataRow;
                                    IBasicGeometry pt2 = fs.Features[j].GetBasicGeometryN(0);
                                    if (pt2.Coordinates.Count < 1)
                                    {
                                        Log("找到无效点：" + j);
                                        return;
                                    }

                                    Coordinate p2 = pt2.Coordinates[0];
                                    if (Equal(p1, p2))
                                    {
                                        ++c;
                                        Log("" + c + "\t发现 " + i + " - " + j);
                                        string log1 = string.Empty;
                                        string log2 = string.Empty;
                                        string log3 = string.Empty;
                                        foreach (var log in cs) log1 += log.ColumnName + "|";
                                        foreach (var log in dr1.ItemArray) log2 += log.ToString() + "|";
                                        foreach (var log in dr2.ItemArray) log3 += log.ToString() + "|";
                                        Log(log1);
                                        Log(log2);
                                        Log(log3);
                                    }
                                }
                            }
                        }
                    }
                }
                if (c == 0)
                {
                    Log("正常，没有发现重叠点。");
                }
                else
                {
                    Log("管线重叠点检查，找到重叠点：" + c);
                }

                // Check OverlappedLine
                Log("\r\n管线重叠线检查:");
                int overLineCount = 0;
                MapLineLayer lineLayer = Map.Layers.SelectedLayer as MapLineLayer;
                if (lineLayer != null)
                {
                    if (lineLayer.FeatureSet != null)
                    {
                        // Only FeatureType.Line layers are checked; any other line feature type
                        // skips both line checks.
                        if (lineLayer.FeatureSet.FeatureType == FeatureType.Line)
                        {
                            IFeatureSet fs = lineLayer.FeatureSet;
                            DataColumn[] cs = fs.GetColumns();
                            for (int i = 0; i < fs.Features.Count; i++)
                            {
                                DataRow dr1 = fs.Features[i].DataRow;
                                IBasicGeometry line = fs.Features[i].GetBasicGeometryN(0);
                                if (line.Coordinates.Count < 2)
                                {
                                    Log("找到无效线段：" + i);
                                    return;
                                }

                                Coordinate start = line.Coordinates[0];
                                Coordinate end = line.Coordinates[line.Coordinates.Count - 1];
                                for (int j = i + 1; j < fs.Features.Count; j++)
                                {
                                    DataRow dr2 = fs.Features[j].DataRow;
                                    IBasicGeometry line2 = fs.Features[j].GetBasicGeometryN(0);
                                    if (line2.Coordinates.Count < 2)
                                    {
                                        Log("找到无效线段：" + j);
                                        return;
                                    }

                                    Coordinate start2 = line2.Coordinates[0];
                                    Coordinate end2 = line2.Coordinates[line2.Coordinates.Count - 1];

                                    // Only end points are compared, in the same or reversed order:
                                    // A from P to Q and B from Q to P match by the second clause.
                                    // Lines whose interior vertices differ still count as
                                    // overlapping.
                                    if (   (Equal(start, start2) && Equal(end, end2))
                                        || (Equal(start, end2)   && Equal(end, start2)) )
                                    {
                                        ++overLineCount;
                                        Log("\t发现 " + i + " - " + j);
                                        string log1 = string.Empty;
                                        string log2 = string.Empty;
                                        string log3 = string.Empty;
                                        foreach (var log in cs) log1 += log.ColumnName + "|";
                                        foreach (var log in dr1.ItemArray) log2 += log.ToString() + "|";
                                        foreach (var log in dr2.ItemArray) log3 += log.ToString() + "|";
                                        Log(log1);
                                        Log(log2);
                                        Log(log3);
                                    }
                                }
                            }
                        }
                    }
                }
                if (overLineCount == 0)
                {
                    Log("正常，没有发现重叠线。");
                }
                else
                {
                    Log("管线重叠线检查，找到重叠线：" + overLineCount);
                }

                // Check IsolatedLine
                Log("\r\n管线孤立线检查:");
                int ic = 0;
                MapLineLayer layer = Map.Layers.SelectedLayer as MapLineLayer;
                if (layer != null)
                {
                    if (layer.FeatureSet != null)
                    {
                        if (layer.FeatureSet.FeatureType == FeatureType.Line)
                        {
                            IFeatureSet fs = layer.FeatureSet;
                            DataColumn[] cs = fs.GetColumns();

                            // GetLineData and IsolatedLine fill the instance list isolatedLines
                            // that is read below.
                            GetLineData(fs);
                            IsolatedLine();

                            // ic is the number of features IsolatedLine left in isolatedLines.
                            // log2 is never filled, so an empty entry is logged between the names
                            // and the values.
                            ic = isolatedLines.Count;
                            foreach (var f in isolatedLines)
                            {
                                var dr = f.DataRow;
                                string log1 = string.Empty;
                                string log2 = string.Empty;
                                string log3 = string.Empty;
                                foreach (var log in cs) log1 += log.ColumnName + "|";
                                foreach (var val in dr.ItemArray) log3 += val.ToString() + "|";
                                Log(log1);
                                Log(log2);
                                Log(log3);
                            }
                        }
                    }
                }
                if (ic == 0)
                {
                    Log("正常，没有发现孤立线。");
                }
                else
                {
                    Log("管线孤立线检查，找到孤立线：" + ic);
                }

                // Replaces the three shared lists with empty ones. This point is reached only when
                // all checks finish without an early return or an exception.
                remainingLines = new List<IFeature>();
                connectedLines = new List<IFeature>();
                isolatedLines = new List<IFeature>();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }
	}
}
