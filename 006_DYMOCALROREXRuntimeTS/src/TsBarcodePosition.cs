/*
 * Places barcode text relative to the bars, or NoText for none. Each display name comes from
 * RuntimeTSResources.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime.TS.Resources;

namespace DYMO.CALROREX.Runtime.TS
{
    public enum TsBarcodePosition
    {
        /// <summary>
        /// The resource keys follow the pattern TsBarcodePosition_ plus the member name.
        /// </summary>
        [LocalizedDescription(typeof(RuntimeTSResources), "TsBarcodePosition_Left")]
        Left,
        [LocalizedDescription(typeof(RuntimeTSResources), "TsBarcodePosition_Right")]
        Right,
        [LocalizedDescription(typeof(RuntimeTSResources), "TsBarcodePosition_Above")]
        Above,
        [LocalizedDescription(typeof(RuntimeTSResources), "TsBarcodePosition_Below")]
        Below,
        [LocalizedDescription(typeof(RuntimeTSResources), "TsBarcodePosition_NoText")]
        NoText

    }
}
