/*
 * Checks that the list form's toolbar button writes an RTF report to a fixed temp file, with its
 * sections in order and the expected pictures and table rows, and that a second click rewrites
 * identical content.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace ZENLEREX.Client.Pre.Tests
{
	public class ReportTests : FormTest
	{
		[Fact]
		public void GlsButtonWritesTheSameReportOfTextTablesAndChartsEachTime()
		{
			string file = Path.Combine(Path.GetTempPath(), "决策支持.rtf");
			// Deleting the file first ensures the text read below was written by this click.
			File.Delete(file);
			using (Pre_AppraiseReportList list = new Pre_AppraiseReportList())
			{
				list.ShowFormQuery = true;
				list.QueryCondition = DialogCondition();
				list.Show();
				ClickToolBar(list, "GlsButton");
				string rtf = File.ReadAllText(file);
				string text = Regex.Replace(rtf, @"\\u(-?\d+)\?", m => ((char)short.Parse(m.Groups[1].Value)).ToString());

				Assert.Matches("决策支持.*销售指标.*A型机销售收入分析期2025.03为130.*销售指标汇总表.*销售收入分产品图.*A型机销售对比表.*A型机销售对比图"
					+ ".*成本指标.*A型机单位成本.*单位成本分产品表.*A型机毛利图", text);
				Assert.Equal(3, Regex.Matches(rtf, @"\\pngblip").Count);
				// One row per target under the two header rows: 2 + 2, 2 + 2 and 2 + 1.
				Assert.Equal(11, Regex.Matches(rtf, @"\\trowd").Count);

				ClickToolBar(list, "GlsButton");
				Assert.Equal(rtf, File.ReadAllText(file));
			}
		}
	}
}
