// Stand-in for the host framework's dialog and connection interfaces (namespaces
// Sage.ApplicationServices.UI and Sage.Data.AOF), which can't be had here.
using System;

namespace Sage.ApplicationServices.UI
{
	/// <summary>
	/// A modal dialog that a host program shows.
	/// </summary>
	public interface ITSModalDialog
	{
		string Text { get; set; }
		int ShowDialog(IntPtr parentHandle);
	}
}

namespace Sage.Data.AOF
{
	/// <summary>
	/// Where the host's data is.
	/// </summary>
	public interface IConnectionInfo
	{
		string DataSource { get; }
	}
}
