/*
 * Tests the DYMO.Common helpers by their behaviour: CSV writing and reading, property-list XML
 * round trips, error-diffusion halftoning, the undo manager, attributed strings, localized enum
 * descriptions, Fraction equality and edits made through the adapter combiner. Each test builds
 * its own input and checks the output against values worked out by hand. Round-trip tests write
 * with one class and read back with its counterpart, so a change to either side's format shows up
 * as unequal data. The only shared state is NotificationManager.DefaultManager, which the last
 * test subscribes to and then unsubscribes from.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using DYMO.Common;
using Xunit;

namespace Tests._018
{
    public class CommonTests
    {
        [Fact]
        public void CsvWriterOutputReadsBackWithQuotesAndSeparators()
        {
            // The rows hold an embedded quote, the separator inside a field and an empty field, so
            // the writer has to quote and escape for the reader to return the same lists.
            var rows = new List<List<string>>
            {
                new List<string> { "name", "say \"hi\"", "a;b" },
                new List<string> { "x", "", "line" },
            };
            var stream = new MemoryStream();
            // The bytes are copied only after the writer's using block has ended.
            using (var writer = new CsvWriter(stream, Encoding.UTF8, ';'))
                foreach (var row in rows) writer.Write(row);
            using (var reader = new CsvReader(new MemoryStream(stream.ToArray()), Encoding.UTF8, ';'))
                Assert.Equal(rows, reader.Read());
        }

        [Fact]
        public void CsvReaderDetectsTabOutsideQuotesAndTakesAnUnterminatedQuoteToTheEnd()
        {
            // The first field has a comma inside quotes and a tab after the closing quote; the
            // expected split on tab shows that characters inside quotes are not counted when the
            // separator is detected.
            var text = "\"a,\tb\"\tc\r\nd\t\"open";
            // The '\0' separator goes with the detection this test is named for. The last quote
            // never closes, and the expected "open" shows that the field runs to the end of the
            // input.
            using (var reader = new CsvReader(new MemoryStream(Encoding.UTF8.GetBytes(text)), Encoding.UTF8, '\0'))
                Assert.Equal(new[] { new List<string> { "a,\tb", "c" }, new List<string> { "d", "open" } }, reader.Read());
        }

        [Fact]
        public void PropertyListRoundTripKeepsValuesAndNesting()
        {
            // The values are a string, an int, a double, a bool and a char, so each typed reader
            // below is checked once.
            var dict = new TDictionary { { "s", "text" }, { "i", 42 }, { "d", 1.5 }, { "b", true }, { "c", 'Z' } };
            dict.Add("list", new TArray { "one", 2, new TDictionary { { "k", false } } });
            var sb = new StringBuilder();
            new DYMO.Common.XmlSerializer().WritePropertyList(dict, sb);

            var read = new DYMO.Common.XmlSerializer().ReadPropertyListFromString(sb);
            Assert.Equal("text", read.AsString("s"));
            Assert.Equal(42, read.AsInteger("i"));
            // 1.5 is exact in binary, so a double written and read back with AsFloat compares
            // equal to 1.5f.
            Assert.Equal(1.5f, read.AsFloat("d"));
            Assert.True(read.AsBool("b"));
            Assert.Equal('Z', read.AsChar("c"));
            // A key that is absent reads as an empty string rather than throwing.
            Assert.Equal("", read.AsString("missing"));
            var list = (TArray)read["list"];
            Assert.Equal(new object[] { "one", 2 }, list.GetRange(0, 2));
            Assert.False(((TDictionary)list[2]).AsBool("k"));
        }

        [Fact]
        public void PropertyListWithAKeyAndNoValueIsRejected()
        {
            // Key "b" has no value element after it, so the dictionary is incomplete.
            var plist = "<plist><dict><key>a</key><string>1</string><key>b</key></dict></plist>";
            Assert.Throws<InvalidDataException>(() => new DYMO.Common.XmlSerializer().ReadPropertyListFromString(plist));
        }

        [Fact]
        public void HalftoningTurnsGreyAreasIntoBlackAndWhiteDots()
        {
            using (var source = new Bitmap(8, 8))
            {
                using (var g = Graphics.FromImage(source))
                {
                    g.Clear(Color.White);
                    // The left half is solid black and the right half a mid grey of 128, about
                    // half brightness.
                    g.FillRectangle(Brushes.Black, 0, 0, 4, 8);
                    g.FillRectangle(new SolidBrush(Color.FromArgb(128, 128, 128)), 4, 0, 4, 8);
                }
                var result = (Bitmap)new ErrorDiffusionHalftoning(source).Process();
                Assert.Equal(PixelFormat.Format1bppIndexed, result.PixelFormat);
                int blackLeft = 0, blackRight = 0;
                for (int x = 0; x < 8; x++)
                    for (int y = 0; y < 8; y++)
                        if (result.GetPixel(x, y).GetBrightness() < 0.5f)
                            if (x < 4) blackLeft++; else blackRight++;
                // All 4×8 = 32 pixels on the left stay black.
                Assert.Equal(32, blackLeft);
                // About half of the 32 grey pixels should turn black, near 16; the range 8 to 24
                // allows for the dot pattern.
                Assert.InRange(blackRight, 8, 24);
            }
        }

        /// <summary>
        /// Records each Undo and Redo call in the shared log, so their order can be asserted.
        /// </summary>
        class Step : IModificationAction
        {
            readonly List<string> _log; readonly string _name;
            public Step(List<string> log, string name) { _log = log; _name = name; }
            public void Undo() { _log.Add("undo " + _name); }
            public void Redo() { _log.Add("redo " + _name); }
            public string Description { get { return _name; } }
        }

        [Fact]
        public void UndoManagerUndoesRedoesAndDropsRedoOnNewAction()
        {
            var log = new List<string>();
            // The limit is 2, so after a, b and c the oldest action, a, is dropped and the undo
            // list reads newest first: c, b.
            var um = new UndoManager(2);
            foreach (var n in new[] { "a", "b", "c" }) um.AddAction(new Step(log, n));
            Assert.Equal(new[] { "c", "b" }, um.GetUndoDescriptions());
            // The third Undo finds nothing left to undo, which the log confirms by showing only
            // two undo entries.
            um.Undo(); um.Undo(); um.Undo();
            um.Redo();
            Assert.Equal(new[] { "undo c", "undo b", "redo b" }, log);
            // While the suspender is in effect the action is not recorded, so the redo list still
            // holds only c.
            using (um.GetSuspender()) um.AddAction(new Step(log, "ignored"));
            Assert.Equal(new[] { "c" }, um.GetRedoDescriptions());
            // Adding a new action clears the redo list and puts d above b.
            um.AddAction(new Step(log, "d"));
            Assert.False(um.CanRedo);
            Assert.Equal(new[] { "d", "b" }, um.GetUndoDescriptions());
        }

        [Fact]
        public void AttributedStringMergesEqualRunsAndCutsRanges()
        {
            // "ab" and "cd" have equal attributes and merge into one run; "ef" starts a second
            // run, giving 2 elements.
            var text = new MutableAttributedString<string>("ab", "bold");
            text.Append("cd", "bold");
            text.Append(new AttributedString<string>("ef", "plain"));
            Assert.Equal("abcdef", text.String);
            Assert.Equal(6, text.Length);
            Assert.Equal(2, new List<AttributedStringElement<string>>(text.Elements).Count);
            // Index 4 is 'e', inside the plain run that starts at 4.
            var pair = text.GetAttributesAtIndex(4);
            Assert.Equal("plain", pair.First);
            Assert.Equal(4, pair.Second.Location);
            // Range(3, 2) covers "de": a 'd' from the bold run and an 'e' from the plain run.
            var sub = text.GetSubstring(new Range(3, 2));
            Assert.True(AttributedString<string>.Equals(sub,
                new AttributedString<string>("d", "bold") + new AttributedString<string>("e", "plain")));
            // Index 6 equals Length, one past the last character.
            Assert.Throws<System.IndexOutOfRangeException>(() => text.GetAttributesAtIndex(6));
        }

        [Fact]
        public void EnumDescriptionsComeFromTheStringResources()
        {
            Assert.Equal("1/2 inch", TapeWidth.tw12.GetLocalizedDescription());
            Assert.Equal("3/8 or 1/2 inch", TapeWidth.tw9or12.GetLocalizedDescription());
        }

        [Fact]
        public void FractionComparedWithNullByOperatorIsUnequal()
        {
            // The == and != operators must handle a null operand without throwing.
            Fraction half = new Fraction(0.5), none = null;
            Assert.False(half == none);
            Assert.True(half != none);
            Assert.True(none == null);
        }

        public class Adapter { public int Width { get; set; } }

        [Fact]
        public void CombinedPropertyEditReachesTheAdapterAndIsAnnounced()
        {
            var combiner = new AdapterCombiner();
            var adapter = new Adapter { Width = 3 };
            combiner.adapterList.Add(adapter);
            var seen = new List<string>();
            NotificationHandler handler = n => seen.Add(n.Name + " " + n.UserData.AsInteger("OldValue") + ">" + n.UserData.AsInteger("NewValue"));
            // The manager is process-wide, so the observer is removed in the finally block even
            // when an assertion fails.
            NotificationManager.DefaultManager.AddObserver(this, handler, AdapterCombinerPropertyDescriptor.AfterSetValueNotification, null);
            try
            {
                var width = combiner.GetProperties()["Width"];
                // The change from 3 to 7 is announced with OldValue 3 and NewValue 7, giving
                // "3>7".
                width.SetValue(combiner, 7);
                Assert.Equal(7, adapter.Width);
                Assert.Equal(7, width.GetValue(combiner));
                Assert.Equal(new[] { AdapterCombinerPropertyDescriptor.AfterSetValueNotification + " 3>7" }, seen);
            }
            finally { NotificationManager.DefaultManager.RemoveObserver(this); }
            // The observer has been removed, so setting 9 reaches the adapter but adds nothing to
            // seen.
            combiner.GetProperties()["Width"].SetValue(combiner, 9);
            Assert.Single(seen);
        }
    }
}
