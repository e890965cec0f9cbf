/*
 * Fills one data record for a label set on behalf of COM clients, forwarding each call to a
 * framework record builder. Text, markup and image URIs pass straight through, while COM styled
 * text and Base64 image data are first turned into the framework's own types.
 */
using System;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [Guid("21C21F28-6EEE-422e-A75F-5AA6D0B80344")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class LabelRecordBuilder : ILabelRecordBuilder
    {
        private readonly DYMO.Label.Framework.ILabelRecordBuilder _builder;

        internal LabelRecordBuilder(DYMO.Label.Framework.ILabelRecordBuilder builder)
        {
            _builder = builder;
        }

        public void AddText(string objectName, string text)
        {
            _builder.AddText(objectName, text);
        }

        public void AddTextMarkup(string objectName, string textMarkup)
        {
            _builder.AddTextMarkup(objectName, textMarkup);
        }

        public void AddStyledText(string objectName, IStyledText styledText)
        {
            // StyledText.ToStyledText copies the COM blocks into a new framework styled text,
            // since the framework builder does not take the COM type.
            _builder.AddStyledText(objectName, StyledText.ToStyledText(styledText));
        }

        public void AddImage(string objectName, string imageUri)
        {
            _builder.AddImage(objectName, imageUri);
        }

        public void AddImagePngBase64(string objectName, string base64Image)
        {
            // Decodes the Base64 string to bytes and wraps them in a MemoryStream for the stream
            // overload of AddImage; every 4 Base64 characters give up to 3 bytes, so 8 characters
            // give up to 6. Malformed input throws FormatException and null throws
            // ArgumentNullException before AddImage runs.
            _builder.AddImage(objectName, new System.IO.MemoryStream(Convert.FromBase64String(base64Image)));
        }
    }
}
