// The example host's data: stands in for the host's own connection, review data, move and journal,
// all over a DataSet XML file whose matching rows move into an archive file beside it.
using System;
using System.Collections.Specialized;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using Sage.Business.CRE;
using Sage.Data.AOF;

namespace ExampleHost
{
	public class ConnectionInfo : IConnectionInfo
	{
		private string _dataSource;

		public ConnectionInfo(string dataSource)
		{
			_dataSource = dataSource;
		}

		public string DataSource
		{
			get { return _dataSource; }
		}
	}

	public class Journal : IJournal
	{
		public string FilePath { get; set; }
		public PrinterSettings Settings { get; set; }
	}

	/// <summary>
	/// The items of one data type dated before the cut-off: what the review page shows and what
	/// the move takes out of the data file into the archive file.
	/// </summary>
	public class HostArchive : IReviewPage, IMoveData
	{
		private string _dataFile;
		private string _archiveFile;
		private string _dataType;
		private DateTime _cutOff;
		private DataSet _data = new DataSet();
		private DataSet _archive = new DataSet();
		private DataRow[] _rows;

		public HostArchive(string dataFile, string dataType, DateTime cutOff)
		{
			_dataFile = dataFile;
			_archiveFile = Path.Combine(Path.GetDirectoryName(dataFile), Path.GetFileNameWithoutExtension(dataFile) + "-archive.xml");
			_dataType = dataType;
			_cutOff = cutOff;
			_data.ReadXml(dataFile, XmlReadMode.ReadSchema);
			if (File.Exists(_archiveFile))
			{
				_archive.ReadXml(_archiveFile, XmlReadMode.ReadSchema);
			}
			else
			{
				_archive = _data.Clone();
			}
			_rows = _data.Tables["Item"].Select(string.Format(CultureInfo.InvariantCulture,
				"Type = '{0}' AND Date < #{1:MM/dd/yyyy}#", dataType.Replace("'", "''"), cutOff), "Date");
		}

		public static string DefaultJournalPath(string dataFile)
		{
			return Path.Combine(Path.GetDirectoryName(dataFile), Path.GetFileNameWithoutExtension(dataFile) + "-journal.txt");
		}

		public string DataType { get { return _dataType; } }
		public int NumberOfEntities { get { return _rows.Length; } }
		public int RecommendedMax { get { return 5; } }
		public bool DisplayConfirmationOption { get { return true; } }

		public string CriteriaDescription
		{
			get { return string.Format("Every {0} dated before {1:d}.", _dataType, _cutOff); }
		}

		public DataView CriteriaSummaryGridData(out string gridHeader, out NameValueCollection columnMappingsAndHeaders)
		{
			gridHeader = "Selected to be moved:";
			columnMappingsAndHeaders = new NameValueCollection();
			columnMappingsAndHeaders.Add("Name", "Name");
			columnMappingsAndHeaders.Add("Date", "Date");
			columnMappingsAndHeaders.Add("Amount", "Amount");
			DataTable table = _data.Tables["Item"].Clone();
			foreach (DataRow row in _rows)
			{
				table.ImportRow(row);
			}
			return table.DefaultView;
		}

		public bool Validate(object workingSet)
		{
			return true;
		}

		public int CountItems()
		{
			return _rows.Length;
		}

		/// <summary>
		/// Copies the row into the archive file, then takes it out of the data file.
		/// </summary>
		public bool MoveItem(int index, out string journalLine)
		{
			DataRow row = _rows[index];
			journalLine = string.Format("{0} {1} dated {2:d}, amount {3}", _dataType, row["Name"], row["Date"], row["Amount"]);
			_archive.Tables["Item"].ImportRow(row);
			_archive.WriteXml(_archiveFile, XmlWriteMode.WriteSchema);
			row.Delete();
			_data.AcceptChanges();
			_data.WriteXml(_dataFile, XmlWriteMode.WriteSchema);
			return true;
		}
	}
}
