using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using System;
using System.Linq;

#pragma warning disable 1591

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Extension helpers
    /// </summary>
    public static class PrintParamsHelper
    {
        /// <summary>
        /// Label names that force the barcode-and-graphics quality.
        /// </summary>
        static string[] _slowPrintSKUs = { "Shipping 2133382", // USPS Intelligent Mail
                                           "Shipping 2133383", // USPS Intelligent Mail
                                           "Shipping 2133400", // DYMO IM
                                           "Shipping 2133399"}; // DYMO IM


        public static PrintParameters ApplyLabelSpecificParams(this PrintParameters pp, ILabelInfo<IPaperInfo> labelInfo, IPrinterCommunication comm)
        {
            //if printer is non-Roll, special handling by spec
            if(!(comm is IRollStatus) && labelInfo.Material == "Durable")
            {
                pp.IsDurable = true;
                pp.PrintQuality = EPrintQuality.pqBarcodeAndGraphics;
            }
            //some labels require the printspeed to be in "High" mode, so instead we set it inhead to pqBarcodeAndGraphics quality
            if (_slowPrintSKUs.Any(s => labelInfo?.Name?.Contains(s) ?? false))
            {
                pp.PrintQuality = EPrintQuality.pqBarcodeAndGraphics;
            }
            // The same instance is changed and returned, so calls can be chained.
            return pp;
        }
    }
}
