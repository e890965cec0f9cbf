using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// The printer settings shared by the processes that use the SDK: each printer's roll and
    /// inserted label, kept in one XML file.
    /// </summary>
    internal class PrinterSettings
    {
        private const string RootTag = "PrinterSettings";
        public static readonly string SettingsFileName = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"DYMO\CALROREX 8 SDK\PrinterSettings.xml");

        private readonly PrinterPersistInfos _infos = new PrinterPersistInfos();

        /// <summary>
        /// Reads the file; no file or an unreadable one gives an empty list.
        /// </summary>
        public PrinterSettings()
        {
            try
            {
                if (File.Exists(SettingsFileName))
                    using (XmlReader reader = XmlReader.Create(SettingsFileName))
                    {
                        reader.MoveToContent();
                        _infos.ReadXml(reader);
                    }
            }
            catch (Exception)
            {
                _infos = new PrinterPersistInfos();
            }
        }

        public PrinterSettings(IEnumerable<ICalrorexPrinter> printers)
        {
            _infos = new PrinterPersistInfos(printers);
        }

        public IEnumerable<PrinterPersistInfo> Infos
        {
            get { return _infos; }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFileName));
            using (XmlWriter writer = XmlWriter.Create(SettingsFileName, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement(RootTag);
                _infos.WriteXml(writer);
                writer.WriteEndElement();
            }
        }
    }
}
