/*
 * Turns Teigha DWG entities into the view's shape collections: points go into pointList, open
 * shapes into lineList and filled or closed shapes into polygonList. Each Parse method takes a
 * generic Entity, casts it with `as`, and does nothing when the cast fails, so a caller can pass
 * any entity to the matching parser. Colors are converted from Teigha RGB to System.Drawing
 * colors, and most shapes keep only a few key points rather than their full curve.
 * ParseBlockReference is the only one that needs an open Transaction, because it opens the block
 * definition and attribute objects. The collections and the objList and outrange fields only grow
 * here; no method in this file clears them, so repeated calls add to earlier results.
 */
using System;
using System.Drawing;

using ICSharpCode.SharpDevelop.Gui;
using AlbeTro.DataManage;
using AlbeTro.DataManage.TdtData;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Entity = Teigha.DatabaseServices.Entity;
using Polyline = Teigha.DatabaseServices.Polyline;
using AttributeCollection = Teigha.DatabaseServices.AttributeCollection;

namespace AlbeTro
{
	/// <summary>
	/// 绘图地图控件
	/// </summary>
	public partial class AlbeTroView : AbstractViewContent
	{
		/// <summary>
		/// Stores a block reference as one point at its insertion position and registers the ids of
		/// the entities in its block definition in objList. The transaction must already be open,
		/// because GetObject is called on it for the definition and for each attribute. Any entity
		/// that is not a BlockReference leaves every collection and counter unchanged.
		/// </summary>
		public void ParseBlockReference(Entity entity, Transaction transaction)       
        {
            BlockReference blockref = entity as BlockReference;
            if (blockref != null)
            {
                // This description is only passed to Log when one of the coordinate checks below
                // fails; otherwise it is built and dropped.
                string str1 = "\tLayer: " + entity.Layer + "\tBlockReference ObjectId:" + blockref.ObjectId + " BlockReferenceName:" + blockref.Name + " X:" + blockref.Position.X + " Y:" + blockref.Position.Y;
                // X and Y are tested separately, so a reference can count twice: at position
                // (350000, 3900000) both tests pass, the same line is logged twice and outrange
                // rises by 2. At (450000, 4100000) neither test passes and nothing is logged.
                if (blockref.Position.X < 400000)
                {
                    Log(str1);
                    outrange++;
                }
                if (blockref.Position.Y < 4000000)
                {
                    Log(str1);
                    outrange++;
                }

                // BlockTableRecord is the block definition shared by every reference to the same
                // block; it is opened ForRead, so nothing in it is modified.
                ObjectId bid = blockref.BlockTableRecord;
                BlockTableRecord btr = (BlockTableRecord)transaction.GetObject(bid, Teigha.DatabaseServices.OpenMode.ForRead);
                if(btr != null)
                {
                    int i = 0;
                    // Enumerating a BlockTableRecord yields the ObjectIds of its member entities,
                    // whose coordinates are in the block's own local space rather than in drawing
                    // space.
                    foreach (ObjectId oid in btr)
                    {
                        // The `as Entity` cast turns non-entity objects into null, and the check
                        // below skips them.
                        Entity ent = transaction.GetObject(oid, Teigha.DatabaseServices.OpenMode.ForRead) as Entity;
                        if (ent != null)
                        {
                            // Ids are stored in string form, and the Contains check keeps each id
                            // in objList only once, even when many references share one definition
                            // and this loop visits the same members again.
                            if (!objList.Contains(ent.Id.ToString()))
                            {
                                objList.Add(ent.Id.ToString());
                            }

                            i++;
                            #region Line
                            // The branches match by substring of the runtime type name, so their
                            // order decides the result: the first branch whose text occurs in the
                            // type name is taken, and every later branch is skipped for that
                            // entity.
                            if (ent.GetType().Name.IndexOf("Line") >= 0)
                            {
                                Line line = ent as Line;
                                var str2 = "\r\n\tLine ObjectId:" + line.ObjectId + " StartPointX:" + line.StartPoint.X + " StartPointY:" + line.StartPoint.Y + " EndPointX:" + line.EndPoint.X + " EndPointY:" + line.EndPoint.Y;
                                // BlockTransform maps local block coordinates into drawing
                                // coordinates using the reference's position, rotation and scale;
                                // for example, a local start point (1, 0) in a reference at
                                // (500000, 4100000) with no rotation and unit scale becomes
                                // (500001, 4100000).
                                Point3d startPoint = blockref.BlockTransform * line.StartPoint;
                                Point3d endPoint = blockref.BlockTransform * line.EndPoint;
                                // str3 describes the same line as str2, but with the transformed
                                // endpoints, so the local and drawing-space values can be
                                // compared.
                                var str3 = "\r\n\tLine ObjectId:" + line.ObjectId + " StartPointX:" + startPoint.X + " StartPointY:" + startPoint.Y + " EndPointX:" + endPoint.X + " EndPointY:" + endPoint.Y;
                            }
                            #endregion
                            #region Polyline
                            else if (ent.GetType().Name.IndexOf("Polyline") >= 0)
                            {
                                i++;
                            }
                            #endregion
                            #region Arc
                            else if (ent.GetType().Name.IndexOf("Arc") >= 0)
                            {
                                i++;
                            }
                            #endregion
                            #region DBText
                            else if (ent.GetType().Name.IndexOf("DBText") >= 0)
                            {
                                // 文本
                                i++;
                            }
                            #endregion
                            #region BlockReference
                            else if (ent.GetType().Name.IndexOf("BlockReference") >= 0)
                            {
                                //块引用
                                i++;
                            }
                            #endregion
                            #region Hatch
                            else if (ent.GetType().Name.IndexOf("Hatch") >= 0)
                            {
                                //填充区域
                                i++;
                            }
                            #endregion
                            #region MText
                            else if (ent.GetType().Name.IndexOf("MText") >= 0)
                            {
                                //文本
                                i++;
                            }
                            #endregion
                            #region Circle
                            else if (ent.GetType().Name.IndexOf("Circle") >= 0)
                            {
                                // 圆
                                i++;
                            }
                            #endregion
                            #region MText
                            else if (ent.GetType().Name.IndexOf("MText") >= 0)
                            {
                                //文本
                                i++;
                            }
                            #endregion
                            #region MText
                            else if (ent.GetType().Name.IndexOf("MText") >= 0)
                            {
                                //文本
                                i++;
                            }
                            #endregion
                            #region Region
                            else if (ent.GetType().Name.IndexOf("Region") >= 0)
                            {
                                //Region
                                i++;
                            }
                            #endregion
                            #region Ellipse
                            else if (ent.GetType().Name.IndexOf("Ellipse") >= 0)
                            {
                                //Ellipse
                                i++;
                            }
                            #endregion
                            #region AttributeDefinition
                            else if (ent.GetType().Name.IndexOf("AttributeDefinition") >= 0)
                            {
                                //AttributeDefinition
                                i++;
                            }
                            #endregion
                            #region Solid
                            else if (ent.GetType().Name.IndexOf("Solid") >= 0)
                            {
                                //Solid
                                i++;
                            }
                            #endregion
                            #region DBPoint
                            else if (ent.GetType().Name.IndexOf("DBPoint") >= 0)
                            {
                                //DBPoint
                                i++;
                            }
                            #endregion
                            #region Spline
                            else if (ent.GetType().Name.IndexOf("Spline") >= 0)
                            {
                                i++;
                            }
                            #endregion
                            #region RotatedDimension
                            else if (ent.GetType().Name.IndexOf("RotatedDimension") >= 0)
                            {
                                i++;
                            }
                            #endregion
                            #region DBPoint
                            else if (ent.GetType().Name.IndexOf("DBPoint") >= 0)
                            {
                                i++;
                            }
                            #endregion
                            #region DBPoint
                            else if (ent.GetType().Name.IndexOf("DBPoint") >= 0)
                            {
                                i++;
                            }
                            #endregion
                            #region DBPoint
                            else if (ent.GetType().Name.IndexOf("DBPoint") >= 0)
                            {
                                i++;
                            }
                            #endregion
                            #region Other
                            else
                            {
                                i++;
                            }
                            #endregion
                        }
                    }
                    
                }
                // The attribute collection holds the ids of the AttributeReference objects that
                // belong to this one reference, unlike the attribute definitions stored in the
                // shared block definition.
                AttributeCollection attributeCollection = blockref.AttributeCollection;
                foreach (ObjectId oid in attributeCollection)
                {
                    // The explicit cast throws if the opened object is not an AttributeReference,
                    // rather than yielding null.
                    AttributeReference attRef = (AttributeReference)transaction.GetObject(oid, Teigha.DatabaseServices.OpenMode.ForRead);
                    if (attRef != null)
                    {
                    }
                }
                // The Id joins layer and block name with a bar, so layer "Road" and block "Lamp"
                // give "Road|Lamp". Z is fixed at 0 whatever the reference's own Z is, and only
                // the insertion point is stored; the member geometry visited above is not added to
                // any shape list.
                TShapePoint shapePoint = new TShapePoint(entity.Layer + "|" + blockref.Name, blockref.Position.X, blockref.Position.Y, 0);
                shapePoint.Text = blockref.Name;
                // FromArgb with three components produces a fully opaque color (alpha 255) from
                // the entity's Teigha RGB values.
                shapePoint.Color = Color.FromArgb(blockref.Color.Red, blockref.Color.Green, blockref.Color.Blue);
                pointList.Add(shapePoint);
            }
        }

