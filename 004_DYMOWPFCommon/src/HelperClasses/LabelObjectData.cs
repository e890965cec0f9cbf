/*
 * Packs label objects, data mappings and styled text into XML held in MemoryStreams, so the
 * containers can be binary-serialized and rebuilt later. Each public property caches the live
 * object in a NonSerialized field. The setter stores the object and rewrites its stream; the
 * getter rebuilds from the stream when the cache is null, as it is after deserialization.
 * LabelObjectData writes label objects through XmlComposer with a type tag that
 * LabelSerializationFactory reads back. It round-trips mappings with XMLSerializationHelpers,
 * replacing all-space text with a placeholder on save and restoring it on load. The list classes
 * collect these items and expose a format name equal to their full type name.
 */
using System;
using System.IO;
using System.Linq;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using System.Windows;
using System.Xml;
using System.Globalization;
using DYMO.WPFCommon.DataSourceClasses;
using LocalizationResources = DYMO.WPFCommon.Resources.LocalizationResources;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using XmlRetriever = DYMO.CALROREX.Runtime.XmlRetriever;
using XmlComposer = DYMO.CALROREX.Runtime.XmlComposer;

namespace DYMO.WPFCommon.HelperClasses
{
    [Serializable]
    public class LabelObjectData
    {
        /// <summary>
        /// This is a cache only. It is not serialized, so after deserialization it is null and the
        /// LabelObject getter rebuilds it from _objData.
        /// </summary>
        [NonSerialized]
        private LabelObject _labelObj;

        [NonSerialized]
        private DataMapping _dataOMapping;

        /// <summary>
        /// These two streams hold the XML of the label object and of the data mapping, and they are
        /// what carries the data through serialization. An empty stream means nothing is stored.
        /// </summary>
        private MemoryStream _objData = new MemoryStream();
        private MemoryStream _mapData = new MemoryStream();

        /// <summary>
        /// Bounds stay Rect.Empty when the parameterless constructor is used.
        /// </summary>
        private Rect _objBounds = Rect.Empty;

        public LabelObjectData()
        {
        }

        /// <summary>
        /// Only the streams are filled here and the caches stay null. The first property read
        /// therefore parses the XML into new instances rather than returning the objects passed in.
        /// </summary>
        public LabelObjectData(LabelObject labelObj, Rect bounds, DataMapping dMapping)
        {
            _objBounds = bounds;

            SaveToStream(_objData, labelObj);
            // A null mapping leaves _mapData empty, so Mapping later returns null.
            if (dMapping != null)
            {
                SaveToStream(_mapData, dMapping);
            }
        }

        public LabelObjectData(LabelObject labelObj, Rect bounds)
        {
            _objBounds = bounds;

            SaveToStream(_objData, labelObj);
        }        

        //use only for xml serialization !!!!
        private static NumberFormatInfo GetNumberFormatProviderForXmlSerialization()
        {
            // A fixed "." decimal separator and no group separator make the numbers independent of
            // the current culture. For example, 1234.5 is written as 1234.5 and not as 1.234,5
            // under a German culture.
            NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
            numberFormatInfo.NumberDecimalSeparator = ".";
            numberFormatInfo.NumberGroupSeparator = "";

            return numberFormatInfo;
        }

        /// <summary>
        /// _typeTag is the root attribute that names the object's type. _version is the version
        /// handed to XmlRetriever when reading.
        /// </summary>
        private static readonly string _typeTag = "Type";
        private static readonly string _version = "1.0";

