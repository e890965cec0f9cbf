/*
 * Media bay state codes read from the MainBayStatus byte. Values 0x05 to 0x08 grade the remaining
 * media from empty to ok, and 0x09 and 0x0A flag a jam or counterfeit media.
 */
using System.Diagnostics.CodeAnalysis;

namespace DYMO.PrinterCommands
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public enum EBayStatus
    {
        Unknown = 0x00,
        BayOpenMediaPresenceUnknown = 0x01,
        NoMedia = 0x02,
        MediaInsertedImproperly = 0x03,
        MediaPresentStatusUnknown = 0x04,
        MediaPresentEmpty = 0x05,
        MediaPresentCriticallyLow = 0x06,
        MediaPresentLow = 0x07,
        MediaPresentOk = 0x08,
        MediaPresentJammed = 0x09,
        MediaPresentCounterfeit = 0x0A
    }
}
