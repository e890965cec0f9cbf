/*
 * Opens, saves and round-trips label files. Every open path ends in ReadAndOpenLabel, which loads
 * the current element into an XmlDocument and passes it through the upgrade chain built in the
 * constructor. It then cuts out the DYMOLabel element, validates the result against an embedded
 * schema and deserializes it into a label. Saving goes through the file helper obtained from the
 * service locator or through the label's own Serialize.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.Services;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Shared.LabelStuff.Upgrades;

namespace DYMO.LabelAPI
{
    [DYMOExport(typeof(ILabelHelper), true)]
    public class LabelHelper : ILabelHelper
    { 
        private IFileHelper _fileHelper;
        private LinkedList<LabelFileUpgrade> _upgradeChain;        

        public LabelHelper()
        {
            _fileHelper = ServiceLocator.Instance.CreateTypeFromInterface<IFileHelper>();
            _upgradeChain = new LinkedList<LabelFileUpgrade>();
            // Upgrade steps run in insertion order, and each one receives the previous step's
            // output, so a new step must be added at its place in this sequence.
            _upgradeChain.AddLast(new CALROREXToCurrent());
            _upgradeChain.AddLast(new v1Tov2());
            _upgradeChain.AddLast(new v2Tov3());
            _upgradeChain.AddLast(new v3Tov4());
            _upgradeChain.AddLast(new VersionCheck());
        }

        public ILabel<ILayoutManager> OpenLabel(string filename)
        {
            ILabel<ILayoutManager> label;
            // This overload owns and disposes its reader; the XmlReader overload leaves disposal
            // to the caller.
            using (var reader = XmlReader.Create(filename))
            {
                label = ReadAndOpenLabel(reader);
            }
            return label;
        }

        public ILabel<ILayoutManager> OpenLabel(XmlReader reader)
        {
            return ReadAndOpenLabel(reader);
        }

        public ILabel<ILayoutManager> OpenLabelFromXML(string xml)
        {
            var stringReader = new StringReader(xml);
            stringReader.ReadLine(); //skip the label version
            var xmlSettings = new XmlReaderSettings { IgnoreWhitespace = true };
            var reader = XmlReader.Create(stringReader, xmlSettings);
            return OpenLabel(reader);
        }

        public void SaveLabel(ILabel<ILayoutManager> label, string filename)
        {
            // The check is case-sensitive: report.dlabel is kept as it is, while report and
            // report.DLABEL both get .dlabel appended.
            if ( !filename.EndsWith(".dlabel") )
            {
                filename = filename + @".dlabel";
            }
            _fileHelper.SaveFile(filename, label);
        }

        public void SaveLabel(ILabel<ILayoutManager> label, XmlWriter writer)
        {
            label.Serialize(writer);
        }

        public string AsOneLineXml(ILabel<ILayoutManager> label)
        {
            var sb = new StringBuilder();
            using (new ScopeInvariantLocale())
            {
                // The writer uses default settings, so no indentation is added. It is disposed
                // before ToString so that all output has been flushed into the builder.
                using (XmlWriter writer = XmlWriter.Create(sb))
                {
                    label.Serialize(writer);                      
                }
            }
            return sb.ToString();
        }

        public ILabel<ILayoutManager> FromOneLineXml(string xml)
        {
            ILabel<ILayoutManager> label;
            using (var stringReader = new StringReader(xml))
            {
                var xmlSettings = new XmlReaderSettings { IgnoreWhitespace = true };
                using (var r = XmlReader.Create(stringReader, xmlSettings))
                {
                    label = OpenLabel(r);
                }
            }
            return label;
        }
        
        private ILabel<ILayoutManager> ReadAndOpenLabel(XmlReader reader)
        {
            XmlDocument doc = new XmlDocument();
            // MoveToContent moves to the first content node, so ReadOuterXml returns the top
            // element with its whole subtree.
            reader.MoveToContent();
            doc.LoadXml(reader.ReadOuterXml());

            doc = GetUpgradedLabel(doc);
            // If the upgraded document contains a DYMOLabel element anywhere, the first one in
            // document order becomes the new root; otherwise the document is used as it is.
            doc = GetLabelXmlDoc(doc);

            ILabel<ILayoutManager> label;
            using (MemoryStream memStream = new MemoryStream())
            {
                doc.Save(memStream);
                // The stream must be rewound after saving, or the validating reader would start at
                // its end.
                memStream.Seek(0, SeekOrigin.Begin);
                var settings = new XmlReaderSettings();
                settings.IgnoreWhitespace = true;
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas.XmlResolver = new EmbeddedResourceResolver(typeof(ILayoutManager).Assembly, @"Resources.Schemas");
                settings.Schemas.Add(null, @"SmartMobile.xsd");
                // The handler turns any reported schema error into a DYMOSerializationException
                // that carries the validator's message, which ends the open.
                settings.ValidationEventHandler += new ValidationEventHandler(Settings_ValidationEventHandler);
                
                using (XmlReader xReader = XmlReader.Create(memStream, settings))
                {
                    label = SerializationHelper.Deserialize<DYMOLabel<ILayoutManager>>(xReader);
                }
            }
            return label;
        }

        void Settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            throw new DYMOSerializationException("Invalid label file: " + e.Message);
        }

        private XmlDocument GetUpgradedLabel(XmlDocument doc)
        {
            for (var node = _upgradeChain.First; node != null; node = node.Next)
            {
                doc = (node.Value.UpgradeLabelFile(doc));
            }
            return doc;
        }

        private XmlDocument GetLabelXmlDoc(XmlDocument doc)
        {
            var label = doc.SelectSingleNode(@"//DYMOLabel");

            if (label == null)
            {
                return doc;
            }

            XmlDocument result = new XmlDocument();
            result.LoadXml(label.OuterXml);

            return result;
        }
    }
}