        /// <summary>
        /// 段落文字
        /// </summary>
        /// <param name="entity"></param>
        public void ParseMText(Entity entity)
        {
            // Stores the paragraph text as one point at its Location, carrying the text, rotation
            // and color. MText.Text gives the text without the inline format codes that
            // MText.Contents keeps, so the stored label is plain text.
            MText mtext = entity as MText;
            if (mtext != null)
            {
                string str1 = "\tDBText TextString:" + mtext.Text;
                TShapePoint shapePoint = new TShapePoint(entity.Layer, mtext.Location.X, mtext.Location.Y, mtext.Location.Z);
                shapePoint.Text = mtext.Text;
                // Teigha rotations are in radians, so the value is copied as it is and not
                // converted to degrees.
                shapePoint.Rotation = mtext.Rotation;
                shapePoint.Color = Color.FromArgb(mtext.Color.Red, mtext.Color.Green, mtext.Color.Blue);
                pointList.Add(shapePoint);
            }
        }

        /// <summary>
        /// 解析图形文字
        /// </summary>
        /// <param name="entity"></param>
        public void ParseDbText(Entity entity)
        {
            // Works like ParseMText, but takes the single-line text's Position and TextString; Z
            // is kept from the text's position instead of being forced to 0.
            DBText dbText = entity as DBText;
            if (dbText != null)
            {
                string str1 =
                    "\tDBText TextString:" + dbText.TextString + " X:" + dbText.Position.X + " Y:" + dbText.Position.Y;
                TShapePoint shapePoint = new TShapePoint(entity.Layer, dbText.Position.X, dbText.Position.Y,
                    dbText.Position.Z);
                shapePoint.Text = dbText.TextString;
                shapePoint.Rotation = dbText.Rotation;
                shapePoint.Color = Color.FromArgb(dbText.Color.Red, dbText.Color.Green, dbText.Color.Blue);
                pointList.Add(shapePoint);
            }
        }


