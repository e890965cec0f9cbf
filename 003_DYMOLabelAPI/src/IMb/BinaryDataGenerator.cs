/*
 * Packs a zip code, barcode identifier, service type, mailer identifier and serial number into one
 * BigInteger, then offers it as 13 big-endian bytes. Generate builds the number in a fixed order:
 * the routing value first, then the barcode identifier, the three service-type digits, and finally
 * the mailer and serial digits. Each step multiplies the running value by the digit's base and
 * adds the digit. The two public builders differ only in how the fifteen trailing digits are split
 * between mailer identifier and serial number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;

namespace DYMO.LabelAPI.IMb
{
    internal static class BinaryDataGenerator
    {
        private enum MailerType { Mailer, Post }

        public static BigInteger GenerateMailerProduced(string zipCode, byte barCodeId, int serviceTypeId,
            int mailerId, int serialNumber)
        {
            return Generate(zipCode, barCodeId, serviceTypeId, mailerId, serialNumber, MailerType.Mailer);
        }

        public static BigInteger GeneratePostProduced(string zipCode, byte barCodeId, int serviceTypeId,
            int mailerId, int serialNumber)
        {
            return Generate(zipCode, barCodeId, serviceTypeId, mailerId, serialNumber, MailerType.Post);
        }

        private static BigInteger Generate(string zipCode, byte barCodeId, int serviceTypeId,
            int mailerId, int serialNumber, MailerType mailerType)
        {
            return
                EncodeMailerIdAndSerialNumber(
                    EncodeServiceTypeIdentifier(
                        EncodeBarCodeIdentifier(EncodeRoutingCode(zipCode), barCodeId),
                        serviceTypeId),
                    mailerId, serialNumber, mailerType);
        }

        public static byte[] GetBinary(BigInteger current)
        {
            var bytes = current.ToByteArray();

            var data = new byte[13];
            // ToByteArray is little-endian, so the bytes are reversed and right-aligned in 13
            // bytes, with leading zeros. A value whose array exceeds 13 bytes gives a negative
            // destination index, and Array.Copy throws.
            Array.Copy(bytes.Reverse().ToArray(), 0, data, data.Length - bytes.Length, bytes.Length);

            return data;
        }

        private static BigInteger EncodeServiceTypeIdentifier(BigInteger current, int identifier)
        {
            if (identifier > 999)
            {
                throw new ArgumentException("wrong service type identifier");
            }

            // Three digits are appended, most significant first; 261 appends 2, 6 and 1, so
            // current becomes current*1000+261.
            foreach (var digit in ByDigit(identifier, 3))
            {
                current *= 10;
                current += digit;
            }

            return current;
        }

        private static BigInteger EncodeBarCodeIdentifier(BigInteger current, byte identifier)
        {
            if (identifier > 99)
            {
                throw new ArgumentException("wrong bar code identifier");
            }

            var encoded = ByDigit(identifier, 2).ToArray();

            // The first digit uses base 10 and the second base 5, which is why the second must be
            // 0 to 4. For example, identifier 14 gives (current*10+1)*5+4.
            current *= 10;
            current += encoded[0];

            if (encoded[1] > 4)
            {
                throw new ArgumentException("wrong bar code identifier");
            }

            current *= 5;
            current += encoded[1];

            return current;
        }

        private static BigInteger EncodeRoutingCode(string zip)
        {
            if (zip.Length == 0)
            {
                return BigInteger.Zero;
            }

            // NumberStyles.None accepts only digits, so signs, spaces or separators make TryParse
            // fail.
            const NumberStyles numberStyle = NumberStyles.None;

            if (!long.TryParse(zip, numberStyle, CultureInfo.InvariantCulture, out var zipNumber))
            {
                throw new ArgumentException("wrong zip code");
            }

            // Each length gets an offset that keeps the ranges apart. "12345" gives 12346, a
            // 9-digit zip adds 100001, and an 11-digit zip adds 1000100001; an empty zip already
            // gave 0 above.
            switch (zip.Length) {
            case 5:
                return zipNumber + 1;
            case 9:
                return zipNumber + 100000 + 1;
            case 11:
                return zipNumber + 1000000000 + 100000 + 1;
            default:
                throw new ArgumentException("wrong zip code");
            }
        }

        private static BigInteger EncodeMailerIdAndSerialNumber(BigInteger current, int mailerId, int serialNumber,
            MailerType mailerType)
        {
            switch (mailerType)
            {
            case MailerType.Mailer:
                if (mailerId > 999999)
                {
                    throw new ArgumentException("wrong mailer identifier");
                }

                if (serialNumber > 999999999)
                {
                    throw new ArgumentException("wrong serial number");
                }

                // Six mailer digits are appended, then nine serial digits; the Post case splits
                // the same fifteen digits as nine and six.
                foreach (var digit in ByDigit(mailerId, 6).Concat(ByDigit(serialNumber, 9)))
                {
                    current *= 10;
                    current += digit;
                }

                break;
            case MailerType.Post:
                if (mailerId > 999999999)
                {
                    throw new ArgumentException("wrong mailer identifier");
                }

                if (serialNumber > 999999)
                {
                    throw new ArgumentException("wrong serial number");
                }

                foreach (var digit in ByDigit(mailerId, 9).Concat(ByDigit(serialNumber, 6)))
                {
                    current *= 10;
                    current += digit;
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(mailerType), mailerType, null);
            }

            return current;
        }

        private static IEnumerable<byte> ByDigit(int value, byte count)
        { // bigendian by a decimal digit
            // ByDigitFromEnd yields the lowest count digits, lowest first, so 261 with count 3
            // gives 1, 6, 2, reversed here to 2, 6, 1. Digits beyond count are dropped, so callers
            // check the upper bound first.
            return ByDigitFromEnd(value, count).Reverse();
        }

        private static IEnumerable<byte> ByDigitFromEnd(int value, byte count)
        {
            for (var i = count; i > 0; i--)
            {
                yield return (byte)(value % 10);
                value /= 10;
            }
        }
    }
}
