/*
 * 802.1X EAP method codes; zero means unknown, and 1 to 4 select TLS, TTLS or PEAP variants.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum Method8021X
    {
        Unknown = 0x00,
        EAP_TLS = 0x01,

        EAP_TTLS_MSCHAPV2 = 0x02,

        EAP_PEAP_MSCHAPV2 = 0x03,

        EAP_TTLS_MD5 = 0x04
    }
}
