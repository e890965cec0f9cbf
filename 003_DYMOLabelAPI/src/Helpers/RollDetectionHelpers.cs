/*
 * Moves a label whose SKU has been superseded onto the label info of its replacement, and does so
 * only for printers whose communication reports roll status.
 */
namespace DYMO.LabelAPI.Helpers
{
    using DYMO.LabelAPI.Interfaces;
    using DYMO.LabelAPI.Public.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class RollDetectionHelpers
    {
        /// <summary>
        /// Maps an old SKU to the SKU that replaces it. Several keys share a target, for example
        /// "30255", "1960101" and "1960080" all map to "30252". A duplicate key would make the
        /// static initializer throw.
        /// </summary>
        private static readonly Dictionary<string, string> _replacementSKUs = new Dictionary<string, string>
        {
            { "M30256", "30256" },
            { "S0719190", "S0722430" },
            { "1976200", "1933081" },
            { "1976414", "1933088" },
            { "M30336", "30336" },
            { "M30252", "30252" },
            { "30882", "30256" },
            { "S0929110", "S0929100" },
            { "1982991", "S0722370" },
            { "M30330", "30330" },
            { "M1744907", "1744907" },
            { "2050818", "30251" },
            { "2049533", "30327" },
            { "2039269", "S0722370" },
            { "M30857", "30857" },
            { "M1763982", "1763982" },
            { "30255", "30252" },
            { "1960101", "30252" },
            { "1960080", "30252" },
        };

        /// <summary>
        /// Returns the same label instance unless both conditions hold. Example: SKU "M30256" on a
        /// printer with IRollStatus becomes a new label built on the label info with SKU "30256",
        /// using a copied layout manager.
        /// </summary>
        public static ILabel<ILayoutManager> UpdateLabelInfo(IPrinter printer, ILabel<ILayoutManager> label)
        {
            ILabel<ILayoutManager> labelToReturn = label;

            //ML 420P doesn't support roll status
            if (printer.PrinterCommunication is IRollStatus && _replacementSKUs.ContainsKey(label.LabelInfo.SKU))
            {
                var labelInfo = LabelInfoFactory.GetAllLabelInfos().Where(p => p.SKU == _replacementSKUs[label.LabelInfo.SKU]).FirstOrDefault();
                if (labelInfo == null)
                {
                    // A replacement SKU that is missing from LabelInfoFactory is an error rather
                    // than a silent fallback to the old label.
                    throw new InvalidOperationException($"Unable to migrate SKU {label.LabelInfo.SKU}");
                }
                labelToReturn = LabelFactory.CreateLabelFromExistingLabel(label, LayoutManagerFactory.Create(label.LayoutManager), labelInfo, 1f);
            }

            return labelToReturn;
        }
    }
}
