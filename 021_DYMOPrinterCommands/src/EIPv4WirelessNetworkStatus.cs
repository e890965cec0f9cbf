/*
 * How the IPv4 address was obtained (manually or by DHCP), or the configuration or hardware
 * failure that prevented it.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "StringLiteralTypo")]
    public enum EIPv4WirelessNetworkStatus
    {
        IPAssignedManually = 0x00,
        IPAssignedViaDHCP = 0x01,
        ConfigError = 0x02,
        HardwareFailure = 0x03
    }
}
