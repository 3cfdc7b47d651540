namespace ZENLEREX.Tools
{
	/// <summary>
	/// 文字显示数据
	/// </summary>
	public class TextDataSource
	{
		public string Text;
	}
}
