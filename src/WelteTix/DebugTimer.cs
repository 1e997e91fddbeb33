/*
 * The stopwatch starts on construction, and Trace logs the total elapsed time plus the delta since
 * the last Trace under DebugType.Timer.
 */
using System.Diagnostics;

namespace WelteTix
{
	public class DebugTimer
	{
		private Stopwatch stopwatch;
		private long lastElapsedTime;

		public long Millisecs {
			get {
				return stopwatch.ElapsedMilliseconds;
			}
		}
		
		public DebugTimer () {
			stopwatch = new Stopwatch();
			stopwatch.Start();
		}
		
		public void Trace( string desc )
		{
			long msec = stopwatch.ElapsedMilliseconds;
			DebugLog.Info ("DebugTimer: " + desc + " " + msec + "ms (Delta " + (msec - lastElapsedTime) + "ms)", DebugType.Timer);
			// Before the first Trace this is 0, so the first delta equals the total.
			lastElapsedTime = msec;
		}
	}
}