        /// <summary>
        /// Reduces an arc to a two-point line from StartPoint to EndPoint, so the curve in between
        /// is lost and the arc is stored as its straight chord. For example, a half circle of
        /// radius 10 around the origin from (10, 0) to (-10, 0) becomes one 20-unit segment along
        /// the X axis.
        /// </summary>
        public void ParseArc(Entity entity)
        {
            Arc arc = entity as Arc;
            if (arc != null)
            {
                TShapeLine tline = new TShapeLine();

                // Each vertex carries the layer name as its Id, like the line itself, and Z is
                // forced to 0, so any elevation of the arc is dropped.
                TShapePoint pt1 = new TShapePoint();
                pt1.Id = arc.Layer;
                pt1.X = arc.StartPoint.X;
                pt1.Y = arc.StartPoint.Y;
                pt1.Z = 0;
                tline.Add(pt1);

                TShapePoint pt2 = new TShapePoint();
                pt2.Id = arc.Layer;
                pt2.X = arc.EndPoint.X;
                pt2.Y = arc.EndPoint.Y;
                pt2.Z = 0;
                tline.Add(pt2);

                tline.Id = entity.Layer;
                tline.Text = "Arc";
                // Thickness is the arc's extrusion thickness, copied as it is; the following curve
                // parsers do not set it.
                tline.Thickness = arc.Thickness;
                tline.Color = Color.FromArgb(arc.Color.Red, arc.Color.Green, arc.Color.Blue);
                lineList.Add(tline);
            }
        }

