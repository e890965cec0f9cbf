/*
 * Drives one FixingInfo through a scripted series of service answers and checks the state, result
 * text and match list after each one, plus how often StateChanged fires. Answer fakes both a fixed
 * address and a single match: its text serves as exact address and as template, and filling
 * Matches turns it into a multiple-match answer.
 */
using System.Linq;
using AddressFixerLib;
using DYMO.AddressFixer;
using Xunit;

namespace Tests._001
{
    // The state of one address in the batch dialog, as the service's answers move it.
    public class FixingInfoTests
    {
        class Answer : IFixedAddress, IAddressMatch
        {
            public string Text;
            public Answer[] Matches = new Answer[0];
            public bool IsAddressMatchesValid => Matches.Length > 0;
            public uint AddressMatchCount => (uint)Matches.Length;
            public IAddressMatch GetAddressMatch(uint index) => Matches[index];
            public string GetExactAddress() => Text;
            public string GetAddressTemplate(bool includeNonAddress) => Text;
            public bool HasPrimary => false;
            public AddressRangeTypeEnum PrimaryType => 0;
            public string PrimaryLow => null;
            public string PrimaryHigh => null;
            public bool HasSecondary => false;
            public AddressRangeTypeEnum SecondaryType => 0;
            public string SecondaryLow => null;
            public string SecondaryHigh => null;
            public string ComposeAddressForRechecking(string primary, string secondary) => null;
        }

        [Fact]
        public void AnswersMoveTheState()
        {
            // Upper case with punctuation left out and no caller dictionary, so result texts come
            // out standardised: "1 main st." turns into "1 MAIN ST", equal to the original, hence
            // NonChanged.
            var fixer = new DYMO.AddressFixer.AddressFixer(AddressStandardization.UpperCase, true, null);
            var info = new FixingInfo(fixer, "1 MAIN ST", null, FixError.NoError);
            int changes = 0;
            info.StateChanged = () => changes++;
            Assert.Equal(FixingState.Fixing, info.State);

            info.UpdateFixedAddress(new Answer { Text = "1 main st." }, FixError.NoError);
            Assert.Equal((FixingState.NonChanged, "1 MAIN ST"), (info.State, info.ResultAddress));

            info.UpdateFixedAddress(new Answer { Text = "1 Main St, Springfield" }, FixError.NoError);
            // The standardised answer "1 MAIN ST SPRINGFIELD" differs from the original, so the
            // state becomes Fixed.
            Assert.Equal((FixingState.Fixed, "1 MAIN ST SPRINGFIELD"), (info.State, info.ResultAddress));

            info.UpdateFixedAddress(new Answer { Matches = new[] { new Answer { Text = "1 n main st" }, new Answer { Text = "1 s main st" } } }, FixError.NoError);
            Assert.Equal(FixingState.MultipleMatches, info.State);
            // Match templates go through the same standardisation as single answers.
            Assert.Equal(new[] { "1 N MAIN ST", "1 S MAIN ST" }, info.AddressMatches.Select(m => m.AddressTemplate));

            info.UpdateFixedAddress(null, FixError.InvalidZip);
            // An error answer with no address empties both the result text and the match list.
            Assert.Equal((FixingState.FixError, FixError.InvalidZip, ""), (info.State, info.FixError, info.ResultAddress));
            Assert.Empty(info.AddressMatches);

            info.UpdateResultAddress(info.OriginalAddress); // "Ignore": keep the original
            Assert.Equal(FixingState.NonChanged, info.State);
            // Five, one per update call above, counting the first move out of Fixing.
            Assert.Equal(5, changes);
        }
    }
}
