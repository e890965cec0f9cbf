/*
 * Logging sink whose Error, Log and Save calls each carry the caller's source file, method name
 * and line number, with Flush taking no arguments.
 */
using System;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	public interface IDYMOLoggingProvider
	{
		void Error( Exception ex, string sourceFile, string callingMethod, int lineNumber );
		void Log( string info, string sourceFile, string callingMethod, int lineNumber );
		void Save( string info, string sourceFile, string callingMethod, int lineNumber );
		void Flush();
	}
}
