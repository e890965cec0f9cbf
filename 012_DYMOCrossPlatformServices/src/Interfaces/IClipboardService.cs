/*
 * A service that holds one clipboard ILabelObject through a get/set property.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.Interfaces
{
    public interface IClipboardService : IDYMOService
    {
        ILabelObject ClipboardLabelObjectValue { get; set; }
    }
}
