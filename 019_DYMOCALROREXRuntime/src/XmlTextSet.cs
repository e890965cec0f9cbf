/*
 * Builds a set of text records from XML given as a string, a URI or a stream, optionally
 * transforming it first with an XSLT stylesheet. Each constructor stores the XPath, the field
 * mapping and the formatting callback, then calls Process, so every record exists by the time
 * construction ends. Process selects nodes with the XPath. If a formatting callback is set, it
 * builds each record; otherwise the node's descendant elements, or the node itself when it has
 * none, become fields, renamed or filtered by the mapping. Enumeration yields the stored records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace DYMO.CALROREX.Runtime
{
    public class XmlTextSet
      :
        IEnumerable<ITextRecord>
    {
        /// <summary>
        /// Turns one selected node into a record; returning null skips that node.
        /// </summary>
        public delegate ITextRecord FormattingDelegate(XPathNavigator navigator);

        private readonly TextSet                     _textSet;
        private readonly string                      _xpath;
        /// <summary>
        /// Maps source element names to field names. When set, elements missing from it are
        /// dropped; when null, every element keeps its own name.
        /// </summary>
        private readonly IDictionary<string, string> _mapping;
        private readonly FormattingDelegate          _formatting;
      

        public XmlTextSet(string xml, string xsl, string xpath, IDictionary<string, string> mapping, FormattingDelegate formatting)
        {
            _textSet = new TextSet();
            _xpath = xpath;
            _mapping = mapping;
            _formatting = formatting;

            // A null or empty stylesheet reads the XML as is. Setting XmlResolver to null stops
            // the reader from resolving external references.
            if (string.IsNullOrEmpty(xsl))
            {
                Process(new XPathDocument(new XmlTextReader(new StringReader(xml)) { XmlResolver = null }));
            }
            else
            {
                Process(Transform(xml, xsl));
            }
        }

        /// <summary>
        /// Compiles the stylesheet, writes the output into a memory stream, rewinds it and parses
        /// the result as a new document. Without the Seek, the reader would start at the end of the
        /// stream and see no content.
        /// </summary>
        private static IXPathNavigable Transform(IXPathNavigable xml, IXPathNavigable xsl)
        {
            var transform = new XslCompiledTransform();
            transform.Load(xsl);

            var stream = new MemoryStream();
            transform.Transform(xml, null, stream);

            stream.Seek(0, SeekOrigin.Begin);
            return new XPathDocument(stream);
        }

        private static IXPathNavigable Transform(string xml, string xsl)
        {
            // Whitespace is preserved in both the source and the stylesheet, unlike the
            // untransformed path, which uses default whitespace handling.
            return Transform(
                new XPathDocument(new XmlTextReader(new StringReader(xml)) { XmlResolver = null }, XmlSpace.Preserve),
                new XPathDocument(new XmlTextReader(new StringReader(xsl)) { XmlResolver = null }, XmlSpace.Preserve));
        }

        private static IXPathNavigable Transform(Uri xml, Uri xsl)
        {
            return Transform(
                new XPathDocument(xml.AbsoluteUri, XmlSpace.Preserve),
                new XPathDocument(xsl.AbsoluteUri, XmlSpace.Preserve));
        }

        private static IXPathNavigable Transform(Stream xml, Stream xsl)
        {
            return Transform(
                new XPathDocument(new XmlTextReader(xml) { XmlResolver = null }, XmlSpace.Preserve),
                new XPathDocument(new XmlTextReader(xsl) { XmlResolver = null }, XmlSpace.Preserve));
        }

        public XmlTextSet(Uri xml, Uri xsl, string xpath, IDictionary<string, string> mapping, FormattingDelegate formatting)
        {
            _textSet = new TextSet();
            _xpath = xpath;
            _mapping = mapping;
            _formatting = formatting;

            if (xsl == null)
            {
                // The full absolute URI is used here, as in the transform branch.
                Process(new XPathDocument(xml.AbsoluteUri));
            }
            else
            {
                Process(Transform(xml, xsl));
            }
        }

        /// <summary>
        /// A null stylesheet, not an empty stream, selects the direct path.
        /// </summary>
        public XmlTextSet(Stream xml, Stream xsl, string xpath, IDictionary<string, string> mapping, FormattingDelegate formatting)
        {
            _textSet = new TextSet();
            _xpath = xpath;
            _mapping = mapping;
            _formatting = formatting;

            if (xsl == null)
            {
                Process(new XPathDocument(new XmlTextReader(xml) { XmlResolver = null }));
            }
            else
            {
                Process(Transform(xml, xsl));
            }
        }

        private void Process(IXPathNavigable doc)
        {
            XPathNavigator   navigator = doc.CreateNavigator();
            
            foreach (XPathNavigator node in navigator.Select(_xpath))
            {
                ITextRecord record = null;

                if (_formatting != null)
                {
                    record = _formatting(node);
                }
                else
                {
                    var rec = new TextRecord();

                    // Descendants are gathered first because the next step depends on whether any
                    // exist. All nested levels count, so for
                    // <Row><Name>A</Name><Addr><City>B</City></Addr></Row> the fields are Name=A,
                    // Addr=B and City=B, since an element's Value is its joined descendant text.
                    var children = new List<XPathNavigator>();
                    foreach (XPathNavigator child in node.SelectDescendants(XPathNodeType.Element, false))
                    {
                        children.Add(child);
                    }

                    // Leaf node: the selected element itself becomes a one-field record named
                    // after itself.
                    if (children.Count == 0)
                    {
                        ProcessXPathNode(node, rec);
                    }
                    else
                    {
                        foreach (var child in children)
                        {
                            ProcessXPathNode(child, rec);
                        }
                    }

                    // Records with no fields, such as when the mapping matches nothing, are not
                    // added.
                    if (rec.Fields.Count > 0)
                    {
                        record = rec;
                    }
                }

                if (record != null)
                {
                    _textSet.Records.Add(record);
                }
            }
        }

        private void ProcessXPathNode(XPathNavigator node, TextRecord record)
        {
            if (_mapping == null)
            {
                record.Add(node.Name, node.Value);
            }
            else
            {
                if (_mapping.ContainsKey(node.Name))
                {
                    record.Add(_mapping[node.Name], node.Value);
                }
            }
        }

        IEnumerator<ITextRecord> IEnumerable<ITextRecord>.GetEnumerator()
        {
            return ((IEnumerable<ITextRecord>)_textSet).GetEnumerator();
        }
        
        /// <summary>
        /// The non-generic enumerator routes through the generic one, so both yield the same
        /// records from _textSet.
        /// </summary>
        [DYMO.Common.NoCoverageAttribute]
        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<ITextRecord>)this).GetEnumerator();
        }
    }
}
