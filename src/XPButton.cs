using System.Windows.Forms;
namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 按钮
	/// </summary>
	public class XPButton : Button
	{
	}
}
