/*
 * Exposes the current stack trace as a ServiceLocator StackTraceElementCollection.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface ICurrentStackTrace
	{
		DYMO.CrossPlatform.Common.ServiceLocator.StackTraceElementCollection StackTrace { get; }
	}
}
