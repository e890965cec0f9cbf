using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace DYMO.CALROREX.Runtime
{
    public class XmlImage : IXmlSerializable
    {
        #region Properties

        public BitmapSource Source { get; set; }

        #endregion

        #region IXmlSerializable implementation

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects a single element whose text is base64 image data; the reader ends up after the
        /// end element.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();

            var array = Convert.FromBase64String(reader.ReadString());
            var mstrm = new MemoryStream(array);

            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = mstrm;
            bitmapImage.EndInit();
            // Freezing makes the decoded image usable from threads other than the one that loaded
            // it.
            bitmapImage.Freeze();
            Source = bitmapImage;

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the base64 text; the serializer writes the surrounding element. Source must
        /// be set.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // Create a MemoryStream to hold the bitmap data.
            var bitmapData = string.Empty;
            var png = new PngBitmapEncoder();
            png.Frames.Add(BitmapFrame.Create(Source));

            // Write the bitmap data to the MemoryStream.
            using (var mstrm = new MemoryStream())
            {
                // Save
                png.Save(mstrm);
                // GetBuffer returns the whole internal buffer, which can be longer than the
                // written PNG data, so only the written length is encoded.
                bitmapData = Convert.ToBase64String(mstrm.GetBuffer(), 0, (int)mstrm.Length);
                mstrm.Close();
            }

            // Write contents
            writer.WriteString(bitmapData);
        }

        #endregion
    }
}
