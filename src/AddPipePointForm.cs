/*
 * Builds a dialog for picking a pipe-point type and adds an empty point layer of that type to the
 * map. On load it reads the second worksheet of an Excel template found next to the executable.
 * Each row with a name in column A becomes a radio button, with an optional image taken from the
 * path in column B, and an empty point FeatureSet whose columns come from that row's later cells.
 * The name-to-FeatureSet dictionary filled at load is read on OK, which adds the chosen set as a
 * map layer drawn with a character symbol from a built-in name table.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;

using AlbeTro;
using unvell.ReoGrid;

using DotSpatial.Data;
using DotSpatial.Controls;
using DotSpatial.Symbology;
using DotSpatial.Topology;
using Point = System.Drawing.Point;

namespace AlbeTro
{
	/// <summary>
	/// Description of AddPipePointForm.
	/// </summary>
	public partial class AddPipePointForm : Form
	{
		/// <summary>
		/// Pairs a point-type name with the glyph character and colour used to draw it as a
		/// character symbol in the "water" font.
		/// </summary>
		private struct stPipeNameSymbol
        {
            public string Name { get; set; }
            public char Charactor { get; set; }
            public System.Drawing.Color Color { get; set; }

            public stPipeNameSymbol(string n, char ch, System.Drawing.Color c)
            {
                Name = n;
                Charactor = ch;
                Color = c;
            }
        }
		
		/// <summary>
		/// Fetched when the form is constructed; the OK handler uses its map for the projection and
		/// the layer list.
		/// </summary>
		private AlbeTroView view = AlbeTroService.GetAlbeTroView();
		
        /// <summary>
        /// Names must match the trimmed radio text exactly to be found. Several entries share a
        /// glyph code, such as 84 for three structures, and are told apart only by colour.
        /// </summary>
        private stPipeNameSymbol[] pointSymbolList = new stPipeNameSymbol[]{
        	new stPipeNameSymbol("@", (char)64,System.Drawing.Color.Black),
        	new stPipeNameSymbol("特征点", (char)65,System.Drawing.Color.Crimson),
        	new stPipeNameSymbol("材质变换点", (char)66,System.Drawing.Color.MediumVioletRed),
        	new stPipeNameSymbol("异径管",(char)73,System.Drawing.Color.Brown),
        	new stPipeNameSymbol("废弃节点",(char)99,System.Drawing.Color.Black),
        	
        	new stPipeNameSymbol("阀门",(char)75,System.Drawing.Color.MediumBlue),
        	new stPipeNameSymbol("一级控制阀",(char)74,System.Drawing.Color.Navy),
        	new stPipeNameSymbol("止回阀",(char)77,System.Drawing.Color.DarkBlue),
        	new stPipeNameSymbol("倒流防止器",(char)78,System.Drawing.Color.MediumBlue),
        	new stPipeNameSymbol("泄水阀",(char)76,System.Drawing.Color.DodgerBlue),
        	new stPipeNameSymbol("废弃控制设备",(char)99,System.Drawing.Color.Black),
        	
        	new stPipeNameSymbol("减压阀",(char)79,System.Drawing.Color.Green),
        	new stPipeNameSymbol("增压泵",(char)80,System.Drawing.Color.SeaGreen),
        	new stPipeNameSymbol("二供水泵",(char)80,System.Drawing.Color.LawnGreen),
        	new stPipeNameSymbol("压力调节阀",(char)79,System.Drawing.Color.Teal),
        	new stPipeNameSymbol("废弃调压设备",(char)99,System.Drawing.Color.Black),
        	
        	new stPipeNameSymbol("伸缩器",(char)82,System.Drawing.Color.DarkMagenta),
        	new stPipeNameSymbol("排气阀",(char)81,System.Drawing.Color.DarkOrchid),
        	new stPipeNameSymbol("废弃补偿设备",(char)99,System.Drawing.Color.Black),
        	
        	new stPipeNameSymbol("过滤器",(char)85,System.Drawing.Color.SpringGreen),
        	new stPipeNameSymbol("废弃水质保障设备",(char)99,System.Drawing.Color.Black),
        	
        	new stPipeNameSymbol("市政消火栓",(char)67,System.Drawing.Color.Red),
        	new stPipeNameSymbol("废弃消防设备",(char)99,System.Drawing.Color.Black),
        	
        	new stPipeNameSymbol("压力传感器",(char)83,System.Drawing.Color.DeepSkyBlue),
        	new stPipeNameSymbol("水质监测设备",(char)91,System.Drawing.Color.SkyBlue),
        	new stPipeNameSymbol("分区计量设备",(char)93,System.Drawing.Color.RoyalBlue),
        	new stPipeNameSymbol("大用户水表",(char)70,System.Drawing.Color.HotPink),
        	new stPipeNameSymbol("大用户流量计",(char)71,System.Drawing.Color.DeepPink),
        	
        	new stPipeNameSymbol("给水厂",(char)89,System.Drawing.Color.DarkOrange),
        	new stPipeNameSymbol("调节水池",(char)87,System.Drawing.Color.Orange),
        	new stPipeNameSymbol("加压站",(char)88,System.Drawing.Color.OrangeRed),
        	
        	new stPipeNameSymbol("管墩",(char)84,System.Drawing.Color.Tomato),
        	new stPipeNameSymbol("套管",(char)84,System.Drawing.Color.LightCoral),
        	new stPipeNameSymbol("窨井",(char)84,System.Drawing.Color.Salmon),
        	new stPipeNameSymbol("废弃构筑物",(char)99,System.Drawing.Color.Black),
        };
		

		public AddPipePointForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}

		#region 初始化数据
		/// <summary>
		/// Runs once when the form first loads, before the user can click OK.
		/// </summary>
		void AddPipePointForm_Load(object sender, EventArgs e)
		{
			
			System.IO.DirectoryInfo direc= new DirectoryInfo(Application.StartupPath);
			// DirectoryInfo converts to its path string here, so the template is read from the
			// application's startup folder.
			string templateFile=direc+"\\GIS相关模板.xlsx";
			unvell.ReoGrid.ReoGridControl gridControl=new ReoGridControl();
			try
			{
				// On a read failure the method returns early, leaving the panel and dictionary
				// empty; OK then adds no layer.
				gridControl.Load(templateFile);
			}
			catch(Exception)
			{
				MessageBox.Show("读取表格失败！");
				gridControl.Dispose();
				return;
			}
			//获取第二个sheet表
            unvell.ReoGrid.Worksheet worksheet= gridControl.Worksheets[1];
            
            //记录单选按钮的开始位置和计数
            int width=3;int height=3;int wid=1;
            // Starts at row 1, so row 0 is a header. Rows whose column A is empty, including the
            // data-type rows under each type, produce no button.
            for(int k=1;k<worksheet.RowCount;k++){
				if(worksheet.GetCell(k,0)!=null){
					if(worksheet.GetCell(k,0).Data!=null){
						//获取类型名称
						if(trimString((worksheet.GetCell(k,0).Data).ToString())!=""){
							DotSpatial.Data.FeatureSet feat = new FeatureSet(FeatureType.Point);
							//添加单选按钮
							RadioButton radio=new RadioButton();
                            radio.Text=trimString((worksheet.GetCell(k,0).Data).ToString());
                            radio.TextAlign = ContentAlignment.MiddleLeft;
                            radio.TextImageRelation = TextImageRelation.ImageAboveText;

                            Image img = null;
                            
                            //获取图形图片
                            if(worksheet.GetCell(k,1)!=null){
								if(worksheet.GetCell(k,1).Data!=null){
                                    if (trimString((worksheet.GetCell(k, 1).Data).ToString()) != "")
                                    {
                                        if (File.Exists(trimString((worksheet.GetCell(k, 1).Data).ToString())))
                                        {
                                            // A relative path is resolved against the current
                                            // working directory; a path that does not exist leaves
                                            // the button without an image.
                                            img = ReadImageFile(trimString((worksheet.GetCell(k, 1).Data).ToString()));
                                        }
                                    }
						           }
                            }                            
                        	radio.Image = img;                            
                            radio.ImageAlign = ContentAlignment.MiddleLeft;
                            panel1.Controls.Add(radio);
                            // Buttons fill two columns. With W and H the button size: the first
                            // goes at (3,3) and moves width to 3+W+20; the second goes at
                            // (3+W+20,3), then height grows by H and width returns to 3.
                            radio.Location=new Point(width,height);
                            
                            
                            //计算位置offest
                            if(wid%2==0){
                            	height+=radio.Height;
                            	width=3;
                            }
                            else{
                            	width=3+radio.Width+20;
                            }
                            wid++;
							
							// Added first, so this auto-numbered key (1, 2, 3, …) comes before
							// every template attribute column.
							feat.DataTable.Columns.Add(new System.Data.DataColumn("OBJECTID_1", typeof(int)));
							feat.DataTable.Columns["OBJECTID_1"].AutoIncrement = true;
							feat.DataTable.Columns["OBJECTID_1"].AutoIncrementSeed = 1;
							feat.DataTable.Columns["OBJECTID_1"].AutoIncrementStep = 1;
							
							// Attribute names start in column C, after the name and image columns.
							for(int i=2;i<worksheet.ColumnCount;i++){
								if(worksheet.GetCell(k,i)!=null){
									if(worksheet.GetCell(k,i).Data!=null){
										if(trimString((worksheet.GetCell(k,i).Data).ToString())!=""){
											System.Data.DataColumn pColumn= new System.Data.DataColumn();
											pColumn.ColumnName=trimString((worksheet.GetCell(k,i).Data).ToString());
											
											// The attribute's data type is read from the cell
											// directly below its name, in the same column; an
											// empty or missing cell there, or a next row that is
											// the next type's own row, gives a string column.
											if(worksheet.GetCell(k+1,i)!=null && worksheet.GetCell(k+1,i).Data!=null &&
											   (worksheet.GetCell(k+1,0)==null || worksheet.GetCell(k+1,0).Data==null)){
												// Calls this class's GetType(string), not
												// object.GetType.
												pColumn.DataType=GetType(trimString((worksheet.GetCell(k+1,i).Data).ToString()));
											}
											else{
												pColumn.DataType=typeof(string);
											}
											
	
											// A repeated name in one row, or a template column
											// named OBJECTID_1, makes DataColumnCollection.Add
											// throw a DuplicateNameException, which is not caught
											// here.
											feat.DataTable.Columns.Add(pColumn);
										}
									}
								}
							}
							// Only sheet row 1 is preselected; if that row has no name, no button
							// starts checked.
							if(k==1){
								radio.Checked=true;
							}
							
							// If a name repeats, the first row's schema is kept, but a second
							// button still appears and maps to that same FeatureSet.
							if(!difeature.Keys.Contains(radio.Text)){
								difeature.Add(radio.Text,feat);
							}
							
							
						}
					}
				}
			}
			// Also reached after all rows are read; only the early error path disposes the grid
			// control on its own.
			gridControl.Dispose();
		}
		#endregion
		
		/// <summary>
		/// Reads the whole file into memory and copies it into a new Bitmap. Image.FromStream needs
		/// its stream kept open for the image's lifetime, so the copy is what lets both streams be
		/// closed before returning.
		/// </summary>
		public static System.Drawing.Bitmap ReadImageFile(string path)
        {
            System.IO.FileStream fs = System.IO.File.OpenRead(path); //OpenRead 
            int filelength = 0;
            filelength = (int)fs.Length; //获得文件长度 
            Byte[] image = new Byte[filelength]; //建立一个字节数组 
            fs.Read(image, 0, filelength); //按字节流读取 
            fs.Close();
            System.IO.MemoryStream ms = new System.IO.MemoryStream(image);
            System.Drawing.Image result = System.Drawing.Image.FromStream(ms);
            System.Drawing.Bitmap bit = new System.Drawing.Bitmap(result);
            result.Dispose();
            ms.Close();
            return bit;
        }
		
		
		List<RadioButton> listRadio=new List<RadioButton>();
		/// <summary>
		/// Keyed by trimmed type name; filled during Load and read in btnOK_Click.
		/// </summary>
		Dictionary<string,FeatureSet> difeature=new Dictionary<string, FeatureSet>();
		
		/// <summary>
		/// Compares case-insensitively after trimString, so " Int" gives typeof(int). "single" is
		/// another name for float, and "data" or any unknown name gives string.
		/// </summary>
		public Type GetType(string str){
			if(trimString(str).ToLower()=="string"){
				return typeof(string);
			}
			else if(trimString(str).ToLower()=="int"){
				return typeof(int);
			}
			else if(trimString(str).ToLower()=="float"){
				return typeof(float);
			}
			else if(trimString(str).ToLower()=="double"){
				return typeof(double);
			}
			else if(trimString(str).ToLower()=="single"){
				return typeof(float);
			}
			else if(trimString(str).ToLower()=="data"){
				return typeof(string);
			}
			else{
				return typeof(string);
			}
		}
		
		/// <summary>
		/// Strips spaces, tabs, newlines, carriage returns and bell characters anywhere in the
		/// string, not just at the ends; "管 点" becomes "管点". Null and empty both give "".
		/// </summary>
		public string trimString(string str){
			if(str==null || str==""){
				return "";
			}
			else{
				return str.Replace("\n","").Replace(" ","").Replace("\t","").Replace("\r","").Replace("\a","");
			}
		}
		
		/// <summary>
		/// Returns the index of the first checked button in listRadio, or 0 when none is checked.
		/// </summary>
		public int GetRadioType(){
			for(int i=0;i<listRadio.Count;i++){
				if(listRadio[i].Checked==true){
					return i;
				}
			}
			
			return 0;
		}
		
		/// <summary>
		/// Works on the first checked radio button only, then closes with OK whether or not a layer
		/// was added.
		/// </summary>
		void btnOK_Click(object sender, EventArgs e)
		{
			foreach (Control c in panel1.Controls)
            {
				if(c is RadioButton){
					RadioButton rb = c as RadioButton;
					if (rb.Checked)
			        {
						string name = rb.Text;
				        FeatureSet feat = new FeatureSet();
				        // The out argument replaces the FeatureSet created on the line above, so
				        // that placeholder is never used.
				        difeature.TryGetValue(name, out feat);
				        
				        if (feat.DataTable.Columns != null)
				        {
				        	// The new layer takes the map's projection, so its points are stored
				        	// in the map's coordinates.
				        	feat.Projection = view._map.Projection;
				            feat.CoordinateType = CoordinateType.Regular;
				            feat.IndexMode = false;
				            IMapFeatureLayer mylayer = (IMapFeatureLayer)view._map.Layers.Add(feat);
				            mylayer.EditMode = false;
				            // Replaces the default point symbol with a single size-16 character
				            // glyph whose code and colour come from the name table.
				            if ((mylayer.Symbolizer) is PointSymbolizer)
				            {
				            	((mylayer.Symbolizer) as PointSymbolizer).SetFillColor(Color.Black);
				                ((mylayer.Symbolizer) as PointSymbolizer).Symbols.Clear();

				                // Example: "阀门" is table index 5, giving (char)75 drawn in
				                // MediumBlue. A name not in the table falls back to index 0,
				                // (char)64 in black.
				                char point_type = GetPipePointType(name);
				                string fontname = "water";
				                Color pc = GetPipePointColor(name);
				                int att_size = 16;
				                CharacterSymbol cs = new CharacterSymbol(point_type, fontname, pc, att_size);
				                ((mylayer.Symbolizer) as PointSymbolizer).Symbols.Add(cs);
				               
				            }
				            // The new layer is selected so it is the current target on the map,
				            // and its legend shows the type name.
				            view._map.Layers.SelectedLayer = mylayer;
				            mylayer.LegendText=name;
				        }
				        break;
			        }
				}
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		
		void btnCancel_Click(object sender, EventArgs e)
		{
			// The Click handler runs after the button applies its designer DialogResult of Cancel,
			// so callers see No.
			this.DialogResult = DialogResult.No;
			this.Close();
		}
		
		
		
		/// <summary>
		/// Exact, first-match lookup; with no match it falls back to index 0, the same fallback
		/// GetPipePointColor uses, so both stay consistent.
		/// </summary>
		private char GetPipePointType(string PipeTypeName)
        {
            int index = 0;
            for (int i = 0; i < pointSymbolList.Length; ++i)
            {
                if (PipeTypeName == pointSymbolList[i].Name)
                {
                    index = i;
                    break;
                }
            }
            return pointSymbolList[index].Charactor;
        }
		
		/// <summary>
		/// Same lookup as GetPipePointType, returning the colour instead of the glyph.
		/// </summary>
		private System.Drawing.Color GetPipePointColor(string PipeTypeName)
        {
            int index = 0;
            for (int i = 0; i < pointSymbolList.Length; ++i)
            {
                if (PipeTypeName == pointSymbolList[i].Name)
                {
                    index = i;
                    break;
                }
            }
            return pointSymbolList[index].Color;
        }
		
	}
}