        /// <summary>
        /// Like ParseArc, a spline is kept only as the straight segment between its start and end
        /// points, with no control or fit points.
        /// </summary>
        public void ParseSpline(Entity entity)
        {
            Spline spline = entity as Spline;
            if (spline != null)
            {
                TShapeLine tline = new TShapeLine();

                TShapePoint pt1 = new TShapePoint();
                pt1.Id = spline.Layer;
                pt1.X = spline.StartPoint.X;
                pt1.Y = spline.StartPoint.Y;
                pt1.Z = 0;
                tline.Add(pt1);

                TShapePoint pt2 = new TShapePoint();
                pt2.Id = spline.Layer;
                pt2.X = spline.EndPoint.X;
                pt2.Y = spline.EndPoint.Y;
                pt2.Z = 0;
                tline.Add(pt2);

                tline.Id = entity.Layer;
                // BlockName is the name of the block record that owns the spline, so a spline in
                // model space gets a label of the form "<owner name>Spline" rather than just
                // "Spline".
                tline.Text = spline.BlockName + "Spline";
                tline.Color = Color.FromArgb(spline.Color.Red, spline.Color.Green, spline.Color.Blue);
                lineList.Add(tline);
            }
        }

        /// <summary>
        /// An ellipse is also cut down to its start and end points. For a full, closed ellipse
        /// these two points coincide, so the stored line has zero length.
        /// </summary>
        public void ParseEllipse(Entity entity)
        {
            Ellipse ellipse = entity as Ellipse;
            if (ellipse != null)
            {
                TShapeLine tline = new TShapeLine();

                TShapePoint pt1 = new TShapePoint();
                pt1.Id = ellipse.Layer;
                pt1.X = ellipse.StartPoint.X;
                pt1.Y = ellipse.StartPoint.Y;
                pt1.Z = 0;
                tline.Add(pt1);

                TShapePoint pt2 = new TShapePoint();
                pt2.Id = ellipse.Layer;
                pt2.X = ellipse.EndPoint.X;
                pt2.Y = ellipse.EndPoint.Y;
                pt2.Z = 0;
                tline.Add(pt2);

                tline.Id = entity.Layer;
                tline.Text = "Ellipse";
                tline.Color = Color.FromArgb(ellipse.Color.Red, ellipse.Color.Green, ellipse.Color.Blue);
                lineList.Add(tline);
            }
        }

        /// <summary>
        /// Only the leader's first and last vertices are kept, so a leader with three vertices is
        /// stored as one straight segment from the first to the third.
        /// </summary>
        public void ParseLeader(Entity entity)
        {
            Leader leader = entity as Leader;
            if (leader != null)
            {
                TShapeLine tline = new TShapeLine();

                TShapePoint pt1 = new TShapePoint();
                pt1.Id = leader.Layer;
                pt1.X = leader.StartPoint.X;
                pt1.Y = leader.StartPoint.Y;
                pt1.Z = 0;
                tline.Add(pt1);

                TShapePoint pt2 = new TShapePoint();
                pt2.Id = leader.Layer;
                pt2.X = leader.EndPoint.X;
                pt2.Y = leader.EndPoint.Y;
                pt2.Z = 0;
                tline.Add(pt2);

                tline.Id = entity.Layer;
                tline.Text = "Leader";
                tline.Color = Color.FromArgb(leader.Color.Red, leader.Color.Green, leader.Color.Blue);
                lineList.Add(tline);
            }
        }

