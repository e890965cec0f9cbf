using System;
using DYMO.CALROREX;
using Xunit;

namespace Tests._009
{
    public class ObjectPropertiesTests
    {
        // The QR code page picks its content page (text, phone, e-mail, SMS, vCard, web page) from the
        // barcode text; a vCard holding e-mail and URL lines stays a vCard.
        [Fact]
        public void QrCodeTextKindIsToldByItsPrefix()
        {
            string nl = Environment.NewLine;
            string vCard = QrBarcodeDataType.VCardPrefix + "N:Ann;Lee" + nl + "EMAIL:a@b.cc" + nl + QrBarcodeDataType.UrlPrefix + "x.com" + nl + QrBarcodeDataType.VCardSuffix;

            Assert.True(QrBarcodeDataType.IsVCardText(vCard));
            Assert.False(QrBarcodeDataType.IsEmailText(vCard) || QrBarcodeDataType.IsUrlText(vCard) || QrBarcodeDataType.IsQrCodeDataText(vCard));
            Assert.True(QrBarcodeDataType.IsEmailText(QrBarcodeDataType.EmailPrefix + "TO:a@b.cc;SUB:hi;;"));
            Assert.True(QrBarcodeDataType.IsSmsText(QrBarcodeDataType.SmsDataPrefix.ToLower() + "555:hi"));
            Assert.True(QrBarcodeDataType.IsTelephoneText(QrBarcodeDataType.TelephoneNumberPrefix + "555"));
            Assert.True(QrBarcodeDataType.IsQrCodeDataText("hello"));
            Assert.True(QrBarcodeDataType.IsTelephoneContentValid("+1 (555) 123-4567"));
            Assert.False(QrBarcodeDataType.IsTelephoneContentValid("555-CALL"));
        }
    }
}
