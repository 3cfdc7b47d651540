/*
 * Builds the request set sent to the application server: a one-row "Operation" table naming the
 * operation, to which callers merge their own tables.
 */
using System.Data;
namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 应用服务的数据集
	/// </summary>
	public class AccessDataSet
	{
		/// <summary>
		/// 创建请求数据集，"Operation" 表给出服务端的操作代码
		/// </summary>
		public DataSet CreatInDataSet(string operationCode)
		{
			DataSet ds = new DataSet("InDataSet");
			DataTable operation = ds.Tables.Add("Operation");
			operation.Columns.Add("OperationObjectCode");
			// Only one row is added, and the server reads the code from row 0.
			operation.Rows.Add(new object[] { operationCode });
			return ds;
		}
	}
}
