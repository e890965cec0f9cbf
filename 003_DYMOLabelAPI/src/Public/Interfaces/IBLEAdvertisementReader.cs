/*
 * Contract for data read from a Bluetooth LE advertisement: a device handle, label info, and a
 * label count, with a second pair prefixed Right.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IBLEAdvertisementReader
    {
        object DeviceHandle { get; set; }
        ILabelInfo<IPaperInfo> LabelInfo { get; }
        int NumLabelsAvailable { get; }
        ILabelInfo<IPaperInfo> RightLabelInfo { get; }
        int RightNumLabelsAvailable { get; }
    }
}
