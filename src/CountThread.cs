using System;
using System.Threading;

namespace Sage.Windows.Forms.CRE
{
	/// <summary>
	/// The thread on which the review page counts the chosen data and reads its grid data.
	/// </summary>
	public class CountThread : Sage.Threading.ThreadManager
	{
		public CountThread(object Object) : base (Object) {}

		protected override void CreateThread(object Object)
		{
			ReviewPageUIElement reviewPage = (ReviewPageUIElement)Object;
			_thread = new System.Threading.Thread( new ThreadStart(reviewPage.GetCountAndGridData));
			_thread.Name = @"Count";
			_thread.IsBackground = true;
		}
	}
}
