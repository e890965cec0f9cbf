using System.IO;
using System.Linq;
using DYMO.CALROREX;
using DYMO.CALROREX.Runtime;
using DYMO.Common;
using Xunit;
using LabelInfo = DYMO.CALROREX.Runtime.LabelInfo;

namespace Tests._009
{
    public class PrinterSelectionTests
    {
        class Printer : ICalrorexPrinter
        {
            public string Name { get; set; }
            public string DriverName { get { return Name; } }
            public RollSelection Roll { get { return RollSelection.Auto; } }
            public bool UseAutoRoll { get { return false; } }
            public bool IsCurrent { get { return false; } }
            public bool IsConnected { get; set; }
            public string InsertedLabelInfoId { get; set; }
            public string LastUsedSavedFileName { get { return ""; } }
            public string LastUsedLayoutFileName { get { return ""; } }
            public bool IsLastUsedLabelSaved { get { return false; } }
            public string[] Supported = { "tape12" };
            public bool IsLabelTypeSupported(LabelInfo labelInfo) { return Supported.Contains(labelInfo.Id); }
            public InsertedLabelInfo GetInsertedLabelInfo() { return InsertedLabelInfo.Unknown; }
        }

        static readonly LabelInfo Tape = new ContinuousLabelInfo("tape12", "12mm");

        // The printer chosen for a label (new label, merge print): a supporting printer, preferring one that is
        // online, then one with the label inserted, then the current one; none when no printer supports the label.
        [Fact]
        public void BestPrinterFollowsThePreferences()
        {
            var offline = new Printer { Name = "off", InsertedLabelInfoId = "tape12" };
            var online = new Printer { Name = "on", IsConnected = true };
            var ready = new Printer { Name = "ready", IsConnected = true, InsertedLabelInfoId = "tape12" };
            var other = new Printer { Name = "other", IsConnected = true, InsertedLabelInfoId = "tape12", Supported = new string[0] };

            Assert.Same(online, new PrinterSelection(new[] { offline, online }, offline, Tape).GetBestMatchPrinter());
            Assert.Same(ready, new PrinterSelection(new[] { other, offline, online, ready }, online, Tape).GetBestMatchPrinter());
            Assert.Null(new PrinterSelection(new[] { other }, other, Tape).GetBestMatchPrinter());
        }

        // With switching off, a current printer that supports the label stays even when a better one exists.
        [Fact]
        public void ChangePrinterKeepsASupportingCurrentPrinterWhenSwitchingIsOff()
        {
            var offline = new Printer { Name = "off" };
            var online = new Printer { Name = "on", IsConnected = true };
            ICalrorexPrinter changedTo = null;
            var selection = new PrinterSelection(new[] { offline, online }, offline, Tape);

            selection.ChangePrinter(false, p => changedTo = p);
            Assert.Null(changedTo);
            selection.ChangePrinter(true, p => changedTo = p);
            Assert.Same(online, changedTo);
        }

        // The printer list kept in the user settings: with no printer it is written as an empty element,
        // which must read back (else the saved settings cannot be loaded).
        [Fact]
        public void EmptyPrinterListReadsBack()
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(PrinterPersistInfos));
            var text = new StringWriter();
            serializer.Serialize(text, new PrinterPersistInfos());

            var read = (PrinterPersistInfos)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Empty(read);
        }
    }
}
