/*
 * Builds a snapshot of the current call stack as a collection of pairs, each holding a method and
 * its declaring type, and exposes it through the ICurrentStackTrace export.
 */
#region

using System.Diagnostics;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

#endregion

namespace DYMO.CrossPlatform.Common.Windows
{
    [DYMOExport(typeof (ICurrentStackTrace))]
    public class CurrentStackTrace : ICurrentStackTrace
    {
        public StackTraceElementCollection StackTrace
        {
            get
            {
                // Each read builds a fresh collection. Frame 0 is this getter itself, followed by
                // its callers outward. The false argument skips file and line data.
                var sTrace = new StackTraceElementCollection();
                var st = new StackTrace(false);
                var sf = st.GetFrames();
                foreach (var frame in sf)
                {
                    sTrace.Add(new StackTraceElement(frame.GetMethod().DeclaringType, frame.GetMethod()));
                }
                return sTrace;
            }
        }
    }
}
