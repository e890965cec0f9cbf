using System;

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// A document could not be read or did not match its schema.
	/// </summary>
	public class DYMOSerializationException : Exception
	{
		public DYMOSerializationException(string message)
			: base(message)
		{
		}

		public DYMOSerializationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
