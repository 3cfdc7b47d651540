// Stand-in for the application server behind StaticVariable.sZENLEREXWebService. It runs the three
// operations this window asks for on the data of ServerData.xml (indicator values by target sort,
// target, item, year and period; the report template tables) instead of the server's database.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;

namespace ZENLEREX.WebService
{
	public class ZENLEREXWebService
	{
		private static readonly string[] Roles = { "AnalysePeriod", "ComparePeriod", "ForecastPeriod" };
		private static readonly string[] RoleNames = { "分析期", "比较期", "预测期" };
		private static readonly string[] SourceColumns = { "targetSortCode", "targetSortName", "targetName", "targetCode", "itemCode", "itemName" };

		/// <summary>
		/// Runs the operation that the request names. On failure the returned set holds an
		/// "Exception" table whose "Message" column says why.
		/// </summary>
		public bool Execute(DataSet dsInput, out DataSet dsOutput)
		{
			dsOutput = new DataSet();
			try
			{
				string operation = dsInput.Tables["Operation"].Rows[0]["OperationObjectCode"].ToString();
				DataSet data = new DataSet();
				data.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"));
				switch (operation)
				{
					case "Pre_AppraiseReport_Grid":
						dsOutput.Tables.Add(PeriodGrid(dsInput.Tables["Condition"].Rows[0]));
						break;
					case "Pre_AppraiseReportList_Query":
						Query(dsInput, data.Tables["Indicator"], dsOutput);
						break;
					case "Pre_AppraiseReportList_QueryModel":
						dsOutput.Tables.Add(data.Tables["Pre_ModelPara"].Copy());
						dsOutput.Tables.Add(data.Tables["Pre_ModelParaOp"].Copy());
						break;
					default:
						throw new Exception("未知的操作：" + operation);
				}
				return true;
			}
			catch (Exception x)
			{
				dsOutput = new DataSet();
				DataTable exception = dsOutput.Tables.Add("Exception");
				exception.Columns.Add("Message");
				exception.Rows.Add(new object[] { x.Message });
				return false;
			}
		}

		/// <summary>One row per accounting period of the condition's range, twelve a year.</summary>
		private static DataTable PeriodGrid(DataRow condition)
		{
			int begin = PeriodNumber(condition["KjYearBegin"], condition["PeriodBegin"]);
			int end = PeriodNumber(condition["KjYearEnd"], condition["PeriodEnd"]);
			if (begin > end)
				throw new Exception("开始期间不能晚于结束期间");
			DataTable table = new DataTable("ReturnTable");
			foreach (string role in Roles)
				table.Columns.Add(role, typeof(bool));
			table.Columns.Add("KjYear", typeof(int));
			table.Columns.Add("Period", typeof(int));
			for (int p = begin; p <= end; p++)
				table.Rows.Add(new object[] { false, false, false, p / 12, p % 12 + 1 });
			return table;
		}

		private static int PeriodNumber(object year, object period)
		{
			return Convert.ToInt32(year) * 12 + Convert.ToInt32(period) - 1;
		}

		/// <summary>
		/// The ticked periods' values of every target and item: "ReturnTableSouce" with the codes,
		/// names and a "col_" column per period, and "ReturnTable" for the grid with the evaluation.
		/// Mode 1 takes the period's own value, mode 2 the year's total up to that period; the
		/// forecast is the mean of the compare periods.
		/// </summary>
		private static void Query(DataSet dsInput, DataTable indicators, DataSet dsOutput)
		{
			bool cumulative = dsInput.Tables["Condition"].Rows[0]["ModeCode"].ToString() == "2";
			ArrayList roles = new ArrayList(), years = new ArrayList(), periods = new ArrayList();
			for (int r = 0; r < Roles.Length; r++)
				foreach (DataRow row in dsInput.Tables["Grid"].Rows)
					if (Convert.ToBoolean(row[Roles[r]]))
					{
						roles.Add(r);
						years.Add(row["KjYear"].ToString());
						periods.Add(Convert.ToInt32(row["Period"]));
					}

			DataTable source = new DataTable("ReturnTableSouce");
			DataTable grid = new DataTable("ReturnTable");
			foreach (string name in SourceColumns)
				source.Columns.Add(name);
			foreach (string name in new string[] { "targetsortcode", "targetsortName", "targetName", "itemName" })
				grid.Columns.Add(name);
			string[] labels = new string[roles.Count];
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i] = RoleNames[(int)roles[i]] + years[i] + "." + ((int)periods[i]).ToString("00");
				source.Columns.Add("col_" + labels[i], typeof(decimal));
				grid.Columns.Add(labels[i], typeof(decimal));
			}
			grid.Columns.Add("业务评价");