        private static void SaveToStream(Stream stream, LabelObject labelObj)
        {
            // The stream is emptied first so a second save replaces the existing data.
            stream.SetLength(0);

            // A null object leaves the stream empty, and LoadFromStream reads that back as null.
            if (labelObj != null)
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.PreserveWhitespace = true;
                // The root element is named after this class and carries the factory tag for the
                // runtime type. It receives the object's serialized content as children.
                XmlElement root = xdoc.CreateElement(typeof(LabelObjectData).FullName);
                root.SetAttribute(_typeTag, LabelSerializationFactory<LabelObject>.GetTagName(labelObj.GetType()));
                //store pen pattern and color for shape objects
                if (labelObj is ShapeObject)
                {
                    // LoadFromStream restores these two attributes itself after the factory has
                    // created the object. The Stroke text must parse back as a
                    // ShapeStrokeDashPattern name, and ShapeColors must be readable by
                    // ColorConverter.
                    root.SetAttribute("Stroke", ((ShapeObject)labelObj).DashPenPattern.ToString());
                    root.SetAttribute("ShapeColors", ((ShapeObject)labelObj).ShapeColors.ToString());
                }

                xdoc.AppendChild(root);
                XmlComposer composer = new XmlComposer("", root, GetNumberFormatProviderForXmlSerialization());
                labelObj.Serialize(composer);

                // Disposing the writer flushes the XML into the stream. XmlWriter.Create does not
                // close its output by default, so the MemoryStream stays usable.
                XmlWriter xmlWriter = XmlWriter.Create(stream);
                using (xmlWriter)
                {
                    xdoc.Save(xmlWriter);
                }
            }
        }

