// Stand-in for the vendor's data-bound grid (namespace Syncfusion.Windows.Forms.Grid), which can't be
// had here: a WinForms DataGridView that shows the columns named in its GridBoundColumns.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
	public enum GridShowCurrentCellBorder
	{
		GrayWhenLostFocus
	}

	public enum GridSortBehavior
	{
		SortSingleColumn
	}

	/// <summary>
	/// One shown column: the data column it maps and its header.
	/// </summary>
	public class GridBoundColumn
	{
		private string _mappingName;
		private string _headerText;

		public string MappingName
		{
			get { return _mappingName; }
			set { _mappingName = value; }
		}

		public string HeaderText
		{
			get { return _headerText; }
			set { _headerText = value; }
		}
	}

	public class GridBinder
	{
		private List<GridBoundColumn> _internalColumns = new List<GridBoundColumn>();

		public List<GridBoundColumn> InternalColumns
		{
			get { return _internalColumns; }
		}
	}

	public class GridDataBoundGrid : DataGridView
	{
		private GridBinder _binder = new GridBinder();

		/// <summary>
		/// Answers the Tab key in the grid; true when it moved the focus.
		/// </summary>
		internal Func<Keys, bool> TabKeyHandler;

		public GridDataBoundGrid()
		{
			ReadOnly = true;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
		}

		public GridBinder Binder
		{
			get { return _binder; }
		}

		/// <summary>
		/// The shown columns; with none, the grid shows every column of its data.
		/// </summary>
		public List<GridBoundColumn> GridBoundColumns
		{
			get { return _binder.InternalColumns; }
		}

		public bool AllowDragSelectedCols
		{
			get { return AllowUserToOrderColumns; }
			set { AllowUserToOrderColumns = value; }
		}

		public bool OptimizeInsertRemoveCells { get; set; }
		public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }
		public bool SmartSizeBox { get; set; }
		public GridSortBehavior SortBehavior { get; set; }
		public bool UseListChangedEvent { get; set; }

		public new object DataSource
		{
			get { return base.DataSource; }
			set
			{
				Columns.Clear();
				AutoGenerateColumns = GridBoundColumns.Count == 0;
				foreach (GridBoundColumn boundColumn in GridBoundColumns)
				{
					DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
					column.Name = boundColumn.MappingName;
					column.DataPropertyName = boundColumn.MappingName;
					column.HeaderText = boundColumn.HeaderText;
					column.SortMode = DataGridViewColumnSortMode.Automatic;
					Columns.Add(column);
				}
				base.DataSource = value;
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			return TabKey(keyData) || base.ProcessDialogKey(keyData);
		}

		protected override bool ProcessDataGridViewKey(KeyEventArgs e)
		{
			return TabKey(e.KeyData) || base.ProcessDataGridViewKey(e);
		}

		private bool TabKey(Keys keyData)
		{
			return (keyData & Keys.KeyCode) == Keys.Tab && TabKeyHandler != null && TabKeyHandler(keyData);
		}
	}
}
