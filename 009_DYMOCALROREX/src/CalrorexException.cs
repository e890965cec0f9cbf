/*
 * Exception type that wraps an inner exception with a message; marked serializable.
 */
using System;

namespace DYMO.CALROREX
{
	[Serializable]
	public class CalrorexException : Exception
	{
		public CalrorexException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
