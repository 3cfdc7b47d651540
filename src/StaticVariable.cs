/*
 * Process-wide values: the message box caption and the web service that FrmList.QueryOperation
 * calls.
 */
using ZENLEREX.WebService;
namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 系统静态变量
	/// </summary>
	public class StaticVariable
	{
		public static string MessageBoxTitle = "系统提示";
		//应用服务
		public static ZENLEREXWebService sZENLEREXWebService = null;
	}
}
