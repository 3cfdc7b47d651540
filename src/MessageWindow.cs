/*
 * One place for message boxes; its arguments go straight to MessageBox.Show.
 */
using System.Windows.Forms;
namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 系统消息窗口
	/// </summary>
	public class MessageWindow
	{
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(text, caption, buttons, icon);
		}
	}
}
