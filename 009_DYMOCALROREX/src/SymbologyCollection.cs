using System.Collections.ObjectModel;
using System.Linq;
using DYMO.Common;
using System;

namespace DYMO.CALROREX
{
    internal class SymbologyCollection : ObservableCollection<SymbologyItem>
    {
        public SymbologyCollection()
        {
            AddSymbologyItemsIntoTheCollection();
        }

        public SymbologyItem GetItemByType(BarcodeType type)
        {
            return (from item in this where item.BarcodeType == type select item).FirstOrDefault();
        }

        private void AddSymbologyItemsIntoTheCollection()
        {
            // Items come in the order Enum.GetValues returns, which is by underlying value.
            var availableBarcodeTypes = from barcodeType in Enum.GetValues(typeof(BarcodeType)).Cast<BarcodeType>()
                                        where IsBarcodeTypeSupported(barcodeType)
                                        select barcodeType;

            foreach (BarcodeType barcodeType in availableBarcodeTypes)
            {
                Add(new SymbologyItem(barcodeType, barcodeType.ToString()));
            }
        }

        /// <summary>
        /// Postnet, Planet and IMb are never offered in the combo, though a label object may still
        /// carry one of them; nor is MaxiCode, which the combo never had.
        /// </summary>
        private static bool IsBarcodeTypeSupported(BarcodeType barcodeType)
        {
            return barcodeType != BarcodeType.Unknown &&
                   barcodeType != BarcodeType.Postnet &&
                   barcodeType != BarcodeType.Planet &&
                   barcodeType != BarcodeType.IMail &&
                   barcodeType != BarcodeType.MaxiCodeMode2;
        }
    }
}
