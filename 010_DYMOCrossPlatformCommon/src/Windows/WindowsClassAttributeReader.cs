/*
 * Reads the DYMOExportAttribute declared on a class through .NET reflection, implementing
 * IClassAttributeReader for that attribute.
 */
#region

using System.Linq;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

#endregion

namespace DYMO.CrossPlatform.Common.Windows
{
    public class WindowsClassAttributeReader : IClassAttributeReader<DYMOExportAttribute>
    {
        public DYMOExportAttribute GetAttribute(System.Type classWithAttributes)
        {
            // Inherited attributes count too. When several are present, the first one reflection
            // returns wins, and a class with none yields null.
            var attributes = classWithAttributes.GetCustomAttributes(typeof (DYMOExportAttribute), true).Cast<DYMOExportAttribute>();
            if (attributes != null && attributes.Count() > 0)
            {
                return attributes.First();
            }
            return null;
        }
    }
}
