using System;
using System.Threading;

namespace Sage.Windows.Forms.CRE
{
	/// <summary>
	/// The thread on which the review page counts the chosen data and reads its grid data.
	/// </summary>
	//Had to Explicitly Turnoff CLSCompliance no way around invoking protected members on another object as a thread
	[System.CLSCompliant(false)]
	public class CountThread : Sage.Threading.ThreadManager
	{
		public CountThread(object Object) : base (Object) {}

		protected override void CreateThread(object Object)
		{
			ReviewPageUIElement _tempReviewPageUIElement = (ReviewPageUIElement)Object;
			_thread = new System.Threading.Thread( new ThreadStart(_tempReviewPageUIElement.GetCountAndGridData));
			_thread.Name = @"Count";
			_thread.IsBackground = true;
		}
	}
}
