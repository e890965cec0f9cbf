using System;
using System.Collections.ObjectModel;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Kinds of QR code content, in the order of QrCodeDataItemCollection.
    /// </summary>
    public enum QrCodeDataType
    {
        Text,
        PhoneNumber,
        EMail,
        SmsTextMessage,
        VCard,
        WebPage,
    }

    /// <summary>
    /// The QR code content prefixes and the tests that tell the kind of a QR code text by its prefix.
    /// </summary>
    public static class QrBarcodeDataType
    {
        public const string UrlPrefix = "URL:";
        public const string EmailPrefix = "MATMSG:";
        public const string SmsDataPrefix = "SMSTO:";
        public const string TelephoneNumberPrefix = "TEL:";
        public static readonly string VCardPrefix = "BEGIN:VCARD" + Environment.NewLine;
        public const string VCardSuffix = "END:VCARD";
        private const string TelephoneCharacters = "0123456789+-() .";

        public static bool IsUrlText(string text) { return HasPrefix(text, UrlPrefix); }
        public static bool IsEmailText(string text) { return HasPrefix(text, EmailPrefix); }
        public static bool IsSmsText(string text) { return HasPrefix(text, SmsDataPrefix); }
        public static bool IsTelephoneText(string text) { return HasPrefix(text, TelephoneNumberPrefix); }
        public static bool IsVCardText(string text) { return HasPrefix(text, VCardPrefix); }

        /// <summary>
        /// Plain text: a QR code text of none of the other kinds.
        /// </summary>
        public static bool IsQrCodeDataText(string text)
        {
            return !IsUrlText(text) && !IsEmailText(text) && !IsSmsText(text) && !IsTelephoneText(text) && !IsVCardText(text);
        }

        public static bool IsTelephoneContentValid(string telephone)
        {
            foreach (char c in telephone ?? string.Empty)
                if (TelephoneCharacters.IndexOf(c) < 0)
                    return false;
            return true;
        }

        private static bool HasPrefix(string text, string prefix)
        {
            return text != null && text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// An entry of the QR content kind combo.
    /// </summary>
    public class QrCodeDataItem
    {
        private readonly string _name;

        public QrCodeDataItem(QrCodeDataType type, string name)
        {
            BarcodeType = type;
            _name = name;
        }

        public QrCodeDataType BarcodeType { get; private set; }

        public override string ToString()
        {
            return _name;
        }
    }

    /// <summary>
    /// The QR content kinds; BarcodePropertyPageQRData selects them by index.
    /// </summary>
    public class QrCodeDataItemCollection : ObservableCollection<QrCodeDataItem>
    {
        public QrCodeDataItemCollection()
        {
            Add(new QrCodeDataItem(QrCodeDataType.Text, "Text"));
            Add(new QrCodeDataItem(QrCodeDataType.PhoneNumber, "Phone number"));
            Add(new QrCodeDataItem(QrCodeDataType.EMail, "E-mail"));
            Add(new QrCodeDataItem(QrCodeDataType.SmsTextMessage, "SMS text message"));
            Add(new QrCodeDataItem(QrCodeDataType.VCard, "Contact (vCard)"));
            Add(new QrCodeDataItem(QrCodeDataType.WebPage, "Web page"));
        }
    }
}
