/*
 * Builds the query conditions for an appraisal report and previews the matching rows in a grid. On
 * load it looks up four year/period spinners and a grid by name, hooks their change events, and
 * fills the grid. Editing a spinner, changing ModeCode or MethodCode, or pressing the default
 * button calls RefreshGrid. RefreshGrid sets column visibility from the method's selected index,
 * sends a one-row Condition table to the web service and binds the returned ReturnTable. Ticks in
 * the grid are then normalised per method, and bGridBound and bFlag mute the CellChanged events
 * that rebinding raises.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Client.Pre//查询需求的初始框
{
	/// <summary>
	/// The input controls are not declared here; they are found by name with FindControl once the
	/// form loads, so the names used below must match the controls the base form creates.
	/// </summary>
	public class Pre_AppraiseReportQc : FrmQueryConditionInput
	{
		private XPButton AllSelectButton;
		private XPButton AllClearButton;
		private HNumericUpDown hnudKjYearBegin;
		private HNumericUpDown hnudPeriodBegin;
		private HNumericUpDown hnudKjYearEnd;
		private HNumericUpDown hnudPeriodEnd;
		private GridInput _GridInput;
		private InputComboBox _MethodCode;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set at the end of Load, after the spinner and grid fields are assigned; the combo-box
		/// handler ignores every change before then.
		/// </summary>
		private bool bLoad = false;
		/// <summary>
		/// Becomes true only after RefreshGrid binds a reply, which also guarantees _MethodCode has
		/// been assigned before CellChanged reads it.
		/// </summary>
		private bool bGridBound = false;
		private int iFlag=0;
		private string sBoolCellValue = string.Empty;
		/// <summary>
		/// Holds the grid's table while CellChanged rewrites its tick columns before binding it
		/// again.
		/// </summary>
		private DataTable dtDataTable = null;
		/// <summary>
		/// Cleared while CellChanged rebinds the grid, so the change events raised by that rebind
		/// are skipped instead of being handled again.
		/// </summary>
		private bool bFlag = true;

		public Pre_AppraiseReportQc()//函数开始
		{
			InitializeComponent();//将控件初始化
		}

		protected override void Dispose(bool disposing)//重载（）
		{
			if (disposing && components != null)//释放资源
			{
				components.Dispose();//处理不需要的数据对象
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Wires the base form's Default and OK buttons and the Load and combo-box events;
		/// SetChildIndex with 0 brings both buttons to the front of the z-order.
		/// </summary>
		private void InitializeComponent()//初始化函数
		{
			this.SuspendLayout();//临时性挂起某个控件的一个或者多个布局逻辑。
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Click += new EventHandler(this.DefaultButton_Click);
			this.OkButton.Name = "OkButton";
			this.OkButton.Click += new EventHandler(this.OkButton_Click);
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.Add(this.AllClearButton);
			this.Controls.Add(this.AllSelectButton);
			this.InputControlsStylesCode = "Pre_AppraiseReportQc";
			this.Name = "Pre_AppraiseReportQc";
			this.StateExplain = false;
			this.Text = "评价报告查询条件";
			this.InputComboBoxSelectedIndexChanged += new EventHandler(Pre_AppraiseReportQc_InputComboBoxSelectedIndexChanged);
			this.Load +=new EventHandler(Pre_AppraiseReportQc_Load);
			this.Controls.SetChildIndex(this.DefaultButton, 0);
			this.Controls.SetChildIndex(this.OkButton, 0);
			this.ResumeLayout(false);//恢复布局逻辑
		}
		#region 事件

		/// <summary>
		/// 默认条件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DefaultButton_Click(object sender, EventArgs e)
		{
			// InputControlResume comes from the base form; the grid is queried again afterwards so
			// it matches whatever the inputs hold once that call returns.
			InputControlResume();
			RefreshGrid();			
		}

		/// <summary>
		/// 确定
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>

		private void OkButton_Click(object sender, EventArgs e)
		{		
			// JudgeInput returns true unconditionally, so the form closes whenever
			// CreateQueryConditionString succeeds, and a false result leaves the dialog open.
			if (CreateQueryConditionString())//创建查询条件字符串
			{
				if (!JudgeInput()) return;
				this.Close();
			}
		}
		/// <summary>
		/// 初始加载
		/// </summary>
		private void Pre_AppraiseReportQc_Load(object sender, EventArgs e)
		{
			// Each lookup also subscribes the spinner's ValueChanged to RefreshGrid, so every
			// later edit runs the query again.
			hnudKjYearBegin = GetNUD("KjYearBegin") as HNumericUpDown;
			hnudPeriodBegin = GetNUD("PeriodBegin") as HNumericUpDown;
			hnudKjYearEnd = GetNUD("KjYearEnd") as HNumericUpDown;
			hnudPeriodEnd = GetNUD("PeriodEnd") as HNumericUpDown;
			// The grid is cast directly, so a missing or differently typed Grid control throws
			// here, unlike the spinner lookups.
			_GridInput = (GridInput)this.FindControl("Grid");
			_GridInput.CellChanged +=new RowColEventHandler(_GridInput_CellChanged);
			bLoad = true;
			RefreshGrid();
		}

		/// <summary>
		/// 获取控件
		/// </summary>
		/// <param name="ItemID"></param>
		/// <returns></returns>
		private object GetNUD(string ItemID)
		{
			// A failed lookup or cast returns null instead of propagating the exception.
			try
			{
				HNumericUpDown NUD = (HNumericUpDown)this.FindControl(ItemID);
				NUD.ValueChanged += new EventHandler(nudTemp_ValueChanged);
				return NUD;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// 判断是否符合条件
		/// </summary>
		/// <returns></returns>
		private bool JudgeInput()
		{
			return true;
		}

		/// <summary>
		/// 更新GRID
		/// </summary>
		private void RefreshGrid()
		{
			InputComboBox _ModeCode = (InputComboBox)this.FindControl("ModeCode");
			_MethodCode = (InputComboBox)this.FindControl("MethodCode");
			GridInput _Grid = (GridInput)this.FindControl("Grid");


		// SelectedIndex is compared as text. Index 0 or 2 shows the analyse and compare periods, 1
		// keeps only compare, and 3 shows forecast in place of analyse. Index -1 (no selection)
		// matches no branch and leaves the columns as they were.
		if (this._MethodCode.SelectedIndex.ToString().Trim () == "0" || this._MethodCode.SelectedIndex.ToString().Trim () == "2" )
			{
				
				_Grid.Cols["ForecastPeriod"].Visible = false ;

				_Grid.Cols["ComparePeriod"].Visible = true ;

				_Grid.Cols["AnalysePeriod"].Visible = true ;

				
 
			}

			if (this._MethodCode.SelectedIndex.ToString().Trim () == "1")
			{
				_Grid.Cols["ForecastPeriod"].Visible = false ;
				
				_Grid.Cols["AnalysePeriod"].Visible = false ;

				_Grid.Cols["ComparePeriod"].Visible = true ;

				
				
			}

			if (this._MethodCode.SelectedIndex.ToString().Trim() == "3")
			{
				_Grid.Cols["ForecastPeriod"].Visible = true ;
				
				_Grid.Cols["AnalysePeriod"].Visible = false ;

				_Grid.Cols["ComparePeriod"].Visible = true ;
			}



			// The request carries one row of strings, and both combo indexes are sent 1-based; for
			// example, MethodCode index 3 is sent as "4".
			DataTable NewDataTable = new DataTable("Condition");
			NewDataTable.Columns.Add("KjYearBegin");
			NewDataTable.Columns.Add("PeriodBegin");
			NewDataTable.Columns.Add("KjYearEnd");
			NewDataTable.Columns.Add("PeriodEnd");
			NewDataTable.Columns.Add("ModeCode");
			NewDataTable.Columns.Add("MethodCode");

			DataRow dr = NewDataTable.NewRow();
			dr["KjYearBegin"] = this.hnudKjYearBegin.Value.ToString().Trim();
			dr["PeriodBegin"] = this.hnudPeriodBegin.Value.ToString().Trim();
			dr["KjYearEnd"] = this.hnudKjYearEnd.Value.ToString().Trim();
			dr["PeriodEnd"] = this.hnudPeriodEnd.Value.ToString().Trim();
			dr["ModeCode"] = (_ModeCode.SelectedIndex + 1).ToString().Trim();
			dr["MethodCode"] = (_MethodCode.SelectedIndex + 1).ToString().Trim();

			NewDataTable.Rows.Add(dr);

			// The Condition table travels in the dataset created for Pre_AppraiseReport_Grid;
			// Execute reports success by its return value and fills os with the reply.
			DataSet ds = new AccessDataSet().CreatInDataSet("Pre_AppraiseReport_Grid");
			ds.Tables.Add(NewDataTable);

			DataSet os = null;

			if (StaticVariable.sZENLEREXWebService.Execute(ds, out os))
			{
				if (this.FindControl("Grid") != null)
				{
					 bGridBound = false ;

					_Grid.GridDataSource = os.Tables["ReturnTable"];

					bGridBound = true ;

					
				}

			}

			else
			{
				ds.Dispose();

				// On failure the reply is expected to hold an Exception table, whose first row
				// carries the message shown to the user.
				MessageWindow.Show(os.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

			}
		}

		/// <summary>
		/// 比较类型改变事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Pre_AppraiseReportQc_InputComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			if (!bLoad) return;
			InputComboBox temp = (InputComboBox)sender;
			GridInput _Grid = (GridInput)this.FindControl("Grid");


			// Applies the same index-to-column mapping as RefreshGrid, which runs next and applies
			// it again before rebinding.
			if (temp.Name == "MethodCode")
			{
				if (temp.SelectedIndex.ToString().Trim() == "0" || temp.SelectedIndex.ToString().Trim() == "2")
				{

					_Grid.Cols["ForecastPeriod"].Visible = false;

					_Grid.Cols["ComparePeriod"].Visible = true;

					_Grid.Cols["AnalysePeriod"].Visible = true;

				}

				if (temp.SelectedIndex.ToString().Trim() == "1")
				{
					_Grid.Cols["ForecastPeriod"].Visible = false;

					_Grid.Cols["AnalysePeriod"].Visible = false;

					_Grid.Cols["ComparePeriod"].Visible = true;

				}

				if (temp.SelectedIndex.ToString().Trim() == "3")
				{
					_Grid.Cols["ForecastPeriod"].Visible = true;

					_Grid.Cols["AnalysePeriod"].Visible = false;

					_Grid.Cols["ComparePeriod"].Visible = true;
				}
			}


			if (temp.Name == "ModeCode" || temp.Name == "MethodCode")
				RefreshGrid();


		}

		private void nudTemp_ValueChanged(object sender, EventArgs e)
		{
			RefreshGrid();
		}

		private void _GridInput_CellChanged(object sender, RowColEventArgs e)
		{
			// bGridBound is false while RefreshGrid swaps the data source, so cell changes made by the
			// reload are not treated as user ticks.
			if (!bGridBound) return;

			if (!bFlag) return;

			// Grid indexes are one more than the table's, so grid cell (3,2) is table row 2,
			// column 1. The cast expects the changed cell to hold a bool, and only a tick, not an
			// untick, is normalised.
			if (this._MethodCode.SelectedIndex == 0 && (bool)_GridInput[_GridInput.Row,_GridInput.Col] == true)
			{
				dtDataTable = _GridInput.GridDataSource;

				int tableRow = _GridInput.Row - 1;

				int tableCol = _GridInput.Col -1;

				// For method index 0, column 0 and the other columns exclude each other within a
				// row, and every column keeps a single ticked row. For example, ticking table row
				// 2, column 1 clears column 1 in all rows and column 0 in row 2.
				if (tableCol == 0)
				{
					for (int i = 0; i < dtDataTable.Rows.Count; i ++)
					{
						dtDataTable.Rows[i][tableCol] = false ;
					}

					dtDataTable.Rows[tableRow][1] = false ;
				}

				else
				{
					for (int i = 0; i < dtDataTable.Rows.Count; i ++)
					{
						dtDataTable.Rows[i][tableCol] = false ;
					}

					dtDataTable.Rows[tableRow][0] = false ;


				}

				// Set last, so the column-wide clear above cannot undo the user's tick.
				dtDataTable.Rows[tableRow][tableCol] = true ;

				bFlag = false;

				_GridInput.GridDataSource.Reset();

				_GridInput.GridDataSource = dtDataTable;

				bFlag = true;

			}

			if (this._MethodCode.SelectedIndex == 2 && (bool)_GridInput[_GridInput.Row,_GridInput.Col] == true)
			{
				dtDataTable = _GridInput.GridDataSource;

				int tableRow = _GridInput.Row - 1;

				int tableCol = _GridInput.Col -1;

				// Unlike method 0, column 0 is not cleared across rows here, so several rows may
				// tick it; only column 1 of the same row is cleared.
				if (tableCol == 0)

					dtDataTable.Rows[tableRow][1] = false ;

				else
				{
					for (int i = 0; i < dtDataTable.Rows.Count; i ++)
					{
						dtDataTable.Rows[i][tableCol] = false ;
					}

					dtDataTable.Rows[tableRow][0] = false ;
				}

				dtDataTable.Rows[tableRow][tableCol] = true ;

				bFlag = false;

				_GridInput.GridDataSource.Reset();

				_GridInput.GridDataSource = dtDataTable;

				bFlag = true;

			}

			if (this._MethodCode.SelectedIndex == 3 && (bool)_GridInput[_GridInput.Row,_GridInput.Col] == true)
			{
				dtDataTable = _GridInput.GridDataSource;

				int tableRow = _GridInput.Row - 1;

				int tableCol = _GridInput.Col -1;

				// For method index 3 the exclusive pair is columns 1 and 2. Ticking column 1
				// clears only column 2 of that row, and any other column is cleared across all
				// rows together with column 1 of that row.
				if (tableCol == 1)

					dtDataTable.Rows[tableRow][2] = false ;

				else
				{
					for (int i = 0; i < dtDataTable.Rows.Count; i ++)
					{
						dtDataTable.Rows[i][tableCol] = false ;
					}

					dtDataTable.Rows[tableRow][1] = false ;
				}

				dtDataTable.Rows[tableRow][tableCol] = true ;

				bFlag = false;

				_GridInput.GridDataSource.Reset();

				_GridInput.GridDataSource = dtDataTable;

				bFlag = true;

			}
		}
		#endregion
	}
}
