using System.Windows.Forms;
namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 数值录入框
	/// </summary>
	public class HNumericUpDown : NumericUpDown
	{
	}
}
