/*
 * Fans log calls out to every registered IDYMOLoggingProvider in the order they were added. Info,
 * Error, Save and Flush each loop over the shared listener list, and Info and Save prefix the text
 * with "DYMO ". The compiler fills in the caller's file, member and line for each logging call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common
{
    public static class DYMOLog
    {
        static IList<IDYMOLoggingProvider> _listeners;

        static DYMOLog()
        {
            _listeners = new List<IDYMOLoggingProvider>();
        }

        public static void AddListener(IDYMOLoggingProvider provider)
        {
            // A provider already in the list is not added again, so it receives each message once.
            if (!_listeners.Contains(provider))
                _listeners.Add(provider);
        }

        public static void RemoveListener(IDYMOLoggingProvider provider)
        {
            if (_listeners.Contains(provider))
                _listeners.Remove(provider);
        }

        /// <summary>
        /// Callers pass only the message; leaving the other three arguments out lets the compiler
        /// supply the calling file, member and line.
        /// </summary>
        public static void Info(string info,
            [CallerFilePath] string sourceFile = null,
            [CallerMemberName] string callingMethod = null,
            [CallerLineNumber] int lineNumber = 0)
        {
            foreach (var provider in _listeners)
                provider.Log($"DYMO {info}", sourceFile, callingMethod, lineNumber);
        }

        public static void Error(Exception ex,
            [CallerFilePath] string sourceFile = null,
            [CallerMemberName] string callingMethod = null,
            [CallerLineNumber] int lineNumber = 0)
        {
            foreach (var provider in _listeners)
                provider.Error(ex, sourceFile, callingMethod, lineNumber);
        }

        /// <summary>
        /// Save adds the same "DYMO " prefix as Info; what saving means is left to each provider.
        /// </summary>
        public static void Save(string info,
            [CallerFilePath] string sourceFile = null,
            [CallerMemberName] string callingMethod = null,
            [CallerLineNumber] int lineNumber = 0)
        {
            foreach (var provider in _listeners)
                provider.Save($"DYMO {info}", sourceFile, callingMethod, lineNumber);
        }

        /// <summary>
        /// Asks each listener to flush whatever it has buffered.
        /// </summary>
        public static void Flush()
        {
            foreach (var provider in _listeners)
                provider.Flush();
        }
    }
}
