/*
 * Drives the whole wizard form as a user would, through a WinForms timer that acts on the visible
 * ArchiveWizardForm while the blocking Show call runs. The tests walk every page to Finished and
 * check the titles and the written journal, cancel on the welcome page, and set the form icon from
 * a file built here. Pages and buttons are reached by their private field names through
 * TestUtil.Field, so renaming those fields breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Sage.Windows.Forms.CRE.Tests
{
	public class ArchiveWizardFormTests
	{
		/// <summary>
		/// Shows the wizard as a host does while a timer plays the user: each tick it runs the step
		/// on the current page when Next is on. Gives what ShowDialog returned.
		/// </summary>
		private static int ShowAndDrive(Action<ArchiveWizardForm, Control, Button> step, Action<ArchiveWizard> setUp = null)
		{
			using (ArchiveWizard wizard = new ArchiveWizard())
			using (Timer timer = new Timer())
			{
				wizard.XML = TestUtil.ArchiveXml;
				if (setUp != null)
				{
					setUp(wizard);
				}
				wizard.SetClientSize(720, 520);
				// After 60 seconds the tick disposes the form, so a page that never lets Next on
				// ends the test instead of hanging it.
				DateTime end = DateTime.Now.AddSeconds(60);
				timer.Interval = 200;
				timer.Tick += delegate
				{
					// The WinForms timer ticks on the UI thread, so it can touch the form
					// directly; null means the form is not shown yet or has closed.
					ArchiveWizardForm form = Application.OpenForms.OfType<ArchiveWizardForm>().FirstOrDefault(f => f.Visible);
					if (form == null)
					{
						return;
					}
					if (DateTime.Now > end)
					{
						form.Dispose();
						return;
					}
					Control content = TestUtil.Field<Panel>(form, "contentPnl");
					// A step runs only when exactly one page sits in the content panel, so ticks
					// between pages are skipped.
					if (content.Controls.Count == 1)
					{
						step(form, content.Controls[0], TestUtil.Field<Button>(form, "nextBtn"));
					}
				};
				timer.Start();
				return wizard.Show();
			}
		}

		[Fact]
		public void GoesThroughEveryPageAndFinishes()
		{
			string journalPath = Path.Combine(TestUtil.NewFolder(), "journal.txt");
			TestCriteriaElement.JournalPath = journalPath;
			List<string> titles = new List<string>();
			bool closedWhileMoving = false;

			int result = ShowAndDrive(delegate(ArchiveWizardForm form, Control page, Button next)
			{
				string title = TestUtil.Field<Label>(form, "titleLbl").Text;
				// Ticks repeat on the same page, so a title is recorded only when it differs from
				// the last one.
				if (titles.Count == 0 || titles[titles.Count - 1] != title)
				{
					titles.Add(title);
				}
				// Closing while data moves must be refused: the form should stay visible, which
				// the later assert on closedWhileMoving checks.
				if (page is MovePageUIElement && ((MovePageUIElement)page).MovingData())
				{
					form.Close();
					closedWhileMoving |= !form.Visible;
				}
				if (!next.Enabled)
				{
					return;
				}
				// Each tick the review page is current, its Yes option is set before Next is
				// clicked.
				if (page is ReviewPageUIElement)
				{
					TestUtil.Field<RadioButton>(page, "confirmationOptionRadioBtnYes").Checked = true;
				}
				next.PerformClick();
			});

			// The wizard gives 1 after Finished, while the next test shows Cancel gives 0.
			Assert.Equal(1, result);
			Assert.Equal(new[] { "Welcome to the Archive Wizard", "Select Data", "Invoice criteria", "Prepare", "Journal", "Review", "Moving Data", "Finished" }, titles);
			Assert.False(closedWhileMoving);
			// The journal path reaches the criteria element through a static field; the three
			// invoice lines show that every item moved.
			Assert.Equal(new[] { "Moved invoice 1", "Moved invoice 2", "Moved invoice 3" }, File.ReadAllLines(journalPath));
		}

		[Fact]
		public void CancelOnTheWelcomePageReturnsZero()
		{
			int result = ShowAndDrive(delegate(ArchiveWizardForm form, Control page, Button next)
			{
				Assert.IsType<WelcomePageUIElement>(page);
				TestUtil.Field<Button>(form, "cancelBtn").PerformClick();
			});
			Assert.Equal(0, result);
		}

		/// <summary>
		/// A 16 x 16 icon file of one colour, 32 bits a pixel.
		/// </summary>
		private static string IconFile(Color color)
		{
			string path = Path.Combine(TestUtil.NewFolder(), "test.ico");
			using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
			{
				writer.Write(new short[] { 0, 1, 1 }.SelectMany(BitConverter.GetBytes).ToArray());
				writer.Write(new byte[] { 16, 16, 0, 0 });
				writer.Write((short)1);
				writer.Write((short)32);
				writer.Write(40 + 16 * 16 * 4 + 16 * 4);
				writer.Write(22);
				writer.Write(new[] { 40, 16, 32 }.SelectMany(BitConverter.GetBytes).ToArray());
				writer.Write((short)1);
				writer.Write((short)32);
				writer.Write(new byte[24]);
				for (int i = 0; i < 16 * 16; i++)
				{
					writer.Write(color.ToArgb());
				}
				writer.Write(new byte[16 * 4]);
			}
			return path;
		}

		private static Icon IconOnTheForm(string module)
		{
			Icon icon = null;
			Assert.Equal(0, ShowAndDrive(delegate(ArchiveWizardForm form, Control page, Button next)
			{
				// The icon is read on the first tick, then Cancel closes the form, which is why
				// the caller expects 0.
				icon = form.Icon;
				TestUtil.Field<Button>(form, "cancelBtn").PerformClick();
			}, wizard => wizard.SetIconWithIndex(module, 0)));
			return icon;
		}

		[Fact]
		public void SetIconWithIndexPutsTheIconOnTheForm()
		{
			Icon icon = IconOnTheForm(IconFile(Color.Red));
			Assert.Equal(new Size(16, 16), icon.Size);
			// Reading the middle pixel shows the file's colour, not some default icon, reached the
			// form.
			Assert.Equal(Color.Red.ToArgb(), icon.ToBitmap().GetPixel(8, 8).ToArgb());
		}

		[Fact]
		public void PathThatIsNoIconLeavesTheFormWithoutOne()
		{
			string path = Path.Combine(TestUtil.NewFolder(), "not-an-icon.ico");
			File.WriteAllText(path, "text");
			using (Form plain = new Form())
			{
				// A file that is no icon leaves the form with the same Icon object a plain Form
				// has.
				Assert.Same(plain.Icon, IconOnTheForm(path));
			}
		}
	}
}
