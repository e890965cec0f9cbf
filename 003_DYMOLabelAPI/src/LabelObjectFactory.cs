using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Label object factory, creates the label objects
    /// </summary>
    public static class LabelObjectFactory
    {
        private static object _lockObject = new object();

        private static IEnumerable<Lazy<ILabelObject, ILabelObjectCapabilities>> _labelObjects;

        /// <summary>
        /// Creates a label object from a existing xml reader
        /// </summary>
        /// <returns></returns>
        public static ILabelObject Create(XmlReader reader)
        {
            lock (_lockObject)
            {
                string rootName = reader.Name;

                // The reader must be positioned on the object's root element, because its name
                // chooses the object type through the RootName metadata.
                var labelObjectExport = LabelObjects.Where(p => p.Metadata.RootName.Equals(rootName)).FirstOrDefault();
                if (labelObjectExport == null)
                {
                    // An unknown element name is reported as an XmlException rather than returning
                    // null.
                    throw new XmlException(string.Format("Could not find ILabelObject of type {0}", rootName));
                }

                var labelObject = labelObjectExport.Value;

                // deserialize into the item
                SerializationHelper.Deserialize(labelObject, reader);

                // the instance comes from the service locator and may be shared,
                // so a clone is returned to the caller
                return (ILabelObject)labelObject.Clone();
            }
        }

        private static IEnumerable<Lazy<ILabelObject, ILabelObjectCapabilities>> LabelObjects
        {
            get
            {
                // The exports are fetched from the service locator once and reused on every later
                // call.
                if (_labelObjects == null)
                {
                    _labelObjects = ServiceLocator.Instance.CreateMany<ILabelObject, ILabelObjectCapabilities>();
                }
                return _labelObjects;
            }
        }
    }
}
