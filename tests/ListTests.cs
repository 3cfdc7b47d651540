/*
 * Tests that drive Pre_AppraiseReportList in-process. Each WhenShown timer is set before Show,
 * because the condition dialog appears while Show runs, and it answers or closes the dialog. The
 * tests then check the toolbar, the query result and condition text, refresh, F1 help and closing.
 */
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Xunit;

namespace ZENLEREX.Client.Pre.Tests
{
	public class ListTests : FormTest
	{
		[Fact]
		public void StartOpensTheListWithToolbarAndTheConditionDialog()
		{
			bool dialogShown = false;
			WhenShown(f => f is Pre_AppraiseReportQc, f => { dialogShown = true; f.Close(); });
			using (Pre_AppraiseReportList list = new Pre_AppraiseReportList())
			{
				list.Show();
				Assert.True(dialogShown);
				string buttons = "";
				foreach (ToolBarButton button in Field<ToolBar>(list, "toolBarBase").Buttons)
					if (button.Visible && button.Style != ToolBarButtonStyle.Separator)
						buttons += button.Text + " ";
				Assert.Equal("查询 刷新 图文 帮助 退出 ", buttons);
				// Closing the dialog without OK leaves QueryCondition unset.
				Assert.Null(list.QueryCondition);
			}
		}

		[Fact]
		public void ShowFormQueryQueriesAtOnceWithTheCallersCondition()
		{
			using (Pre_AppraiseReportList list = new Pre_AppraiseReportList())
			{
				// With ShowFormQuery set, no dialog is awaited; the grid must be filled from the
				// condition given here.
				list.ShowFormQuery = true;
				list.QueryCondition = DialogCondition();
				list.Show();
				// Rows.Count includes the fixed header row, hence the minus one; the query returns
				// 8 rows.
				Assert.Equal(8, Field<C1FlexGrid>(list, "gridQuery1").Rows.Count - 1);
			}
		}

		[Fact]
		public void QueryShowsResultAndConditionAndCancelKeepsThem()
		{
			string title = null;
			WhenShown(f => f is Pre_AppraiseReportQc, f =>
			{
				Pre_AppraiseReportQc dlg = (Pre_AppraiseReportQc)f;
				// Row 2 is the third period and row 0 the first of the dialog's default range.
				Tick(dlg, 2, "AnalysePeriod");
				Tick(dlg, 0, "ComparePeriod");
				((Button)dlg.FindControl("OkButton")).PerformClick();
				title = dlg.TitleCondition;
			});
			using (Pre_AppraiseReportList list = new Pre_AppraiseReportList())
			{
				list.Show();
				C1FlexGrid grid = Field<C1FlexGrid>(list, "gridQuery1");
				DataTable result = (DataTable)grid.DataSource;
				Assert.Equal(8, grid.Rows.Count - 1);
				Assert.Equal("130", result.Rows[0]["分析期2025.03"].ToString());
				Assert.Equal("129", result.Rows[0]["比较期2025.01"].ToString());
				// The rate in the text is (130 - 129) * 100 / 129, about 0.78, rounded to one
				// place as 0.8.
				Assert.Equal("A型机销售收入分析期2025.03为130，较比较期2025.01的129增长0.8%。", result.Rows[0]["业务评价"]);
				// The title bar's second cell must show the dialog's TitleCondition.
				Assert.Equal(title, Field<DataGridView>(list, "BrowseRowQueryCondition")[1, 0].Value);

				DataSet condition = list.QueryCondition;
				// Closing the dialog without OK must leave both the condition and the bound table
				// object unchanged.
				WhenShown(f => f is Pre_AppraiseReportQc, f => f.Close());
				ClickToolBar(list, "QueryButton");
				Assert.Same(condition, list.QueryCondition);
				Assert.Same(result, grid.DataSource);
			}
		}

		[Fact]
		public void RefreshRerunsTheQueryOnlyOnceAConditionIsSet()
		{
			WhenShown(f => f is Pre_AppraiseReportQc, f => f.Close());
			using (Pre_AppraiseReportList list = new Pre_AppraiseReportList())
			{
				list.Show();
				ClickToolBar(list, "RefreshButton");
				// Without a condition, refresh runs no query.
				Assert.Null(list.QueryReturnAllInfo);

				list.QueryCondition = DialogCondition();
				ClickToolBar(list, "RefreshButton");
				DataSet first = list.QueryReturnAllInfo;
				ClickToolBar(list, "RefreshButton");
				// Each refresh queries again and stores a new reply set.
				Assert.NotSame(first, list.QueryReturnAllInfo);
				Assert.Equal(8, list.QueryReturnAllInfo.Tables["ReturnTable"].Rows.Count);
			}
		}

		[Fact]
		public void F1ShowsTheHelpText()
		{
			WhenShown(f => f is Pre_AppraiseReportQc, f => f.Close());
			using (Pre_AppraiseReportList list = new Pre_AppraiseReportList())
			{
				list.Show();
				// The watcher is armed before F1, because the message box is modal and PressKey
				// returns only once it closes.
				System.Func<string> message = CloseMessageWindow();
				PressKey(list, Keys.F1);
				Assert.StartsWith("评价报告", message());
			}
		}

		[Fact]
		public void ExitButtonAndEscCloseTheWindow()
		{
			WhenShown(f => f is Pre_AppraiseReportQc, f => f.Close());
			// No using here, because closing disposes the form, which IsDisposed then confirms for
			// both the Exit button and Esc.
			Pre_AppraiseReportList list = new Pre_AppraiseReportList();
			list.Show();
			ClickToolBar(list, "ExitButton");
			Assert.True(list.IsDisposed);

			WhenShown(f => f is Pre_AppraiseReportQc, f => f.Close());
			list = new Pre_AppraiseReportList();
			list.Show();
			PressKey(list, Keys.Escape);
			Assert.True(list.IsDisposed);
		}
	}
}
