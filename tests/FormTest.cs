using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Pre;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;
using ZENLEREX.WebService;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLEREX.Client.Pre.Tests
{
	/// <summary>
	/// Drives the forms in-process as the program joins them, with the server stand-in.
	/// </summary>
	public abstract class FormTest
	{
		protected FormTest()
		{
			StaticVariable.sZENLEREXWebService = new ZENLEREXWebService();
		}

		protected static T Field<T>(object owner, string name)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if (field != null)
					return (T)field.GetValue(owner);
			}
			throw new MissingFieldException(name);
		}

		/// <summary>Runs act on the first visible form that matches, once it shows (a modal one too).</summary>
		protected static Timer WhenShown(Func<Form, bool> match, Action<Form> act)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
					if (form.Visible && match(form))
					{
						timer.Dispose();
						act(form);
						return;
					}
			};
			timer.Start();
			return timer;
		}

		/// <summary>Closes the next message window; the function gives its text, or null if none showed.</summary>
		protected static Func<string> CloseMessageWindow()
		{
			string text = null;
			Timer timer = WhenShown(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				text = (string)Field<object>(f, "msgbox_text");
				f.Close();
			});
			return () =>
			{
				timer.Dispose();
				return text;
			};
		}

		protected static void ClickToolBar(Form list, string tag)
		{
			ToolBar toolBar = Field<ToolBar>(list, "toolBarBase");
			foreach (ToolBarButton button in toolBar.Buttons)
				if ((string)button.Tag == tag)
					typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
						.Invoke(toolBar, new object[] { new ToolBarButtonClickEventArgs(button) });
		}

		/// <summary>A key press as the window system hands it to the focused control.</summary>
		protected static void PressKey(Form form, Keys key)
		{
			Control target = form.ActiveControl ?? form;
			Message message = Message.Create(target.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
			target.WindowTarget.OnMessage(ref message);
		}

		/// <summary>Ticks a cell of the dialog's period grid as the user does.</summary>
		protected static void Tick(Pre_AppraiseReportQc dlg, int row, string column)
		{
			GridInput grid = (GridInput)dlg.FindControl("Grid");
			grid.CurrentCell = ((DataGridView)grid).Rows[row].Cells[column];
			grid.CurrentCell.Value = true;
		}

		protected static string Ticks(Pre_AppraiseReportQc dlg, string column)
		{
			return Ticks(((GridInput)dlg.FindControl("Grid")).GridDataSource, column);
		}

		protected static string Ticks(DataTable periods, string column)
		{
			string ticks = "";
			foreach (DataRow row in periods.Rows)
				ticks += (bool)row[column] ? "1" : "0";
			return ticks;
		}

		/// <summary>A condition made in the dialog: period 3 against period 1 of the default range.</summary>
		protected static DataSet DialogCondition()
		{
			using (Pre_AppraiseReportQc dlg = new Pre_AppraiseReportQc())
			{
				dlg.Show();
				Tick(dlg, 2, "AnalysePeriod");
				Tick(dlg, 0, "ComparePeriod");
				((Button)dlg.FindControl("OkButton")).PerformClick();
				return dlg.QueryCondition;
			}
		}
	}
}
