/*
 * Wraps one label object as locale-independent XML in a memory stream, together with its bounds,
 * so that binary serialization can carry it. The object field itself is not serialized; only the
 * stream and the bounds travel. After deserialization, the LabelObject getter rebuilds the object
 * from the stream on first use. Saving and loading agree on the root element's Type attribute,
 * which LabelSerializationFactory maps to and from the concrete class.
 */
using System;
using System.Globalization;
using System.IO;

using DYMO.Common;
using DYMO.CALROREX.Runtime;
using XmlComposer = DYMO.CALROREX.Runtime.XmlComposer;
using XmlRetriever = DYMO.CALROREX.Runtime.XmlRetriever;
using System.Windows;

namespace DYMO.CALROREX
{
    [Serializable]
    public class LabelObjectData
    {
        private static readonly string _typeTag = "Type";
        private static readonly string _version = "1.0";

        /// <summary>
        /// Null after deserialization, and rebuilt lazily from _objData by the LabelObject getter.
        /// </summary>
        [NonSerialized]
        private LabelObject _labelObj;

        /// <summary>
        /// Serialized XML of the label object. It is empty when the object was null.
        /// </summary>
        private MemoryStream _objData = new MemoryStream();

        /// <summary>
        /// Stays Rect.Empty until bounds are given through the constructor or Bounds.
        /// </summary>
        private Rect _objBounds = Rect.Empty;

        /// <summary>
        /// Default constructor for deserialization
        /// </summary>
        public LabelObjectData()
        {
        }

        /// <summary>
        /// Serializes at once, so later changes to labelObj are not kept unless LabelObject is set
        /// again. The cached field stays null here, so the first read builds a new copy from the
        /// stream.
        /// </summary>
        public LabelObjectData(LabelObject labelObj, Rect bounds)
        {
            _objBounds = bounds;
            SaveToStream(_objData, labelObj);
        }

        #region private methods

        /// <summary>
        /// Get format info that has '.' for a decimal separator and no group separator to save numbers 
        /// to be independent of machine locale
        /// </summary>
        private static NumberFormatInfo GetNumberFormatProviderForXmlSerialization()
        {
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
            nfi.NumberGroupSeparator = "";
            return nfi;
        }

        #endregion

        #region serialization

        private static void SaveToStream(Stream stream, LabelObject labelObj)
        {
            // Truncates first so that a shorter document leaves no old bytes behind. For a null
            // object the stream stays empty.
            stream.Flush();
            stream.SetLength(0);

            if (labelObj != null)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.PreserveWhitespace = true;

                // The root is named after this class and carries the type tag that LoadFromStream
                // uses to choose which class to create.
                System.Xml.XmlElement root = doc.CreateElement(typeof(LabelObjectData).FullName);
                root.SetAttribute(_typeTag, LabelSerializationFactory<LabelObject>.GetTagName(labelObj.GetType()));
                doc.AppendChild(root);

                XmlComposer c = new XmlComposer("", root,
                    GetNumberFormatProviderForXmlSerialization());

                labelObj.Serialize(c);

                //
                // Serialize to stream
                //
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream))
                {
                    doc.Save(writer);
                }
            }
        }

        private static LabelObject LoadFromStream(Stream stream)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, DTDs and external entities referenced by the data are not fetched.
            doc.XmlResolver = null;
            doc.PreserveWhitespace = true;
            doc.Load(stream);

            System.Xml.XmlElement root = doc.DocumentElement;
            // Reads with the fixed version held in _version.
            XmlRetriever retriever = new XmlRetriever(root, GetNumberFormatProviderForXmlSerialization(), new VersionNumber(_version));

            // The Type attribute must be present on the root; otherwise this line throws a
            // NullReferenceException.
            string typeName = retriever.Root.Attributes[_typeTag].Value;
            return LabelSerializationFactory<LabelObject>.Create(typeName, retriever);
        }

        #endregion

        public LabelObject LabelObject
        {
            get
            {
                if (_labelObj == null)
                {
                    // Rewinds first because saving leaves the position at the end of the stream.
                    _objData.Seek(0, SeekOrigin.Begin);
                    _labelObj = LoadFromStream(_objData);
                }
                return _labelObj;
            }
            set
            {
                // Setting null clears the cache and empties the stream, and a later read then
                // fails when it parses the empty stream.
                _labelObj = value;
                SaveToStream(_objData, value);
            }
        }

        public Rect Bounds
        {
            get { return _objBounds; }
            set { _objBounds = value; }
        }
    }
}
