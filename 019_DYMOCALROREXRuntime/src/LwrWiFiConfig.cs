/*
 * Holds four status bytes that any caller can read but only this assembly can set.
 */
namespace DYMO.CALROREX.Runtime
{
    public class LwrWiFiConfig {
        public byte CBBStatus { get; internal set; }
        public byte WirelessNetworkStatus { get; internal set; }
        public byte WiredNetworkStatus { get; internal set; }
        public byte ErrorCode { get; internal set; }
    }
}
