using System;
using System.Collections.Generic;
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
		private static int ShowAndDrive(Action<ArchiveWizardForm, Control, Button> step)
		{
			using (ArchiveWizard wizard = new ArchiveWizard())
			using (Timer timer = new Timer())
			{
				wizard.XML = TestUtil.ArchiveXml;
				wizard.SetClientSize(720, 520);
				DateTime end = DateTime.Now.AddSeconds(60);
				timer.Interval = 200;
				timer.Tick += delegate
				{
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
				if (titles.Count == 0 || titles[titles.Count - 1] != title)
				{
					titles.Add(title);
				}
				if (page is MovePageUIElement && ((MovePageUIElement)page).MovingData())
				{
					form.Close();
					closedWhileMoving |= !form.Visible;
				}
				if (!next.Enabled)
				{
					return;
				}
				if (page is ReviewPageUIElement)
				{
					TestUtil.Field<RadioButton>(page, "confirmationOptionRadioBtnYes").Checked = true;
				}
				next.PerformClick();
			});

			Assert.Equal(1, result);
			Assert.Equal(new[] { "Welcome to the Archive Wizard", "Select Data", "Invoice criteria", "Prepare", "Journal", "Review", "Moving Data", "Finished" }, titles);
			Assert.False(closedWhileMoving);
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
	}
}
