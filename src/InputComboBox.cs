/*
 * Drop-down list that accepts only its own items, never typed text.
 */
using System.Windows.Forms;
namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 下拉选择框
	/// </summary>
	public class InputComboBox : ComboBox
	{
		public InputComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
		}
	}
}
