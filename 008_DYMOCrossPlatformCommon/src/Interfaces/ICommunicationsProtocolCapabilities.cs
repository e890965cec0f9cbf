/*
 * Reports the ECommunicationMethods value that a communications protocol supports.
 */
using DYMO.CrossPlatform.Common.Enums;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ICommunicationsProtocolCapabilities
	{
		ECommunicationMethods CommunicationsMethod { get; }
	}
}
