namespace ZENLEREX.Tools
{
	/// <summary>
	/// 显示对象的类型
	/// </summary>
	public enum ShowObjectType
	{
		Text,
		Table,
		Chart,
	}
}
