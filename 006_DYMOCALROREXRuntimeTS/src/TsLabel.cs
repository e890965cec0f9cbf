/*
 * Converts barcode settings between the 500TS template's enums and the runtime's BarcodeType,
 * BarcodeSize and HumanReadablePosition, in both directions, and parses the enum names that the
 * template XML stores as text. Type and size conversions throw ArgumentOutOfRangeException for any
 * value outside the six types or three sizes, while the text-layout conversions fall back to none
 * instead of throwing. The string overloads rely on Enum.Parse, which is case-sensitive and throws
 * ArgumentException for a name it does not know.
 */
using System;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime.TS
{
    /// <summary>
    /// A LabelManager 500TS template label. The static members convert between the template's
    /// own names (as written in the TS template XML) and the runtime's barcode settings.
    /// </summary>
    public partial class TsLabel
    {
        #region Barcode conversions

        /// <summary>
        /// Only these six types exist on the device, so any other runtime type cannot be written to
        /// a template.
        /// </summary>
        public static BarcodeType ToCalrorexBarcodeType(TsBarcodeType type)
        {
            switch (type)
            {
                case TsBarcodeType.UPCA: return BarcodeType.UpcA;
                case TsBarcodeType.UPCE: return BarcodeType.UpcE;
                case TsBarcodeType.CODE128B: return BarcodeType.Code128B;
                case TsBarcodeType.CODE39: return BarcodeType.Code39;
                case TsBarcodeType.EAN13: return BarcodeType.Ean13;
                case TsBarcodeType.EAN8: return BarcodeType.Ean8;
                default: throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Inverse of ToCalrorexBarcodeType: each of the six pairs maps back to the same value.
        /// </summary>
        public static TsBarcodeType ToBarcodeType(BarcodeType type)
        {
            switch (type)
            {
                case BarcodeType.UpcA: return TsBarcodeType.UPCA;
                case BarcodeType.UpcE: return TsBarcodeType.UPCE;
                case BarcodeType.Code128B: return TsBarcodeType.CODE128B;
                case BarcodeType.Code39: return TsBarcodeType.CODE39;
                case BarcodeType.Ean13: return TsBarcodeType.EAN13;
                case BarcodeType.Ean8: return TsBarcodeType.EAN8;
                default: throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// The template stores the type by its TsBarcodeType name, for example "CODE39".
        /// </summary>
        public static TsBarcodeType ToBarcodeType(string type)
        {
            // A name with the wrong case, such as "code39", throws here rather than matching
            // CODE39.
            return (TsBarcodeType)Enum.Parse(typeof(TsBarcodeType), type);
        }

        /// <summary>
        /// Unlike the named cases, a numeric string passed to the string overload parses even when
        /// it names no member, so an undefined size ends up here in the default branch and throws.
        /// </summary>
        public static BarcodeSize ToCalrorexBarcodeSize(TsBarcodeSize size)
        {
            switch (size)
            {
                case TsBarcodeSize.small: return BarcodeSize.Small;
                case TsBarcodeSize.medium: return BarcodeSize.Medium;
                case TsBarcodeSize.large: return BarcodeSize.Large;
                default: throw new ArgumentOutOfRangeException("size");
            }
        }

        public static TsBarcodeSize ToBarcodeSize(BarcodeSize size)
        {
            switch (size)
            {
                case BarcodeSize.Small: return TsBarcodeSize.small;
                case BarcodeSize.Medium: return TsBarcodeSize.medium;
                case BarcodeSize.Large: return TsBarcodeSize.large;
                default: throw new ArgumentOutOfRangeException("size");
            }
        }

        /// <summary>
        /// The template stores the size by its number, for example "5" for medium.
        /// </summary>
        public static TsBarcodeSize ToBarcodeSize(string size)
        {
            // Enum.Parse also accepts a number with no matching member, for example "99", and
            // returns it cast without complaint; only the later conversion rejects it.
            return (TsBarcodeSize)Enum.Parse(typeof(TsBarcodeSize), size);
        }

        /// <summary>
        /// Top becomes above, Bottom becomes below and any other position becomes none, so a round
        /// trip through ToCalrorexHRTPosition returns Top, Bottom or None.
        /// </summary>
        public static TsBarcodeTextLayout ToTsBarcodeLayout(HumanReadablePosition position)
        {
            switch (position)
            {
                case HumanReadablePosition.Top: return TsBarcodeTextLayout.above;
                case HumanReadablePosition.Bottom: return TsBarcodeTextLayout.below;
                default: return TsBarcodeTextLayout.none;
            }
        }

        /// <summary>
        /// The template stores the text layout by its TsBarcodeTextLayout name, for example
        /// "below".
        /// </summary>
        public static HumanReadablePosition ToCalrorexHRTPosition(string layout)
        {
            // Parsing first means a null or unknown name throws before the switch, while a known
            // name other than above or below, such as "none", gives None.
            switch ((TsBarcodeTextLayout)Enum.Parse(typeof(TsBarcodeTextLayout), layout))
            {
                case TsBarcodeTextLayout.above: return HumanReadablePosition.Top;
                case TsBarcodeTextLayout.below: return HumanReadablePosition.Bottom;
                default: return HumanReadablePosition.None;
            }
        }

        #endregion
    }
}
