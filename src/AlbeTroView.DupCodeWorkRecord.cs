/*
 * Builds text keys for line features from their coordinates and chosen attribute values, joins a
 * chain of line segments into one feature by walking a graph from one end node to the other, and
 * stores work records as JSON in the application data folder. The merge relies on node, edge and
 * matrix state that must be filled in before it is called. The record reader and writer share one
 * file path and the JSON helpers.
 */
using System;
using System.IO;
using System.Collections.Generic;

using DotSpatial.Topology;
using DotSpatial.Data;
using ICSharpCode.SharpDevelop.Gui;

namespace AlbeTro
{
	public partial class AlbeTroView : AbstractViewContent
	{
		private struct stDupFeatureCode
		{
			public string Code;
			public int Index;
			public string SerialNumber;         //序列号
			public List<Coordinate> Points;              //红线几何
			public List<string> CmpColumns; //与地形数据合并时参与比较的属性列名称

			/// <summary>
			/// Rebuilds Code from the point list and, when a feature and column list are given,
			/// from attribute values, then strips spaces. For three points with ignoreMid false the
			/// key reads N=3&amp;Points={p0,p1,p2}. With ignoreMid true and two or more points, the
			/// count prefix is left out and only p0 and p2 are written.
			/// </summary>
			public void ToString(IFeature f, bool ignoreMid)   //ignoreMid 是否忽略中点
			{
				//Shape几何
				if (!ignoreMid || Points.Count<2)
				{
					Code = "N=";
					Code += Points.Count.ToString() + "&";
				}
					
				Code += "Points={";
				for (int i = 0; i < Points.Count; i++)
				{
					if (ignoreMid && i != 0 && i != Points.Count - 1)
						continue;

					if (i != 0) Code += ",";
					Code += Points[i].ToString();
				}
				Code += "}";


				if (f == null) //缺少属性的缩略表达
				{
					Code = Code.Replace(" ", "");
					return;
				}

				if (CmpColumns == null)
				{
					return;
				}

				//Shape属性
				Code += "&Columns={";
				for (int j = 0; j < CmpColumns.Count; j++)
				{
					// A column absent from the feature's table gives -1 and is skipped, so the key
					// holds only name=value; pairs that exist.
					int nCol = f.DataRow.Table.Columns.IndexOf(CmpColumns[j]);
					if (nCol >= 0 && nCol < f.DataRow.Table.Columns.Count)
					{
						Code += CmpColumns[j] + "=" + f.DataRow.ItemArray[nCol].ToString() + ";";
					}
				}
				Code += "}";

				Code = Code.Replace(" ", "");
			}
		}

		#region 地形数据线段几何合并成一条线段
	    //https://wenku.baidu.com/view/c12ed158bf1e650e52ea551810a6f524cdfb85d5.html  图论-剑桥的七桥
	    public partial class KsGraphic
		{
			//节点
			public class KsGNode
			{
				public Coordinate Point;
				public List<int> edgeIds;
				public bool isVisited;
			}
			//边
			public class KsGEdge
			{
				public KsGNode Start;
				public KsGNode End;
				public IFeature Line;
				public double Weight;
				public List<Coordinate> Coords;
			}

