/*
 * Exposes the application's name and its Version for callers that need build information.
 */
using System;

namespace DYMO.CrossPlatform.Common
{
	public interface IInfoHelper
	{
		Version Version { get; }
		string ApplicationName { get; }

	}
}
