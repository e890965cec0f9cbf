using System;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common
{
    /// <summary> Thrown when a TCP client of a network printer is already in use by a job. </summary>
    public class DYMOTcpClientInUseException : Exception
    {
        public DYMOTcpClientInUseException()
        {
        }
    }
}

namespace DYMO.CrossPlatform.Common.Helpers
{
    /// <summary> Sends print analytics through the analytics service of the host. </summary>
    public class AnalyticsHelper
    {
        public void TrackPrintEvent(DYMOPrintAnalytics analytics)
        {
            ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<ISendAnalytics>()?.TrackEvent(analytics);
        }
    }

    public static class ComparisonHelper
    {
        /// <summary> Equal when both are null or the first equals the second. </summary>
        public static bool AreEqual(object first, object second)
        {
            return first == null ? second == null : first.Equals(second);
        }
    }
}

namespace DYMO.LabelAPI
{
    /// <summary> The transport of the dummy discovery agent: connects to nothing, reads and writes no bytes. </summary>
    public class DummyCommunications : ICommunicationsProtocol
    {
        public Task Open(string connectionString)
        {
            return Task.CompletedTask;
        }

        public void Close()
        {
        }

        public int Read(byte[] inBytes, int byteCount, EChannels channel)
        {
            return 0;
        }

        public void Write(byte[] outBytes, int byteCount, EChannels channel)
        {
        }
    }
}
