/*
 * Authentication mode codes for scanned networks. Unlike the setup enum, 1 and 2 here mean WPA and
 * WPA2, and the PSK variants move to 3 and 4.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum EDetailsAuthenticationModeScanResult
    {
        Open = 0x00,
        WPA = 0x01,
        WPA2 = 0x02,
        WPA_PSK = 0x03,
        WPA2_PSK = 0x04,
        WPA3_SAE = 0x05,
        WPA3_AUTH = 0x06
    }
}
