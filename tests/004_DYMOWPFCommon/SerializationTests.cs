/*
 * Pins the stepping rules of SerializationSegment. Numbers keep their zero padding ("007" plus 5
 * gives "012") but grow past their width ("999" stepped 8 times by the default step of 1 gives
 * "1007"). Letters carry like base 26 and keep their case. Fixed segments, decimals and text
 * without letters or digits stay unchanged. The Segment helper covers the whole text, with every
 * other position argument zero.
 */
using DYMO.WPFCommon.DataSerialization;
using Xunit;

namespace Tests._004
{
    public class SerializationTests
    {
        static SerializationSegment Segment(string text, ESegmentType type = ESegmentType.Variable)
        {
            return new SerializationSegment(text, 0, text.Length, 0, 0, type, 0);
        }

        [Fact]
        public void NumbersStepByTheIncrementAndKeepTheirZeroPadding()
        {
            var segment = Segment("007");
            segment.Increment = 5;
            Assert.Equal("012", segment.IncrementFromCurrent());
            Assert.Equal("017", segment.IncrementFromCurrent());
            Assert.Equal("1007", Segment("999").IncrementFromInitial(8));
        }

        [Fact]
        public void RowsCountFromTheOriginalValueNotFromTheLastStep()
        {
            var segment = Segment("10");
            segment.Increment = 2;
            segment.IncrementFromCurrent();
            // IncrementFromInitial counts from the original "10": 10 + 3 × 2 = 16, not 12 + 3 × 2
            // = 18 from the earlier step.
            Assert.Equal("16", segment.IncrementFromInitial(3));
        }

        [Fact]
        public void LettersCarryLikeBase26AndKeepTheirCase()
        {
            Assert.Equal("BA", Segment("AZ").IncrementFromCurrent());
            Assert.Equal("ba", Segment("az").IncrementFromCurrent());
        }

        [Fact]
        public void ThreeLetterLabelsStepToTheNextLabel()
        {
            // Only the last letter moves when it does not need to carry: Y becomes Z and "AZ"
            // stays as it is.
            Assert.Equal("AZZ", Segment("AZY").IncrementFromCurrent());
        }

        [Fact]
        public void ANumberWithADecimalPointStaysAsItIs()
        {
            Assert.Equal("9.99", Segment("9.99").IncrementFromCurrent());
        }

        [Fact]
        public void TheSameNumberOnTwoLinesIsTwoSegments()
        {
            var row = new SerializationSegment("1", 4, 4, 4, 1, ESegmentType.Variable, 0);
            var col = new SerializationSegment("1", 10, 10, 4, 0, ESegmentType.Variable, 1);
            // The two segments have the same text "1" but differ in their numeric constructor
            // arguments, and that is enough to make them unequal.
            Assert.False(col.Equals(row));
        }

        [Fact]
        public void FixedTextAndOtherCharactersStayAsTheyAre()
        {
            Assert.Equal("AB", Segment("AB", ESegmentType.Fixed).IncrementFromInitial(4));
            // "-#-" holds no digit or letter, so stepping leaves it unchanged.
            Assert.Equal("-#-", Segment("-#-").IncrementFromCurrent());
        }
    }
}
