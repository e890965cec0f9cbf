/*
 * Builds and reads label-set XML. LabelSetBuilder keeps one XmlDocument whose root is LabelSet.
 * Each AddRecord call appends a LabelRecord element and returns a builder bound to it; that
 * builder's methods append one ObjectData per call, carrying a Name attribute and a single content
 * element. LabelSetLoader parses such XML back into one TextRecord per LabelRecord. It turns
 * TextMarkup content into parsed text data and any other content into plain text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DYMO.CALROREX.Runtime;

namespace DYMO.Label.Framework
{
    /// <summary>
    /// Builds the XML of a label set: one LabelRecord per printed label, one ObjectData per object
    /// whose content the record replaces, for example
    /// &lt;LabelSet&gt;&lt;LabelRecord&gt;&lt;ObjectData Name="Text1"&gt;&lt;Text&gt;Hello&lt;/Text&gt;&lt;/ObjectData&gt;&lt;/LabelRecord&gt;&lt;/LabelSet&gt;.
    /// The content is a Text, a TextMarkup or an Image (PNG in Base64) element.
    /// </summary>
    public class LabelSetBuilder
    {
        private readonly XmlDocument _doc;

        public LabelSetBuilder()
        {
            _doc = new XmlDocument();
            _doc.AppendChild(_doc.CreateElement("LabelSet"));
        }

        public ILabelRecordBuilder AddRecord()
        {
            // The LabelRecord is appended to the root before its builder is returned, so records
            // keep the order of AddRecord calls, and content added later through an earlier
            // builder still lands in that record.
            return new LabelRecordBuilder((XmlElement)_doc.DocumentElement.AppendChild(_doc.CreateElement("LabelRecord")));
        }

        public string Xml
        {
            // Serializes everything added so far; the builder stays usable afterwards.
            get { return _doc.OuterXml; }
        }

        private class LabelRecordBuilder : ILabelRecordBuilder
        {
            private readonly XmlElement _record;

            internal LabelRecordBuilder(XmlElement record)
            {
                _record = record;
            }

            /// <summary>
            /// Nothing checks for duplicates, so two calls with the same object name give two
            /// ObjectData elements, and the loader passes both to record.Add.
            /// </summary>
            private XmlElement AddObjectData(string objectName, string contentName)
            {
                var objectData = _record.OwnerDocument.CreateElement("ObjectData");
                objectData.SetAttribute("Name", objectName);
                _record.AppendChild(objectData);
                return (XmlElement)objectData.AppendChild(_record.OwnerDocument.CreateElement(contentName));
            }

            public void AddText(string objectName, string text)
            {
                // InnerText escapes markup characters, so "a<b" is stored as "a&lt;b" and reads
                // back unchanged.
                AddObjectData(objectName, "Text").InnerText = text;
            }

            public void AddTextMarkup(string objectName, string textMarkup)
            {
                // InnerXml parses the markup as an XML fragment, so malformed markup throws
                // XmlException here.
                AddObjectData(objectName, "TextMarkup").InnerXml = textMarkup;
            }

            public void AddStyledText(string objectName, IStyledText styledText)
            {
                AddTextMarkup(objectName, StyledText.ToTextMarkup(StyledText.ToStyledText(styledText)));
            }

            public void AddImage(string objectName, string imageUri)
            {
                // The image is loaded from the URI, using Globals.WebProxy, and re-encoded as PNG
                // before Base64.
                var image = CALROREX.Runtime.ImageObject.LoadImageFromUri(imageUri, false, Globals.WebProxy);
                AddObjectData(objectName, "Image").InnerText = CALROREX.Runtime.ImageObject.EncodeAsPngBase64(image);
            }

            public void AddImage(string objectName, Stream imageData)
            {
                // The stream is copied from its current position to its end. The bytes are stored
                // as they are, with no PNG conversion, unlike the URI overload.
                var bytes = new MemoryStream();
                imageData.CopyTo(bytes);
                AddObjectData(objectName, "Image").InnerText = Convert.ToBase64String(bytes.ToArray());
            }
        }
    }

    /// <summary>
    /// Reads the label set XML that <see cref="LabelSetBuilder"/> writes into the text records that
    /// the runtime prints, one label per record.
    /// </summary>
    internal static class LabelSetLoader
    {
        internal static IEnumerable<ITextRecord> LoadXml(string labelSetXml)
        {
            // Null or empty input gives null, not an empty list.
            if (string.IsNullOrEmpty(labelSetXml))
                return null;

            var doc = new XmlDocument();
            doc.LoadXml(labelSetXml);
            var records = new List<ITextRecord>();
            foreach (XmlElement eRecord in doc.DocumentElement.GetElementsByTagName("LabelRecord"))
            {
                var record = new TextRecord();
                foreach (XmlElement eObject in eRecord.GetElementsByTagName("ObjectData"))
                {
                    // A missing first child, or one that is not an element, rejects the whole set.
                    var content = eObject.FirstChild as XmlElement;
                    if (content == null)
                        throw new XmlException(string.Format("ObjectData '{0}' has no content", eObject.GetAttribute("Name")));
                    // Only TextMarkup is parsed. Text and Image both become SimpleText of the
                    // inner text, so an image arrives as its Base64 string.
                    record.Add(eObject.GetAttribute("Name"), content.Name == "TextMarkup" ? TextMarkupData(content) : new SimpleText(content.InnerText, null));
                }
                records.Add(record);
            }
            return records;
        }

        private static IText TextMarkupData(XmlElement content)
        {
            return new TextData(TextMarkup.Parse(content.InnerXml));
        }
    }
}
