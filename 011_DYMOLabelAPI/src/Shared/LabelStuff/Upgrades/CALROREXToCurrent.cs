/*
 * Detects CALROREX-era label XML by plain substring checks and rebuilds it by converting it to a
 * label object and serializing that back into a new XmlDocument. Any failure along the way is
 * logged and the input document is returned.
 */
using System;
using System.IO;
using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Shared.LabelStuff.Upgrades;

/// <summary>
/// Converts an older CALROREX label document into the current format by reading it and writing it out
/// again through the label API.
/// </summary>
internal class CALROREXToCurrent : LabelFileUpgrade
{
    public override XmlDocument UpgradeLabelFile(XmlDocument doc)
    {
        // A document with none of the four markers is passed through untouched; the 8.0 version
        // attribute is matched with and without a space before the equals sign.
        if (!doc.OuterXml.Contains("DieCutLabel") && !doc.OuterXml.Contains("Version=\"8.0\"") &&
            !doc.OuterXml.Contains("ContinuousLabel") && !doc.OuterXml.Contains("Version =\"8.0\""))
        {
            return doc;    
        }
                
        CALROREXLabelConverter converter = new CALROREXLabelConverter();

        using var reader = XmlReader.Create(new StringReader(doc.OuterXml));
        using (new ScopeInvariantLocale())
        {
            try
            {
                ILabel<ILayoutManager> label = converter.Convert(reader);
                using var myStream = new MemoryStream();
                // The writer is disposed before the stream is rewound, so all of the serialized
                // XML is flushed into the stream first.
                using (XmlWriter writer = XmlWriter.Create(myStream, new XmlWriterSettings() { Indent = true }))
                {
                    label.Serialize(writer);
                }

                // Rewinds to the start, because the writer left the position at the end, where the
                // reader would find nothing.
                myStream.Seek(0, SeekOrigin.Begin);

                using (XmlReader xmlReader = XmlReader.Create(myStream))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.Load(xmlReader);
                    return xmlDocument;
                }
            }
            catch (Exception ex)
            {
                DYMOLog.Error(ex);
                // On any exception the original document is returned, so a failed conversion
                // leaves the caller holding its input.
                return doc;
            }
        }
    }
}
