using System.Diagnostics;
using System.Reflection;

using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Common.Mac
{
	[DYMOExport(typeof(ICurrentStackTrace), false)]
	public class CurrentStackTrace : ICurrentStackTrace
	{
		public StackTraceElementCollection StackTrace
		{
			get
			{
				// A new collection is built on every read, so each call reflects the caller's
				// stack at that moment.
				StackTraceElementCollection oCollection = new StackTraceElementCollection();

				StackTrace oStackTrace = new StackTrace();  // get call stack
				StackFrame[] oStackFrames = oStackTrace.GetFrames();  // get method calls (frames)

				// collect the declaring type and method of each frame
				foreach (StackFrame oStackFrame in oStackFrames)
				{
					// The first frame is this getter itself, so callers should skip it when
					// looking for who asked.
					oCollection.Add(new ServiceLocator.StackTraceElement(oStackFrame.GetMethod().DeclaringType, oStackFrame.GetMethod()));
				}

				return oCollection;
			}
		}
	}
}
