/*
 * Implements IDYMOLoggingProvider with empty methods, so every log, error, save and flush call is
 * discarded.
 */
using System;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common
{
    public class ConsoleListener : IDYMOLoggingProvider
    {
        public void Log(string info, string sourceFile, string callingMethod, int lineNumber)
        {
        }

        public void Error(Exception ex, string sourceFile, string callingMethod, int lineNumber)
        {
        }

        public void Save(string info, string sourceFile, string callingMethod, int lineNumber)
        {
        }

        /// <summary>
        /// Nothing is buffered, so there is nothing to flush.
        /// </summary>
        public void Flush()
        {
        }
    }
}
