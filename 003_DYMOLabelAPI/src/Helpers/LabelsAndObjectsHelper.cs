using System.Collections.Generic;

namespace DYMO.LabelAPI.Helpers
{
    /// <summary>
    /// Shared static state, so a change made through SetIgnoredLabelObjectSelection is seen by
    /// every caller.
    /// </summary>
    public static class LabelsAndObjectsHelper
    {
        /// <summary>
        /// GA labels are marked with an SKU
        /// </summary>
        public static readonly HashSet<string> GALabels = new HashSet<string>
        {
            "LWCS-501-WH", "LWCS-502-WH", "LWCS-503-WH", "LWCS-504-WH", "LWCS-505-WH", "LWCS-506-WH",
            "LWCS-507-WH", "LWCS-508-WH", "LWCS-509-WH", "LWCS-510-WH", "LWCS-511-WH"
        };

        /// <summary>
        /// Flag for ignoring the selection changes on the labels and objects due to different reasons.
        /// </summary>
        public static bool IsSelectionChangeIgnored { get; private set; }

        /// <summary>
        /// Method for setting the ignore selection change due to any reason.
        /// </summary>
        /// <param name="ignore">Value that determines if the selection change will be ignored or not.</param>
        public static void SetIgnoredLabelObjectSelection(bool ignore)
        {
            IsSelectionChangeIgnored = ignore;
        }

        /// <summary>
        /// Check if label is GA by skus 
        /// </summary>
        /// <param name="sku">Sku identification</param>
        /// <returns>True if and only if the sku is known as GA</returns>
        public static bool IsGALabel(string sku)
        {
            // The match is exact and case-sensitive. A null sku returns false.
            return GALabels.Contains(sku);
        }
    }
}
