/*
 * Checks how TapeIDUtils maps tape IDs and paper names to TapeWidth values and back. It also
 * checks PnpStatus.Parse, which reads an eight-byte status into a print error and an optional tape
 * width.
 */
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Runtime.PrinterSupport;
using DYMO.Common;
using Xunit;

namespace Tests._019
{
    // Parts that run without Windows: the tape width a tape or DZ print ticket asks for,
    // and a LabelManager PnP status read into error and tape width.
    public class TapeStatusTests
    {
        [Theory]
        [InlineData("Tape6mm", TapeWidth.tw6)]
        [InlineData("Tape12mm", TapeWidth.tw12)]
        [InlineData("Tape24mm", TapeWidth.tw24)]
        [InlineData("Tape54mm", TapeWidth.tw54)]
        public void TapeLabelIdGivesTicketWidth(string labelId, TapeWidth width)
        {
            // The millimetre number in the ID selects the width member, e.g. Tape12mm gives tw12.
            Assert.Equal(width, TapeIDUtils.TapeIdToTapeWidth(labelId));
        }

        [Fact]
        public void DzPaperNamesAndWidthNamesMapBothWays()
        {
            // DZ paper names map by their millimetre width: 53.8mm gives tw54 and 41.1mm gives
            // tw41.
            Assert.Equal(TapeWidth.tw54, TapeIDUtils.TapeNameToTapeWidth("53.8mm HST DZ Label"));
            Assert.Equal(TapeWidth.tw41, TapeIDUtils.TapeNameToTapeWidth("41.1mm DZ Label"));
            // For the listed widths, name-to-width undoes width-to-name; a name without a width,
            // or a null ID, gives null.
            foreach (var width in new[] { TapeWidth.tw6, TapeWidth.tw9, TapeWidth.tw12, TapeWidth.tw19, TapeWidth.tw24 })
                Assert.Equal(width, TapeIDUtils.TapeNameToTapeWidth(TapeIDUtils.TapeWidthToTapeName(width)));
            Assert.Null(TapeIDUtils.TapeNameToTapeWidth("Continuous Wide"));
            Assert.Null(TapeIDUtils.TapeIdToTapeWidth(null));
        }

        [Fact]
        public void PnpStatusReadsTapeWidthAndErrors()
        {
            // The expected reading of this status is no print error and a 12 mm tape.
            var status = PnpStatus.Parse(new byte[] { 0x40, 3, 0, 0, 0, 0, 0, 0 });
            Assert.Equal(PnpStatus.Enums.PrintError.None, status.PrintError);
            Assert.Equal(TapeWidth.tw12, status.TapeWidth.Value);

            // This status reads as NoPowerToPrint, and TapeWidth is nullable and left without a
            // value.
            status = PnpStatus.Parse(new byte[] { 0x04, 0, 0x80, 0, 0, 0, 0, 0 });
            Assert.Equal(PnpStatus.Enums.PrintError.NoPowerToPrint, status.PrintError);
            Assert.False(status.TapeWidth.HasValue);

            // A four-byte buffer is refused with ArgumentException.
            Assert.Throws<System.ArgumentException>(() => PnpStatus.Parse(new byte[4]));
        }
    }
}
