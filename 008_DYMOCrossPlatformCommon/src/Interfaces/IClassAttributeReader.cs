/*
 * Reads an attribute of type T from the class type passed in.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IClassAttributeReader< T >
	{
		T GetAttribute( System.Type classWithAttributes );
	}
}
