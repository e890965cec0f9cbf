/*
 * IPv6 wireless link states. Values 0 to 4 match the IPv4 set, while 5 means disabled.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum EIPv6WirelessConnectionStatus
    {
        Disconnected = 0x00,
        Connecting = 0x01,
        Connected = 0x02,
        ConnectionFailure = 0x03,
        AuthenticationFailure = 0x04,
        Disabled = 0x05
    }
}
