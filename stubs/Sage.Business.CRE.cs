// Stand-in for the host's archive business layer (namespace Sage.Business.CRE), which can't be had here:
// the interfaces the host implements for the review page, the move and the journal, and the MoveService
// that moves the items and writes the journal.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Sage.Diagnostics;
using Sage.Threading;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Sage.Business.CRE
{
	/// <summary>
	/// Where the journal of a move goes: the printer of Settings, or else the file FilePath.
	/// </summary>
	public interface IJournal
	{
		string FilePath { get; set; }
		PrinterSettings Settings { get; set; }
	}

	/// <summary>
	/// What the review page shows of the data the criteria chose.
	/// </summary>
	public interface IReviewPage
	{
		string DataType { get; }
		int NumberOfEntities { get; }
		string CriteriaDescription { get; }
		int RecommendedMax { get; }
		bool DisplayConfirmationOption { get; }
		DataView CriteriaSummaryGridData(out string gridHeader, out NameValueCollection columnMappingsAndHeaders);
		bool Validate(object workingSet);
	}

	/// <summary>
	/// The items to move.
	/// </summary>
	public interface IMoveData
	{
		int CountItems();

		/// <summary>
		/// Moves item index (from 0) and gives its journal line; false when it could not be moved.
		/// </summary>
		bool MoveItem(int index, out string journalLine);
	}

	public enum MoveAction
	{
		CountItems,
		Progress,
		Cleanup
	}

	public enum MoveStatus
	{
		CompletedSuccessfully,
		CompletedUnsuccessfully,
		CancelledByUser
	}

	public delegate void ProgressUpdateEventHandler(object sender, ProgressUpdateEventArgs e);

	public class ProgressUpdateEventArgs : EventArgs
	{
		private MoveAction _moveAction;
		private int _itemBeingProcessed;
		private int _totalNumberOfItems;
		private TimeSpan _processTime;

		public ProgressUpdateEventArgs(MoveAction moveAction, int itemBeingProcessed, int totalNumberOfItems, TimeSpan processTime)
		{
			_moveAction = moveAction;
			_itemBeingProcessed = itemBeingProcessed;
			_totalNumberOfItems = totalNumberOfItems;
			_processTime = processTime;
		}

		public MoveAction MoveAction { get { return _moveAction; } }
		public int ItemBeingProcessed { get { return _itemBeingProcessed; } }
		public int TotalNumberOfItems { get { return _totalNumberOfItems; } }
		/// <summary>
		/// The time since the move began.
		/// </summary>
		public TimeSpan ProcessTime { get { return _processTime; } }
	}

	/// <summary>
	/// Moves the items of an IMoveData one by one, reporting progress, and writes the journal.
	/// </summary>
	public class MoveService
	{
		public event ProgressUpdateEventHandler ProgressUpdate;

		private ICancelableThread _thread;
		private string _summary;

		public void SetCancelableThread(ICancelableThread thread)
		{
			_thread = thread;
		}

		/// <summary>
		/// Moves every item until done or cancelled, then writes the journal of the moved items.
		/// </summary>
		/// <returns>true only when every item moved</returns>
		public bool Move(IMoveData moveData, IJournal journal)
		{
			DateTime start = DateTime.Now;
			OnProgressUpdate(MoveAction.CountItems, 0, 0, TimeSpan.Zero);
			int total = moveData.CountItems();
			List<string> lines = new List<string>();
			for (int i = 0; i < total; i++)
			{
				if (_thread != null && _thread.Cancelled)
				{
					break;
				}
				string line;
				if (moveData.MoveItem(i, out line))
				{
					lines.Add(line);
				}
				OnProgressUpdate(MoveAction.Progress, i + 1, total, DateTime.Now - start);
			}
			OnProgressUpdate(MoveAction.Cleanup, lines.Count, total, DateTime.Now - start);

			_summary = string.Format("{0} of {1} items were moved.", lines.Count, total);
			if (journal != null)
			{
				try
				{
					_summary += " " + WriteJournal(journal, lines);
				}
				catch (Exception e)
				{
					ErrorTrace.WriteLine(this, e.Message);
					_summary += " The journal could not be written: " + e.Message;
				}
			}
			return lines.Count == total;
		}

		/// <summary>
		/// How many items moved and where the journal went; null before a move.
		/// </summary>
		public string MoveSummary()
		{
			return _summary;
		}

		private void OnProgressUpdate(MoveAction action, int item, int total, TimeSpan processTime)
		{
			if (ProgressUpdate != null)
			{
				ProgressUpdate(this, new ProgressUpdateEventArgs(action, item, total, processTime));
			}
		}

		private string WriteJournal(IJournal journal, List<string> lines)
		{
			if (journal.Settings != null)
			{
				PrintJournal(journal.Settings, lines);
				return string.Format("The journal was printed on {0}.", journal.Settings.PrinterName);
			}
			if (string.Equals(Path.GetExtension(journal.FilePath), ".pdf", StringComparison.OrdinalIgnoreCase))
			{
				WritePdf(journal.FilePath, lines);
			}
			else
			{
				File.WriteAllLines(journal.FilePath, lines.ToArray());
			}
			return string.Format("The journal was written to {0}.", journal.FilePath);
		}

		private static void WritePdf(string path, List<string> lines)
		{
			PdfDocumentBuilder builder = new PdfDocumentBuilder();
			PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
			PdfPageBuilder page = builder.AddPage(PageSize.A4);
			double y = page.PageSize.Height - 50;
			foreach (string line in lines)
			{
				if (y < 50)
				{
					page = builder.AddPage(PageSize.A4);
					y = page.PageSize.Height - 50;
				}
				page.AddText(line, 10, new PdfPoint(50, y), font);
				y -= 14;
			}
			File.WriteAllBytes(path, builder.Build());
		}

		private static void PrintJournal(PrinterSettings settings, List<string> lines)
		{
			using (PrintDocument document = new PrintDocument())
			using (Font font = new Font(FontFamily.GenericMonospace, 10))
			{
				document.PrinterSettings = settings;
				document.DocumentName = "Journal";
				int next = 0;
				document.PrintPage += delegate(object sender, PrintPageEventArgs e)
				{
					float y = e.MarginBounds.Top;
					float height = font.GetHeight(e.Graphics);
					while (next < lines.Count && y + height <= e.MarginBounds.Bottom)
					{
						e.Graphics.DrawString(lines[next], font, Brushes.Black, e.MarginBounds.Left, y);
						y += height;
						next++;
					}
					e.HasMorePages = next < lines.Count;
				};
				document.Print();
			}
		}
	}
}
