/*
 * Turns an exception and its chain of inner exceptions into indented, multi-line text for logs.
 * The public overload starts the private recursive overload at level zero with one shared
 * StringBuilder. Each level writes the type, message, any Data entries, a blank line and the stack
 * trace, then recurses into the inner exception one level deeper.
 */
using System;
using System.Text;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    [NoCoverage]
    public static class ExceptionUtils
    {
        const string CRLF = "\r\n";
        /// <summary>
        /// Two spaces per nesting level, so level 2 gives four spaces.
        /// </summary>
        static string GetLeadingSpace(int level)
        {
            return string.Empty.PadLeft(level * 2);
        }

        /// <summary>
        /// Adds nothing when Data is null or empty. Otherwise a header is written, then one "key =
        /// value" line per entry, all at the exception's own indent.
        /// </summary>
        static void GetExceptionData(Exception e, int level, StringBuilder result)
        {
            if (e.Data == null)
            {
                return;
            }

            if (e.Data.Count == 0)
            {
                return;
            }

            var indent = GetLeadingSpace(level);
            result.Append(indent);
            result.Append("Exception Data:");
            result.Append(CRLF);

            foreach (System.Collections.DictionaryEntry de in e.Data)
            {
                result.AppendFormat("{2}{0} = {1}{3}", de.Key, de.Value, indent, CRLF);
            }
        }

        static void GetExceptionMessageAndData(Exception e, int level, StringBuilder result)
        {
            GetExceptionMessage(e, level, result);
            GetExceptionData(e, level, result);
        }

        static void GetExceptionMessage(Exception e, int level, StringBuilder result)
        {
            result.Append(GetLeadingSpace(level));

            result.Append(e.Message);
            result.Append(CRLF);
        }

        static void GetExceptionTraceInfo(Exception e, int level, StringBuilder result)
        {
            var indent = GetLeadingSpace(level);
            result.Append(indent);

            result.AppendFormat("Exception Type: {0}", e.GetType().Name);
            result.Append(CRLF);

            GetExceptionMessageAndData(e, level, result);

            result.Append(CRLF);

            result.Append(indent);
            result.AppendFormat("Stack Trace: {0}", e.StackTrace);
            result.Append(CRLF);

            // The "Inner Exception:" header sits at the parent's indent, while the inner
            // exception's own lines are written at level + 1. This continues until an exception
            // with no inner exception ends the chain.
            if (e.InnerException != null)
            {
                result.Append(indent);
                result.Append("Inner Exception:");
                result.Append(CRLF);
                GetExceptionTraceInfo(e.InnerException, level + 1, result);
            }
        }

        public static string GetExceptionTraceInfo(Exception e)
        {
            var result = new StringBuilder();

            GetExceptionTraceInfo(e, 0, result);

            return result.ToString();
        }
    }


}
