using System;
using System.Runtime.InteropServices;

namespace Sage.Windows.Forms.CRE
{
	// Summary:
	//	 The COM interface of the ArchiveWizard object: what a VB6 or .NET host
	//	 calls to set up and show the Archive Wizard.
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IArchiveWizard
	{
		string Text { get; set; }
		string XML { set; }
		int Show();
		int ShowDialog(IntPtr parentHandle);
		void SetIcon(string module, int resourceID);
		void SetIconWithIndex(string module, int iconIndex);
		void SetCurrentConnection(object currentConnectionInfo);
		void SetClientSize(int width, int height);
		void SetMinimumSize(int width, int height);
		void SetClientDataHashTableEntry(string hashKey, object hashObject);
	}
}