        /// <summary>
        /// Stores an attribute definition as a point whose Id is "Tag|TextString", e.g. tag "NAME"
        /// with default text "A1" gives "NAME|A1". Text, color and rotation are not set, so the
        /// point keeps whatever defaults TShapePoint has.
        /// </summary>
        public void ParseAttributeDefinition(Entity entity)
        {
            AttributeDefinition attributeDefinition = entity as AttributeDefinition;
            if (attributeDefinition != null)
            {
                TShapePoint shapepoint = new TShapePoint(attributeDefinition.Tag + "|" + attributeDefinition.TextString,
                    attributeDefinition.Position.X, attributeDefinition.Position.Y, 0);
                pointList.Add(shapepoint);
            }
        }

        /// <summary>
        /// Stores an aligned dimension as a three-point line in the order dimension-line point,
        /// first extension-line origin, second extension-line origin. The measured value and the
        /// dimension text are not recorded, and the label text is the only thing that tells it
        /// apart from other lines.
        /// </summary>
        public void ParseAlignedDimension(Entity entity)
        {
            AlignedDimension alignedDimension = entity as AlignedDimension;
            if (alignedDimension != null)
            {
                TShapeLine tline = new TShapeLine();

                TShapePoint pt1 = new TShapePoint();
                pt1.Id = alignedDimension.Layer;
                pt1.X = alignedDimension.DimLinePoint.X;
                pt1.Y = alignedDimension.DimLinePoint.Y;
                pt1.Z = 0;
                tline.Add(pt1);

                TShapePoint pt2 = new TShapePoint();
                pt2.Id = alignedDimension.Layer;
                pt2.X = alignedDimension.XLine1Point.X;
                pt2.Y = alignedDimension.XLine1Point.Y;
                pt2.Z = 0;
                tline.Add(pt2);

                TShapePoint pt3 = new TShapePoint();
                pt3.Id = alignedDimension.Layer;
                pt3.X = alignedDimension.XLine2Point.X;
                pt3.Y = alignedDimension.XLine2Point.Y;
                pt3.Z = 0;
                tline.Add(pt3);

                tline.Id = entity.Layer;
                tline.Text = "AlignedDimension";
                tline.Color = Color.FromArgb(alignedDimension.Color.Red, alignedDimension.Color.Green,
                    alignedDimension.Color.Blue);
                lineList.Add(tline);
            }
        }

        /// <summary>
        /// Handles a rotated dimension exactly like ParseAlignedDimension: the same three defining
        /// points in the same order, with only the label text differing.
        /// </summary>
        public void ParseRotatedDimension(Entity entity)
        {
            RotatedDimension rotatedDimension = entity as RotatedDimension;
            if (rotatedDimension != null)
            {
                TShapeLine tline = new TShapeLine();

                TShapePoint pt1 = new TShapePoint();
                pt1.Id = rotatedDimension.Layer;
                pt1.X = rotatedDimension.DimLinePoint.X;
                pt1.Y = rotatedDimension.DimLinePoint.Y;
                pt1.Z = 0;
                tline.Add(pt1);

                TShapePoint pt2 = new TShapePoint();
                pt2.Id = rotatedDimension.Layer;
                pt2.X = rotatedDimension.XLine1Point.X;
                pt2.Y = rotatedDimension.XLine1Point.Y;
                pt2.Z = 0;
                tline.Add(pt2);

                TShapePoint pt3 = new TShapePoint();
                pt3.Id = rotatedDimension.Layer;
                pt3.X = rotatedDimension.XLine2Point.X;
                pt3.Y = rotatedDimension.XLine2Point.Y;
                pt3.Z = 0;
                tline.Add(pt3);

                tline.Id = entity.Layer;
                tline.Text = "RotatedDimension";
                tline.Color = Color.FromArgb(rotatedDimension.Color.Red, rotatedDimension.Color.Green,
                    rotatedDimension.Color.Blue);
                lineList.Add(tline);
            }
        }

