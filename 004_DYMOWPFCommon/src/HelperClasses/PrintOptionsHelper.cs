/*
 * Builds the list of print range choices and gives each one a display text that depends on static
 * flags: set-based wording for the multi-label editor, sheet-based wording when ShowSheetRange is
 * set, and otherwise the enum's localized description. The wrappers read the flags each time their
 * text is requested, so flags changed after the list is built still change what existing items
 * show.
 */
using DYMO.Common;
using System.Collections.Generic;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using System;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class PrintRangeHelper
    {
        /// <summary>
        /// Representing type of label editor
        /// </summary>
        public static bool isMultiLabelEditor = false;
        public static bool isPrintRangeHidden = false;
        public static bool ShowSheetRange = false;

        public static List<PrintRangeWrapper> CreatePrintRangeList(bool HidePrintRange)
        {
            isPrintRangeHidden = HidePrintRange;
            List<PrintRangeWrapper> printRangeList = new List<PrintRangeWrapper> { };
            foreach (PrintRange printRange in Enum.GetValues(typeof(PrintRange)))
            {
                // Enum.GetValues returns the values sorted by numeric value, and break ends the
                // loop, so hiding the range drops PrintInRange and every value sorted after it,
                // not only PrintInRange.
                if (HidePrintRange == true && printRange.Equals(PrintRange.PrintInRange))
                {
                    break;
                }
                printRangeList.Add(new PrintRangeWrapper(printRange));
            }
            return printRangeList;
        }
    }

    public class PrintRangeWrapper
    {
        /// <summary>
        /// Contains print range values
        /// </summary>
        public PrintRange Print_Range { get; private set; }

        public PrintRangeWrapper(PrintRange type)
        {
            Print_Range = type;
        }

        public string Localized_Print_Range
        {
            get { return PrintOptionDescription(); }
        }

        public override string ToString()
        {
            return Localized_Print_Range;
        }

        private string PrintOptionDescription()
        {
            // isMultiLabelEditor is checked first, so with both flags true the set wording is
            // used.
            if (PrintRangeHelper.isMultiLabelEditor)
            {
                return SetBasedPrintOptions();
            }
            else if (PrintRangeHelper.ShowSheetRange)
            {
                return SheetBasedPrintOptions();
            }
            return LabelBasedPrintOptions();
        }

        private string LabelBasedPrintOptions()
        {
            return Tools.GetLocalizedDescription(Print_Range);
        }

        private string SetBasedPrintOptions()
        {
            switch (Print_Range)
            {
                case PrintRange.PrintCurrent:
                    return LocalizationResources.Controls.PrintCurrentSet;
                case PrintRange.PrintInRange:
                    return LocalizationResources.Controls.PrintRangeOfSets;
                // Any value other than PrintCurrent and PrintInRange, including any further enum
                // value, shows the all-sets text.
                default:
                    return LocalizationResources.Controls.PrintAllSets;
            }
        }

        private string SheetBasedPrintOptions()
        {
            switch (Print_Range)
            {
                case PrintRange.PrintCurrent:
                    return LocalizationResources.Controls.PrintCurrentSheet;
                case PrintRange.PrintInRange:
                    return LocalizationResources.Controls.PrintRangeOfSheets;
                default:
                    return LocalizationResources.Controls.PrintAllSheets;
            }
        }
    }
}
