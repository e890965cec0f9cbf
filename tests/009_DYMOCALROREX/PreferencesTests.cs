using System.IO;
using System.Xml.Serialization;
using DYMO.AddressFixer;
using DYMO.CALROREX;
using Xunit;

namespace Tests._009
{
    public class PreferencesTests
    {
        static AddressFixerSettings.Settings RoundTrip(AddressFixerSettings.Settings settings)
        {
            var serializer = new XmlSerializer(typeof(AddressFixerSettings.Settings));
            var writer = new StringWriter();
            serializer.Serialize(writer, settings);
            return (AddressFixerSettings.Settings)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        // J47: Preferences > Address Fixer: the mixed-case exceptions (a SerializableDictionary) are saved with the
        // address fixer settings and read back; an emptied list stays empty instead of getting the defaults back.
        [Fact]
        public void MixedCaseExceptionsSurviveSaveAndLoad()
        {
            var settings = new AddressFixerSettings.Settings { Standardization = AddressStandardization.MixedCase };
            settings.MixCaseDict["Mcdonald"] = "McDonald";

            var loaded = RoundTrip(settings);
            Assert.Equal(AddressStandardization.MixedCase, loaded.Standardization);
            Assert.Equal(new[] { "Ibm", "Fedex", "Mcdonald" }, loaded.MixCaseDict.Keys);
            Assert.Equal("McDonald", loaded.MixCaseDict["Mcdonald"]);

            settings.MixCaseDict.Clear();
            Assert.Empty(RoundTrip(settings).MixCaseDict);
        }
    }
}
