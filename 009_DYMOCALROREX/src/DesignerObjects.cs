/*
 * Loads the toolbox entries from the application resource Resources/DesignerObjects.xml and
 * exposes them as an observable collection. The static Default instance is built when the class is
 * first used. Its constructor loads the XML, then turns each DesignerObject element at the fixed
 * path into one DesignerObject, added in document order. A load or parse failure inside that
 * static initialization surfaces as a TypeInitializationException when Default is used.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;

using DYMO.Common;
using DYMO.CALROREX.Runtime;
using XmlComposer = DYMO.CALROREX.Runtime.XmlComposer;
using XmlRetriever = DYMO.CALROREX.Runtime.XmlRetriever;

namespace DYMO.CALROREX
{
    /// <summary>
    /// Defines attributes of supported designer objects as loaded from resource file when application
    /// starts that can be used to define settings of Toolbox data bound elements.
    /// </summary>
    public class DesignerObjects
    {
        private readonly ObservableCollection<DesignerObject> _objects;
        public static readonly DesignerObjects Default = new DesignerObjects();

        public ObservableCollection<DesignerObject> Objects
        {
            get { return _objects; }
        }

        internal DesignerObjects()
        {
            _objects = new ObservableCollection<DesignerObject>();

            XmlDocument doc = new XmlDocument();
            doc.Load(App.GetResourceStream("Resources/DesignerObjects.xml").Stream);
            LoadFromXml(doc);
        }

        private void LoadFromXml(XmlNode doc)
        {
            // Numbers are read with '.' as the decimal separator and no group separator, so
            // parsing does not depend on the machine's locale.
            System.Globalization.NumberFormatInfo numberFormatInfo = new System.Globalization.NumberFormatInfo();
            numberFormatInfo.NumberGroupSeparator = string.Empty;
            numberFormatInfo.NumberDecimalSeparator = ".";

            LoadObjects(doc, numberFormatInfo);
        }

        private void LoadObjects(XmlNode doc, IFormatProvider numberFormatInfo)
        {
            foreach (XmlElement e in doc.SelectNodes(Tags.DesignerObjectPath))
            {
                // No version number is given for these resource elements.
                XmlRetriever xml = new XmlRetriever(e, numberFormatInfo, (VersionNumber)null);
                DesignerObject info = new DesignerObject(xml);
                _objects.Add(info);
            }
        }

        private static class Tags
        {
            /// <summary>
            /// Absolute XPath, so only DesignerObject elements nested exactly this way are loaded;
            /// any others are ignored.
            /// </summary>
            internal const string DesignerObjectPath = "/DesignerObjects/Objects/DesignerObject";
        }
    }
}
