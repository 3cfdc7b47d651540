/*
 * A DataSet whose first table OutputControl draws, with a caption and a type.
 */
using System.Data;
namespace ZENLEREX.Tools
{
	/// <summary>
	/// 图形显示数据：第一个表每行一个系列（itemName），其余列为分类
	/// </summary>
	public class ChartDataSource : DataSet
	{
		public string ChartCaption;
		//图形类型：折线图，其余按柱形图
		public string ChartType;
	}
}
