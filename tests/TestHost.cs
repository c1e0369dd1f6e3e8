/*
 * Host-side test doubles for the review and move pages. TestCriteriaElement.Fill builds matching
 * review data, items to move and a journal and stores them in a session under IReviewPage,
 * IMoveData and IJournal. The tests read these values back from the same session. TestUtil
 * supplies the wizard XML, temp folders, private-field access, a message-pumping wait and
 * automatic answers to message boxes. Tests run one at a time, because they share static state
 * such as the cross-thread check and JournalPath.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Business.CRE;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sage.Windows.Forms.CRE.Tests
{
	/// <summary>
	/// The host's part for the tests: its journal, its review data and its items to move.
	/// </summary>
	public class TestJournal : IJournal
	{
		public string FilePath { get; set; }
		public PrinterSettings Settings { get; set; }
	}

	/// <summary>
	/// Plain settable values; the tests change them after Fill to steer what the page shows.
	/// </summary>
	public class TestReviewPage : IReviewPage
	{
		public string DataType { get; set; }
		public int NumberOfEntities { get; set; }
		public string CriteriaDescription { get; set; }
		public int RecommendedMax { get; set; }
		public bool DisplayConfirmationOption { get; set; }
		public DataTable Rows { get; set; }
		public NameValueCollection Columns { get; set; }

		public DataView CriteriaSummaryGridData(out string gridHeader, out NameValueCollection columnMappingsAndHeaders)
		{
			// With no rows, both the header and the view are null; the column mappings are passed
			// through as set.
			gridHeader = Rows == null ? null : "Items to move:";
			columnMappingsAndHeaders = Columns;
			return Rows == null ? null : Rows.DefaultView;
		}

		public bool Validate(object workingSet)
		{
			return true;
		}
	}

	public class TestMoveData : IMoveData
	{
		/// <summary>
		/// Items is the input; Moved records each item in the order MoveItem handled it.
		/// </summary>
		public List<string> Items = new List<string>();
		public List<string> Moved = new List<string>();
		public int DelayMilliseconds;

		public int CountItems()
		{
			return Items.Count;
		}

		public bool MoveItem(int index, out string journalLine)
		{
			// A nonzero delay slows each move so tests can act while moving is still under way.
			System.Threading.Thread.Sleep(DelayMilliseconds);
			// An index outside Items throws ArgumentOutOfRangeException from the list indexer.
			Moved.Add(Items[index]);
			journalLine = "Moved " + Items[index];
			return true;
		}
	}

	/// <summary>
	/// The host's criteria element named in the tests' archive XML: on Next it puts the host's
	/// review data, items and journal into the working set.
	/// </summary>
	public class TestCriteriaElement : UIElementsBase
	{
		/// <summary>
		/// Static, so it is shared by every instance and must be set before the wizard reaches this
		/// element.
		/// </summary>
		public static string JournalPath;

		public TestCriteriaElement(object workingSet) : base(workingSet)
		{
			Description = "Test criteria";
		}

		public override bool OnElementDeactivate(ElementDeactivationDirection eDirection)
		{
			if (eDirection == ElementDeactivationDirection.Forwards)
			{
				// Only going forward fills the working set, always with three items of the type
				// stored under DataType.
				Fill(WorkingSetReference(), (string)WorkingSetReference().GetValue("DataType"), 3, JournalPath);
			}
			return base.OnElementDeactivate(eDirection);
		}

		public static TestMoveData Fill(TaskSession session, string dataType, int count, string journalPath)
		{
			TestMoveData moveData = new TestMoveData();
			DataTable rows = new DataTable();
			rows.Columns.Add("Name");
			// Numbers from 1: with "invoice" and 3 this gives "invoice 1" to "invoice 3" in both
			// the item list and the grid rows; a count of 0 leaves both empty.
			for (int i = 1; i <= count; i++)
			{
				moveData.Items.Add(dataType + " " + i);
				rows.Rows.Add(dataType + " " + i);
			}
			NameValueCollection columns = new NameValueCollection();
			columns.Add("Name", "Item name");
			// The Name column is shown under the header "Item name"; RecommendedMax of 100 keeps
			// the warning off unless a test lowers it.
			session.AddValue("IReviewPage", new TestReviewPage { DataType = dataType, NumberOfEntities = count, CriteriaDescription = "Older than a year", RecommendedMax = 100, DisplayConfirmationOption = true, Rows = rows, Columns = columns });
			session.AddValue("IMoveData", moveData);
			session.AddValue("IJournal", new TestJournal { FilePath = journalPath });
			return moveData;
		}
	}

	public static class TestUtil
	{
		/// <summary>
		/// Wizard description with two data types: invoice with one criteria and one preprocessing
		/// element, and %Customer% with one criteria element. Each element is created from the
		/// assembly and type names given in it.
		/// </summary>
		public const string ArchiveXml =
			"<ArchiveWizard>" +
			"<WelcomePage Description='Welcome text'/>" +
			"<SelectDataPage Description='Pick %Customer% data'/>" +
			"<DataTypes>" +
			"<Type Name='invoice'><Elements><CriteriaElements>" +
			"<Element ID='C1' Assembly='Sage.Windows.Forms.CRE.Tests' Type='Sage.Windows.Forms.CRE.Tests.TestCriteriaElement' Title='Invoice criteria'/>" +
			"</CriteriaElements><PreprocessingElements>" +
			"<Element ID='P1' Assembly='Sage.Stubs' Type='Sage.Windows.Forms.UIElementsBase' Title='Prepare'/>" +
			"</PreprocessingElements></Elements></Type>" +
			"<Type Name='%Customer%'><Elements><CriteriaElements>" +
			"<Element ID='C2' Assembly='Sage.Windows.Forms.CRE.Tests' Type='Sage.Windows.Forms.CRE.Tests.TestCriteriaElement' Title='Customer criteria'/>" +
			"</CriteriaElements></Elements></Type>" +
			"</DataTypes>" +
			"<JournalPage Display='true'/>" +
			"<MovingPage CancelMoveWarning='Stop now?'/>" +
			"</ArchiveWizard>";

		public static string NewFolder()
		{
			// A GUID in "N" format makes the name unique, so parallel or repeated runs do not
			// share a folder.
			string folder = Path.Combine(Path.GetTempPath(), "cre-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static T Field<T>(object owner, string name)
		{
			// Finds only instance fields declared on the owner's runtime type; an unknown name
			// yields null from GetField, and GetValue then throws.
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		/// <summary>
		/// Pumps messages until the condition holds or the time is up.
		/// </summary>
		public static bool WaitFor(Func<bool> condition, int seconds = 20)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			// Checked once more after the loop, so a condition that became true just at the
			// deadline still counts.
			return condition();
		}

		/// <summary>
		/// Runs the action and answers each message box it shows; gives the captions of the boxes.
		/// </summary>
		public static List<string> AnswerMessageBoxes(DialogResult answer, Action action)
		{
			List<string> captions = new List<string>();
			// A Windows Forms timer ticks on the UI thread, so its ticks are handled by the modal
			// loop of any box the action opens.
			using (Timer timer = new Timer())
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						// A match is by type name and visibility; at most one box is answered per
						// tick, recording its caption before closing it with the answer.
						if (form.GetType().Name.Contains("MessageBox") && form.Visible)
						{
							captions.Add(form.Text);
							form.DialogResult = answer;
							break;
						}
					}
				};
				timer.Start();
				action();
			}
			return captions;
		}
	}
}
