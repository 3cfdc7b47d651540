/*
 * Implements a maximized list form that runs an appraisal report query and turns its results into
 * a report document of text, tables and charts. Querying goes through QueryButtonOperation, which
 * may open the Pre_AppraiseReportQc dialog first and then calls the inherited QueryOperation. The
 * GlsButton (and the hidden GraphButton) call OrganizeOutPutInfo, which fetches template
 * parameters from the web service into modePara and reads the "ReturnTable" and "ReturnTableSouce"
 * tables of QueryReturnAllInfo. It builds one ParagraphInfo per target sort code into
 * wordOutputInfo, and CreateWordOutput hands that list to OutputControl. A query must therefore
 * have filled QueryReturnAllInfo before a report is built.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Tools;
namespace ZENLEREX.Client.Pre
{
    /// <summary>
    /// Pre_AppraiseReportList 的摘要说明。
    /// </summary>
    public class Pre_AppraiseReportList : ZENLEREX.Win.Frm.FrmList
	{
		/// <summary>
		/// Each button's Tag string must match a case label in BaseSettoolBar_ButtonClick, because
		/// dispatch is by Tag and not by reference.
		/// </summary>
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton QueryButton;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolBarButton GraphButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton GlsButton;
		/// <summary>
		/// The ParagraphInfo list for the report; OrganizeOutPutInfo replaces it with a new list on
		/// every run, so paragraphs never carry over between reports.
		/// </summary>
		private System.Collections.ArrayList wordOutputInfo = null;
		/// <summary>
		/// Template parameters returned by the web service; AddParagraphInfo, AddChartInfo,
		/// AddTableInfo and GetChartTableInfo read its "Pre_ModelParaOp" and "Pre_ModelPara"
		/// tables, so it must be loaded before any of them run.
		/// </summary>
		private DataSet modePara = null;

		public Pre_AppraiseReportList()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Pre_AppraiseReportList));
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			this.GraphButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.GlsButton = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			// 
			// gridQuery1
			// 
			this.gridQuery1.Name = "gridQuery1";
			// 
			// gridQuery1.Rows
			// 
			this.gridQuery1.Rows.Count = 2;
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.QueryButton,
																						   this.RefreshButton,
																						   this.toolBarButton4,
																						   this.GraphButton,
																						   this.GlsButton,
																						   this.toolBarButton1,
																						   this.SysHelpButton,
																						   this.ExitButton});
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(1152, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// TitleBar
			// 
			this.TitleBar.Name = "TitleBar";
			this.TitleBar.Visible = true;
			// 
			// RefreshButton
			// 
			this.RefreshButton.ImageIndex = 8;
			this.RefreshButton.Tag = "RefreshButton";
			this.RefreshButton.Text = "刷新";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "录入查询条件";
			// 
			// GraphButton
			// 
			this.GraphButton.ImageIndex = 12;
			this.GraphButton.Tag = "GraphButton";
			this.GraphButton.Text = "图形";
			this.GraphButton.Visible = false;
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// GlsButton
			// 
			this.GlsButton.ImageIndex = 13;
			this.GlsButton.Tag = "GlsButton";
			this.GlsButton.Text = "图文";
			// 
			// Pre_AppraiseReportList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Pre_AppraiseReportList";
			this.Name = "Pre_AppraiseReportList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Pre_AppraiseReportList_Query";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Pre_AppraiseReportList_KeyDown);
			this.Load += new System.EventHandler(this.Pre_AppraiseReportList_Load);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

		}

		#endregion
		/// <summary>
		/// With bShowDialog true the user enters a new condition first; with false the stored
		/// QueryCondition is rerun as is, which is how Refresh and the initial load work.
		/// </summary>
		private void QueryButtonOperation(bool bShowDialog)
		{
			if(bShowDialog)
			{
				Pre_AppraiseReportQc dlg = new Pre_AppraiseReportQc();
				dlg.ShowDialog();
				// A null QueryCondition after the dialog closes means no condition was given, so
				// the method returns without querying and the previous results stay on screen.
				if(dlg.QueryCondition!=null)
				{
					//查询条件对象
					this.QueryCondition = dlg.QueryCondition;
					CommonProcess commonProcess = new CommonProcess();
					// Writes the dialog's readable condition text into the title bar so the user
					// sees what the grid is filtered by.
					commonProcess.BrowseRowData(TitleBar,"QueryCondition",dlg.TitleCondition);
				}
				else
				{
					return;
				}
			}
			// When no condition has ever been set, for example a Refresh before any query, nothing
			// happens.
			if(this.QueryCondition != null)
			{
				this.QueryOperation();
				gridQuery1.AutoSizeRows();
			}
		}
		#region 工具栏按钮事件
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button.Tag == null)
				return;
			// Buttons without a Tag, such as the two separators, were already skipped above, so
			// ToString is never called on null here.
			switch(e.Button.Tag.ToString())
			{
				case "QueryButton":	//查询
					this.QueryButtonOperation(true);
					break;
				case "RefreshButton": //刷新
					this.QueryButtonOperation(false);
					break;
				case "GraphButton":	//图形
					this.GraphButtonOperation();
					break;
				case "GlsButton"://图文
					this.GlsButtonOperation();
					break;
				case "SysHelpButton":	//系统帮助
					// Help is raised by sending an F1 keystroke, so whatever handles F1 for the
					// application shows it.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton"://退出
					this.Close();
					break;
				default:
					break;
			}
		}
		#endregion

		/// <summary>
		/// 检查是否按下Esc
		/// 退出
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Pre_AppraiseReportList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{

			switch(e.KeyCode)
			{
				case Keys.Escape:
					this.Close();
					break;
				default:
					break;
			}	
		}
		//加载窗体
		private void Pre_AppraiseReportList_Load(object sender, System.EventArgs e)
		{
			
			// If ShowFormQuery is set the stored condition runs at once and columns are autosized;
			// otherwise the condition dialog opens as the form loads.
			if(this.ShowFormQuery)
			{
				this.QueryButtonOperation(false);
				this.gridQuery1.AutoSizeCols();
			}	
			if(this.ShowFormQuery == false)
			{
				this.QueryButtonOperation(true);
			}
		}
		/// <summary>
		/// 图形按钮功能函数
		/// </summary>
		/// <returns></returns>
		private void GraphButtonOperation()
		{
			// Any failure while building the paragraphs shows one generic error and stops before
			// anything is sent to the output control.
			if(!OrganizeOutPutInfo())
			{
				MessageWindow.Show("组织显示数据出现错误",StaticVariable.MessageBoxTitle,
							MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			CreateWordOutput();
		}
		private void GlsButtonOperation()
		{
			// The visible "图文" button reuses the whole graph path; GraphButton itself is hidden in
			// InitializeComponent.
			GraphButtonOperation();
		}
		/// <summary>
		/// 创建报告
		/// </summary>
		private bool CreateWordOutput()
		{
			// Errors raised while preparing or showing the output are shown to the user and turned
			// into a false result instead of propagating.
			try
			{
				Pre_WordOutPutSource ds= new Pre_WordOutPutSource();
				ds.DataSource =wordOutputInfo;
				OutputControl outControl = new OutputControl();
				outControl.SetDataSource(ds);
				return outControl.Show();
			}
			catch(Exception x)
			{
				MessageWindow.Show(x.Message , StaticVariable.MessageBoxTitle, 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
		

		/// <summary>
		/// 获取模板参数
		/// </summary>
		/// <param name="queryTable"></param>
		/// <returns></returns>
		private bool GetModelParaInfo(out DataSet queryTable)
		{
			// Requests the template parameters under the operation code
			// "Pre_AppraiseReportList_QueryModel"; on failure the service's message is read from
			// row 0 of its "Exception" table.
			DataSet dsInput =new AccessDataSet().CreatInDataSet("Pre_AppraiseReportList_QueryModel");
			if(!StaticVariable.sZENLEREXWebService.Execute(dsInput,out queryTable))
			{
				MessageWindow.Show(queryTable.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
					StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		/// <summary>
		/// 组织输出数据
		/// </summary>
		/// <returns></returns>
		private bool OrganizeOutPutInfo()
		{
			//文档查询结果集
			DataTable queryTable=null;
			// A new list is created before anything can fail, so an aborted run leaves a partly
			// filled or empty wordOutputInfo.
			wordOutputInfo =new ArrayList();

			if(!GetModelParaInfo(out modePara))
				return false;
            if (modePara == null)
                return false;
            // Works on a copy of the query result so nothing done here changes the grid's data.
            queryTable = QueryReturnAllInfo.Tables["ReturnTable"].Copy();
            string sTargetSortCode = string.Empty;
			for(int i=0;i<queryTable.Rows.Count;i++)     
			{
                // A paragraph starts whenever the sort code differs from the previous row, so
                // grouping relies on row order: codes A, A, B, A give three paragraphs, with A
                // twice.
                if(queryTable.Rows[i]["targetsortcode"].ToString() != sTargetSortCode)
			    {
                    sTargetSortCode = queryTable.Rows[i]["targetsortcode"].ToString();

                    string sTargetSortname = Convert.ToString(queryTable.Rows[i]["targetsortName"]);

				    if(! AddParagraphInfo(sTargetSortCode,sTargetSortname))
					    return false;
			    }
			}
			return true;
		}
		/// <summary>
		/// 则创建报告段落
		/// </summary>
		/// <param name="Paragraph"></param>
		/// <param name="queryTable"></param>
		private bool AddParagraphInfo(string targetsortcode,string targetSortName)
		{
			// Builds one report paragraph for a sort code: evaluation text first, then a table
			// and/or chart for each template paragraph of that code; it is only added to
			// wordOutputInfo if every step succeeds.
			DataTable queryTable =modePara.Tables["Pre_ModelParaOp"];
			ParagraphInfo pInfo =new ParagraphInfo();
			pInfo.FlagCode = targetsortcode.Trim();
			pInfo.Caption =targetSortName.Trim();

			//增加指标分类段落内容
			//获得包含业务评价中的所有段写入一个段落
			string pcontent =GetParagraphContent(targetsortcode);
			TextDataSource outPdata =new TextDataSource();
			outPdata.Text =pcontent;
			pInfo.ShowObject.Add(outPdata);
			pInfo.ShowObjectType.Add(ShowObjectType.Text);


			// Template operation rows for this sort code; the caller depends on them being grouped
			// by Paragraph because grouping below is by consecutive values.
			DataTable dtParagraph = FilterTableData(queryTable,"targetsortcode = "+targetsortcode);

			if(dtParagraph == null)
				return false;
			string sParagraph = string.Empty;
			foreach(DataRow dr in dtParagraph.Rows)
			{
				//如果段改变

				if(dr["Paragraph"].ToString()!= sParagraph)
				{
					sParagraph = dr["Paragraph"].ToString();
					// Consecutive rows with the same Paragraph value are handled once, and all of
					// that paragraph's rows are passed on through Select.
					switch(GetChartTableInfo(sParagraph))
					{
						case ParagraphShow.ShowNone: continue;
						case ParagraphShow.ShowChart: 
							if(! AddChartInfo(sParagraph,dtParagraph.Select("Paragraph = "+sParagraph),ref pInfo))
								return false;
							break;
						case ParagraphShow.ShowTable:
							if(! AddTableInfo(sParagraph,dtParagraph.Select("Paragraph = "+sParagraph),ref pInfo))
								return false;
							break;
						// For both, the table is added before the chart, so it appears first in
						// the paragraph.
						case ParagraphShow.ShowAll:
							if(! AddTableInfo(sParagraph,dtParagraph.Select("Paragraph = "+sParagraph),ref pInfo))
								return false;
							if(! AddChartInfo(sParagraph,dtParagraph.Select("Paragraph = "+sParagraph),ref pInfo))
								return false;
							break;
						default:
							continue;
					}
				}
			}
			wordOutputInfo.Add(pInfo);
			return true;
		}

		/// <summary>
		/// 获得段是否显示图形和表格的标志
		/// </summary>
		/// <param name="Paragraph"></param>
		/// <returns></returns>
		private ParagraphShow GetChartTableInfo(string Paragraph)
		{
            // Each matching template row adds 1 when ShowGraph is "True" and 2 when ShowTable is
            // "True", so one row with both yields 3; the sum is cast straight to ParagraphShow, so
            // its meaning rests on that enum's values.
            DataTable queryTable = modePara.Tables["Pre_ModelPara"];
			DataView dv = new DataView(queryTable);
            // 此处Paragraph变量为分组依据的参数
			dv.RowFilter ="Paragraph = '"+Paragraph+"'";
			int pshow =0;
			foreach(DataRowView drv in dv)
			{
				if(drv["ShowGraph"].ToString() =="True")
					pshow +=1;
				if(drv["ShowTable"].ToString() == "True")
					pshow +=2;
			}
			return (ParagraphShow)pshow;
		}
		/// <summary>
		/// 增加图形信息
		/// </summary>
		/// <param name="Paragraph"></param>
		/// <param name="queryTable"></param>
		/// <param name="pInfo"></param>
		/// <returns></returns>
		private bool AddChartInfo(string Paragraph,DataRow[] rows,ref ParagraphInfo pInfo)
		{
			//原始查询的所有数据
            DataTable originalTableData = QueryReturnAllInfo.Tables["ReturnTableSouce"].Copy();
			//指标代码Coll
			DataTable queryTable = null;
            //物料代码Coll
			DataTable chartData = null;				
			//如果查询条件中只有一种物料：头尾格式读取
			if(rows.Length ==0)
				return false;
			// A single operation row charts exactly one target/item pair, taken from the copied
			// "ReturnTableSouce" data.
			if(rows.Length == 1)
			{
				string targetCode = rows[0]["TargetCode"].ToString();
				string ItemCode =rows[0]["ItemCode"].ToString();
                chartData = FilterTableData(originalTableData, "TargetCode = " + targetCode);
                if (chartData == null)
                {
                    return false;
                }

                queryTable = FilterTableData(chartData, "ItemCode = " + ItemCode);

                chartData = queryTable;

				if(queryTable==null)
					return false;

                foreach (DataRow dr in queryTable.Rows)
                {
                    // Each chart row is labelled by joining target name and item name, e.g.
                    // "Sales" and "X1" give "SalesX1".
                    dr["itemName"]=dr["TargetName"].ToString()+dr["ItemName"].ToString();
                }
			}
			else{  //一定条件只有大类或型号
				string targetCode1 =rows[0]["TargetCode"].ToString();
				string ItemCode1 =rows[0]["ItemCode"].ToString();
				string targetCode2 =rows[1]["TargetCode"].ToString();
				string ItemCode2 =rows[1]["ItemCode"].ToString();

				// Only the first two rows decide the layout: 1 when targets differ and items match
				// (one item over several targets), 2 when targets match and items differ; 0 means
				// neither and the chart is refused.
				int chartBy=0;

				//如果是指标不同，物料相同
				if(targetCode1 != targetCode2)
				{
					if(ItemCode1 == ItemCode2)
						chartBy=1;
				}
				else	//如果是指标相同，物料不同
				{
					if(ItemCode1 != ItemCode2)
						chartBy =2;
				}
				switch(chartBy)
				{
					case 0: return false;

					case 1:
						//以物料编码过滤
						queryTable =FilterTableData(originalTableData,"ItemCode = "+ItemCode1);
						chartData = queryTable.Clone();
						if(queryTable == null)
							return false;
						//对查询出来的数据结果列只可能是业务指标t1+业务指标编码过滤t1
						foreach(DataRow dr in rows)
						{
							// Only the first source row per target is charted, and targets with no
							// data are skipped instead of failing the chart.
							DataRow[] drsns = queryTable.Select("TargetCode = "+dr["TargetCode"].ToString());
							//如果没找到就继续
							if(drsns.Length == 0)
								continue;
							chartData.Rows.Add(drsns[0].ItemArray);
						}
                        foreach (DataRow dr in chartData.Rows)
                        {

                            dr["itemName"] = dr["TargetName"].ToString() + dr["ItemName"].ToString();
                        }
						break;			
					case 2:
						//以指标编码过滤
                        queryTable = FilterTableData(originalTableData, "TargetCode = " + targetCode1);
						chartData = queryTable.Clone();
						if(queryTable == null)
							return false;
						//对查询出来的数据结果列只可能是业务指标t1+业务指标编码过滤t1
						foreach(DataRow dr in rows)
						{
							DataRow[] drsns = queryTable.Select("ItemCode = "+dr["ItemCode"].ToString());
							//如果没找到就继续
							if(drsns.Length == 0)
								continue;

							chartData.Rows.Add(drsns[0].ItemArray);
						}
						break;
					default:
						break;
				}
			}

			//删除不用的列，包括targetSortCode,targetSortName,targetName,targetCode,itemCode
			//注意删除表格中的列头。
			if(!DeleteChartColumn(chartData))
				return false;
			//准备给图形数据
			foreach(DataColumn dc in chartData.Columns)
			{
                // Strips the "col_" prefix from the remaining value columns, e.g. "col_2023"
                // becomes "2023", so the chart shows plain names.
                dc.ColumnName = dc.ColumnName.Replace("col_","");
			}
			//put chart to ParagraphInfo
			ChartDataSource cInfo = new ChartDataSource();
			// A copy is handed to the chart source so later changes to chartData don't reach it.
			cInfo.Tables.Add(chartData.Copy());
			//获取图形标题和图形类型
			DataTable dts = modePara.Tables["Pre_ModelPara"];
			DataRow[] drss = dts.Select("Paragraph = "+Paragraph);
			// Caption and chart type come from the first "Pre_ModelPara" row of this paragraph.
			cInfo.ChartCaption =drss[0]["GraphName"].ToString();
			cInfo.ChartType =drss[0]["GraphMode"].ToString();
			pInfo.ShowObject.Add(cInfo);
			pInfo.ShowObjectType.Add(ShowObjectType.Chart);
			return true;
		}
		/// <summary>
		/// 增加表格信息
		/// </summary>
		/// <param name="Paragraph"></param>
		/// <param name="queryTable"></param>
		/// <param name="pInfo"></param>
		/// <returns></returns>
		private bool AddTableInfo(string Paragraph,DataRow[] rows,ref ParagraphInfo pInfo)
		{
			//原始查询的所有数据
			DataTable originalTableData = QueryReturnAllInfo.Tables["ReturnTableSouce"].Copy();
			// Pivots the data: the result table has a targetName column plus one column per value
			// column of each item, two header rows, then one data row per target; the hashtables
			// below record which target row and which item column block already exist.
			DataTable resultTable = new DataTable();  //最终的表格组织结果
			//用于记录原表中targertCode在TableDataSource中的指示
			System.Collections.Hashtable rTargetTable = new Hashtable();
			//用于记录原表中ItemCode在TableDataSource中的指示
			System.Collections.Hashtable rItemTTable = new Hashtable();
			object targetCode =null;  //指标编码
			object ItemCode =null;  
			object targetName =null;  //指标编码
			object ItemName =null;  
			int rTr,rItr;
			int rDc;
			int originalColumns = 0;
			DataTable parseTable = null;
			DataTable queryTable=null;
			if(rows==null || rows.Length==0)
				return false;
			//初始为合计2行标题
			InitTableResultTable(resultTable);
			//modepara 控制参数表在 modePara.Tables枚举小表
			parseTable = ParseTableParaOpInfo(rows,originalTableData,ref pInfo);
			if(parseTable==null || parseTable.Rows.Count ==0)
				return false;
			foreach(DataRow dr in parseTable.Rows)
			{
				rTr =-1;
				rItr =-1;
				//originalTableData 原数据表
				//查找指标与物料到原数据表
				targetCode = dr["targetCode"];
				ItemCode = dr["ItemCode"];
				//获取此targetcode在查询指标表中第几行
				if(rTargetTable.ContainsKey(targetCode))
					rTr = (int)rTargetTable[targetCode];
				if(rItemTTable.ContainsKey(ItemCode))
					rItr = (int)rItemTTable[ItemCode];
				//从查询表中找出此指标大类与型号单体
				DataTable pQueryTable = FilterTableData(originalTableData,"targetCode = "+targetCode.ToString());
				// Pairs whose target or item has no source data are skipped, so the table can end
				// up with only header rows.
				if(pQueryTable.Rows.Count ==0)
					continue;
				//此处获取第一行的纪录即可
				targetName = pQueryTable.Rows[0]["targetName"];
				queryTable = FilterTableData(pQueryTable,"ItemCode = "+ItemCode.ToString());
				if(queryTable.Rows.Count ==0)
					continue;
				ItemName =queryTable.Rows[0]["ItemName"];
				// The identifying columns are removed so that only value columns remain, and
				// originalColumns counts just those.
				DeleteTableColumn(queryTable);
				originalColumns =queryTable.Columns.Count;

				//如果没有列,加入新列
				if(rItr == -1)
				{
					if(queryTable.Rows.Count ==0)
						continue;
					//记录当前列在TableDataSource中的指示,如第三列，targetcode =50303110
					rItemTTable.Add(ItemCode,resultTable.Columns.Count);
					// An item with two value columns and code "X1" gets columns "X10" and "X11";
					// header row 0 holds its name in both and header row 1 the value column names.
					for(int i=0;i<originalColumns;i++)
					{
						//增加此物料所有查询指标列到结果列
						//8331107 col1
						resultTable.Columns.Add( ItemCode.ToString().Trim()+i.ToString(),System.Type.GetType("System.String"));
						resultTable.Rows[0][ItemCode.ToString().Trim()+i.ToString()] = ItemName.ToString();
						resultTable.Rows[1][ItemCode.ToString().Trim()+i.ToString()] = queryTable.Columns[i].ColumnName;
					} 
				}
				//增加新行
				if(rTr == -1)
				{
					foreach(DataRow rr in queryTable.Rows)
					{
						DataRow nr = resultTable.NewRow();
						nr["TargetName"] = targetName;
						for(int i=0;i<originalColumns;i++)
							nr[ItemCode.ToString().Trim()+i.ToString()] = rr[i];
						// A target with several source rows adds one result row each, and the
						// hashtable keeps the index of the last one.
						rTargetTable[targetCode] = resultTable.Rows.Count;
						resultTable.Rows.Add(nr);
					}
				}
					//加入新数据,如果当前行已经有指标信息，合并到表格一行中去
					//行改变，列不变
				else
				{
					// For a target that already has a row, only the first source row's values are
					// written into that row under this item's columns.
					for(rDc=0;rDc<originalColumns;rDc++)
						resultTable.Rows[rTr][ItemCode.ToString().Trim()+rDc.ToString()] = queryTable.Rows[0][rDc];
				}
			}
			//删除不用的列,注意删除表格中的列头
			TableDataSource outTableInfo = new TableDataSource();
			foreach(DataColumn dc in resultTable.Columns)
			{
				outTableInfo.Columns.Add(dc.ColumnName,dc.DataType);
				// Removes the "col_" prefix from header row 1 while the columns are copied into
				// the output table.
				resultTable.Rows[1][dc.ColumnName] = resultTable.Rows[1][dc.ColumnName].ToString().Replace("col_","");
			}
			foreach(DataRow dr in resultTable.Rows)
				outTableInfo.Rows.Add(dr.ItemArray);
			//获得段标题
			DataTable dtt	=modePara.Tables["Pre_ModelPara"];
			DataRow[] drs = dtt.Select("Paragraph = "+Paragraph);
			// The table caption comes from the first "Pre_ModelPara" row for this paragraph.
			outTableInfo.TableCaption = drs[0]["TableName"].ToString();
			pInfo.ShowObject.Add(outTableInfo);
			pInfo.ShowObjectType.Add(ShowObjectType.Table);
			return true;
		}
		/// <summary>
		/// 过滤数据到新表
		/// </summary>
		/// <param name="sourceData"></param>
		/// <param name="Filter"></param>
		/// <returns></returns>
		private DataTable FilterTableData(DataTable sourceData,string Filter)
		{
			// Returns null only for an empty filter; otherwise it returns a new table with the
			// same schema and copies of the matching rows, empty if none match.
			if(Filter == null || Filter == string.Empty)
				return null;
			DataRow[] drs =sourceData.Select(Filter);
			DataTable outPutTable = sourceData.Clone();
            foreach (DataRow dr in drs)
                outPutTable.Rows.Add(dr.ItemArray);
			return outPutTable;
		}
		/// <summary>
		/// 删除列
		/// </summary>
		private bool DeleteTableColumn(DataTable datatable)
		{
			try
			{
				// Removes the identifying columns so only value columns remain; if any is missing,
				// Remove throws, earlier removals stay in effect and false is returned.
				datatable.Columns.Remove("targetSortCode");
				datatable.Columns.Remove("targetSortName");
				datatable.Columns.Remove("targetName");
				datatable.Columns.Remove("targetCode");
				datatable.Columns.Remove("itemCode");
				datatable.Columns.Remove("itemName");
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		private bool DeleteChartColumn(DataTable datatable)
		{
			try
			{
				
				// Same removal as DeleteTableColumn but keeps itemName, which AddChartInfo has
				// just filled with the combined target and item label.
				datatable.Columns.Remove("targetSortCode");
				datatable.Columns.Remove("targetSortName");
				datatable.Columns.Remove("targetName");
				datatable.Columns.Remove("targetCode");
				datatable.Columns.Remove("itemCode");
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// 获得包含业务评价的段落信息
		/// </summary>
		/// <returns></returns>
		private string GetParagraphContent(string targetsortcode)
		{
			//原始查询的所有数据
			DataTable originalTableData = QueryReturnAllInfo.Tables["ReturnTable"].Copy();

            //找出包含业务评价的列
            ArrayList evaluateColumns = new ArrayList();
            // Evaluation text is gathered from every column whose name contains "业务评价"; with no
            // such column the method returns null.
            for (int i = 0; i < originalTableData.Columns.Count; i++)
            {
                if (originalTableData.Columns[i].ColumnName.IndexOf("业务评价") > -1)
                    evaluateColumns.Add(i);
            }
            if (evaluateColumns.Count == 0)
                return null;

            DataRow[] drs = originalTableData.Select("targetsortcode = " +  targetsortcode);

            StringBuilder content = new StringBuilder();
            // Values of all evaluation columns of all rows for the sort code are appended in row
            // and column order with no separators.
            foreach (DataRow dr in drs)
            {
                for (int j = 0; j < evaluateColumns.Count; j++)
                    content.Append(dr[(int)evaluateColumns[j]].ToString());
            }

			return content.ToString();
		}
		/// <summary>
		/// 初始化查询表
		/// </summary>
		/// <param name="resultTable"></param>
		/// <returns></returns>
		private void InitTableResultTable(DataTable resultTable)
		{
			// Row 0 later holds item names and row 1 value column names, so data rows of the pivot
			// start at index 2.
			resultTable.Columns.Add("targetName", System.Type.GetType("System.String"));

			//初始化行
			resultTable.Rows.Add(new object[]{""}); //指标大类
			resultTable.Rows.Add(new object[]{""}); //型号
        }  
		/// <summary>
		/// 解析nModelParaOp 根据段落来确定结果在nModelPara指标来确定结果
		/// </summary>
		/// <param name="parseRows"> nModelPara</param>
		/// <param name="sourceTable">原始表</param>
		/// <param name="pInfo">返回包含段落段落</param>
		/// <returns>DataRaw【targetsortCode,targetName,targetCode,itemCode,ItemName】结果表</returns>
		private DataTable ParseTableParaOpInfo(DataRow[] parseRows,System.Data.DataTable sourceTable,ref ParagraphInfo pInfo)
		{
			// An empty target code adds 1 and an empty item code adds 2 for every row, so the
			// result selects how to expand the operation rows; a sum above 3 from several
			// incomplete rows matches no case and an empty table is returned.
			DataTable outTable = parseRows[0].Table.Clone();

			ArrayList targetTC =new ArrayList();
			ArrayList itemIC = new ArrayList();
			int emptyCodes = 0;
			foreach(DataRow dr in parseRows)
			{
				if(dr["targetCode"].ToString().Trim() =="")
					emptyCodes +=1;
				if(dr["ItemCode"].ToString().Trim() =="")
					emptyCodes +=2;
			} 

			//形成新的矩阵行数据表格,如果是两种条件
			if(emptyCodes != 0)
			{
				//根据段获取指标表
				DataRow[] parsernow = sourceTable.Select("targetSortCode = "+pInfo.FlagCode);
				//获取现有的指标列表
				string targetCode ="";
				string ItemCode = "";
				// Collects the distinct target and item codes present in the source data for this
				// paragraph's sort code, used to fill in blank codes.
				foreach(DataRow dnow in parsernow)
				{
					// Each code is collected once, the first time it appears.
					if(!targetTC.Contains(dnow["targetCode"].ToString()))
					{
						targetCode = dnow["targetCode"].ToString();
						targetTC.Add(targetCode);
					}
					if(!itemIC.Contains(dnow["ItemCode"].ToString()))
					{
						ItemCode = dnow["ItemCode"].ToString();
						itemIC.Add(ItemCode);
					}
				}
			}
			//按数据组织新的结果表
			switch(emptyCodes)
			{
					//指标与物料都全
				case 0: 
					// With every code given, the operation rows are copied through unchanged.
					for(int  i=0;i<parseRows.Length;i++)
						outTable.Rows.Add(parseRows[i].ItemArray);
					break;
					//当指标为空，物料不为空,说体指标全
				case 1:
					for(int i=0;i<parseRows.Length;i++)
					{
						if(parseRows[i]["targetCode"].ToString().Trim() == "")
						{
							string targetIc = parseRows[i]["ItemCode"].ToString();
							foreach(object o in targetTC)
							{
								// New rows fill only the fourth and fifth positions, target code
								// then item code, so the operation table's column order must
								// match; the other fields stay null.
								outTable.Rows.Add(new object[]{null,null,null,o,targetIc});
							}
						}
					}
					break;
					//当指标不为空，物料为空
				case 2:
					for(int i=0;i<parseRows.Length;i++)
					{
						if(parseRows[i]["ItemCode"].ToString().Trim() == "")
						{
							string TargetTc = parseRows[i]["targetCode"].ToString();
							foreach(object o in itemIC)
							{
								outTable.Rows.Add(new object[]{null,null,null,TargetTc,o});
							}
						}
					}
					break;
					//助两个全为空，都以全部组织
				case 3:
					// With both codes blank the result is every target crossed with every item,
					// e.g. 3 targets and 2 items give 6 rows.
					foreach(object TargetTc in targetTC)
					{
						foreach(object targetIc in itemIC)
							outTable.Rows.Add(new object[]{null,null,null,TargetTc,targetIc});
					}
					break;
				default:
					break;
			}
			return outTable;
		}
        
	}

}
