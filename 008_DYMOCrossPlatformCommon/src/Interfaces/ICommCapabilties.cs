/*
 * Reports which ECommunicationMethods value a component uses to communicate.
 */
using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ICommCapabilties
	{
		ECommunicationMethods CommunicationsMethod { get; }
	}
}
