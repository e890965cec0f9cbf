using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX.Runtime.TS
{
    /// <summary>
    /// Clip art of a 500TS template: either a symbol of the device's symbol font, given by its
    /// character, or an image with the name of its file.
    /// </summary>
    public class TsClipartObject : ITsObject
    {
        private string _symbolUnicode;
        private BitmapSource _image;
        private string _imageFilename;

        public TsClipartObject(string symbolUnicode)
        {
            _symbolUnicode = symbolUnicode;
        }

        public TsClipartObject(BitmapSource image, string imageFilename)
        {
            _image = image;
            _imageFilename = imageFilename;
        }

        public BitmapSource ImageSource
        {
            get { return _image; }
        }

        public bool IsSymbol
        {
            get { return _symbolUnicode != null; }
        }

        public bool IsImage
        {
            get { return _symbolUnicode == null; }
        }

        public string SymbolUnicode
        {
            get { return _symbolUnicode; }
        }

        public string ImageFilename
        {
            get { return _imageFilename; }
        }

        #region ITsObject Members

        /// <summary>
        /// A symbol becomes a text object in the symbol font, an image an image object.
        /// </summary>
        public LabelObject GetRuntimeObject()
        {
            if (IsSymbol)
                return new TextObject("", new StyledText(_symbolUnicode,
                    new TextStyle(new FontInfo(Consts.ClipartSymbolFont, Consts.ClipartSymbolSizePts, FontInfo.Style.None), Colors.Black)));
            return new ImageObject("", _image);
        }

        /// <summary>
        /// Appends the symbol's code, or the image's file name, under node.
        /// </summary>
        public void WriteTsFormat(XmlNode node)
        {
            XmlElement element = node.OwnerDocument.CreateElement(IsSymbol ? Consts.ClipartCodeTag : Consts.ClipartFilenameTag);
            element.InnerText = IsSymbol ? _symbolUnicode : _imageFilename;
            node.AppendChild(element);
        }

        /// <summary>
        /// A code element makes the clip art a symbol; otherwise the file name is read and the
        /// image is left to the caller, who holds the file.
        /// </summary>
        public void ReadTsFormat(XmlNode node)
        {
            XmlNode codeNode = node.SelectSingleNode(Consts.ClipartCodeTag);
            if (codeNode != null)
            {
                _symbolUnicode = codeNode.InnerText;
                _image = null;
                _imageFilename = null;
            }
            else
            {
                _symbolUnicode = null;
                _imageFilename = node.SelectSingleNode(Consts.ClipartFilenameTag).InnerText;
            }
        }

        #endregion
    }
}
