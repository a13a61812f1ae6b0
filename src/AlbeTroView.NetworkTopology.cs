/*
 * Network-topology tools for the map view: they find duplicate point or line features and can
 * delete all but one in each group. They also fill a line layer's upstream and downstream node
 * columns from the codes of points at its ends, sort line features into touching groups and
 * isolated lines, measure the distance between two WKT geometries, and insert a clicked point as a
 * new vertex on the nearest line. The duplicate checks put every feature's coordinates in the same
 * direction before grouping, so a line drawn backwards matches its twin. The isolation walk shares
 * lists with its helpers: GetLineData fills remainingLines, then IsolatedLine empties it through
 * GetLine, which fills connectedLines, isolatedLines and linesToVisit. Adding a vertex takes two
 * calls in order: AddPointToLine arms the mode and zeroes AddPointToLineX/Y, and
 * AddPointToLineExecute uses those coordinates once they are set, edits the line and clears them.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;
using System.ComponentModel.Design;
using System.Windows.Forms;

using AlbeTro;
using AlbeTro.WelvaFen;


using ICSharpCode.Core;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Serialization;
using DotSpatial.Symbology;
using DotSpatial.Symbology.Forms;
using DotSpatial.Topology;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Microsoft.VisualBasic;

using DotSpatial.Plugins.ShapeEditor;
using System.IO.Compression;

namespace AlbeTro
{
    // 实现视图显示
    public partial class AlbeTroView : AbstractViewContent
    {
        #region "Check duplicate point or line feature"
        /// <summary>
        /// Shows DupCheckOptionForm for the layer's columns. If it is confirmed, features are
        /// grouped by the Code each stDupFeatureCode holds after its ToString call, and the members
        /// of every group with more than one feature are selected. When isDeleted is set, all but
        /// one feature per group are removed. The outcome is reported in message boxes.
        /// </summary>
        private void DuplicateLinePoint(FeatureLayer fl)
        {
            FeatureLayer flayer = fl;
            // These casts leave flayer pointing at the same object as fl, so a layer of any other
            // FeatureLayer type passes through unchanged.
            if (fl.GetType().Name == "MapLineLayer")
            {
                flayer = fl as DotSpatial.Controls.MapLineLayer;
            }
            if (fl.GetType().Name == "MapPointLayer")
            {
                flayer = fl as DotSpatial.Controls.MapPointLayer;
            }
            int DuplicateCount = 0;
            // Clearing the selection first means the later Select shows only the duplicates found
            // in this run.
            flayer.UnSelectAll();
            List<int> RelativeIndex = new List<int>();
            IFeatureSet  fs = flayer.FeatureSet;
            DataColumn[] columns = fs.GetColumns();
            AlbeTro.WelvaFen.DupCheckOptionForm f = new AlbeTro.WelvaFen.DupCheckOptionForm(columns);
            {
                f.StartPosition = FormStartPosition.CenterScreen;
                f.ShowDialog();
                // If isOK is false (the dialog was cancelled), the method ends with no selection
                // and no message.
                if (!f.isOK)
                {
                }
                else
                {
                    #region "check duplicate"
                    List<stDupFeatureCode> lstDFC = new List<stDupFeatureCode>();
                    for (int i = 0; i < fs.Features.Count; i++)
                    {
                        stDupFeatureCode df = new stDupFeatureCode();
                        df.CmpColumns = f.CmpColumns;
                        df.Points = new List<Coordinate>();
                        // Every vertex is copied into a new list, so reversing df.Points below
                        // leaves the feature's own geometry untouched.
                        for (int j = 0; j < fs.Features[i].NumPoints; j++)
                        {
                            Coordinate c = new Coordinate(fs.Features[i].BasicGeometry.Coordinates[j]);
                            df.Points.Add(c);
                        }
                        // Puts each multi-vertex feature in one direction: smaller X first, or
                        // smaller Y first when X is equal. A line and the same line drawn
                        // backwards then get the same point order. For example (5,1)->(2,3)
                        // becomes (2,3)->(5,1), and (2,4)->(2,1) is reversed on Y.
                        if (df.Points.Count > 1)
                        {
                            if (df.Points[0].X > df.Points[df.Points.Count - 1].X)
                            {
                                df.Points.Reverse();
                            }
                            else if (df.Points[0].X == df.Points[df.Points.Count - 1].X)
                            {
                                if (df.Points[0].Y > df.Points[df.Points.Count - 1].Y)
                                {
                                    df.Points.Reverse();
                                }
                            }
                        }
                        // ToString is called for its effect on df, and its return value is
                        // discarded. It gets the feature and the dialog's ignoreMidPoint flag. The
                        // grouping below keys only on df.Code.
                        df.ToString(fs.Features[i], f.ignoreMidPoint);
                        df.Index = i;
                        lstDFC.Add(df);
                    }

                    // LINQ grouping keeps source order inside each group, and lstDFC is in feature
                    // order, so each group's members come in ascending index.
                    var selectedIndex = from g in lstDFC
                                        group g by g.Code into grp
                                        select grp;
                    foreach (var item in selectedIndex)
                    {
                        int cnt = item.Count();
                        if (cnt > 1)
                        {
                            // With deletion on, the group's last member, the one with the highest
                            // index, is left out of RelativeIndex and is not removed. For example,
                            // a group with indices 4, 7 and 9 adds 4 and 7 and keeps 9. Without
                            // deletion all three are selected.
                            int  endidx= cnt;
                            if (f.isDeleted)
                            {
                                endidx = cnt - 1;   //未被删除的有一个
                            }
                            for (int i = 0; i < endidx; i++)
                                RelativeIndex.Add(item.ElementAt(i).Index);
                            DuplicateCount++;
                        }
                        // DuplicateCount counts groups, not features, so DupNumber caps how many
                        // duplicate groups are gathered before the scan stops; -1 gathers them all.
                        if (f.DupNumber >= 0 && DuplicateCount >= f.DupNumber)
                            break;
                    }
                    // Select runs before the empty check, so the found features are already
                    // highlighted while the messages show.
                    flayer.Select(RelativeIndex);
                    if (RelativeIndex.Count <= 0)
                    {
                        MsgBox.Show(KR.Get("未找到重复元素！"), Msg.Info);
                        return;
                    }
                    else
                    {
                        // This message reports the number of groups, while the deletion message
                        // below reports features; one group of three with deletion on gives 1 and
                        // then 2.
                        string s1 = "找到" + DuplicateCount.ToString() + "个重复元素！";
                        MsgBox.Show(KR.Get(s1), Msg.Info);
                        if (f.isDeleted)
                        {
                            // IndexMode is cleared on the data set shared by fl and flayer before
                            // removal. The calls after the removal recompute vertices and extent
                            // and redraw the layer, its frame and the map, so the removed features
                            // disappear.
                            fl.DataSet.IndexMode = false;
                            flayer.RemoveSelectedFeatures();
                            flayer.DataSet.InvalidateVertices();
                            flayer.DataSet.UpdateExtent();
                            flayer.Invalidate();
                            flayer.MapFrame.Invalidate();
                            _map.Invalidate();

                            string s2 = "删除" + RelativeIndex.Count.ToString() + "个重复元素成功！";
                            MsgBox.Show(KR.Get(s2), Msg.Info);
                        }
                    }
                    #endregion
                }
            }
        }
        
        /// <summary>
        /// Point-layer variant: it rejects feature types other than points and builds codes the
        /// same way, with ignoreMidPoint off and no compare columns set. It collects every member
        /// of each duplicate group and selects them once ten groups are counted.
        /// </summary>
        private void DuplicatePoint(MapPointLayer layer)
        {
            int DuplicateCount = 0;
            layer.UnSelectAll();
            List<int> RelativeIndex = new List<int>();
            IFeatureSet  fs = layer.FeatureSet;
            DataColumn[] columns = fs.GetColumns();

            // Only Point and MultiPoint feature sets pass; any other type gets a warning and
            // nothing is selected.
            if (fs.FeatureType != DotSpatial.Topology.FeatureType.Point && fs.FeatureType != DotSpatial.Topology.FeatureType.MultiPoint)
            {
                MsgBox.Show(KR.Get("'点'图层元素类型错误!"), Msg.Warning);
                return;
            }

            #region "check duplicate"
            List<stDupFeatureCode> lstDFC = new List<stDupFeatureCode>();
            for (int i = 0; i < fs.Features.Count; i++)
            {
                stDupFeatureCode df = new stDupFeatureCode();
                df.Points = new List<Coordinate>();
                for (int j = 0; j < fs.Features[i].NumPoints; j++)
                {
                    Coordinate c = new Coordinate(fs.Features[i].BasicGeometry.Coordinates[j]);
                    df.Points.Add(c);
                }
                if (df.Points.Count > 1)
                {
                    if (df.Points[0].X > df.Points[df.Points.Count - 1].X)
                    {
                        df.Points.Reverse();
                    }
                    else if (df.Points[0].X == df.Points[df.Points.Count - 1].X)
                    {
                        if (df.Points[0].Y > df.Points[df.Points.Count - 1].Y)
                        {
                            df.Points.Reverse();
                        }
                    }
                }
                df.ToString(fs.Features[i], false);
                df.Index = i;
                lstDFC.Add(df);
            }

            var selectedIndex = from g in lstDFC
                                group g by g.Code into grp
                                select grp;
            foreach (var item in selectedIndex)
            {
                int cnt = item.Count();
                if (cnt > 1)
                {
                    // Unlike DuplicateLinePoint, every member of the group is collected here and
                    // none is kept aside.
                    for (int i = 0; i < cnt; i++)
                        RelativeIndex.Add(item.ElementAt(i).Index);
                    DuplicateCount++;
                }
                // The selection is applied as soon as the tenth group is counted, and then the
                // scan ends.
                if (DuplicateCount >= 10)
                {
                    layer.Select(RelativeIndex);
                    break;
                }
            }

            #endregion
        }

        /// <summary>
        /// Builds the lookup key used by SetUpDownNodes, with both ordinates fixed to twelve
        /// decimals. For example (1.5, 2) becomes "Point(1.500000000000, 2.000000000000)", so two
        /// coordinates match only when they are equal after that rounding.
        /// </summary>
        private string  CoordToString(Coordinate c)
        {
            string s = "Point(" + c.X.ToString("F12");
            s += ", " +  c.Y.ToString("F12");
            s += ")";
            return s;
        }

        /// <summary>
        /// Fills the selected line layer's upstream and downstream node columns with the codes of
        /// point features that lie exactly at each line's first and last coordinate. The match uses
        /// CoordToString keys gathered from every point layer in the map frame.
        /// </summary>
        public  void  SetUpDownNodes()
        {
            MapLineLayer flineLayer = Map.Layers.SelectedLayer as DotSpatial.Controls.MapLineLayer;
            if (flineLayer == null)
            {
                MsgBox.Show(KR.Get("请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!"), Msg.Warning);
                return;
            }
            
            //获取所有点图层
            IList<ILayer> allLayers =_map.MapFrame.GetLayers();
            // Maps a coordinate key to the code value of the point found there.
            Dictionary<string, string> selectTable = new Dictionary<string, string>();

            IList<ILayer> pointLayers = new List<ILayer>();
            foreach (var item in allLayers)
            {
                MapPointLayer lp = item as MapPointLayer;
                if (lp == null)
                    continue;

                //查找'字段编码'索引
                int idxc = -1;
                // The loop does not stop at the first hit, so when several column names contain
                // "编码" the last one is used; point layers with none are skipped.
                for( int i =0; i<lp.DataSet.DataTable.Columns.Count; i++)
                {
                    if (lp.DataSet.DataTable.Columns[i].ColumnName.Contains("编码"))
                    {
                        idxc = i;
                    }
                }
                if (idxc < 0)
                {
                    continue;
                }

                // Row i of the DataTable is read as the attribute row of feature i. Only each
                // point feature's first coordinate is used as its key.
                for (int i = 0; i < lp.DataSet.Features.Count; i++)
                {
                    if (lp.DataSet.Features[i].NumPoints > 0)
                    {
                        Coordinate c = new Coordinate(lp.DataSet.Features[i].BasicGeometry.Coordinates[0]);
                        string v = lp.DataSet.DataTable.Rows[i][idxc].ToString();
                        string idx = CoordToString(c);
                        // When two points share a key, the first one met, in layer order and then
                        // feature order, keeps its code.
                        if (!selectTable.Keys.Contains(idx))
                        {
                            selectTable.Add(idx, v);
                        }
                    }
                }
            }

            int cnt = selectTable.Keys.Count;
            
           
            int idx1 = -1;
            int idx2 = -1;
            // As with the point layers, the last matching column name wins. A missing column
            // leaves its index at -1, and that side is not written.
            for (int i = 0; i < flineLayer.DataSet.DataTable.Columns.Count; i++)
            {
                if (flineLayer.DataSet.DataTable.Columns[i].ColumnName.Contains("上游节点"))
                    idx1 = i;
                if (flineLayer.DataSet.DataTable.Columns[i].ColumnName.Contains("下游节点"))
                    idx2 = i;
            }

    
            // Each run rewrites both columns, and an end with no point on it gets an empty string.
            // For example, a line from (0,0) to (3,4) with a coded point only at (3,4) gets that
            // code as its downstream node and "" upstream.
            for (int i = 0; i < flineLayer.DataSet.Features.Count; i++)
            {
                
                int nums = flineLayer.DataSet.Features[i].NumPoints;

                if (idx1 >= 0)
                {
                    string t = CoordToString(flineLayer.DataSet.Features[i].BasicGeometry.Coordinates[0]);
                    if (selectTable.Keys.Contains(t))
                        flineLayer.DataSet.DataTable.Rows[i][idx1] = selectTable[t];
                    else
                         flineLayer.DataSet.DataTable.Rows[i][idx1] = "";
                }

                if (idx2 >= 0)
                {
                    // nums - 1 is the index of the line's last vertex, its downstream end.
                    string t = CoordToString(flineLayer.DataSet.Features[i].BasicGeometry.Coordinates[nums-1]);
                    if (selectTable.Keys.Contains(t))
                        flineLayer.DataSet.DataTable.Rows[i][idx2] = selectTable[t];
                    else
                         flineLayer.DataSet.DataTable.Rows[i][idx2] = "";
                }
            }
        }

        /// <summary>
        /// Entry point for the duplicate check on the layer selected in the layer panel. Line and
        /// point layers both go to DuplicateLinePoint, and any other FeatureLayer gets a warning.
        /// </summary>
        public void DuplicateFeatureChecking()
        {
            DotSpatial.Symbology.FeatureLayer flayer = Map.Layers.SelectedLayer as FeatureLayer;
            // Null here covers both an empty selection and a selected layer that is not a
            // FeatureLayer.
            if (flayer == null)
            {
                MsgBox.Show(KR.Get("请先在图层窗口选择'点'或'线'类型的图层, 如果没有需要创建一个图层!"), Msg.Warning);
                return;
            }
            var type = flayer.GetType();
            if (type.Name == "MapLineLayer" || type.Name == "MapPointLayer") 
            {
                DuplicateLinePoint(flayer);
            }
            else if (type.Name == "MapPointLayer")
            {
                MapPointLayer layer = Map.Layers.SelectedLayer as MapPointLayer;
                DuplicatePoint(layer);
            }
            else
            {
                 MsgBox.Show(KR.Get("您选择的不是'点'或'线'类型的图层，请重新选择!"), Msg.Warning);
            }
        }

        /// <summary>
        /// 查询孤岛管线, 无连接的线段
        /// </summary>
        /// <param name="featureSet"></param>
        private void GetLineData(IFeatureSet featureSet)
        {
            // Fills remainingLines with every feature that has at least two coordinates. Shorter
            // ones are logged by index and left out.
            for (int i = 0; i < featureSet.Features.Count; i++)
            {    
                DataRow dr1 = featureSet.Features[i].DataRow;
                // Only the first geometry part is inspected, and its coordinate count decides
                // whether the feature is kept.
                IBasicGeometry gt1 = featureSet.Features[i].GetBasicGeometryN(0);
                if (gt1.Coordinates.Count < 2)
                {
                    Log("找到无效线段：" + i);
                    continue;
                }

                remainingLines.Add(featureSet.Features[i]);
            }
         
        }

        /// <summary>
        /// Works through remainingLines. Each pass moves the current feature's connected group
        /// (connectedLines) and isolated lines (isolatedLines) out of remainingLines.
        /// </summary>
        private void IsolatedLine()
        {
            // i serves both as the position in remainingLines and as the index GetLine uses to
            // skip the feature itself.
            for (int i = 0; i < remainingLines.Count; i++)
            {
                IFeature ft = remainingLines[i];
                IBasicGeometry gt1 = ft.GetBasicGeometryN(0);
                // A feature with fewer than two coordinates is logged and stays in remainingLines.
                if(gt1.Coordinates.Count<2)
                {
                    Log("找到无效线段：" +i);
                    continue;                    
                }
                GetLine(ft, i);
                // Touching features are followed through the work list linesToVisit rather than
                // by recursion, so a long chain cannot overflow the stack. remainingLines is
                // unchanged until the list is empty, so the stored indices still hold.
                while (linesToVisit.Count > 0)
                {
                    KeyValuePair<IFeature, int> next = linesToVisit[linesToVisit.Count - 1];
                    linesToVisit.RemoveAt(linesToVisit.Count - 1);
                    GetLine(next.Key, next.Value);
                }
                // Removing the group shifts later entries down; the Contains check skips features
                // that are already gone.
                foreach (var t in connectedLines)
                {
                    if (remainingLines.Contains(t))
                        remainingLines.Remove(t);
                }
                // connectedLines is reset per pass, but isolatedLines keeps accumulating across
                // passes.
                connectedLines = new List<IFeature>();
                foreach (var t in isolatedLines)
                {
                    if (remainingLines.Contains(t))
                        remainingLines.Remove(t);
                }
                // The loop ends once every feature has been moved into connectedLines or
                // isolatedLines.
                if (remainingLines.Count < 1)
                {
                    break;
                }
                // If the current feature was removed, the next one has slid into slot i, so
                // stepping i back lets the loop's i++ land on it again. For example, with A, B, C
                // and i = 0, removing A leaves B at 0; i drops to -1 and then returns to 0.
                if (!remainingLines.Contains(ft))
                {
                    i--;
                }
            }
        }

        /// <summary>
        /// Treats each feature as the straight segment from its first to its last coordinate;
        /// middle vertices are ignored. Touching features not yet in connectedLines are added to it
        /// and put on linesToVisit, which IsolatedLine works through.
        /// </summary>
        private void GetLine(IFeature ft, int i)
        {
            IBasicGeometry gt1 = ft.GetBasicGeometryN(0);
            Coordinate gt1_s = gt1.Coordinates[0];
            Coordinate gt1_e = gt1.Coordinates[gt1.Coordinates.Count - 1];
            bool gt1_unlinked = true;
            // j uses the same index space as i, so j == i is the feature being visited.
            for (int j = 0; j < remainingLines.Count; j++)
            {
                if (j == i)
                {
                    continue;
                }
                IFeature ft2 = remainingLines[j];
                IBasicGeometry gt2 = ft2.GetBasicGeometryN(0);
                // Features already placed in either result list are not revisited, which stops the
                // walk from looping on cycles.
                if (connectedLines.Contains(gt2) || isolatedLines.Contains(gt2))
                {
                    continue;
                }
                if (gt2.Coordinates.Count < 2)
                {
                    Log("找到无效线段：" + j);
                    continue;
                }
                Coordinate gt2_s = gt2.Coordinates[0];
                Coordinate gt2_e = gt2.Coordinates[gt2.Coordinates.Count - 1];
                // intersect counts touching endpoints and overlapping collinear segments as a
                // link, so two lines that share a node join the same group.
                if (intersect(gt1_s, gt1_e, gt2_s, gt2_e))
                {
                    gt1_unlinked = false;
                    if (!connectedLines.Contains(ft2))
                    {
                        connectedLines.Add(ft2);
                        // The index j is stored with the feature so that its own GetLine call can
                        // skip itself.
                        linesToVisit.Add(new KeyValuePair<IFeature, int>(ft2, j));
                    }
                }
            }
            // A feature that touches no other remaining segment goes to isolatedLines. Otherwise it
            // joins the connected group, connectedLines.
            if (gt1_unlinked)
            {
                isolatedLines.Add(ft);
            }
            else
            {
                connectedLines.Add(ft);
            }
        }

        /// <summary>
        /// Shows s through MsgBox with the Log kind, then lets pending window messages run through
        /// Application.DoEvents so log output appears while a long scan is still running. An
        /// exception raised here is shown as an error instead of propagating.
        /// </summary>
        private void Log(string s)
        {
            try
            {
                MsgBox.Show(s, Msg.Log);
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
        }

        /// <summary>
        /// 两线段相交判断--参考《算法导论》
        /// </summary>
        private double mult(Coordinate a, Coordinate b, Coordinate c)//叉积
        {
            // Cross product of the vectors a-c and b-c: positive when b lies counterclockwise of a
            // around c, negative when clockwise, and zero when they are collinear. For a=(1,0),
            // b=(0,1), c=(0,0) it gives 1*1 - 0*0 = 1.
            return (a.X - c.X) * (b.Y - c.Y) - (b.X - c.X) * (a.Y - c.Y );
        }

        private bool Equal(Coordinate c1, Coordinate c2)
        {
            // Points within 1e-10 of each other on both X and Y count as equal; the tolerance is
            // absolute, in map units.
            double b = 0.0000000001;
            if (Math.Abs(c1.X - c2.X) <= b && Math.Abs(c1.Y - c2.Y) <= b)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the two closed segments share at least one point, including shared
        /// endpoints and collinear overlap.
        /// </summary>
        private bool intersect(Coordinate p1star, Coordinate p1end, Coordinate p2star, Coordinate p2end) //p1star, p1end为第一条线段的两个端点坐标，p2star, p2end为第二条线段的两个端点坐标
        {
            // The four bounding-box tests reject pairs whose X or Y ranges do not overlap. Equal
            // bounds pass, so boxes that only touch go on to the side tests.
            if (Math.Max(p1star.X, p1end.X) < Math.Min(p2star.X, p2end.X))
            {
                return false;
            }
            if (Math.Max(p1star.Y, p1end.Y) < Math.Min(p2star.Y, p2end.Y))
            {
                return false;
            }
            if (Math.Max(p2star.X, p2end.X) < Math.Min(p1star.X, p1end.X))
            {
                return false;
            }
            if (Math.Max(p2star.Y, p2end.Y) < Math.Min(p1star.Y, p1end.Y))
            {
                return false;
            }
            // Rejects the pair when both ends of the second segment lie strictly on the same side
            // of the first segment's line, using p1star as origin. A zero product, meaning an end
            // lies on that line, is kept. For p1 (0,0)-(2,2) and p2 (2,0)-(3,1) the factors are 4
            // and -4, the product is -16, and the result is false.
            if (mult(p2star, p1end, p1star) * mult(p1end, p2end, p1star) < 0)
            {
                return false;
            }
            // The same test with the roles swapped: if both ends of the first segment lie on one
            // side of the second segment's line, the segments cannot meet either.
            if (mult(p1star, p2end, p2star) * mult(p2end, p1end, p2star) < 0)
            {
                return false;
            }
            return true;
        }

        #endregion
        #region "Compute closest distance of two features"
        /// <summary>
        /// Parses both WKT strings with a NetTopologySuite reader; either may hold any geometry
        /// type. It writes the shortest distance, the nearest point on the first geometry and a
        /// line string joining the nearest pair to Debug output only. Nothing is returned or drawn,
        /// and a parse or computation error is shown in a message box.
        /// </summary>
        public void FindClosestPoint(String wktA, String wktB)
        {
            try
            {
                NetTopologySuite.Geometries.GeometryFactory gf = new NetTopologySuite.Geometries.GeometryFactory();

                NetTopologySuite.IO.WKTReader wktReader = new NetTopologySuite.IO.WKTReader(gf);
                NetTopologySuite.Geometries.Geometry point = wktReader.Read(wktA);
                NetTopologySuite.Geometries.Geometry line = wktReader.Read(wktB);

                NetTopologySuite.Operation.Distance.DistanceOp op = new NetTopologySuite.Operation.Distance.DistanceOp(point, line);

                // Get the distance between the two
                double distance = op.Distance();
                System.Diagnostics.Debug.WriteLine("距离::" + distance.ToString());

                //  See the nearest points
                NetTopologySuite.Geometries.Coordinate[] nearestPoints = op.NearestPoints();
                // NearestPoints returns one point per input, in argument order, so index 0 lies on
                // the geometry read from wktA.
                System.Diagnostics.Debug.WriteLine("最近点::" + nearestPoints[0].ToString());

                NetTopologySuite.Geometries.LineString newLine = gf.CreateLineString(nearestPoints);
                System.Diagnostics.Debug.WriteLine("newAdd::" + newLine.ToString());
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }                                                    
        }
        #endregion
        #region"add point to line"
        /// <summary>
        /// First step of adding a vertex. It requires a map with layers and a selected line layer.
        /// If the mode is not yet armed, it zeroes AddPointToLineX and AddPointToLineY and sets
        /// AddPointToLineFlag; if the mode is already armed, it does nothing more.
        /// </summary>
        public void AddPointToLine()
        {
            try
            {
                if (_map == null) return;
                if (_map.Layers.Count == 0) return;
                IMapLineLayer route = _map.Layers.SelectedLayer as IMapLineLayer;
                if (route == null)
                {
                    MsgBox.Show(KR.Get("请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!"), Msg.Warning);
                    return;
                }
                if (!this.AddPointToLineFlag)
                {
                    // Zero marks "no point yet", which AddPointToLineExecute checks before
                    // editing.
                    this.AddPointToLineX = this.AddPointToLineY = 0;
                    AddPointToLineFlag = true;
                    return;
                }
            }
            catch( Exception ex)
            {
                MsgBox.Show(ex.Message, Msg.Error);
            }
           
        }
        /// <summary>
        /// Second step: switches the map to select mode and the selected line layer to editing. It
        /// then projects the stored point onto the nearest line, inserts that projection as a new
        /// vertex inside the segment it falls on, redraws, and clears the stored point.
        /// </summary>
        public void AddPointToLineExecute()
        {
            try
            {
                if (this._map == null) return;
                if (this._map.Layers.Count == 0) return;

                IMapLineLayer route = _map.Layers.SelectedLayer as IMapLineLayer;
                if (route == null)
                {
                    MsgBox.Show(KR.Get("请先在图层窗口选择'线'类型的图层, 如果没有需要创建一个图层!"), Msg.Warning);
                    return;
                }
                this._map.FunctionMode = DotSpatial.Controls.FunctionMode.Select;
                ((IFeatureLayer)route).EditMode = true;
                this._shapeEditorHandler.SetActiveLayer(route);

                MoveLayerShapePoint();

                // A zero in either coordinate counts as "not yet clicked", so a point lying on an
                // axis is treated as missing. The flag stays set on this return.
                if (this.AddPointToLineX== 0 || this.AddPointToLineY == 0)
                {
                    MsgBox.Show(KR.Get("请用鼠标左键点击地图添加坐标点!"), Msg.Info);
                    return;
                }

                //查询此点附近的最近线段

                int index = -1;
                double distance = double.MaxValue;
                NetTopologySuite.Geometries.Coordinate min_C = null;
                // Only features whose geometry is a DotSpatial LineString are measured, each
                // converted to a NetTopologySuite geometry through its WKT text. The strict <
                // keeps the earlier feature on a tie.
                for (int i = 0; i < route.DataSet.Features.Count; i++)
                {
                    LineString ls = route.DataSet.Features[i].BasicGeometry as LineString;
                    if (ls != null)
                    {
                        NetTopologySuite.Geometries.GeometryFactory gf = new NetTopologySuite.Geometries.GeometryFactory();
                        NetTopologySuite.IO.WKTReader wktReader = new NetTopologySuite.IO.WKTReader(gf);
                        NetTopologySuite.Geometries.Geometry line = wktReader.Read(ls.ToString());
                        NetTopologySuite.Geometries.Geometry point = gf.CreatePoint(new NetTopologySuite.Geometries.Coordinate(this.AddPointToLineX, this.AddPointToLineY));
                        // Because the line comes first, NearestPoints()[0] is the point on the
                        // line closest to the click, and it becomes min_C.
                        NetTopologySuite.Operation.Distance.DistanceOp op = new NetTopologySuite.Operation.Distance.DistanceOp(line, point);
                        if (op.Distance() < distance)
                        {
                            distance = op.Distance();
                            index = i;
                            NetTopologySuite.Geometries.Coordinate[] nearestPoints = op.NearestPoints();
                            if (nearestPoints.Length != 0)
                            {
                                min_C = nearestPoints[0];
                            }
                        }
                    }
                }

                // These early returns leave the flag and the stored coordinates unchanged.
                if (index == -1)
                    return;
                if (min_C == null)
                    return;
                LineString ls1 = route.DataSet.Features[index].BasicGeometry as LineString;
                if (ls1 == null)
                    return;
                if (ls1.Coordinates.Count() < 1) return;

                //插值成--直线
                //找到 min_C 所在线段
                int idx = -1;
                double min_distance = double.MaxValue;
                // Picks the segment nearest to min_C, the one it lies on. For example, with c1
                // (0,0), c2 (2,2) and min_C (1,1), the distance is 0.
                for (int i = 0; i < ls1.Coordinates.Count() - 1; i++)
                {
                    Coordinate c1 = ls1.Coordinates[i];
                    Coordinate c2 = ls1.Coordinates[i + 1];
                    double d = new NetTopologySuite.Geometries.LineSegment(c1.X, c1.Y, c2.X, c2.Y).Distance(min_C);
                    // Because the comparison is strict, the earlier segment wins when min_C sits
                    // on a vertex shared by two segments.
                    if (d < min_distance)
                    {
                        min_distance = d;
                        idx = i;
                    }
                }

                //添加最近点
                if (idx != -1)
                {
                    // Inserts in place: a placeholder is appended, the vertices from the end down
                    // to idx+2 each shift one slot right, and min_C is written at idx+1. For A, B,
                    // C with idx 0 the shifts give A, B, B, C, and the final write gives A, min_C,
                    // B, C.
                    route.DataSet.Features[index].Coordinates.Add(new Coordinate(0, 0));//创建新成员
                    //逆序操作，赋值
                    for (int i = route.DataSet.Features[index].Coordinates.Count - 1; i > idx + 1; i--)
                    {
                        route.DataSet.Features[index].Coordinates[i].X = route.DataSet.Features[index].Coordinates[i - 1].X;
                        route.DataSet.Features[index].Coordinates[i].Y = route.DataSet.Features[index].Coordinates[i - 1].Y;
                    }

                    route.DataSet.Features[index].Coordinates[idx + 1].X = min_C.X;
                    route.DataSet.Features[index].Coordinates[idx + 1].Y = min_C.Y;

                    //更新
                    route.DataSet.InvalidateVertices();
                    route.DataSet.UpdateExtent();
                    route.Invalidate();
                    _map.Invalidate();
                }

                // Zeroing the coordinates makes the next AddPointToLineExecute ask for a fresh
                // click. This also happens when no segment was found.
                this.AddPointToLineFlag = false;
                this.AddPointToLineX = this.AddPointToLineY = 0;
            }
            catch (Exception ex)
            {
                MsgBox.Show(ex.Message,Msg.Error);
            }
        }
        #endregion
    }
}
