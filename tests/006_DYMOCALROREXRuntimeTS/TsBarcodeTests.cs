/*
 * Each InlineData row pairs a symbology and input with the verdict IsValidBarcodeData must give.
 * The second test chains the TsLabel conversions between template text, TS enums and CALROREX
 * enums in both directions, so any value that fails to map back breaks the equality.
 */
using DYMO.CALROREX.Runtime.TS;
using DYMO.Common;
using Xunit;

namespace Tests._006
{
    // 500TS template barcodes: data validation per symbology and the template's barcode fields.
    public class TsBarcodeTests
    {
        /// <summary>
        /// EAN8 accepts 7 digits but not 8, EAN13 12, UPCA 11 but not 10, UPCE 6, and a letter
        /// fails each; Code 39 takes uppercase and its symbols but not lowercase or 21 letters;
        /// Code 128B takes printable text but not a tab; empty, null and an undefined enum value
        /// are all refused.
        /// </summary>
        [Theory]
        [InlineData(TsBarcodeType.EAN8, "1234567", true)]
        [InlineData(TsBarcodeType.EAN8, "12345678", false)]
        [InlineData(TsBarcodeType.EAN13, "123456789012", true)]
        [InlineData(TsBarcodeType.EAN13, "12345678901A", false)]
        [InlineData(TsBarcodeType.UPCA, "12345678901", true)]
        [InlineData(TsBarcodeType.UPCA, "1234567890", false)]
        [InlineData(TsBarcodeType.UPCE, "123456", true)]
        [InlineData(TsBarcodeType.UPCE, "12345X", false)]
        [InlineData(TsBarcodeType.CODE39, "ABC-12 $/+%.", true)]
        [InlineData(TsBarcodeType.CODE39, "abc", false)]
        [InlineData(TsBarcodeType.CODE39, "ABCDEFGHIJKLMNOPQRSTU", false)]
        [InlineData(TsBarcodeType.CODE128B, "abc {}~!", true)]
        [InlineData(TsBarcodeType.CODE128B, "tab\there", false)]
        [InlineData(TsBarcodeType.CODE128B, "", false)]
        [InlineData(TsBarcodeType.CODE39, null, false)]
        [InlineData((TsBarcodeType)42, "123", false)]
        public void IsValidBarcodeData(TsBarcodeType type, string data, bool valid)
        {
            Assert.Equal(valid, TsBarcodeObject.IsValidBarcodeData(type, data));
        }

        [Fact]
        public void TemplateFieldsReadBackAsWritten()
        {
            // WriteTsFormat stores the type by name, the size by number and the layout by name.
            foreach (TsBarcodeType type in System.Enum.GetValues(typeof(TsBarcodeType)))
                Assert.Equal(type, TsLabel.ToBarcodeType(TsLabel.ToCalrorexBarcodeType(TsLabel.ToBarcodeType(type.ToString()))));
            // Sizes go in as their numeric text, produced by Enum.Format with "D", and
            // ToBarcodeSize must parse that number back to the same value.
            foreach (TsBarcodeSize size in System.Enum.GetValues(typeof(TsBarcodeSize)))
                Assert.Equal(size, TsLabel.ToBarcodeSize(TsLabel.ToCalrorexBarcodeSize(TsLabel.ToBarcodeSize(System.Enum.Format(typeof(TsBarcodeSize), size, "D")))));
            foreach (var position in new[] { HumanReadablePosition.None, HumanReadablePosition.Top, HumanReadablePosition.Bottom })
                Assert.Equal(position, TsLabel.ToCalrorexHRTPosition(TsLabel.ToTsBarcodeLayout(position).ToString()));
            // Pins one stored number to its size: the text 5 reads as medium.
            Assert.Equal(TsBarcodeSize.medium, TsLabel.ToBarcodeSize("5"));
            // A type written by its name maps on to the CALROREX Code128B value.
            Assert.Equal(BarcodeType.Code128B, TsLabel.ToCalrorexBarcodeType(TsLabel.ToBarcodeType("CODE128B")));
        }
    }
}
