/*
 * Base dialog for entering query conditions. On load it reads InputControlsStyles.xml and takes
 * the "Control" rows whose StylesCode equals InputControlsStylesCode, so that property must be set
 * before the form loads. For each row it builds a numeric box, a drop-down list, or otherwise a
 * grid whose columns come from the "Column" rows. It lays them out top to bottom, applies their
 * defaults and shrinks the form to fit. The matched rows stay in styles, which InputControlResume
 * and CreateQueryConditionString walk again, finding each control by name.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ZENLEREX.Win.UserControl;
namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 查询条件录入窗体基类：录入控件按 InputControlsStylesCode 的样式（InputControlsStyles.xml）生成
	/// </summary>
	public class FrmQueryConditionInput : Form
	{
		protected XPButton DefaultButton;
		protected XPButton OkButton;
		/// <summary>
		/// Empty until OnLoad, so before then InputControlResume touches no control.
		/// </summary>
		private DataRow[] styles = new DataRow[0];

		public FrmQueryConditionInput()
		{
			DefaultButton = new XPButton();
			DefaultButton.Text = "默认";
			OkButton = new XPButton();
			OkButton.Text = "确定";
			Controls.Add(DefaultButton);
			Controls.Add(OkButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		public string InputControlsStylesCode { get; set; }
		public bool StateExplain { get; set; }
		/// <summary>
		/// 查询条件："Condition" 表一行（下拉框为从 1 起的代码），另加每个录入表格的数据表
		/// </summary>
		public DataSet QueryCondition { get; private set; }
		/// <summary>
		/// 查询条件的说明文字
		/// </summary>
		public string TitleCondition { get; private set; }
		public event EventHandler InputComboBoxSelectedIndexChanged;

		/// <summary>
		/// 在子类的 Load 之前生成录入控件
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			DataSet ds = new DataSet();
			ds.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputControlsStyles.xml"));
			styles = ds.Tables["Control"].Select("StylesCode = '" + InputControlsStylesCode + "'");
			// x is 0 or 170, because only numeric boxes are half width and two may share a row; y
			// is the top of the current row.
			int x = 0, y = 10;
			foreach (DataRow style in styles)
			{
				Control input = CreateInputControl(style, ds.Tables["Column"]);
				input.Name = style["Name"].ToString();
				bool half = input is HNumericUpDown;
				// A full-width control after a lone half-width box starts a new row, e.g. a combo
				// that follows one numeric box at x 170 moves y down 30 and resets x.
				if (!half && x > 0)
				{
					x = 0;
					y += 30;
				}
				if (input is GridInput)
					input.SetBounds(8, y, ClientSize.Width - 16, 150);
				else
				{
					Label caption = new Label();
					caption.Text = style["Caption"].ToString();
					caption.SetBounds(8 + x, y + 3, 70, 20);
					Controls.Add(caption);
					input.SetBounds(80 + x, y, half ? 85 : ClientSize.Width - 88, 22);
				}
				Controls.Add(input);
				if (half && x == 0)
					x = 170;
				else
				{
					x = 0;
					y += input is GridInput ? 160 : 30;
				}
			}
			// Defaults are applied only after every input exists, since InputControlResume finds
			// each one by name.
			InputControlResume();
			// The buttons sit on the row after the last input, and the height is set to that row
			// plus 35.
			OkButton.SetBounds(ClientSize.Width - 170, y, 75, 25);
			DefaultButton.SetBounds(ClientSize.Width - 85, y, 75, 25);
			ClientSize = new Size(ClientSize.Width, y + 35);
			// Load is raised last, so subclass handlers see controls that are both built and
			// reset.
			base.OnLoad(e);
		}

		private Control CreateInputControl(DataRow style, DataTable columns)
		{
			switch (style["Type"].ToString())
			{
				case "HNumericUpDown":
					HNumericUpDown nud = new HNumericUpDown();
					nud.Minimum = Convert.ToDecimal(style["Minimum"]);
					nud.Maximum = Convert.ToDecimal(style["Maximum"]);
					return nud;
				case "InputComboBox":
					InputComboBox combo = new InputComboBox();
					// The order of the '|'-separated items fixes each item's index, which the
					// condition later sends as a code.
					combo.Items.AddRange(style["Items"].ToString().Split('|'));
					// Every combo reports its changes through InputComboBoxSelectedIndexChanged,
					// with the combo as sender.
					combo.SelectedIndexChanged += new EventHandler(InputComboBox_SelectedIndexChanged);
					return combo;
				// Any other Type value, an unknown one included, becomes a grid.
				default:
					GridInput grid = new GridInput();
					grid.AutoGenerateColumns = false;
					grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
					// Only the "Column" rows whose Grid equals this style's Name become columns;
					// they bind by DataPropertyName to the table assigned later through
					// GridDataSource.
					foreach (DataRow column in columns.Select("Grid = '" + style["Name"] + "'"))
					{
						DataGridViewColumn gridColumn = column["Type"].ToString() == "Boolean"
							? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
						gridColumn.Name = gridColumn.DataPropertyName = column["Name"].ToString();
						gridColumn.HeaderText = column["Caption"].ToString();
						// Only Boolean tick columns can be edited.
						gridColumn.ReadOnly = column["Type"].ToString() != "Boolean";
						grid.Columns.Add(gridColumn);
					}
					return grid;
			}
		}

		private void InputComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (InputComboBoxSelectedIndexChanged != null)
				InputComboBoxSelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// 按名称查找录入控件
		/// </summary>
		public Control FindControl(string name)
		{
			Control[] found = Controls.Find(name, true);
			// The search goes through nested child controls too; the first match wins, and null
			// means none.
			return found.Length == 0 ? null : found[0];
		}

		/// <summary>
		/// 录入控件恢复为样式中的默认值
		/// </summary>
		public void InputControlResume()
		{
			foreach (DataRow style in styles)
			{
				Control input = FindControl(style["Name"].ToString());
				if (input is HNumericUpDown)
					((HNumericUpDown)input).ResumeValue(Convert.ToDecimal(style["Default"]));
				if (input is InputComboBox)
					((InputComboBox)input).SelectedIndex = Convert.ToInt32(style["Default"]);
			}
		}

		/// <summary>
		/// 由录入控件生成 QueryCondition 和 TitleCondition
		/// </summary>
		public bool CreateQueryConditionString()
		{
			DataSet condition = new DataSet("QueryCondition");
			DataTable table = condition.Tables.Add("Condition");
			ArrayList values = new ArrayList();
			StringBuilder title = new StringBuilder();
			foreach (DataRow style in styles)
			{
				string name = style["Name"].ToString();
				Control input = FindControl(name);
				if (input is GridInput)
				{
					// The grid hands over a copy, renamed to the style name so the server can find
					// it by that name; grids add no "Condition" column and no title text.
					DataTable grid = ((GridInput)input).GridDataSource;
					grid.TableName = name;
					condition.Tables.Add(grid);
					continue;
				}
				table.Columns.Add(name);
				if (input is InputComboBox)
					values.Add((((InputComboBox)input).SelectedIndex + 1).ToString());
				else
					values.Add(((HNumericUpDown)input).Value.ToString());
				title.Append(style["Caption"] + "：" + input.Text + "  ");
			}
			// Values were appended in the same order as the columns, so the single row lines up
			// with them.
			table.Rows.Add(values.ToArray());
			QueryCondition = condition;
			TitleCondition = title.ToString().Trim();
			return true;
		}
	}
}
