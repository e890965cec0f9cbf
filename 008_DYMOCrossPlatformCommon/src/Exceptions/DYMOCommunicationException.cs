using System;

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// A transport to a printer failed.
	/// </summary>
	public class DYMOCommunicationException : Exception
	{
		public DYMOCommunicationException(string message)
			: base(message)
		{
		}

		public DYMOCommunicationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
