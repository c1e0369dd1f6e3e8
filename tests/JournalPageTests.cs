/*
 * Checks what the journal page does with the file path of the IJournal in the working set when the
 * user moves forward. Bad names are refused with a "Journal Error" box; a missing folder or an
 * existing file raises a "Journal Warning" and goes on only when the user agrees; a good path is
 * kept while the printer settings are cleared. TestUtil.AnswerMessageBoxes answers each box and
 * gives back the captions seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Sage.AOF;
using Xunit;

namespace Sage.Windows.Forms.CRE.Tests
{
	public class JournalPageTests
	{
		/// <summary>
		/// Shows the journal page with the path in its IJournal, moves forward answering every
		/// message box with the answer, and gives whether the page let the wizard go on.
		/// </summary>
		private static bool LeaveForwards(TestJournal journal, DialogResult answer, out List<string> captions)
		{
			TaskSession session = new TaskSession();
			// The page looks for its journal in the working set under the name IJournal.
			session.AddValue("IJournal", journal);
			using (Form form = new Form())
			using (JournalPageUIElement page = new JournalPageUIElement(session))
			{
				form.Controls.Add(page);
				form.Show();
				page.OnElementActivate();
				bool left = false;
				captions = TestUtil.AnswerMessageBoxes(answer, () => left = page.OnElementDeactivate(ElementDeactivationDirection.Forwards));
				return left;
			}
		}

		[Theory]
		[InlineData("")]
		[InlineData("journal.txt")]
		[InlineData("{folder}/journal.doc")]
		[InlineData("/")]
		public void BadFileNamesAreRefused(string path)
		{
			path = path.Replace("{folder}", TestUtil.NewFolder());
			TestJournal journal = new TestJournal { FilePath = path };
			List<string> captions;
			Assert.False(LeaveForwards(journal, DialogResult.OK, out captions));
			Assert.Equal(new[] { "Journal Error" }, captions);
			// A refused path must leave no file behind.
			Assert.False(File.Exists(path));
		}

		[Fact]
		public void GoodPathIsWrittenIntoTheJournal()
		{
			string path = Path.Combine(TestUtil.NewFolder(), "journal.pdf");
			TestJournal journal = new TestJournal { FilePath = path, Settings = new System.Drawing.Printing.PrinterSettings() };
			List<string> captions;
			Assert.True(LeaveForwards(journal, DialogResult.OK, out captions));
			Assert.Empty(captions);
			Assert.Equal(path, journal.FilePath);
			// Choosing a file must clear Settings, since MoveService.WriteJournal prints whenever
			// Settings is not null and only otherwise writes FilePath.
			Assert.Null(journal.Settings);
			// The access probe's empty file is removed again.
			Assert.False(File.Exists(path));
		}

		[Fact]
		public void MissingFolderIsCreatedOnlyWhenTheUserAgrees()
		{
			string folder = Path.Combine(TestUtil.NewFolder(), "new");
			List<string> captions;
			// Answering No keeps the page current and creates no folder; each try gets a fresh
			// TestJournal so the first leaves nothing set for the second.
			Assert.False(LeaveForwards(new TestJournal { FilePath = Path.Combine(folder, "j.txt") }, DialogResult.No, out captions));
			Assert.Equal(new[] { "Journal Warning" }, captions);
			Assert.False(Directory.Exists(folder));
			Assert.True(LeaveForwards(new TestJournal { FilePath = Path.Combine(folder, "j.txt") }, DialogResult.Yes, out captions));
			Assert.True(Directory.Exists(folder));
		}

		[Fact]
		public void ExistingFileIsReplacedOnlyWhenTheUserAgrees()
		{
			string path = Path.Combine(TestUtil.NewFolder(), "j.txt");
			File.WriteAllText(path, "old");
			List<string> captions;
			Assert.False(LeaveForwards(new TestJournal { FilePath = path }, DialogResult.No, out captions));
			Assert.Equal(new[] { "Journal Warning" }, captions);
			Assert.True(LeaveForwards(new TestJournal { FilePath = path }, DialogResult.Yes, out captions));
		}
	}
}