        /// <summary>
        /// 解析图形点
        /// </summary>
        /// <param name="entity"></param>
        public void ParseDbPoint(Entity entity)
        {
            // Stores a drawing point at its full 3D position on the entity's layer.
            DBPoint dbpoint = entity as DBPoint;
            if (dbpoint != null)
            {
                string str1 = "\tDBPoint ObjectId:" + dbpoint.ObjectId + " X:" + dbpoint.Position.X + " Y:" + dbpoint.Position.Y;
                TShapePoint shapePoint = new TShapePoint(entity.Layer, dbpoint.Position.X, dbpoint.Position.Y, dbpoint.Position.Z);
                // The label is the DBPoint object's ToString result, not a string made from its
                // coordinates.
                shapePoint.Text = dbpoint.ToString();
                shapePoint.Color = Color.FromArgb(dbpoint.Color.Red, dbpoint.Color.Green, dbpoint.Color.Blue);
                pointList.Add(shapePoint);
            }
        }

        /// <summary>
        /// 解析图形圆
        /// </summary>
        /// <param name="entity"></param>
        public void ParseCircle(Entity entity)
        {
            // Records a circle as a single point at its center; the radius is not stored, so the
            // "Circle" label and Thickness are all that separate it from other points.
            Circle circle = entity as Circle;
            if (circle != null)
            {
                string str1 = "\tDBPoint ObjectId:" + circle.ObjectId + " X:" + circle.Center.X + " Y:" + circle.Center.Y;
                TShapePoint shapePoint = new TShapePoint(entity.Layer, circle.Center.X, circle.Center.Y, circle.Center.Z);
                shapePoint.Text = "Circle";
                shapePoint.Thickness = circle.Thickness;
                shapePoint.Color = Color.FromArgb(circle.Color.Red, circle.Color.Green, circle.Color.Blue);
                pointList.Add(shapePoint);
            }
        }

        /// <summary>
        /// Stores a line as a two-point line. Unlike the arc, spline and ellipse parsers, it keeps
        /// the Z of both endpoints.
        /// </summary>
        public void ParseLine(Entity entity)
        {
            Line line = entity as Line;
            if (line != null)
            {
                var str2 = "\tLine ObjectId:" + line.ObjectId + " StartPointX:" + line.StartPoint.X + " StartPointY:" + line.StartPoint.Y + " EndPointX:" + line.EndPoint.X + " EndPointY:" + line.EndPoint.Y;

                TShapeLine tline = new TShapeLine();

                TShapePoint pt1 = new TShapePoint();
                pt1.Id = line.Layer;
                pt1.X = line.StartPoint.X;
                pt1.Y = line.StartPoint.Y;
                pt1.Z = line.StartPoint.Z;
                tline.Add(pt1);

                TShapePoint pt2 = new TShapePoint();
                pt2.Id = line.Layer;
                pt2.X = line.EndPoint.X;
                pt2.Y = line.EndPoint.Y;
                pt2.Z = line.EndPoint.Z;
                tline.Add(pt2);

                tline.Id = entity.Layer;
                tline.Text = "Line";
                tline.Thickness = line.Thickness;
                tline.Color = Color.FromArgb(line.Color.Red, line.Color.Green, line.Color.Blue);
                lineList.Add(tline);
            }
        }

