// Stand-in for the host framework's wizard-page library (namespace Sage.Windows.Forms), which can't be
// had here: the page base class and the navigation types that the wizard's pages use.
using System;
using System.Windows.Forms;
using Sage.AOF;

namespace Sage.Windows.Forms
{
	/// <summary>
	/// The way the user leaves a wizard page.
	/// </summary>
	public enum ElementDeactivationDirection
	{
		Forwards,
		Backwards
	}

	/// <summary>
	/// A page that can move the wizard on by itself.
	/// </summary>
	public interface IClickNext
	{
		event EventHandler ClickNext;
	}

	public delegate void ChangeTextEventHandler(object sender, ChangeTextEventArgs e);

	/// <summary>
	/// Carries the new text of a button.
	/// </summary>
	public class ChangeTextEventArgs : EventArgs
	{
		private string _text;

		public ChangeTextEventArgs(string text)
		{
			_text = text;
		}

		public string Text
		{
			get { return _text; }
		}
	}

	/// <summary>
	/// Base class of a wizard page: a user control that shares one working set with the other pages.
	/// </summary>
	public class UIElementsBase : UserControl
	{
		private object _workingSet;
		private string _description = string.Empty;

		public UIElementsBase(object workingSet)
		{
			_workingSet = workingSet;
		}

		/// <summary>
		/// The text the wizard shows under the page's title.
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public object WorkingSetReferenceAsObject
		{
			get { return _workingSet; }
		}

		public TaskSession WorkingSetReference()
		{
			return (TaskSession)_workingSet;
		}

		/// <summary>
		/// Called when the page becomes the current page.
		/// </summary>
		public virtual bool OnElementActivate()
		{
			return true;
		}

		/// <summary>
		/// Called when the user leaves the page; false keeps the page current.
		/// </summary>
		public virtual bool OnElementDeactivate(ElementDeactivationDirection eDirection)
		{
			return true;
		}
	}
}
