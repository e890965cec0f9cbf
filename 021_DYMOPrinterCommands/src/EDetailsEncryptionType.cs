/*
 * Encryption type codes for scanned networks, with the same values as EEncryptionType.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum EDetailsEncryptionType
    {
        None = 0x00,
        WEP = 0x01,
        TKIP = 0x02,
        AES = 0x03
    }
}
