/*
 * Finds and reads custom consumable data kept in a fixed folder under the user's Documents
 * directory, and reads the same kind of XML from a type's embedded resources. All file-system
 * calls go through the shared FileHelper, which the service locator resolves once when the class
 * is first used. Every file path is built from GetCustomConsumablesRootPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.LabelAPI.Helpers
{
    [DYMOExport(typeof(ICustomConsumableHelper), true)]
    public class CustomConsumableHelper : ICustomConsumableHelper
    {
        private const string DymoConnect = "DYMO Connect";
        private const string CustomConsumables = "CustomConsumables";

        private static readonly string MyDoc = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        public static readonly IFileHelper FileHelper = CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance
            .CreateTypeFromInterface<IFileHelper>();

        public string SKUS_XML => "skus.xml";

        public string PAPERS_XML => "papers.xml";

        public string LOGO_PNG => ".png";

        public bool TryLoadFromFile(string filePath, out XDocument xDoc)
        {
            xDoc = null;
            
            // filePath is treated as relative to the custom consumables root, and the combined
            // file is parsed only if it exists.
            var fileName = FileHelper.Combine(GetCustomConsumablesRootPath(), filePath);

            if (!string.IsNullOrWhiteSpace(fileName) && FileHelper.FileExists(fileName))
            {
                using var xmlReader = File.OpenRead(fileName);
                // Malformed XML is not caught here, so the exception from XDocument.Load reaches
                // the caller.
                xDoc = XDocument.Load(xmlReader);
            }

            // True only when a document with a root element was loaded; a blank name or a missing
            // file leaves xDoc null and returns false.
            return xDoc?.Root != null;
        }

        public bool TryLoadFromResource(Type objectType, string filePath, out XDocument xDoc)
        {
            xDoc = null;

            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // filePath must name a manifest resource in objectType's assembly; a blank or
                // whitespace name skips loading and returns false.
                using var xmlReader = objectType.GetTypeInfo().Assembly.GetManifestResourceStream(filePath);
                xDoc = XDocument.Load(xmlReader);
            }

            return xDoc?.Root != null;
        }

        public string GetCustomConsumablesRootPath()
        {
            return FileHelper.Combine(MyDoc, DymoConnect, CustomConsumables);
        }

        public System.Collections.Generic.IList<string> GetCustomConsumableImages()
        {
            var folder = GetCustomConsumablesRootPath();
            if(!FileHelper.DirectoryExists(folder))
            {
                // A missing folder gives null rather than an empty list, so callers must check for
                // null.
                return null;
            }

            // LOGO_PNG supplies only the extension, so the search pattern is "*.png".
            return FileHelper.DirectoryGetFiles(folder, "*" + LOGO_PNG, true);
        }
    }
}
