/*
 * Grid for entering rows; reading GridDataSource hands back a detached copy of the bound
 * DataTable, so later edits in the grid leave it unchanged.
 */
using System.Data;
using C1.Win.C1FlexGrid;
namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 录入表格
	/// </summary>
	public class GridInput : C1FlexGrid
	{
		/// <summary>
		/// 表格数据：读出的是所绑定数据表的副本
		/// </summary>
		public DataTable GridDataSource
		{
			get { return DataSource == null ? null : ((DataTable)DataSource).Copy(); }
			set { DataSource = value; }
		}
	}
}
