// The example host: stands in for the host program that creates and shows the Archive Wizard.
// Usage: ExampleHost.exe [archive XML file] [data file]; both default to the files beside the program.
using System;
using System.IO;
using System.Windows.Forms;
using Sage.Windows.Forms.CRE;

namespace ExampleHost
{
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			string folder = AppDomain.CurrentDomain.BaseDirectory;
			string archiveXml = args.Length > 0 ? args[0] : Path.Combine(folder, "archive.xml");
			string dataFile = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(folder, "data.xml"));

			using (ArchiveWizard wizard = new ArchiveWizard())
			{
				wizard.XML = File.ReadAllText(archiveXml);
				wizard.Text = "Archive Wizard - Example Host";
				wizard.SetClientSize(720, 520);
				wizard.SetCurrentConnection(new ConnectionInfo(dataFile));
				wizard.SetClientDataHashTableEntry("HostName", "Example host");
				int result = wizard.Show();
				Console.WriteLine("The wizard returned {0}.", result);
				return result;
			}
		}
	}
}
