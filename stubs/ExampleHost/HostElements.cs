// The example host's wizard elements, named in archive.xml: stand in for the host's own warning,
// criteria and preprocessing pages.
using System;
using System.IO;
using System.Windows.Forms;
using Sage.Data.AOF;
using Sage.Windows.Forms;

namespace ExampleHost
{
	/// <summary>
	/// Warns before the move.
	/// </summary>
	public class WarningElement : UIElementsBase
	{
		public WarningElement(object workingSet) : base(workingSet)
		{
			Description = "Read this before you go on.";
			Label warning = new Label();
			warning.Dock = DockStyle.Fill;
			warning.Text = "The data you choose is taken out of the data file. No one should use the data file while the wizard moves data.";
			Controls.Add(warning);
		}
	}

	/// <summary>
	/// Asks for the cut-off date; on Next puts the host's review data, items and journal into the
	/// working set.
	/// </summary>
	public class CriteriaElement : UIElementsBase
	{
		private DateTimePicker _cutOff = new DateTimePicker();

		public CriteriaElement(object workingSet) : base(workingSet)
		{
			Description = "Everything dated before this day is moved to the archive.";
			Label label = new Label();
			label.Dock = DockStyle.Top;
			label.Text = "Cut-off date:";
			_cutOff.Dock = DockStyle.Top;
			_cutOff.Format = DateTimePickerFormat.Short;
			_cutOff.Value = new DateTime(DateTime.Today.Year - 1, 1, 1);
			Controls.Add(_cutOff);
			Controls.Add(label);
		}

		public override bool OnElementDeactivate(ElementDeactivationDirection eDirection)
		{
			if (eDirection == ElementDeactivationDirection.Forwards)
			{
				string dataFile = ((IConnectionInfo)WorkingSetReference().GetValue("IConnectionInfo")).DataSource;
				HostArchive archive = new HostArchive(dataFile, (string)WorkingSetReference().GetValue("DataType"), _cutOff.Value.Date);
				WorkingSetReference().AddValue("IReviewPage", archive);
				WorkingSetReference().AddValue("IMoveData", archive);
				if (WorkingSetReference().GetValue("IJournal") == null)
				{
					Journal journal = new Journal();
					journal.FilePath = HostArchive.DefaultJournalPath(dataFile);
					WorkingSetReference().AddValue("IJournal", journal);
				}
			}
			return base.OnElementDeactivate(eDirection);
		}
	}

	/// <summary>
	/// Preprocessing: copies the data file to a backup beside it when the user asks.
	/// </summary>
	public class BackupElement : UIElementsBase
	{
		private CheckBox _backup = new CheckBox();

		public BackupElement(object workingSet) : base(workingSet)
		{
			Description = "Keep a copy of the data file as it is now.";
			_backup.Dock = DockStyle.Top;
			_backup.Text = "Back up the data file before the move";
			_backup.Checked = true;
			_backup.Width = 400;
			Controls.Add(_backup);
		}

		public override bool OnElementDeactivate(ElementDeactivationDirection eDirection)
		{
			if (eDirection == ElementDeactivationDirection.Forwards && _backup.Checked)
			{
				string dataFile = ((IConnectionInfo)WorkingSetReference().GetValue("IConnectionInfo")).DataSource;
				File.Copy(dataFile, dataFile + ".bak", true);
			}
			return base.OnElementDeactivate(eDirection);
		}
	}
}
