/*
 * Lets an object report whether it is valid.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IValid
	{
		bool IsValid();
	}
}
