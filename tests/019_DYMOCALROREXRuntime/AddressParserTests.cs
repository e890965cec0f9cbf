/*
 * Checks how AddressParser finds the ZIP code in a free-text US address and extends a ZIP+4 with
 * two delivery-point digits. It also checks how the zip9digits flag decides whether a plain
 * five-digit ZIP is accepted.
 */
using DYMO.CALROREX.Runtime;
using Xunit;

namespace Tests._019
{
    // US address -> ZIP, ZIP+4 and delivery-point digits (used by the POSTNET/IMb address barcode).
    public class AddressParserTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ZipPlus4GetsDeliveryPointFromStreetNumber(bool zip9digits)
        {
            // ZIP+4 62704-1234 becomes 627041234, and street number 123 adds its last two digits
            // 23, giving 62704123423 with either flag.
            var parser = new AddressParser("John Doe\r\n123 Main St\r\nSpringfield IL 62704-1234", zip9digits);
            Assert.Equal("62704123423", parser.Zip);
        }

        [Fact]
        public void PoBoxNumberGivesDeliveryPoint()
        {
            // The box number 4567 supplies the delivery point 67, so 78701-0001 becomes
            // 78701000167.
            Assert.Equal("78701000167", new AddressParser("Jane Roe\nPO Box 4567\nAustin TX 78701-0001", true).Zip);
        }

        [Fact]
        public void StreetWithoutNumberGivesDefaultDeliveryPoint()
        {
            // A street line without a number gives 99 as the delivery point.
            Assert.Equal("78701000199", new AddressParser("Jane Roe\nMain Street\nAustin TX 78701-0001", true).Zip);
            // R suffixes (Rd, Road, Rte, Rue) are street types too: the line is the street line, not a box number.
            Assert.Equal("78701000199", new AddressParser("PO Box 45\nCounty Rd\nAustin TX 78701-0001", true).Zip);
        }

        [Fact]
        public void FiveDigitZipOnlyWhenNineDigitsAreNotRequired()
        {
            const string address = "ACME\nPO BOX 12\nBoston MA 02110";
            Assert.Equal("02110", new AddressParser(address, false).Zip);
            // With no +4 part, the five-digit ZIP is returned only when nine digits are not
            // required; otherwise Zip is empty.
            Assert.Equal("", new AddressParser(address, true).Zip);
        }

        [Fact]
        public void ZipIsFoundBeforeATrailingSpace()
        {
            Assert.Equal("02110", new AddressParser("ACME\nPO BOX 12\nBoston MA 02110 ", false).Zip);
        }

        [Theory]
        [InlineData("John Doe\n123 Main St\nSpringfield IL")]
        [InlineData("")]
        [InlineData(null)]
        public void AddressWithoutZipGivesEmptyZip(string address)
        {
            // Null, empty or ZIP-less input all give an empty string, not null.
            Assert.Equal("", new AddressParser(address, false).Zip);
        }
    }
}
