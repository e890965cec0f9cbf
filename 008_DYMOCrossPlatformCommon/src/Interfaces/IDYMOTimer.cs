/*
 * Timer abstraction that raises Elapsed at a settable Interval, can auto-reset, starts and stops
 * on request, and carries a caller-defined Tag.
 */
using System;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IDYMOTimer
	{
		event EventHandler Elapsed;
		TimeSpan Interval { get; set; }
		bool AutoReset { get; set; }
		void Start();
		void Stop();

		object Tag { get; set; }
	}
}