        /// <summary>
        /// Sorts a lightweight polyline into lineList or polygonList depending on whether its start
        /// and end points coincide. Every vertex is kept, but each is joined to the next by a
        /// straight segment, because only vertex positions are read and arc segments (bulges) are
        /// ignored.
        /// </summary>
        public void ParsePolyline(Entity entity)
        {
            Polyline polyline = entity as Polyline;
            if (polyline != null)
            {
                var str2 = "\tPolyline ObjectId:" + polyline.ObjectId + " Layer:" + polyline.Layer + " NumberOfVertices:" + polyline.NumberOfVertices + " StartPointX:" + polyline.StartPoint.X + " StartPointY:" + polyline.StartPoint.Y + " EndPointX:" + polyline.EndPoint.X + " EndPointY:" + polyline.EndPoint.Y;
                bool isLine = false;
                // Only X and Y are compared, and with exact equality and no tolerance, so
                // endpoints that differ by even 1e-9 count as open. When they are equal, isLine
                // becomes true and the shape is stored as a polygon.
                if (polyline.StartPoint.X == polyline.EndPoint.X && polyline.StartPoint.Y == polyline.EndPoint.Y)
                {
                    isLine = true;
                }

                if (isLine == false)
                {
                    TShapeLine tline = new TShapeLine();

                    // GetPoint3dAt returns each vertex in drawing coordinates; the loop keeps X
                    // and Y and sets Z to 0.
                    for (int i = 0; i < polyline.NumberOfVertices; i++)
                    {
                        Point3d pts = polyline.GetPoint3dAt(i);
                        TShapePoint pt1 = new TShapePoint();
                        pt1.Id = polyline.Layer;
                        pt1.X = pts.X;
                        pt1.Y = pts.Y;
                        pt1.Z = 0;
                        tline.Add(pt1);
                    }

                    tline.Id = polyline.Layer;
                    tline.Text = "Polyline";
                    tline.Thickness = polyline.Thickness;
                    tline.Color = Color.FromArgb(polyline.Color.Red, polyline.Color.Green, polyline.Color.Blue);
                    lineList.Add(tline);
                }
                else
                {
                    // Vertices (0,0), (10,0), (10,10), (0,0) have equal start and end, so this
                    // branch builds a polygon with all four points, the first point repeated at
                    // the end.
                    TShapePolygon tpolygon = new TShapePolygon();

                    for (int i = 0; i < polyline.NumberOfVertices; i++)
                    {
                        Point3d pts = polyline.GetPoint3dAt(i);
                        TShapePoint pt1 = new TShapePoint();
                        pt1.Id = polyline.Layer;
                        pt1.X = pts.X;
                        pt1.Y = pts.Y;
                        pt1.Z = 0;
                        tpolygon.Add(pt1);
                    }

                    tpolygon.Id = polyline.Layer;
                    tpolygon.Text = "Polygon";
                    tpolygon.Thickness = polyline.Thickness;
                    tpolygon.Color = Color.FromArgb(polyline.Color.Red, polyline.Color.Green, polyline.Color.Blue);
                    polygonList.Add(tpolygon);
                }
            }
        }

        /// <summary>
        /// Stores a 2D solid as a four-point polygon taken from its corners at indices 0 through 3,
        /// in index order. Any exception while reading the corners is logged, and the polygon is
        /// then discarded instead of being added.
        /// </summary>
        public void ParseSolid(Entity entity)
        {
            Solid solid = entity as Solid;
            if (solid != null)
            {
                TShapePolygon tpolygon = new TShapePolygon();
                try
                {
                    var str2 = "\tSolid ObjectId:" + solid.ObjectId +
                               " x0:" + solid.GetPointAt(0).X +
                               " y0:" + solid.GetPointAt(0).Y +
                               " x1:" + solid.GetPointAt(1).X +
                               " y1:" + solid.GetPointAt(1).Y +
                               " x2:" + solid.GetPointAt(2).X +
                               " y2:" + solid.GetPointAt(2).Y +
                               " x3:" + solid.GetPointAt(3).X +
                               " y3:" + solid.GetPointAt(3).Y;
                    // GetPointAt takes a short index, hence the casts; each corner is read three
                    // times, once per coordinate.
                    for (int i = 0; i < 4; i++)
                    {
                        TShapePoint pt1 = new TShapePoint();
                        pt1.Id = solid.Layer;
                        pt1.X = solid.GetPointAt((short)i).X;
                        pt1.Y = solid.GetPointAt((short)i).Y;
                        pt1.Z = solid.GetPointAt((short)i).Z;
                        tpolygon.Add(pt1);
                    }

                    tpolygon.Id = solid.Layer;
                    tpolygon.Text = string.Empty;
                    tpolygon.Thickness = solid.Thickness;
                    tpolygon.Color = Color.FromArgb(solid.Color.Red, solid.Color.Green, solid.Color.Blue);
                    polygonList.Add(tpolygon);
                }
                catch (System.Exception e)
                {
                    Log(e.Message);
                }
            }
        }

