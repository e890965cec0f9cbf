using DYMO.CALROREX.Legacy;
using DYMO.Common;
using Xunit;
using TextAlignment = DYMO.CALROREX.Runtime.TextAlignment;

namespace Tests._009
{
    public class LWLReaderTests
    {
        // .lwl import: the legacy record codes read into 018/019 values and written back to the same codes.
        [Fact]
        public void LegacyCodesRoundTrip()
        {
            for (byte j = 0; j < 4; j++)
                Assert.Equal(j, LWLReader.TextAlignmentToPascalJustify(LWLReader.PascalJustifyEnumToTextAlignment(j)));
            Assert.Equal(BarcodeType.Code128Ean, LWLReader.PascalBarcodeTypeToCommonType(19));
            Assert.Equal(19, LWLReader.BarcodeTypeToInt32(BarcodeType.Code128Ean));
            Assert.Equal(BarcodeType.Unknown, LWLReader.PascalBarcodeTypeToCommonType(42));
            Assert.Equal(HumanReadablePosition.Top, LWLReader.PascalHRPositionToCommonType(1));
            Assert.Equal(2, LWLReader.BarcodeHRTPositionToInt32(HumanReadablePosition.Bottom));
        }

        // Text and barcode objects share the legacy justify codes: 2 is right, 3 is full (centre block).
        [Fact]
        public void JustifyCodeTwoIsRightForTextAsForBarcodes()
        {
            Assert.Equal(Alignment.Right, LWLReader.PascalJustifyEnumToCommonAlignment(2));
            Assert.Equal(TextAlignment.Right, LWLReader.PascalJustifyEnumToTextAlignment(2));
            Assert.Equal(TextAlignment.CenterBlock, LWLReader.PascalJustifyEnumToTextAlignment(3));
            Assert.Equal(LWLReader.BarcodeAlignmentToInt32(Alignment.Right), LWLReader.TextAlignmentToPascalJustify(TextAlignment.Right));
        }
    }
}
