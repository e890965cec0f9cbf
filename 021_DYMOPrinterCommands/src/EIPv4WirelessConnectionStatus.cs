/*
 * IPv4 wireless link states. Unlike the IPv6 set, 5 means idle and 6 means a WPS connection
 * attempt.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum EIPv4WirelessConnectionStatus
    {
        Disconnected = 0x00,
        Connecting = 0x01,
        Connected = 0x02,
        ConnectionFailure = 0x03,
        AuthenticationFailure = 0x04,
        Idle = 0x05,
        WPSConnecting = 0x06
    }
}