        private static void SaveToStream(Stream stream, DataMapping mapping)
        {
            // Any exception is caught and discarded, so a failed save never reaches the caller.
            try
            {
                stream.SetLength(0);

                if (mapping != null)
                {
                    XmlWriter xmlWriter = XmlWriter.Create(stream);

                    // A copy is serialized rather than the caller's mapping, so the placeholder
                    // substitution never alters the original. Only field, text and new-line items
                    // are carried over; items of any other type are dropped.
                    var _mapping = new DataMapping();
                    foreach (DataMappingItem item in mapping.Items)
                    {
                        if (item is DataMappingFieldItem)
                            _mapping.Items.Add(item);
                        if (item is DataMappingTextItem)
                        {
                            if (((DataMappingTextItem)item).Text.StyledText != null)
                            {
                                // Only the first styled run is examined. The item counts as blank
                                // when that run consists only of spaces, which includes an empty
                                // run.
                                var ase = ((DataMappingTextItem)item).Text.StyledText.First();
                                int emptySpaceCount = ase.String.Count(x => x == ' ');
                                string _text = string.Empty;
                                // Example: a run of three spaces becomes three copies of
                                // EmptyTextString with the run's attributes, and
                                // LoadMappingFromStream turns them back into spaces. The new item
                                // holds only this first run.
                                if (emptySpaceCount == ase.String.Length)
                                {
                                    for (int i = 0; i < emptySpaceCount; i++)
                                    {
                                        _text += LocalizationResources.TextFormattingBar.EmptyTextString;
                                    }
                                    var newMappingItem = new DataMappingTextItem(new TextData(new StyledText(_text, ase.Attributes)));
                                    _mapping.Items.Add(newMappingItem);
                                }
                                else
                                {
                                    _mapping.Items.Add(item);
                                }
                            }
                            else
                            {
                                _mapping.Items.Add(item);                               
                            }
                        }
                        if (item is DataMappingNewLineItem)
                            _mapping.Items.Add(item);
                    }

                    XMLSerializationHelpers.Serialize(xmlWriter, _mapping);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Callers rewind the stream before calling this. It builds a new LabelObject from the XML
        /// written by SaveToStream(Stream, LabelObject).
        /// </summary>
        private static LabelObject LoadFromStream(Stream stream)
        {
            // An empty stream means no object was stored, e.g. after setting null, and yields null.
            if (stream.Length == 0)
                return null;

            // With XmlResolver set to null, external references in the XML are not resolved.
            // Whitespace is preserved to match SaveToStream.
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            xdoc.PreserveWhitespace = true;
            xdoc.Load(stream);

            XmlElement root = xdoc.DocumentElement;
            XmlRetriever retriever = new XmlRetriever(root, GetNumberFormatProviderForXmlSerialization(), new VersionNumber(_version));

            // The Type attribute chooses the concrete class through LabelSerializationFactory, and
            // the retriever hands the element's content to that new object.
            string name = retriever.Root.Attributes[_typeTag].Value;
            LabelObject obj = LabelSerializationFactory<LabelObject>.Create(name, retriever);
            // Enum.Parse throws if the Stroke attribute is missing or is not a
            // ShapeStrokeDashPattern name.
            if (obj is ShapeObject)
            {
                //restore pen pattern and color
                ((ShapeObject)obj).DashPenPattern = (ShapeStrokeDashPattern)Enum.Parse(typeof(ShapeStrokeDashPattern), root.GetAttribute("Stroke"));
                ((ShapeObject)obj).ShapeColors = (Color)ColorConverter.ConvertFromString(root.GetAttribute("ShapeColors"));
            }
            return obj;
        }

        private static DataMapping LoadMappingFromStream(Stream stream)
        {
            // Reverses the placeholder substitution done by SaveToStream(Stream, DataMapping). An
            // empty stream yields null.
            DataMapping _data = null;


            if (stream.Length > 0)
            {
                _data = XMLSerializationHelpers.Deserialize<DataMapping>(stream);
            }

            if (_data != null)
            {
                var _mapping = new DataMapping();
                foreach (DataMappingItem item in _data.Items)
                {
                    if (item is DataMappingFieldItem)
                        _mapping.Items.Add(item);
                    if (item is DataMappingTextItem)
                    {
                        if (((DataMappingTextItem)item).Text.StyledText != null)
                        {
                            var ase = ((DataMappingTextItem)item).Text.StyledText.First();
                            // EmptyTextString is used as a regular-expression pattern. The run
                            // counts as placeholders only when the matches add up to its whole
                            // length. For example, with a placeholder of length L, three matches
                            // in a run of length 3L give three spaces.
                            var emptySpaceCount = Regex.Matches(ase.String, DYMO.WPFCommon.Resources.LocalizationResources.TextFormattingBar.EmptyTextString).Count;
                            string _text = string.Empty;
                            if (emptySpaceCount * LocalizationResources.TextFormattingBar.EmptyTextString.Length == ase.String.Length)
                            {
                                for (int i = 0; i < emptySpaceCount; i++)
                                {
                                    _text += " ";
                                }
                                var newMappingItem = new DataMappingTextItem(new TextData(new StyledText(_text, ase.Attributes)));
                                _mapping.Items.Add(newMappingItem);
                            }
                            else
                            {
                                _mapping.Items.Add(item);
                            }
                        }
                        else
                        {
                            _mapping.Items.Add(item);
                        }
                    }
                    if (item is DataMappingNewLineItem)
                        _mapping.Items.Add(item);
                }  
                // As on save, only field, text and new-line items are copied into the result.
                return _mapping;
            }

            return _data;
        }

        public LabelObject LabelObject
        {
            get
            {
                if (_labelObj == null)
                {
                    // Rewinding first lets each rebuild read from the start, wherever an earlier
                    // read left the position.
                    _objData.Seek(0, SeekOrigin.Begin);
                    _labelObj = LoadFromStream(_objData);
                }

                return _labelObj;
            }
            set
            {
                // The cache and the stream are updated together, so serialization and later reads
                // see the same object. Setting null empties the stream.
                _labelObj = value;
                SaveToStream(_objData, value);
            }
        }

        public Rect Bounds
        {
            get { return _objBounds; }
            set { _objBounds = value; }
        }

        public DataMapping Mapping
        {
            get
            {
                if (_dataOMapping == null)
                {
                    _mapData.Seek(0, SeekOrigin.Begin);
                    _dataOMapping = LoadMappingFromStream(_mapData);
                }

                return _dataOMapping;
            }
            set
            {
                // The stream holds the placeholder copy, not the object set here. A deserialized
                // instance therefore returns a new mapping with the spaces restored.
                _dataOMapping = value;
                SaveToStream(_mapData, value);
            }
        }
    }


    [Serializable]
    public class LabelObjectDataList : System.Collections.Generic.List<LabelObjectData>
    {
        /// <summary>
        /// Identifier for this list type, equal to the class's full name.
        /// </summary>
        private static string _format = typeof(LabelObjectDataList).FullName;
        public static string Format
        {
            get { return _format; }
        }
    }

    /// <summary>
    /// Follows the LabelObjectData pattern for a StyledText and a single field mapping, serialized
    /// by XMLSerializationHelpers with no substitution. Each constructor fills only one of the two
    /// streams.
    /// </summary>
    [Serializable]
    public class LabelContentData
    {
        [NonSerialized]
        private StyledText _labelCont;

        [NonSerialized]
        private DataMappingFieldItem _dataOMapping;

        private MemoryStream _objCont = new MemoryStream();

        private MemoryStream _mapData = new MemoryStream();

        public LabelContentData()
        {
        }

        public LabelContentData(StyledText styleText)
        {
            SaveToStream(_objCont, styleText);
        }

        public LabelContentData(DataMappingFieldItem dMapping)
        {
            SaveToStream(_mapData, dMapping);
        }

        //use only for xml serialization !!!!
        private static NumberFormatInfo GetNumberFormatProviderForXmlSerialization()
        {
            NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
            numberFormatInfo.NumberDecimalSeparator = ".";
            numberFormatInfo.NumberGroupSeparator = "";

            return numberFormatInfo;
        }

        private static void SaveToStream(Stream stream, StyledText styleText)
        {
            // Same replace-on-reuse behaviour as LabelObjectData.SaveToStream.
            stream.SetLength(0);

            if (styleText != null)
            {
                XmlWriter xmlWriter = XmlWriter.Create(stream);
                XMLSerializationHelpers.Serialize(xmlWriter, styleText);
            }
        }

        private static void SaveToStream(Stream stream, DataMappingFieldItem mapping)
        {
            stream.SetLength(0);

            if (mapping != null)
            {
                XmlWriter xmlWriter = XmlWriter.Create(stream);
                XMLSerializationHelpers.Serialize(xmlWriter, mapping);
            }
        }

        private static StyledText LoadFromStream(Stream stream)
        {
            StyledText _data = null;


            // Nothing stored gives null, so StyleText is null for an instance built from a mapping
            // alone.
            if (stream.Length > 0)
            {
                _data = XMLSerializationHelpers.Deserialize<StyledText>(stream);
            }

            return _data;
        }

        private static DataMappingFieldItem LoadMappingFromStream(Stream stream)
        {
            DataMappingFieldItem _data = null;


            if (stream.Length > 0)
            {
                _data = XMLSerializationHelpers.Deserialize<DataMappingFieldItem>(stream);
            }

            return _data;
        }

        public StyledText StyleText
        {
            get
            {
                if (_labelCont == null)
                {
                    _objCont.Seek(0, SeekOrigin.Begin);
                    _labelCont = LoadFromStream(_objCont);
                }

                return _labelCont;
            }
            set
            {
                _labelCont = value;
                SaveToStream(_objCont, value);
            }
        }

        public DataMappingFieldItem Mapping
        {
            get
            {
                if (_dataOMapping == null)
                {
                    _mapData.Seek(0, SeekOrigin.Begin);
                    _dataOMapping = LoadMappingFromStream(_mapData);
                }

                return _dataOMapping;
            }
            set
            {
                _dataOMapping = value;
                SaveToStream(_mapData, value);
            }
        }
    }

    [Serializable]
    public class LabelContentDataList : System.Collections.Generic.List<LabelContentData>
    {
        public LabelContentDataList() { }

        private static string _format = typeof(LabelContentDataList).FullName;
        public static string Format
        {
            get { return _format; }
        }
        

        /// <summary>
        /// Besides the items, the list carries the horizontal and vertical alignment and the fit
        /// mode. Because these are fields, they are serialized along with the list.
        /// </summary>
        private CALROREX.Runtime.TextAlignment _hAlignment;
        public CALROREX.Runtime.TextAlignment HAlignment
        {
            get
            {
                return _hAlignment;
            }
            set
            {
                _hAlignment = value;
            }
        }

        private TextVerticalAlignment _vAlignment;
        public TextVerticalAlignment VAlignment
        {
            get
            {
                return _vAlignment;
            }
            set
            {
                _vAlignment = value;
            }
        }

        /// <summary>
        /// The fit mode starts as ShrinkToFit, and both alignments start at their enums' zero
        /// values.
        /// </summary>
        private CALROREX.Runtime.TextFitMode _fitMode = CALROREX.Runtime.TextFitMode.ShrinkToFit;

        public CALROREX.Runtime.TextFitMode FitMode
        {
            get
            {
                return _fitMode;
            }
            set { _fitMode = value; }
        }
    }  
}
