/*
 * Converts a nested TDictionary into a property-list XML document and reads such documents back.
 * Writing builds a plist root with a version attribute and a property-list DOCTYPE. It then maps
 * each value recursively to a string, integer, real, true, false, dict or array element; the three
 * WritePropertyList overloads differ only in where the document goes. Reading requires a plist
 * root whose first child is a dict and walks it recursively into new TDictionary and TArray
 * objects. Both directions share one number format whose decimal separator is a period, so the
 * written text does not follow the current culture's separator.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace DYMO.Common
{
    public class XmlSerializer
    {
        /// <summary>
        /// Element names of the format; reading compares node names to these exactly, so case
        /// matters.
        /// </summary>
        private const string PlistID = "plist";
        private const string DictID = "dict";
        private const string ArrayID = "array";
        private const string IntID = "integer";
        private const string RealID = "real";
        private const string BoolTrueID = "true";
        private const string BoolFalseID = "false";
        private const string StringID = "string";
        private const string KeyID = "key";

        public static NumberFormatInfo XmlNumberFormatInfo { get { return ni; } }
        /// <summary>
        /// Set once in the static constructor and shared by the writer, the reader and
        /// XmlUtils.XmlToDouble.
        /// </summary>
        private static NumberFormatInfo ni;

        static XmlSerializer()
        {
            // Clone gives a writable copy, so changing the separator leaves the culture itself
            // untouched; the culture's other settings are captured when the type first initializes
            // and do not follow later culture changes.
            ni = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            ni.NumberDecimalSeparator = ".";
        }

        public void WritePropertyList(TDictionary dict, string path)
        {
            XmlDocument xmlDoc = this.CreateXmlDocForWrite(dict);
            Tools.SaveXmlDocument(xmlDoc, path, Encoding.UTF8);
        }

        public void WritePropertyList(TDictionary dict, Stream stream)
        {
            XmlDocument xmlDoc = this.CreateXmlDocForWrite(dict);
            xmlDoc.Save(stream);
        }

        public void WritePropertyList(TDictionary dict, StringBuilder builder)
        {
            XmlDocument xmlDoc = this.CreateXmlDocForWrite(dict);
            // Disposing the writer flushes the XML into builder, so builder holds the full text
            // only after the using block ends.
            using (XmlWriter xw = XmlWriter.Create(builder))
            {
                xmlDoc.Save(xw);
            }
        }

        private XmlDocument CreateXmlDocForWrite(TDictionary dict)
        {
            XmlDocument doc = new XmlDocument();
            // Creates a DOCTYPE with a public identifier and no system identifier, appended before
            // the root element so that it precedes it.
            XmlDocumentType dtd = doc.CreateDocumentType(PlistID, "-//Apple Computer//DTD PLIST 1.0//EN", null, null);
            doc.AppendChild(dtd);

            XmlElement plistElement = doc.CreateElement(PlistID);
            plistElement.SetAttribute("version", "1.0");
            doc.AppendChild(plistElement);
            // DocumentElement is plistElement at this point, so the top-level dict lands directly
            // inside plist, where ReadDoc looks for it.
            WriteDict(dict, doc, doc.DocumentElement);

            return doc;
        }

        private void WriteDict(TDictionary dict, XmlDocument doc, XmlElement rootElement)
        {
            XmlElement dictElement = doc.CreateElement(DictID);
            rootElement.AppendChild(dictElement);

            XmlElement keyElement;
            // An entry with a null value is skipped together with its key, so it is absent after
            // reading back; every written key is followed at once by its value, which ReadDict
            // relies on to pair them by position.
            foreach (KeyValuePair<string, object> kvp in dict)
            {
                if (kvp.Value != null)
                {
                    keyElement = doc.CreateElement(KeyID);
                    keyElement.InnerText = kvp.Key;
                    dictElement.AppendChild(keyElement);

                    WriteObject(kvp.Value, doc, dictElement);
                }
            }
        }

        private void WriteArray(TArray array, XmlDocument doc, XmlElement rootElement)
        {
            XmlElement arrayElement = doc.CreateElement(ArrayID);
            rootElement.AppendChild(arrayElement);
            // Null elements are dropped and later items move up; an array of a, null, b is written
            // and read back as two items.
            foreach (object element in array)
            {
                if (element != null)
                {
                    WriteObject(element, doc, arrayElement);
                }
            }
        }

        /// <summary>
        /// A boxed value matches only its own type here, so a long or decimal is not taken as int
        /// or double and reaches the exception. The value is never null, because both callers skip
        /// nulls.
        /// </summary>
        private void WriteObject(object value, XmlDocument doc, XmlElement rootElement)
        {
            XmlElement element;
            if (value is string)
            {
                element = doc.CreateElement(StringID);
                element.InnerText = (string)value;
                rootElement.AppendChild(element);
            }
            else if (value is int)
            {
                element = doc.CreateElement(IntID);
                element.InnerText = ((int)value).ToString(ni);
                rootElement.AppendChild(element);
            }
            else if (value is float)
            {
                element = doc.CreateElement(RealID);
                // float and double both become real elements, and ReadObject parses real as
                // double, so a float comes back as a double.
                element.InnerText = ((float)value).ToString(ni);
                rootElement.AppendChild(element);
            }
            else if (value is double)
            {
                element = doc.CreateElement(RealID);
                element.InnerText = ((double)value).ToString(ni);
                rootElement.AppendChild(element);
            }
            else if (value is bool)
            {
                // Booleans carry no text; the element name alone holds the value.
                if ((bool)value == false) element = doc.CreateElement(BoolFalseID);
                else element = doc.CreateElement(BoolTrueID);
                rootElement.AppendChild(element);
            }
            else if (value is char)
            {
                element = doc.CreateElement(IntID);
                // A char is stored as its UTF-16 code, so 'A' becomes an integer element holding
                // 65 and reads back as the int 65, not as a char.
                element.InnerText = ((int)(char)value).ToString(ni);
                rootElement.AppendChild(element);
            }
            else if (value is TDictionary)
            {
                this.WriteDict(value as TDictionary, doc, rootElement);
            }
            else if (value is TArray)
            {
                this.WriteArray(value as TArray, doc, rootElement);
            }
            else
            {
                throw new InvalidDataException(value.GetType().ToString() + " is unsupported for DYMO.Xml.XmlSerializer");
            }
        }

        public TDictionary ReadPropertyList(string path)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops Load from fetching external DTDs or entities that the document
            // refers to.
            doc.XmlResolver = null;
            doc.Load(path);
            return this.ReadDoc(doc);
        }

        public TDictionary ReadPropertyListFromString(string value)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(value);
            return this.ReadDoc(doc);
        }

        public TDictionary ReadPropertyListFromString(StringBuilder builder)
        {
            return this.ReadPropertyListFromString(builder.ToString());
        }

        public TDictionary ReadPropertyList(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stream);
            return this.ReadDoc(doc);
        }

        private TDictionary ReadDoc(XmlDocument doc)
        {
            // Only the first child of plist is read; anything after that dict is ignored.
            if (doc.DocumentElement.Name != PlistID) throw new InvalidDataException("not a plist");
            if (doc.DocumentElement.FirstChild.Name != DictID) throw new InvalidDataException("not a dict");

            TDictionary dict = new TDictionary();
            this.ReadDict(dict, doc.DocumentElement.FirstChild);
            return dict;
        }

        private void ReadDict(TDictionary dict, XmlNode rootElement)
        {
            // Children must alternate key and value; an odd count, such as key, string, key, means
            // the last key has no value.
            if (rootElement.ChildNodes.Count % 2 == 1) throw new InvalidDataException("missed a value for the last key");
            for (int i = 0; i < rootElement.ChildNodes.Count; i += 2)
            {
                // Only the key position is checked by name here; ReadObject checks the value
                // node's name.
                if (rootElement.ChildNodes[i].Name != KeyID) throw new InvalidDataException("not a 'key' tag");

                object obj = this.ReadObject(rootElement.ChildNodes[i + 1]);
                dict.Add(rootElement.ChildNodes[i].InnerText, obj);
            }
        }

        private void ReadArray(TArray array, XmlNode rootElement)
        {
            foreach (XmlNode node in rootElement.ChildNodes)
            {
                // Items are added in document order, so array indices follow the order of the
                // value elements.
                array.Add(this.ReadObject(node));
            }
        }

        private object ReadObject(XmlNode rootElement)
        {
            // Integer text is parsed as int, so out-of-range text such as 3000000000 throws
            // OverflowException; real text always comes back as double.
            if (rootElement.Name == StringID) return rootElement.InnerText;
            else if (rootElement.Name == IntID) return int.Parse(rootElement.InnerText, ni);
            else if (rootElement.Name == RealID) return double.Parse(rootElement.InnerText, ni);
            else if (rootElement.Name == BoolFalseID) return false;
            else if (rootElement.Name == BoolTrueID) return true;
            else if (rootElement.Name == DictID)
            {
                TDictionary d = new TDictionary();
                this.ReadDict(d, rootElement);
                return d;
            }
            else if (rootElement.Name == ArrayID)
            {
                TArray a = new TArray();
                this.ReadArray(a, rootElement);
                return a;
            }

            // An unknown element name is not skipped, so a single unsupported value fails the
            // whole read.
            throw new InvalidDataException(rootElement.Name + " is unsupported for DYMO.Xml.XmlSerializer");
        }
    }
}
