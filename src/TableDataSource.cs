/*
 * A DataTable with a caption; OutputControl writes its rows as a table.
 */
using System.Data;
namespace ZENLEREX.Tools
{
	/// <summary>
	/// 表格显示数据
	/// </summary>
	public class TableDataSource : DataTable
	{
		public string TableCaption;
	}
}
