using System.Windows.Forms;
namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 公共处理
	/// </summary>
	public class CommonProcess
	{
		/// <summary>
		/// 把内容写入标题栏中名为 "BrowseRow" + rowName 的浏览行
		/// </summary>
		public void BrowseRowData(Control titleBar, string rowName, string text)
		{
			DataGridView browseRow = (DataGridView)titleBar.Controls["BrowseRow" + rowName];
			browseRow[1, 0].Value = text;
		}
	}
}