        /// <summary>
        /// 解析图形填充区域
        /// </summary>
        /// <param name="entity"></param>
        public void ParseHatch(Entity entity)
        {
            // Handles a hatch in one of two ways, depending on whether it has pattern lines. A
            // hatch without pattern lines becomes one point at the center of its bounding box. A
            // hatch with pattern lines becomes one polygon built from the endpoints of those
            // lines.
            Hatch hatch = entity as Hatch;
            if (hatch != null)
            {
                string str1 = "\tHatch ObjectId:" + hatch.ObjectId;

                try
                {
                    // A hatch with no pattern lines, such as a solid fill, is marked by the center
                    // of its geometric extents; for example, extents from (100, 200) to (140, 260)
                    // give the point (120, 230).
                    if (hatch.NumberOfHatchLines == 0)
                    {
                        double x = 0;
                        double y = 0;
                        // If the extents cannot be computed, the error is logged and the hatch is
                        // skipped, so no point is added.
                        try
                        {
                            x = entity.GeometricExtents.MinPoint.X + (entity.GeometricExtents.MaxPoint.X - entity.GeometricExtents.MinPoint.X) / 2;
                            y = entity.GeometricExtents.MinPoint.Y + (entity.GeometricExtents.MaxPoint.Y - entity.GeometricExtents.MinPoint.Y) / 2;
                        }
                        catch (System.Exception ex)
                        {
                            Log("\tHatch Exception: " + ex.Message);
                            return;
                        }

                        TShapePoint pt1 = new TShapePoint(entity.Layer, x, y, 0);
                        // The label appends the hatch's ObjectId to "Hatch", so each of these
                        // points has a distinct text.
                        pt1.Text = "Hatch" + hatch.ObjectId;
                        pt1.Color = Color.FromArgb(hatch.Color.Red, hatch.Color.Green, hatch.Color.Blue);
                        pointList.Add(pt1);
                    }
                    else if (hatch.NumberOfHatchLines > 0)
                    {
                        // Pattern lines are taken in collection order, and each line adds its
                        // start point and then its end point, so n complete lines give a polygon
                        // of 2n points. The polygon is made from pattern segments, not from the
                        // hatch boundary.
                        TShapePolygon tpolygon = new TShapePolygon();

                        Line2dCollection line2DCollection = hatch.GetHatchLinesData();
                        for (int i = 0; i < line2DCollection.Count; i++)
                        {
                            Line2d line = line2DCollection[i];
                            // Only lines with both endpoints are logged, but the two checks below
                            // still add whichever single endpoint a line does have.
                            if (line.HasStartPoint && line.HasEndPoint)
                            {
                                string str2 = "\t\tHatch " +
                                              " StartPointX " + line.StartPoint.X +
                                              " StartPointY " + line.StartPoint.Y +
                                              " EndPointX " + line.EndPoint.X +
                                              " EndPointY " + line.EndPoint.Y;
                                Log(str2);
                            }

                            if (line.HasStartPoint)
                            {
                                TShapePoint pt1 = new TShapePoint();
                                pt1.Id = entity.Layer;
                                pt1.X = line.StartPoint.X;
                                pt1.Y = line.StartPoint.Y;
                                pt1.Z = 0;
                                tpolygon.Add(pt1);
                            }

                            if (line.HasEndPoint)
                            {
                                TShapePoint pt2 = new TShapePoint();
                                pt2.Id = entity.Layer;
                                pt2.X = line.EndPoint.X;
                                pt2.Y = line.EndPoint.Y;
                                pt2.Z = 0;
                                tpolygon.Add(pt2);
                            }
                        }

                        tpolygon.Id = entity.Layer;
                        tpolygon.Text = string.Empty;
                        tpolygon.Color = Color.FromArgb(hatch.Color.Red, hatch.Color.Green, hatch.Color.Blue);
                        polygonList.Add(tpolygon);
                    }
                }
                catch (Teigha.Runtime.Exception ex)
                {
                    Log("\tHatch Exception: " + ex.Message);
                }
            }
        }

        #region 辅助方法
        /// <summary>
        /// Teigha颜色转换到Drawing颜色
        /// </summary>
        /// <param name="teighaColor"></param>
        /// <returns></returns>
        private Color ToDrawingColor(Teigha.Colors.Color teighaColor)
        {
            // Makes the same RGB-to-opaque conversion that the parsers above write out inline; for
            // example, Teigha RGB (255, 0, 0) becomes opaque red.
            Color drawingColor = Color.FromArgb(teighaColor.Red, teighaColor.Green, teighaColor.Blue);
            return drawingColor;
        }
        #endregion
	}
}
