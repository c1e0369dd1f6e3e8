// Stand-in for the host framework's grid helpers (namespaces Sage.Windows.Forms.CompositeControls and
// Sage.Windows.Forms.AOF), which can't be had here: the component that gives a grid its row selection,
// its agents and its Tab key, and the agent that exports the grid's rows for Excel.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Diagnostics;
using Sage.Formatting;
using Sage.Windows.Forms.AOF;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.AOF
{
	public enum RowSelectionModes
	{
		MultiSelect
	}

	/// <summary>
	/// On the "ExporttoExcelAll" message, writes every row of its grid under the column headers to a
	/// .csv file in the temp folder and opens it with the program the system gives for .csv.
	/// </summary>
	public class GridExportToExcelAgent
	{
		private GridDataBoundGrid _grid;
		private IFormattingService _formatter;

		internal void Attach(GridDataBoundGrid grid, IFormattingService formatter)
		{
			_grid = grid;
			_formatter = formatter;
		}

		internal void OnMessage(string messageXml, object sender)
		{
			if (messageXml != new Sage.Messaging.MessageTypeDescriptor("ExporttoExcelAll").Xml)
			{
				return;
			}
			string path = Path.Combine(Path.GetTempPath(), _grid.Name + ".csv");
			StringBuilder csv = new StringBuilder();
			List<string> fields = new List<string>();
			foreach (DataGridViewColumn column in _grid.Columns)
			{
				fields.Add(_formatter == null ? column.HeaderText : _formatter.ReplaceDescriptions(column.HeaderText));
			}
			AppendLine(csv, fields);
			foreach (DataGridViewRow row in _grid.Rows)
			{
				fields.Clear();
				foreach (DataGridViewCell cell in row.Cells)
				{
					fields.Add(Convert.ToString(cell.Value, CultureInfo.CurrentCulture));
				}
				AppendLine(csv, fields);
			}
			File.WriteAllText(path, csv.ToString(), Encoding.UTF8);
			try
			{
				Process.Start(path);
			}
			catch (Exception e)
			{
				InfoTrace.WriteLine(this, string.Format("{0} was written but could not be opened: {1}", path, e.Message));
			}
		}

		private static void AppendLine(StringBuilder csv, List<string> fields)
		{
			for (int i = 0; i < fields.Count; i++)
			{
				string field = fields[i] ?? string.Empty;
				if (field.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
				{
					field = "\"" + field.Replace("\"", "\"\"") + "\"";
				}
				csv.Append(i == 0 ? field : "," + field);
			}
			csv.Append("\r\n");
		}
	}
}

namespace Sage.Windows.Forms.CompositeControls
{
	/// <summary>
	/// What the owner of a SelectionGridComponent gives it on activation.
	/// </summary>
	public class SelectionGridAgentInfoEventArgs : EventArgs
	{
		private List<GridExportToExcelAgent> _agents = new List<GridExportToExcelAgent>();

		public RowSelectionModes RowSelectionMode { get; set; }
		public IFormattingService StringFormatter { get; set; }

		public List<GridExportToExcelAgent> GridAgentCollection
		{
			get { return _agents; }
		}
	}

	/// <summary>
	/// Asks where the Tab key in the grid leads: the focus moves to the control after CurrentControl
	/// in ParentControl when the handler sets Handled.
	/// </summary>
	public class NextControlInTabOrderEventArgs : EventArgs
	{
		public Control ParentControl { get; set; }
		public Control CurrentControl { get; set; }
		public bool Handled { get; set; }
	}

	public class SelectionGridComponent : IDisposable
	{
		public event EventHandler<SelectionGridAgentInfoEventArgs> RequestedInformationForAgents;
		public event EventHandler<NextControlInTabOrderEventArgs> NextControlInTabOrder;

		private GridDataBoundGrid _grid;
		private MessageBoard _board;
		private List<GridExportToExcelAgent> _agents = new List<GridExportToExcelAgent>();

		public GridDataBoundGrid GridControl
		{
			get { return _grid; }
			set { _grid = value; }
		}

		/// <summary>
		/// Asks for the agents, sets the grid's row selection and puts the agents on the session's
		/// private message board.
		/// </summary>
		public void Activate(TaskSession session)
		{
			SelectionGridAgentInfoEventArgs info = new SelectionGridAgentInfoEventArgs();
			if (RequestedInformationForAgents != null)
			{
				RequestedInformationForAgents(this, info);
			}
			_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			_grid.MultiSelect = info.RowSelectionMode == RowSelectionModes.MultiSelect;
			_grid.TabKeyHandler = OnTabKey;
			_board = session.MessageBoard(WorkingSetScope.Private);
			foreach (GridExportToExcelAgent agent in info.GridAgentCollection)
			{
				agent.Attach(_grid, info.StringFormatter);
				_board.MessageReceived += agent.OnMessage;
				_agents.Add(agent);
			}
		}

		private bool OnTabKey(Keys keyData)
		{
			NextControlInTabOrderEventArgs e = new NextControlInTabOrderEventArgs();
			if (NextControlInTabOrder != null)
			{
				NextControlInTabOrder(this, e);
			}
			if (!e.Handled || e.ParentControl == null)
			{
				return false;
			}
			return e.ParentControl.SelectNextControl(e.CurrentControl, (keyData & Keys.Shift) == 0, true, true, true);
		}

		public void Dispose()
		{
			foreach (GridExportToExcelAgent agent in _agents)
			{
				_board.MessageReceived -= agent.OnMessage;
			}
			_agents.Clear();
			if (_grid != null)
			{
				_grid.TabKeyHandler = null;
			}
		}
	}
}
