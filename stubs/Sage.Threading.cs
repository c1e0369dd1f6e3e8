// Stand-in for the host framework's thread helpers (namespace Sage.Threading), which can't be had here.
using System;
using System.Threading;

namespace Sage.Threading
{
	/// <summary>
	/// A thread whose work can be asked to stop.
	/// </summary>
	public interface ICancelableThread
	{
		bool Cancelled { get; }
	}

	/// <summary>
	/// Owns one worker thread, made by the subclass in CreateThread.
	/// </summary>
	public abstract class ThreadManager : ICancelableThread, IDisposable
	{
		protected Thread _thread;
		private volatile bool _cancelled;

		protected ThreadManager(object Object)
		{
			CreateThread(Object);
		}

		protected abstract void CreateThread(object Object);

		/// <summary>
		/// Starts the thread.
		/// </summary>
		public void Invoke()
		{
			_thread.Start();
		}

		public bool ThreadRunning()
		{
			return _thread != null && _thread.IsAlive;
		}

		/// <summary>
		/// Asks the work to stop; the work reads Cancelled.
		/// </summary>
		public void Cancel()
		{
			_cancelled = true;
		}

		public bool Cancelled
		{
			get { return _cancelled; }
		}

		/// <summary>
		/// Asks a running thread to stop and lets it go.
		/// </summary>
		public void Dispose()
		{
			Cancel();
			_thread = null;
		}
	}
}
