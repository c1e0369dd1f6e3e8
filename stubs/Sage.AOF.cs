// Stand-in for the host framework's task session (namespaces Sage.AOF and Sage.Messaging), which can't
// be had here: the working set that the wizard's pages share, and its message boards.
using System;
using System.Collections;
using System.Security;

namespace Sage.AOF
{
	public enum WorkingSetScope
	{
		Private
	}

	public delegate void MessageHandler(string messageXml, object sender);

	/// <summary>
	/// Hands each message sent on it to the listeners of this board.
	/// </summary>
	public class MessageBoard
	{
		public event MessageHandler MessageReceived;

		public void SendMessage(string messageXml, object sender)
		{
			MessageHandler listeners = MessageReceived;
			if (listeners != null)
			{
				listeners(messageXml, sender);
			}
		}
	}

	/// <summary>
	/// The working set: named values shared by the pages, and one message board a scope.
	/// </summary>
	public class TaskSession : IDisposable
	{
		private Hashtable _values = new Hashtable();
		private Hashtable _boards = new Hashtable();

		public void AddValue(string name, object value)
		{
			_values[name] = value;
		}

		/// <summary>
		/// The value stored under the name, or null when there is none.
		/// </summary>
		public object GetValue(string name)
		{
			return _values[name];
		}

		public MessageBoard MessageBoard(WorkingSetScope scope)
		{
			MessageBoard board = (MessageBoard)_boards[scope];
			if (board == null)
			{
				board = new MessageBoard();
				_boards[scope] = board;
			}
			return board;
		}

		public void Dispose()
		{
			_values.Clear();
			_boards.Clear();
		}
	}
}

namespace Sage.Messaging
{
	/// <summary>
	/// Describes a message type; its Xml is what is sent on a message board.
	/// </summary>
	public class MessageTypeDescriptor
	{
		private string _name;

		public MessageTypeDescriptor(string name)
		{
			_name = name;
		}

		public string Xml
		{
			get { return string.Format("<MessageType Name=\"{0}\"/>", SecurityElement.Escape(_name)); }
		}
	}
}
