/*
 * Keeps the data sources saved by the 500TS wizard, each with its mappings and label file, in one
 * XML file in the settings folder. LoadFile turns a missing file into an empty list. SaveToDisk
 * rewrites the whole file from the list in memory. Both sides must handle the child elements of
 * each DataSource in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.LM500TS.Models
{
    /// <summary>
    /// The data sources saved by the 500TS wizard (its Import menu), kept in one XML file of the
    /// settings folder with their mappings and label file.
    /// </summary>
    public class TSWizardDataSources
    {
        private readonly List<DymoOleDataSource> _dataSources = new List<DymoOleDataSource>();

        public static string FileName
        {
            get { return Path.Combine(App.AppSettingsFolder, "TSWizardDataSources.xml"); }
        }

        public List<DymoOleDataSource> DataSources
        {
            get { return _dataSources; }
        }

        /// <summary>
        /// Case-sensitive, exact match. AddDataSource does not reject duplicate names, so a caller
        /// must check with this first.
        /// </summary>
        public bool ContainsName(string name)
        {
            return _dataSources.Any(ds => ds.Name.Equals(name));
        }

        public void AddDataSource(DymoOleDataSource dataSource)
        {
            _dataSources.Add(dataSource);
        }

        public static TSWizardDataSources LoadFile()
        {
            return LoadFile(FileName);
        }

        public static TSWizardDataSources LoadFile(string fileName)
        {
            var sources = new TSWizardDataSources();
            // With no saved file, the wizard starts with an empty list and nothing is read.
            if (!File.Exists(fileName))
                return sources;
            using (XmlReader reader = XmlReader.Create(fileName, new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                reader.ReadStartElement("TSWizardDataSources");
                while (reader.IsStartElement("DataSource"))
                {
                    // The attributes are read while the reader still sits on the DataSource start
                    // tag. After ReadStartElement it has moved on to the child content. Only the
                    // exact text "true" sets IsFirstLineHeader.
                    var dataSource = new DymoOleDataSource(reader.GetAttribute("Name"), reader.GetAttribute("DataFileName"),
                        reader.GetAttribute("TableName"), new DataMappingListCollection(), reader.GetAttribute("IsFirstLineHeader") == "true");
                    dataSource.LabelFileName = reader.GetAttribute("LabelFileName");
                    reader.ReadStartElement("DataSource");
                    // The plain mappings come before the file-name mapping, the same order
                    // SaveToDisk writes them in. If one side changes, the other must change with
                    // it.
                    dataSource.DataMappings.ReadXml(reader);
                    dataSource.FileNameDataMapping.ReadXml(reader);
                    reader.ReadEndElement();
                    sources.AddDataSource(dataSource);
                }
            }
            return sources;
        }

        public void SaveToDisk()
        {
            SaveToDisk(FileName);
        }

        public void SaveToDisk(string fileName)
        {
            // Creates the settings folder if it does not exist yet, because XmlWriter.Create
            // cannot make missing folders.
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (XmlWriter writer = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("TSWizardDataSources");
                foreach (DymoOleDataSource dataSource in _dataSources)
                {
                    writer.WriteStartElement("DataSource");
                    writer.WriteAttributeString("Name", dataSource.Name);
                    writer.WriteAttributeString("DataFileName", dataSource.DataFileName);
                    writer.WriteAttributeString("TableName", dataSource.TableName);
                    writer.WriteAttributeString("IsFirstLineHeader", dataSource.IsFirstLineHeader ? "true" : "false");
                    writer.WriteAttributeString("LabelFileName", dataSource.LabelFileName);
                    dataSource.DataMappings.WriteXml(writer);
                    dataSource.FileNameDataMapping.WriteXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }
}
