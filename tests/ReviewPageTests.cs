/*
 * Tests for ReviewPageUIElement. Each test fills a TaskSession with the host's test data, docks
 * the page in a shown form, activates it and waits for the count to finish. It then reads the
 * page's private controls by reflection to check labels, panels, the grid, Excel export and
 * leaving by Next. The Next button state and text reach the test only through the page's
 * EnableNext, DisableNext and ChangeNextButtonText events. The static cross-thread check is
 * switched on in Activate and off in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Sage.AOF;
using Sage.Business.CRE;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Sage.Windows.Forms.CRE.Tests
{
	public class ReviewPageTests : IDisposable
	{
		private TaskSession _session = new TaskSession();
		private Form _form = new Form();
		private ReviewPageUIElement _page;
		/// <summary>
		/// Starts true, so the assertion in Activate that Next is off proves DisableNext fired.
		/// </summary>
		private bool _nextEnabled = true;
		private string _nextText;

		/// <summary>
		/// Shows the review page over count items of the host's data and waits for the count.
		/// </summary>
		private TestReviewPage Activate(int count)
		{
			TestCriteriaElement.Fill(_session, "invoice", count, "/tmp/journal.txt");
			TestReviewPage review = (TestReviewPage)_session.GetValue("IReviewPage");
			// Lowered from the 100 that Fill sets, so three items exceed it and show the warning
			// while one item does not.
			review.RecommendedMax = 2;
			_page = new ReviewPageUIElement(_session);
			_page.EnableNext += delegate { _nextEnabled = true; };
			_page.DisableNext += delegate { _nextEnabled = false; };
			_page.ChangeNextButtonText += delegate(object sender, ChangeTextEventArgs e) { _nextText = e.Text; };
			_page.Dock = DockStyle.Fill;
			_form.ClientSize = new System.Drawing.Size(700, 460);
			_form.Controls.Add(_page);
			_form.Show();
			// Makes any access to the page's controls from another thread throw during the test;
			// Dispose switches it off because the flag is static.
			Control.CheckForIllegalCrossThreadCalls = true;
			_page.OnElementActivate();
			// Checked before the count finishes: while counting, Next is off and reads &Start.
			Assert.False(_nextEnabled);
			Assert.Equal("&Start", _nextText);
			// The wait panel hides when counting is done; WaitFor pumps messages so the page can
			// update meanwhile.
			Assert.True(TestUtil.WaitFor(() => !TestUtil.Field<Panel>(_page, "waitProgressPnl").Visible));
			return review;
		}

		private string Text(string control)
		{
			return TestUtil.Field<Control>(_page, control).Text;
		}

		private bool Shown(string control)
		{
			return TestUtil.Field<Control>(_page, control).Visible;
		}

		public void Dispose()
		{
			Control.CheckForIllegalCrossThreadCalls = false;
			_form.Dispose();
		}

		[Fact]
		public void ShowsTheCountAndTheGridAndExportsItToExcel()
		{
			Activate(3);

			Assert.True(_nextEnabled);
			Assert.Equal("3 invoices meet the criteria and will be moved.", Text("entitiesLbl"));
			Assert.True(Shown("warningPnl"));
			Assert.StartsWith("Moving more than 2 invoices", Text("warningLbl"));
			Assert.Equal("The journal will be saved to /tmp/journal.txt.", Text("journalInfoLbl"));
			Assert.Equal("Older than a year", Text("criteriaSummaryTxt"));
			Assert.True(Shown("confirmationOptionPnl"));
			Assert.Equal("Items to move:", Text("CriteriaSummaryGridHdrLbl"));
			GridDataBoundGrid grid = TestUtil.Field<GridDataBoundGrid>(_page, "CriteriaSummaryDataBoundGrid");
			Assert.True(grid.Visible);
			Assert.Equal("Item name", Assert.Single(grid.Columns.Cast<DataGridViewColumn>()).HeaderText);
			Assert.Equal(3, grid.Rows.Count);
			// Tab leaves the grid for the next control of the form.
			grid.Focus();
			Assert.True(grid.Focused);
			// ProcessDialogKey is protected, so reflection calls it as the form would on Tab; true
			// means the key was handled by moving focus on.
			Assert.True((bool)typeof(DataGridView).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { Keys.Tab }));
			Assert.False(grid.Focused);

			string csv = Path.Combine(Path.GetTempPath(), "CriteriaSummaryDataBoundGrid.csv");
			// Deleted first so a file left by an earlier run cannot satisfy the check below.
			File.Delete(csv);
			LinkLabel link = TestUtil.Field<LinkLabel>(_page, "CriteriaSummaryGridHdrExportExcelLink");
			// OnLinkClicked is protected; invoking it with the first link raises LinkClicked as a
			// user's click would.
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
			Assert.Equal(new[] { "Item name", "invoice 1", "invoice 2", "invoice 3" }, File.ReadAllLines(csv));
		}

		[Fact]
		public void NothingMatchingKeepsNextOff()
		{
			Activate(0);

			Assert.False(_nextEnabled);
			Assert.Equal("No invoices meet the criteria. To change the criteria, click [Back].", Text("entitiesLbl"));
			Assert.False(Shown("warningPnl"));
			Assert.False(Shown("confirmationOptionPnl"));
			Assert.False(Shown("CriteriaSummaryGridPnl"));
		}

		private class FailingReviewPage : TestReviewPage, IReviewPage
		{
			/// <summary>
			/// Explicit re-implementation: calls through IReviewPage reach this getter, not the
			/// inherited settable property.
			/// </summary>
			int IReviewPage.NumberOfEntities
			{
				get { throw new InvalidOperationException("The count failed."); }
			}
		}

		[Fact]
		public void FailedCountShowsNothingOfTheLastVisit()
		{
			Activate(3);
			// Replaces the host's data after a successful count of three, so a failure on the
			// second activation can be told apart from leftovers of the first.
			_session.AddValue("IReviewPage", new FailingReviewPage { DataType = "invoice" });
			_page.OnElementActivate();
			Assert.True(TestUtil.WaitFor(() => !TestUtil.Field<Panel>(_page, "waitProgressPnl").Visible));

			Assert.False(_nextEnabled);
			// A label still naming 3 would mean text from the first visit survived the failed
			// count.
			Assert.DoesNotContain("3", Text("entitiesLbl"));
			Assert.False(Shown("CriteriaSummaryGridPnl"));
		}

		[Fact]
		public void MovingOnNeedsYes()
		{
			Activate(1);
			// One item gives the singular wording, and 1 is not above the maximum of 2, so no
			// warning.
			Assert.Equal("1 invoice meets the criteria and will be moved.", Text("entitiesLbl"));
			Assert.False(Shown("warningPnl"));

			bool left = true;
			// Without Yes, going forward shows one message box captioned Review, which is answered
			// OK, and the page stays.
			Assert.Equal(new[] { "Review" }, TestUtil.AnswerMessageBoxes(DialogResult.OK, () => left = _page.OnElementDeactivate(ElementDeactivationDirection.Forwards)));
			Assert.False(left);
			TestUtil.Field<RadioButton>(_page, "confirmationOptionRadioBtnYes").Checked = true;
			Assert.True(_page.OnElementDeactivate(ElementDeactivationDirection.Forwards));
			Assert.Equal("&Next >", _nextText);
		}
	}
}
