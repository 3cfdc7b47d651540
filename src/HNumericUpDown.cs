/*
 * Numeric box whose ResumeValue sets a value while the resuming flag holds back ValueChanged;
 * every other change of Value raises the event as usual.
 */
using System;
using System.Windows.Forms;
namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 数值录入框
	/// </summary>
	public class HNumericUpDown : NumericUpDown
	{
		private bool resuming = false;

		/// <summary>
		/// 恢复默认值，不引发 ValueChanged：其余录入框尚未恢复时不按半新半旧的条件刷新
		/// </summary>
		public void ResumeValue(decimal value)
		{
			resuming = true;
			Value = value;
			resuming = false;
		}

		protected override void OnValueChanged(EventArgs e)
		{
			if (!resuming)
				base.OnValueChanged(e);
		}
	}
}
