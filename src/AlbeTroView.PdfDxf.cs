// Kept out of the build (see README): AlbeTroView members moved unchanged from AlbeTroView.Tools.cs. They need
// iTextSharp, netDxf and Teigha, which no registry serves, and nothing reaches them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Serialization;
using DotSpatial.Symbology;
using DotSpatial.Symbology.Forms;
using DotSpatial.Topology;
using DotSpatial.Topology.Algorithm;
using ICSharpCode.SharpDevelop.Gui;
using iTextSharp.text.pdf;
using DotSpatial.Plugins.WebMap;
using DotSpatial.Projections.ProjectedCategories;
using DotSpatial.Plugins.Measure;
using System.Drawing;
using netDxf;
using netDxf.Objects;
using netDxf.Blocks;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Header;
using netDxf.Tables;
using Newtonsoft.Json;

namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
		/// <summary>
		/// Exports the map's current rendered bitmap as a one-page PDF whose page is the size of
		/// the image. Nothing happens when there is no map, no buffered image, or the user cancels
		/// the save dialog.
		/// </summary>
		public void MapToPdf()
		{
			try
			{
				if (Map == null) return;
				
				if (Map.BufferedImage == null) return;
				
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.Filter = "Pdf file (*.pdf)|*.pdf";
				sfd.InitialDirectory = AppDir;
				sfd.RestoreDirectory = true;
				if (sfd.ShowDialog() == DialogResult.OK)
				{
					string pdfFile = sfd.FileName;
					
					// The bitmap is first written as a JPEG next to the chosen PDF under the same
					// name, so "plan.pdf" produces "plan.jpg" in the same folder. The PDF embeds
					// that file, and the JPEG stays on disk afterwards.
					string jpgFile = Path.ChangeExtension(pdfFile,".jpg");
					
					var oBitmap = Map.BufferedImage as System.Drawing.Bitmap;
					oBitmap.Save(jpgFile, ImageFormat.Jpeg);
					if (File.Exists(jpgFile))
					{
						iTextSharp.text.Image png = iTextSharp.text.Image.GetInstance(jpgFile);
						using (var bStream = new FileStream(pdfFile, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							// Passing the image as the page rectangle makes the first page match
							// the image's width and height in points.
							using (var doc = new iTextSharp.text.Document(png))
							{
								using (var writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, bStream))
								{
									writer.SetFullCompression();
									writer.SetPdfVersion(iTextSharp.text.pdf.PdfWriter.PDF_VERSION_1_7);
									
									doc.Open();

									// Position 0,0 places the image's lower-left corner at the
									// page origin, so on a page the size of the image it covers
									// the whole page.
									png.SetAbsolutePosition(0, 0);

									doc.SetPageSize(new iTextSharp.text.Rectangle(0,
									                                              0,
									                                              png.Width,
									                                              png.Height,
									                                              0));

									//Add a new (empty) page
									doc.NewPage();

									//Get direct access to writer content
									var cb = writer.DirectContent;

									//Finally, add the image to the page.
									cb.AddImage(png,false);

									doc.Close();
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure here, including a target file held open elsewhere, is shown in an
				// error message box and not passed to the caller.
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		
		/// <summary>
		/// Writes the selected layer's features to "&lt;LegendText&gt;.dxf" in a folder the user
		/// picks. A point layer becomes DXF points, a line layer becomes polylines, and a polygon
		/// layer becomes polylines of its ring vertices. Each entity carries its feature's
		/// attribute values as extended data.
		/// </summary>
		public void MapToDxf()
		{
			try
			{
				if (Map == null) return;
				if (Map.Layers.SelectedLayer==null)
				{
					MsgBox.Show("请先选中一个矢量（点线面）图层。", Msg.Warning);
					return;
				}
				string importFolder = string.Empty;
				System.Windows.Forms.FolderBrowserDialog openfile = new System.Windows.Forms.FolderBrowserDialog();
                if (openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    importFolder = openfile.SelectedPath;
                }
                else
                {
                	return;
                }
				
				// Each of the three blocks below tries its own cast of the same selected layer, so
				// at most one of them writes a file. Any other layer kind, or a point layer whose
				// feature type is not Point or MultiPoint, ends without a file or a message.
				MapPointLayer mpl = Map.Layers.SelectedLayer as MapPointLayer;
				if (mpl!=null)
				{
					if (mpl.FeatureSet!=null)
					{
						if (mpl.FeatureSet.FeatureType == FeatureType.Point || mpl.FeatureSet.FeatureType == FeatureType.MultiPoint)
						{
							List<netDxf.Entities.Point> lstPoint = new List<netDxf.Entities.Point>();

							for(int i = 0; i < mpl.FeatureSet.Features.Count; i++)
							{

								// Each part of a multi-part feature is handled on its own. A
								// MultiPoint of three points has NumGeometries 3, and each part
								// adds its own coordinate.
								for (int k = 0; k < mpl.FeatureSet.Features[i].NumGeometries; k++)
								{


									System.Data.DataRow dr = mpl.FeatureSet.Features[i].DataRow;
									System.Data.DataColumn[] dc = mpl.FeatureSet.GetColumns();
									
									
									// The extended data is registered under the feature index as
									// application name, so every part of feature 4 uses "4". Each
									// column adds a name record and then a value record: columns
									// ID and NAME holding 7 and "Well" give "ID", "7", "NAME",
									// "Well". When the row has more items than the set has
									// columns, the extra names are empty strings.
									XData attrData = new XData(new ApplicationRegistry(i.ToString()));
									
									for (int idx = 0; idx < dr.ItemArray.Count(); idx++)
									{
										string curFieldName = string.Empty;
										
										if (idx < dc.Length)
											curFieldName = dc[idx].ColumnName;
										
										attrData.XDataRecord.Add(new XDataRecord(XDataCode.String, curFieldName));
										string curFieldValue = dr.ItemArray[idx].ToString();
										attrData.XDataRecord.Add(new XDataRecord(XDataCode.String, curFieldValue));
									}

									IBasicGeometry gg = mpl.FeatureSet.Features[i].GetBasicGeometryN(k);
									IList<Coordinate> coords2 = gg.Coordinates;
									// Every coordinate of the part becomes a separate DXF point at
									// Z 0, so any elevation is dropped.
									for (int indexCoord = 0; indexCoord < coords2.Count; indexCoord++)
									{
										var m_coord = coords2[indexCoord];
										double ptx = m_coord.X;
										double pty = m_coord.Y;
										netDxf.Entities.Point ply = new netDxf.Entities.Point(ptx, pty, 0);
										lstPoint.Add(ply);
										
										// The same extended-data object is attached to every point
										// made from this part.
										ply.XData.Add(attrData);
									}

								}


							}
					        
							netDxf.DxfDocument dxf = new DxfDocument();
							for (int i = 0; i < lstPoint.Count; i++)
								dxf.AddEntity(lstPoint[i]);
							
							string dxfFileName = System.IO.Path.Combine(importFolder,mpl.LegendText+".dxf");
							
							dxf.Save(dxfFileName);
							
							MsgBox.Show("导出到: "+dxfFileName, Msg.Info);
						}
					}
				}
				
				MapLineLayer mll = Map.Layers.SelectedLayer as MapLineLayer;
				if (mll!=null)
				{
					if (mll.FeatureSet!=null)
					{
						// Only feature sets of type Line are exported by this block.
						if (mll.FeatureSet.FeatureType == FeatureType.Line)
						{
							List<netDxf.Entities.Polyline> lines = new List<netDxf.Entities.Polyline>();
							int nFeatureCount = mll.FeatureSet.Features.Count;

							for(int i = 0; i < nFeatureCount; i++)
							{

							    for (int k = 0; k < mll.FeatureSet.Features[i].NumGeometries; k++)
							    {
							        System.Data.DataRow dr = mll.FeatureSet.Features[i].DataRow;
							        System.Data.DataColumn[] dc = mll.FeatureSet.GetColumns();
							        
							        XData attrData = new XData(new ApplicationRegistry(i.ToString()));
							        
							        for (int idx = 0; idx < dr.ItemArray.Count(); idx++)
							        {
							        	string curFieldName = string.Empty;
							        	
							        	 if (idx < dc.Length)
							        	    curFieldName = dc[idx].ColumnName;
							        	 
							             attrData.XDataRecord.Add(new XDataRecord(XDataCode.String, curFieldName));
										string curFieldValue = dr.ItemArray[idx].ToString();
							            attrData.XDataRecord.Add(new XDataRecord(XDataCode.String, curFieldValue));
							        }
							        
							        // One polyline is built per part, with vertices in coordinate
							        // order at Z 0. A two-part line feature therefore gives two
							        // polylines whose extended data share the feature's index
							        // name.
							        netDxf.Entities.Polyline ply = new netDxf.Entities.Polyline();
							        
							        IBasicGeometry gg = mll.FeatureSet.Features[i].GetBasicGeometryN(k);
							        
							        IList<Coordinate> coords2 = gg.Coordinates;
							        for (int indexCoord = 0; indexCoord < coords2.Count; indexCoord++)
							        {
							            var m_coord = coords2[indexCoord];
							            double ptx = m_coord.X;
							            double pty = m_coord.Y;
							            ply.Vertexes.Add(new netDxf.Entities.PolylineVertex(ptx, pty, 0));
							        }
							        
							        lines.Add(ply);
							        ply.XData.Add(attrData);
							        
							    }
							}
					        
							netDxf.DxfDocument dxf = new DxfDocument();
							for (int i = 0; i < lines.Count; i++)
								dxf.AddEntity(lines[i]);
							
							string dxfFileName = System.IO.Path.Combine(importFolder,mll.LegendText+".dxf");
							
							dxf.Save(dxfFileName);
							
							MsgBox.Show("导出到: "+dxfFileName, Msg.Info);
						}
					}
				}
				
				MapPolygonLayer mpgl = Map.Layers.SelectedLayer as MapPolygonLayer;
				if (mpgl!=null)
				{
					if (mpgl.FeatureSet!=null)
					{
						if (mpgl.FeatureSet.FeatureType == FeatureType.Polygon)
						{
							List<netDxf.Entities.Polyline> lines = new List<netDxf.Entities.Polyline>();
							int nFeatureCount = mpgl.FeatureSet.Features.Count;
							
							for(int i = 0; i < nFeatureCount; i++)
							{

							    for (int k = 0; k < mpgl.FeatureSet.Features[i].NumGeometries; k++)
							    {
							        System.Data.DataRow dr = mpgl.FeatureSet.Features[i].DataRow;
							        System.Data.DataColumn[] dc = mpgl.FeatureSet.GetColumns();
							        
							        XData attrData = new XData(new ApplicationRegistry(i.ToString()));
							        
							        for (int idx = 0; idx < dr.ItemArray.Count(); idx++)
							        {
							        	string curFieldName = string.Empty;
							        	 if (idx < dc.Length)
							        	    curFieldName = dc[idx].ColumnName;
							        			
							             attrData.XDataRecord.Add(new XDataRecord(XDataCode.String, curFieldName));
										string curFieldValue = dr.ItemArray[idx].ToString();
							            attrData.XDataRecord.Add(new XDataRecord(XDataCode.String, curFieldValue));
							        }
							        
							        netDxf.Entities.Polyline ply = new netDxf.Entities.Polyline();

							        IBasicGeometry gg = mpgl.FeatureSet.Features[i].GetBasicGeometryN(k);
							        
							        IList<Coordinate> coords2 = gg.Coordinates;
							        // The loop stops one short of the end because a polygon ring's
							        // last coordinate repeats its first. A square stored as five
							        // coordinates gives four vertices.
							        for (int indexCoord = 0; indexCoord < coords2.Count-1; indexCoord++)
							        {
							            var m_coord = coords2[indexCoord];
							            double ptx = m_coord.X;
							            double pty = m_coord.Y;
							            ply.Vertexes.Add(new netDxf.Entities.PolylineVertex(ptx, pty, 0));
							        }
							        lines.Add(ply);
							        ply.XData.Add(attrData);
							        
							    }
							}
							
							netDxf.DxfDocument dxf = new DxfDocument();
							for (int i = 0; i < lines.Count; i++)
								dxf.AddEntity(lines[i]);
							
							string dxfFileName = System.IO.Path.Combine(importFolder,mpgl.LegendText+".dxf");
							
							dxf.Save(dxfFileName);
							
							MsgBox.Show("导出到: "+dxfFileName, Msg.Info);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MsgBox.Show(ex.Message, Msg.Error);
			}
		}
		
		/// <summary>
		/// Turns a decimal string into a Teigha ObjectId by using the number as a native pointer
		/// value; "12345" wraps pointer 12345. Non-numeric text throws FormatException, and a null
		/// string gives 0. In a 32-bit process, a value outside the 32-bit range makes the IntPtr
		/// constructor throw OverflowException.
		/// </summary>
		public static Teigha.DatabaseServices.ObjectId StringToObjectId(string strId)
        {
            Int64 lid = Convert.ToInt64(strId);
            IntPtr ip = new IntPtr(lid);
            Teigha.DatabaseServices.ObjectId oid = new Teigha.DatabaseServices.ObjectId(ip);
            return oid;
        }
	}
}
