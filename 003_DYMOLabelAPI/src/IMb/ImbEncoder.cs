/*
 * Produces the bar letters for a barcode from either a bare zip code or a full raw digit string.
 * Both paths build the packed value with BinaryDataGenerator and pass it to EncodeInternal.
 * EncodeInternal then runs the check-sequence, codeword, character and letter steps in order.
 */
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.IMb
{
    [DYMOExport(typeof(IIMBEncoder), true)]
    public class ImbEncoder : IIMBEncoder
    {
        private const byte BarCodeId = 0;
        private const int ServiceTypeId = 261;
        private const int MailerId = 0;
        private const int SerialNumber = 0;

        public string Encode(string zipCode)
        {
            // Spaces, hyphens and dots are removed, so "12345-6789" becomes "123456789" and is
            // encoded with the 9-digit offset. A null zipCode makes Where throw
            // ArgumentNullException.
            zipCode = NormalizeZipCode(zipCode);

            var current = BinaryDataGenerator.GenerateMailerProduced(zipCode, BarCodeId, ServiceTypeId, MailerId, SerialNumber);

            return EncodeInternal(current);
        }
        public string EncodeRaw(string raw)
        {
            var zipCode = raw.Length switch
            {
                20 => string.Empty, // no zip code
                25 => raw.Substring(20, 5), // Five Digit Zip
                29 => raw.Substring(20, 9), // Five Digit plus four Zip
                31 => raw.Substring(20, 11), // Five Digit plus nine Zip
                _ => throw new System.ArgumentException("Invalid IMB length"),
            };

            // The first twenty characters split into 2 barcode-identifier digits, 3 service-type
            // digits, 6 mailer digits and 9 serial digits. Parse throws FormatException on
            // non-digits, and this path always uses the 6-digit mailer layout.
            var current = BinaryDataGenerator.GenerateMailerProduced(
            zipCode,
            byte.Parse(raw.Substring(0, 2)),
            int.Parse(raw.Substring(2, 3)),
            int.Parse(raw.Substring(5, 6)),
            int.Parse(raw.Substring(11, 9)));

            return EncodeInternal(current);
        }

        private string EncodeInternal(System.Numerics.BigInteger value)
        {
            // The check sequence is computed from the unmodified value before any codeword exists,
            // and both Update calls need it, so this order must hold.
            var fcs = FrameCheckSequenceGenerator.Generate(BinaryDataGenerator.GetBinary(value));

            var codewords = CodewordsGenerator.Generate(value);

            CodewordsGenerator.Update(codewords, fcs);

            var bytes = CharacterGenerator.Generate(codewords);

            CharacterGenerator.Update(bytes, fcs);

            var barcode = BarcodeLettersGenerator.Generate(bytes);

            return barcode;
        }

        private static string NormalizeZipCode(string zipCode)
        {
            return new string(zipCode.Where(c => !CanSkipInZipCode(c)).ToArray());
        }

        private static bool CanSkipInZipCode(char chr)
        {
            return chr switch
            {
                ' ' => true,
                '-' => true,
                '.' => true,
                _ => false,
            };
        }
    }
}