			/// <summary>
			/// 把多个线段合并成一条，适应性不强
			///
			/// 调用前提:构图
			/// 过程说明
			/// 1：构建邻接矩阵
			/// 2：找到出发点(度为1的点有且只有两个)
			/// 3：从起点出发，依次沿未访问的相邻点把线段坐标添加到结果中
			/// </summary>
			/// <param name="nodeIds">按访问顺序记录的节点序号</param>
			/// <returns></returns>
			public Feature MergeEdges(out List<int> nodeIds)
			{
				CalcAdjMatrix();
				List<int> ids = new List<int>(); 
				List<int> nIds = new List<int>(); nodeIds = nIds;
				List<int> nodeList = new List<int>();

				// Every node must touch one or two edges; the nodes with exactly one are the two
				// ends of the chain.
				for (int i = 0; i < nodes.Count; i++)
				{
					int count = nodes[i].edgeIds.Count;
					if (count == 0 || count > 2)  //孤立点或三(多)通点
					{
						MsgBox.Show(KR.Get("合并线段中含有孤立点或三(或更多)通点，请重新选择！"), Msg.Warning);
						return null;
					}
					if (count == 1)
					{
						nodeList.Add(i);
					}
				}

				//寻找起点、终点
				if (nodeList.Count != 2)
				{
					MsgBox.Show(KR.Get("合并线段中起始点不唯一，请重新选择！"), Msg.Warning);
					return null;
				}

				int a = nodeList[0];               //起始点
				List<Coordinate> coords = new List<Coordinate>();
				// The walk stops when no unvisited neighbour is found, because a is then left
				// unchanged and is already visited.
				while (!nodes[a].isVisited)
				{
					nodes[a].isVisited = true;
					nIds.Add(a);
					for (int i = 0; i < nodes.Count; i++)
					{
						// edgeMatrix holds an edge index plus one, so zero or less means there is
						// no edge between the two nodes.
						if (adjMatrix[a, i] <= 0) continue;
						if (nodes[i].isVisited) continue;
						if (edgeMatrix[a, i] <= 0) continue;

						ids.Add(edgeMatrix[a, i] - 1);
						KsGEdge e = edges[edgeMatrix[a, i] - 1];
						// Edge coordinates are copied forward when the walk leaves from the edge's
						// Start, otherwise backward. After the first edge the leading coordinate
						// is skipped because it equals the last one already added; joining A-B and
						// B-C, two points each, gives A, B, C.
						if (nodes[a] == e.Start)
						{

							int j = 0; if (coords.Count > 0) j++;
							for (; j < e.Coords.Count; j++)
							{
								coords.Add(e.Coords[j]);
							}
						}
						else
						{
							int j = e.Coords.Count - 1; if (coords.Count > 0) j--;
							for (; j >= 0; j--)
							{
								coords.Add(e.Coords[j]);
							}
						}
						a = i;
						break;
					}
				}

				// A single edge means nothing was joined.
				if (ids.Count <= 1) //沒有合并到线段
				{
					return null;
				}

				Feature result = new Feature(edges[ids[0]].Line.BasicGeometry); //不含属性，复用线要素类型
				result.Coordinates.Clear();
				for (int i = 0; i < coords.Count; i++)
				{
					result.Coordinates.Add(coords[i]);
				}
				return result;
			}
		}
		#endregion
	}

	#region 工作记录日志

	public class AlbeTroWorkRecord
	{
		//工作日志实体类
		public class WorkRecordItem
		{
			public string username { get; set; }    //登录账户名
			public string endTime { get; set; }
			public double workLen { get; set; }
			public string startTime { get; set; }
			public double startLen { get; set; }
			public double endLen { get; set; }
		}
		public class WorkRecord
		{
			public string username { get; set; }
			public List<WorkRecordItem> list { get; set; }
		}

		/// <summary>
		/// Returns an empty string when serialization throws.
		/// </summary>
		public string SerializeObjToJson(object obj)
		{
			string json = string.Empty;
			try
			{
				json = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
			}
			catch (Exception)
			{
			}
			return json;
		}

		/// <summary>
		/// Returns default(T), which is null for classes, when the text cannot be parsed.
		/// </summary>
		public T DeserializeJsonToObj<T>(string strJson)
		{
			T obj = default(T);
			try
			{
				obj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(strJson);
			}
			catch (Exception)
			{
			}
			return obj;
		}

		/// <summary>
		/// A missing file yields an empty record whose list is null, and unparseable content yields
		/// null; errors from reading the file are not caught.
		/// </summary>
		public WorkRecord ReadRecordFile()
		{
			string jsonPath = Path.Combine(AlbeTroView.AppDataDir, "workrcd.json");

			if (!File.Exists(jsonPath))
				return new WorkRecord();

			string strJson = File.ReadAllText(jsonPath);
			var rcd = DeserializeJsonToObj<WorkRecord>(strJson);
			return rcd;
		}

		/// <summary>
		/// Overwrites the whole file and returns false only when writing it throws.
		/// </summary>
		public bool WriteRecordFile(WorkRecord rcd)
		{
			try
			{
				string jsonPath = Path.Combine(AlbeTroView.AppDataDir, "workrcd.json");
				string strJson = SerializeObjToJson(rcd);
				File.WriteAllText(jsonPath, strJson);
			}
			catch (Exception)
			{
				// The file could not be written.
				return false;
			}

			return true;
		}
	}

	#endregion
}
