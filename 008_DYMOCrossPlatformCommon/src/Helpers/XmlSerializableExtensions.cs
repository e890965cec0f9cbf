using System.Linq;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;

namespace DYMO.CrossPlatform.Common.Helpers
{
	public static class XmlSerializableExtensions
	{
		/// <summary>
		/// The XML root element name given by the DYMOXMLRootExport attribute of the object's class.
		/// </summary>
		public static string GetXmlRootName(this IDYMOXMLSerializable serializable)
		{
			var capabilities = serializable.GetType().GetCustomAttributes(typeof(DYMOXMLRootExportAttribute), true).FirstOrDefault() as IXMLCapabilities;
			return capabilities?.RootName;
		}
	}
}
