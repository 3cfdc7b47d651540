/*
 * Drives the period-selection dialog through its named controls and checks grid rows, column
 * visibility, per-method tick rules, defaults and the condition tables built on OK. Each test
 * shows the dialog first and disposes it at the end; message checks arm CloseMessageWindow before
 * the action and read its result afterwards.
 */
using System.Data;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Pre.Tests
{
	public class QcTests : FormTest
	{
		[Fact]
		public void DialogReloadsPeriodsShowsMethodColumnsRestoresDefaultsAndBuildsCondition()
		{
			using (Pre_AppraiseReportQc dlg = new Pre_AppraiseReportQc())
			{
				dlg.Show();
				GridInput grid = (GridInput)dlg.FindControl("Grid");
				// Row count follows the year range: 7 at the start, 19 once the begin year drops
				// to 2024, and 7 again when the end year matches it.
				Assert.Equal(7, grid.Rows.Count);
				((HNumericUpDown)dlg.FindControl("KjYearBegin")).Value = 2024;
				Assert.Equal(19, grid.Rows.Count);
				((HNumericUpDown)dlg.FindControl("KjYearEnd")).Value = 2024;
				Assert.Equal(7, grid.Rows.Count);

				((InputComboBox)dlg.FindControl("MethodCode")).SelectedIndex = 3;
				// Method index 3 swaps the analyse column for the forecast column, while index 1
				// hides both.
				Assert.True(grid.Cols["ForecastPeriod"].Visible);
				Assert.False(grid.Cols["AnalysePeriod"].Visible);
				((InputComboBox)dlg.FindControl("MethodCode")).SelectedIndex = 1;
				Assert.False(grid.Cols["ForecastPeriod"].Visible);
				Assert.False(grid.Cols["AnalysePeriod"].Visible);

				// Restoring 2025 before the end year must not reload a reversed range.
				System.Func<string> message = CloseMessageWindow();
				((Button)dlg.FindControl("DefaultButton")).PerformClick();
				// A null result means no message window appeared during the restore.
				Assert.Null(message());
				Assert.Equal(0, ((InputComboBox)dlg.FindControl("MethodCode")).SelectedIndex);
				Assert.True(grid.Cols["AnalysePeriod"].Visible);
				Assert.Equal(7, grid.Rows.Count);

				Tick(dlg, 2, "AnalysePeriod");
				((Button)dlg.FindControl("OkButton")).PerformClick();
				Assert.False(dlg.Visible);
				DataRow condition = dlg.QueryCondition.Tables["Condition"].Rows[0];
				// The whole condition row is joined with pipes, so any change in its column order
				// or count fails here.
				Assert.Equal("2025|1|2025|6|1|1", string.Join("|", condition.ItemArray));
				Assert.Equal("001000", Ticks(dlg.QueryCondition.Tables["Grid"], "AnalysePeriod"));
				Assert.Contains("分析方法：一个分析期对一个比较期", dlg.TitleCondition);
			}
		}

		[Fact]
		public void TicksFollowEachMethodsRules()
		{
			using (Pre_AppraiseReportQc dlg = new Pre_AppraiseReportQc())
			{
				dlg.Show();
				// Method 0: one analyse and one compare period, never both in a row.
				Tick(dlg, 1, "AnalysePeriod");
				Tick(dlg, 0, "ComparePeriod");
				// Ticking analyse in row 0 clears the compare tick already there and moves the
				// single analyse tick off row 1.
				Tick(dlg, 0, "AnalysePeriod");
				Assert.Equal("100000", Ticks(dlg, "AnalysePeriod"));
				Assert.Equal("000000", Ticks(dlg, "ComparePeriod"));

				// Method 2: analyse periods repeat, one compare period.
				((InputComboBox)dlg.FindControl("MethodCode")).SelectedIndex = 2;
				Tick(dlg, 0, "AnalysePeriod");
				Tick(dlg, 2, "AnalysePeriod");
				Tick(dlg, 3, "ComparePeriod");
				// Compare stays single, so row 1 replaces row 3, while analyse keeps both rows 0
				// and 2.
				Tick(dlg, 1, "ComparePeriod");
				Assert.Equal("101000", Ticks(dlg, "AnalysePeriod"));
				Assert.Equal("010000", Ticks(dlg, "ComparePeriod"));

				// Method 3: compare periods repeat, one forecast period that clears compare in its row.
				((InputComboBox)dlg.FindControl("MethodCode")).SelectedIndex = 3;
				Tick(dlg, 0, "ComparePeriod");
				Tick(dlg, 1, "ComparePeriod");
				Tick(dlg, 4, "ForecastPeriod");
				// Forecast moves from row 4 to row 1 and clears row 1's compare tick, leaving only
				// row 0 compared.
				Tick(dlg, 1, "ForecastPeriod");
				Assert.Equal("100000", Ticks(dlg, "ComparePeriod"));
				Assert.Equal("010000", Ticks(dlg, "ForecastPeriod"));
			}
		}

		[Fact]
		public void ReversedRangeShowsTheServersMessage()
		{
			using (Pre_AppraiseReportQc dlg = new Pre_AppraiseReportQc())
			{
				dlg.Show();
				System.Func<string> message = CloseMessageWindow();
				((HNumericUpDown)dlg.FindControl("KjYearBegin")).Value = 2026;
				// The reversed range is reported through a message window whose text is checked
				// verbatim.
				Assert.Equal("开始期间不能晚于结束期间", message());
			}
		}
	}
}
