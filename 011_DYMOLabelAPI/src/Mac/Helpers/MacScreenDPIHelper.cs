/*
 * Reports a fixed 96 DPI and a scale of 1, whatever the actual Mac display is.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Mac.Helpers
{
    [DYMOExport(typeof(IScreenDPIHelper))]
    public class MacScreenDPIHelper : IScreenDPIHelper
    {
        public float GetScreenDPI()
        {
            return 96;            
        }

        public float GetScreenScale()
        {            
            return 1;
        }        
    }
}