			foreach (DataRow indicator in indicators.Rows)
			{
				decimal[] values = new decimal[labels.Length];
				decimal compareSum = 0;
				int compareCount = 0;
				for (int i = 0; i < labels.Length; i++)
				{
					if ((int)roles[i] == 2)
						continue;
					values[i] = Value(indicator, (string)years[i], (int)periods[i], cumulative);
					if ((int)roles[i] == 1)
					{
						compareSum += values[i];
						compareCount++;
					}
				}
				for (int i = 0; i < labels.Length; i++)
					if ((int)roles[i] == 2 && compareCount > 0)
						values[i] = Math.Round(compareSum / compareCount, 2);

				DataRow s = source.NewRow();
				DataRow g = grid.NewRow();
				foreach (string name in SourceColumns)
					s[name] = indicator[name];
				g.ItemArray = new object[] { indicator["targetSortCode"], indicator["targetSortName"], indicator["targetName"], indicator["itemName"] };
				for (int i = 0; i < labels.Length; i++)
				{
					s["col_" + labels[i]] = values[i];
					g[labels[i]] = values[i];
				}
				g["业务评价"] = indicator["itemName"].ToString() + indicator["targetName"] + Evaluate(labels, roles, values);
				source.Rows.Add(s);
				grid.Rows.Add(g);
			}
			dsOutput.Tables.Add(source);
			dsOutput.Tables.Add(grid);
		}

		/// <summary>The value of one target and item in a period, or the year's total up to it.</summary>
		private static decimal Value(DataRow indicator, string year, int period, bool cumulative)
		{
			if (!indicator.Table.Columns.Contains("Y" + year))
				return 0;
			string[] months = indicator["Y" + year].ToString().Split(' ');
			decimal value = 0;
			for (int p = cumulative ? 1 : period; p <= period; p++)
				value += decimal.Parse(months[p - 1], CultureInfo.InvariantCulture);
			return value;
		}

		/// <summary>
		/// Each analyse period against the first compare period; else the forecast; else the
		/// change from the first compare period to the last.
		/// </summary>
		private static string Evaluate(string[] labels, ArrayList roles, decimal[] values)
		{
			int compare = roles.IndexOf(1), last = roles.LastIndexOf(1);
			string text = "";
			for (int i = 0; i < labels.Length; i++)
			{
				if ((int)roles[i] == 0 && compare >= 0)
					text += Change(labels[i], values[i], labels[compare], values[compare]);
				if ((int)roles[i] == 2)
					text += "按比较期平均，" + labels[i] + "预计为" + values[i] + "；";
			}
			if (text == "" && last > compare)
				text = Change(labels[last], values[last], labels[compare], values[compare]);
			return text == "" ? "未选择比较的期间。" : text.TrimEnd('；') + "。";
		}

		private static string Change(string label, decimal value, string baseLabel, decimal baseValue)
		{
			string text = label + "为" + value + "，较" + baseLabel + "的" + baseValue;
			if (baseValue == 0 || value == baseValue)
				return text + (value == baseValue ? "持平；" : "有变化；");
			decimal rate = Math.Round((value - baseValue) * 100 / Math.Abs(baseValue), 1);
			return text + (rate > 0 ? "增长" : "下降") + Math.Abs(rate) + "%；";
		}
	}
}
