/*
 * Keeps one label object as a clipboard value, registered as the IClipboardService implementation.
 * Reads return a Clone of the stored object rather than the object itself.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    [DYMOServiceExport(typeof(IClipboardService))]
    public class ClipboardService : IClipboardService
    {
        private ILabelObject _clipboardLabelObjectValue;

        public ILabelObject ClipboardLabelObjectValue
        {
            get
            {
                if (null == _clipboardLabelObjectValue)
                {
                    return null;
                }
                // If Clone returns something that is not an ILabelObject, the as cast gives null.
                return _clipboardLabelObjectValue.Clone() as ILabelObject;
            }

            set
            {
                _clipboardLabelObjectValue = value;
            }
        }
    }
}
