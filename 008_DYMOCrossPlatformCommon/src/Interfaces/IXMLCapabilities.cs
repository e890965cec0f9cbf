/*
 * Supplies the root XML element name used for a capability.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IXMLCapabilities
	{
		string RootName { get; }
	}
}
