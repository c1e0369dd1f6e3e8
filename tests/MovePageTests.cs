/*
 * Runs the move page over a working set that TestCriteriaElement fills with a number of invoices.
 * It checks the text and PDF journals, the MoveStatus and MoveSummary left in the working set, and
 * cancelling part way. Move activates the page, checks the navigation buttons were disabled, runs
 * the given action and then waits until the page raises ClickNext and has stopped moving.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Sage.AOF;
using Sage.Business.CRE;
using UglyToad.PdfPig;
using Xunit;

namespace Sage.Windows.Forms.CRE.Tests
{
	public class MovePageTests
	{
		/// <summary>
		/// Shows the move page over a working set of count items, activates it, runs the action
		/// while it moves and waits for it to click Next.
		/// </summary>
		private static TaskSession Move(string journalPath, int count, int delay, Action<MovePageUIElement, TestMoveData> whileMoving)
		{
			TaskSession session = new TaskSession();
			XmlDocument document = new XmlDocument();
			document.LoadXml(TestUtil.ArchiveXml);
			session.AddValue("ArchiveMetaData", new ArchiveMetaData(document));
			TestMoveData moveData = TestCriteriaElement.Fill(session, "invoice", count, journalPath);
			moveData.DelayMilliseconds = delay;
			using (Form form = new Form())
			using (MovePageUIElement page = new MovePageUIElement(session))
			{
				bool clickedNext = false;
				bool disabledButtons = false;
				page.ClickNext += delegate { clickedNext = true; };
				page.DisableNavBarButtons += delegate { disabledButtons = true; };
				form.Controls.Add(page);
				form.Show();
				page.OnElementActivate();
				Assert.True(disabledButtons);
				// With no delay the move may already be over when activation returns, so
				// MovingData only has to be true when items are slowed.
				Assert.True(page.MovingData() || delay == 0);
				whileMoving(page, moveData);
				Assert.True(TestUtil.WaitFor(() => clickedNext));
				Assert.False(page.MovingData());
			}
			return session;
		}

		[Fact]
		public void MovesEveryItemAndWritesTheTextJournal()
		{
			string path = Path.Combine(TestUtil.NewFolder(), "journal.txt");
			TaskSession session = Move(path, 3, 0, delegate { });

			Assert.Equal(new[] { "Moved invoice 1", "Moved invoice 2", "Moved invoice 3" }, File.ReadAllLines(path));
			Assert.Equal(MoveStatus.CompletedSuccessfully, session.GetValue("MoveStatus"));
			// The summary is MoveService's count sentence followed by its journal sentence, with
			// one space between.
			Assert.Equal("3 of 3 items were moved. The journal was written to " + path + ".", session.GetValue("MoveSummary"));
		}

		[Fact]
		public void PdfJournalHoldsTheItems()
		{
			string path = Path.Combine(TestUtil.NewFolder(), "journal.pdf");
			Move(path, 2, 0, delegate { });

			using (PdfDocument pdf = PdfDocument.Open(path))
			{
				// Text is gathered from every page because WritePdf starts a new page when one
				// fills.
				string text = string.Join(" ", pdf.GetPages().Select(p => p.Text));
				Assert.Contains("Moved invoice 1", text);
				Assert.Contains("Moved invoice 2", text);
			}
		}

		[Fact]
		public void CancelMoveStopsTheMove()
		{
			string path = Path.Combine(TestUtil.NewFolder(), "journal.txt");
			TestMoveData moved = null;
			// At 100 ms an item, 50 items take long enough to cancel after two have moved.
			TaskSession session = Move(path, 50, 100, delegate(MovePageUIElement page, TestMoveData moveData)
			{
				moved = moveData;
				Assert.True(TestUtil.WaitFor(() => moveData.Moved.Count >= 2));
				Button cancel = TestUtil.Field<Button>(page, "cancelMoveBtn");
				// Cancel Move asks before stopping, and only that one box appears; answering Yes
				// confirms it.
				Assert.Equal(new[] { "Cancel Move" }, TestUtil.AnswerMessageBoxes(DialogResult.Yes, cancel.PerformClick));
			});

			Assert.Equal(MoveStatus.CancelledByUser, session.GetValue("MoveStatus"));
			// Between 2 and 49 items moved: at least those seen before cancelling, but never all
			// of them.
			Assert.InRange(moved.Moved.Count, 2, 49);
			// Items moved before the cancel are still written to the journal, one line each.
			Assert.Equal(moved.Moved.Count, File.ReadAllLines(path).Length);
		}
	}
}
