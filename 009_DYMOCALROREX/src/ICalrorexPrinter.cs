using DYMO.CALROREX.Runtime;
using DYMO.Common;

namespace DYMO.CALROREX
{
    /// <summary>
    /// What the printer choice (PrinterSelection), the persisted printer settings (PrinterPersistInfo)
    /// and the sort of the printers list read from a printer entry; CalrorexPrinter implements it.
    /// </summary>
    public interface ICalrorexPrinter
    {
        string Name { get; }
        string DriverName { get; }
        RollSelection Roll { get; }
        bool UseAutoRoll { get; }
        bool IsCurrent { get; }
        bool IsConnected { get; }
        string InsertedLabelInfoId { get; }
        string LastUsedSavedFileName { get; }
        string LastUsedLayoutFileName { get; }
        bool IsLastUsedLabelSaved { get; }
        bool IsLabelTypeSupported(Runtime.LabelInfo labelInfo);
        InsertedLabelInfo GetInsertedLabelInfo();
    }
}
