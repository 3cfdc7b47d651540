// Stand-in for the C1FlexGrid grid control (C1.Win.C1FlexGrid), which no package registry serves.
// The grid itself is WinForms' DataGridView; this adds only the members the program calls. As in
// C1FlexGrid, Row, Col, Rows.Count and this[row, col] count one fixed header row and one fixed
// header column, and CellChanged is raised when the user changes a cell.
using System;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public delegate void RowColEventHandler(object sender, RowColEventArgs e);

	public class RowColEventArgs : EventArgs
	{
		public RowColEventArgs(int row, int col)
		{
			Row = row;
			Col = col;
		}
		public int Row { get; private set; }
		public int Col { get; private set; }
	}

	public class RowCollection
	{
		private readonly DataGridView grid;

		internal RowCollection(DataGridView grid)
		{
			this.grid = grid;
		}

		/// <summary>Rows with the fixed header row; setting it sizes an unbound grid.</summary>
		public int Count
		{
			get { return grid.Rows.Count + 1; }
			set
			{
				if (grid.DataSource == null && grid.ColumnCount > 0)
					grid.RowCount = Math.Max(value - 1, 0);
			}
		}
	}

	public class C1FlexGrid : DataGridView
	{
		public event RowColEventHandler CellChanged;

		public C1FlexGrid()
		{
			Rows = new RowCollection(this);
			AllowUserToAddRows = false;
		}

		public new RowCollection Rows { get; private set; }

		public DataGridViewColumnCollection Cols
		{
			get { return Columns; }
		}

		public int Row
		{
			get { return CurrentCell == null ? -1 : CurrentCell.RowIndex + 1; }
		}

		public int Col
		{
			get { return CurrentCell == null ? -1 : CurrentCell.ColumnIndex + 1; }
		}

		public new object this[int row, int col]
		{
			get { return base.Rows[row - 1].Cells[col - 1].Value; }
		}

		public void AutoSizeRows()
		{
			AutoResizeRows();
		}

		public void AutoSizeCols()
		{
			AutoResizeColumns();
		}

		// A tick is written to the data source at once, as C1FlexGrid does, not when the cell and
		// the row are left.
		protected override void OnCellContentClick(DataGridViewCellEventArgs e)
		{
			base.OnCellContentClick(e);
			EndEdit();
		}

		protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
		{
			base.OnCellValueChanged(e);
			if (DataSource != null)
				BindingContext[DataSource, DataMember].EndCurrentEdit();
			if (CellChanged != null && e.RowIndex >= 0)
				CellChanged(this, new RowColEventArgs(e.RowIndex + 1, e.ColumnIndex + 1));
		}
	}
}
