/*
 * Base list window with a toolbar on top, a one-line title bar for the condition text, and a
 * read-only grid filling the rest. QueryOperation wraps ServerQueryOperationObjectCode in a
 * request set and merges QueryCondition into it. It then sends the set to the shared web service
 * in StaticVariable. On success it keeps the whole reply and binds the table named
 * QueryReturnTableName to the grid. On failure it shows the server's message and leaves the
 * previous result in place. F1 is caught through KeyPreview.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;
namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 列表窗体基类：工具栏、显示查询条件的标题栏和查询结果表格
	/// </summary>
	public class FrmList : Form
	{
		protected ToolBar toolBarBase;
		protected ImageList imageListBase;
		protected Panel TitleBar;
		protected DataGridView BrowseRowQueryCondition;
		protected C1FlexGrid gridQuery1;

		public FrmList()
		{
			imageListBase = new ImageList();
			toolBarBase = new ToolBar();
			toolBarBase.ImageList = imageListBase;
			toolBarBase.Appearance = ToolBarAppearance.Flat;
			BrowseRowQueryCondition = new DataGridView();
			// This name lets CommonProcess.BrowseRowData find the grid inside TitleBar when
			// rowName is "QueryCondition".
			BrowseRowQueryCondition.Name = "BrowseRowQueryCondition";
			BrowseRowQueryCondition.Dock = DockStyle.Fill;
			BrowseRowQueryCondition.ColumnHeadersVisible = false;
			BrowseRowQueryCondition.RowHeadersVisible = false;
			BrowseRowQueryCondition.AllowUserToAddRows = false;
			BrowseRowQueryCondition.ReadOnly = true;
			BrowseRowQueryCondition.DefaultCellStyle.SelectionBackColor = SystemColors.Window;
			BrowseRowQueryCondition.DefaultCellStyle.SelectionForeColor = SystemColors.WindowText;
			BrowseRowQueryCondition.ColumnCount = 2;
			BrowseRowQueryCondition.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			// The caption goes in cell 0 of the single row; the condition text belongs in cell 1,
			// which the Fill column stretches.
			BrowseRowQueryCondition.Rows.Add(new object[] { "查询条件" });
			TitleBar = new Panel();
			TitleBar.Dock = DockStyle.Top;
			TitleBar.Height = 24;
			TitleBar.Controls.Add(BrowseRowQueryCondition);
			gridQuery1 = new C1FlexGrid();
			gridQuery1.Dock = DockStyle.Fill;
			gridQuery1.ReadOnly = true;
			// Docking runs from the last added control back, so the toolbar takes the top edge
			// first, the title bar sits under it and the grid fills what remains.
			Controls.Add(gridQuery1);
			Controls.Add(TitleBar);
			Controls.Add(toolBarBase);
			// Without KeyPreview, F1 pressed while the grid has focus would never reach OnKeyDown.
			KeyPreview = true;
		}

		public string InputControlsStylesCode { get; set; }
		public string QueryReturnTableName { get; set; }
		public string ServerQueryOperationObjectCode { get; set; }
		/// <summary>
		/// 为真时窗体加载后直接按 QueryCondition 查询，不弹出查询条件窗口
		/// </summary>
		public bool ShowFormQuery { get; set; }
		public DataSet QueryCondition { get; set; }
		/// <summary>
		/// 服务端返回的全部查询结果
		/// </summary>
		public DataSet QueryReturnAllInfo { get; set; }

		/// <summary>
		/// 按查询条件执行服务端查询，结果表显示在 gridQuery1 中
		/// </summary>
		public void QueryOperation()
		{
			DataSet dsInput = new AccessDataSet().CreatInDataSet(ServerQueryOperationObjectCode);
			// Merge puts the condition's tables, such as "Condition", beside "Operation" in one
			// request.
			dsInput.Merge(QueryCondition);
			DataSet dsOutput;
			if (!StaticVariable.sZENLEREXWebService.Execute(dsInput, out dsOutput))
			{
				// A failed reply carries an "Exception" table with the text in row 0;
				// QueryReturnAllInfo and the grid keep their earlier values.
				MessageWindow.Show(dsOutput.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
					StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			QueryReturnAllInfo = dsOutput;
			gridQuery1.DataSource = dsOutput.Tables[QueryReturnTableName];
		}

		/// <summary>
		/// F1：显示窗体的帮助（Help 目录中以窗体名命名的文本）
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				// The file is looked up in the Help folder under the application directory, named
				// after the form's Name.
				string helpFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", Name + ".txt");
				MessageWindow.Show(File.ReadAllText(helpFile), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				e.Handled = true;
			}
			base.OnKeyDown(e);
		}
	}
}
