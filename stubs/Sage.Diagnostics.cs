// Stand-in for the host framework's tracing (namespace Sage.Diagnostics), which can't be had here: it
// writes through System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Sage.Diagnostics
{
	public static class ErrorTrace
	{
		public static void WriteLine(object sender, string message)
		{
			Trace.TraceError("{0}: {1}", sender, message);
		}
	}

	public static class InfoTrace
	{
		public static void WriteLine(object sender, string message)
		{
			Trace.TraceInformation("{0}: {1}", sender, message);
		}
	}

	public static class VerboseTrace
	{
		public static void WriteLine(object sender, string format, params object[] args)
		{
			Trace.WriteLine(string.Format(format, args), sender == null ? null : sender.ToString());
		}
	}

	/// <summary>
	/// Measures the seconds between readings.
	/// </summary>
	public class PerfTimer
	{
		public enum OutputType
		{
			VerboseDebugTrace
		}

		private Stopwatch _watch = new Stopwatch();
		private TimeSpan _lastReading = TimeSpan.Zero;

		public PerfTimer(OutputType outputType)
		{
		}

		public void Start()
		{
			_lastReading = TimeSpan.Zero;
			_watch.Reset();
			_watch.Start();
		}

		/// <summary>
		/// The seconds since Start or since the last reading.
		/// </summary>
		public double IntervalTime
		{
			get
			{
				TimeSpan now = _watch.Elapsed;
				double seconds = (now - _lastReading).TotalSeconds;
				_lastReading = now;
				return seconds;
			}
		}
	}
}
