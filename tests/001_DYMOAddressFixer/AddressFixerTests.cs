/*
 * Checks how AddressFixer recases and tidies address text in each standardization mode, and how a
 * lookup of an address the service cannot find becomes an exception carrying the not-found code.
 * Every case builds its fixer through Fixer, which always supplies the same one-entry caller
 * dictionary.
 */
using System;
using System.Collections.Generic;
using DYMO.AddressFixer;
using Xunit;

namespace Tests._001
{
    public class AddressFixerTests
    {
        static readonly string NL = Environment.NewLine;
        /// <summary>
        /// The sample holds a line feed, a double space, a "., " pair and an O' name, so one string
        /// shows how each mode treats all four.
        /// </summary>
        const string Address = "123 NE MAIN ST., APT 5\nIBM  CORP O'BRIEN";

        static AddressFixer Fixer(AddressStandardization mode, bool leaveOutPunctuation = false) =>
            new AddressFixer(mode, leaveOutPunctuation, new Dictionary<string, string> { ["Ibm"] = "IBM" });

        [Fact]
        public void UpperAndLowerCaseKeepTheText()
        {
            Assert.Equal("123 ne main st., apt 5\nibm  corp o'brien", Fixer(AddressStandardization.LowerCase).StandardizeAddress(Address));
            // Upper case on the lowered text gives the sample back unchanged, so neither plain
            // case mode touches the line feed or the double space.
            Assert.Equal(Address, Fixer(AddressStandardization.UpperCase).StandardizeAddress(Address.ToLower()));
        }

        // Mixed case: capitalised words, then the built-in dictionary (Ne -> NE, Il -> IL), then the caller's (Ibm -> IBM); O' names.
        [Fact]
        public void MixedCaseUsesBothDictionaries()
        {
            Assert.Equal("123 NE Main St., Apt 5" + NL + "IBM  Corp O'Brien", Fixer(AddressStandardization.MixedCase).StandardizeAddress(Address));
            Assert.Equal("Springfield IL 62704", Fixer(AddressStandardization.MixedCase).StandardizeAddress("SPRINGFIELD IL 62704"));
        }

        [Fact]
        public void LeavingOutPunctuationTurnsPeriodsAndCommasIntoSingleSpaces()
        {
            // Here "ST., APT" becomes "ST APT", the double space after IBM collapses to one, and
            // the line feed comes out as Environment.NewLine.
            Assert.Equal("123 NE MAIN ST APT 5" + NL + "IBM CORP O'BRIEN", Fixer(AddressStandardization.UpperCase, true).StandardizeAddress(Address));
        }

        [Theory]
        [InlineData(AddressStandardization.UpperCase)]
        [InlineData(AddressStandardization.LowerCase)]
        [InlineData(AddressStandardization.MixedCase)]
        public void EmptyAddressStaysEmpty(AddressStandardization mode)
        {
            // Each mode also has punctuation left out, and an empty input still gives an empty
            // result.
            Assert.Equal("", Fixer(mode, true).StandardizeAddress(""));
        }

        // Without the server's address data the lookup ends in its "not found" code, which the wrapper turns into its exception.
        [Fact]
        public void QuickFixOfAnUnknownAddressReportsNotFound()
        {
            var fixer = Fixer(AddressStandardization.MixedCase);
            var quick = Assert.Throws<AddressFixerExсeption>(() => fixer.FixAddressQuick(" 1 Nowhere Rd "));
            Assert.Equal((int)AddressFixerLib.FixResultEnum.FixResult_AddressNotFound, quick.ErrorCode);
            Assert.StartsWith("The address in this label was not found", quick.Message);
            // The full lookup of the same address, without the padding spaces, fails with the same
            // code.
            Assert.Equal(quick.ErrorCode, Assert.Throws<AddressFixerExсeption>(() => fixer.FixAddress("1 Nowhere Rd")).ErrorCode);
        }
    }
}
