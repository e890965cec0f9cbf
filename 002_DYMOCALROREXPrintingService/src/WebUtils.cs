/*
 * Helpers for web methods. One parses an ampersand-separated list of key=value pairs into a
 * dictionary. The other runs a call and traces any exception before rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
namespace DYMO.CALROREX.Printing.Service
{
  using System.Diagnostics;

  internal static class WebUtils
  {
    /// <summary>
    /// Parse query or message body parameters from a stream.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    internal static Dictionary<string, string> ParseParametersStream(Stream stream)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }
      var parameters = new Dictionary<string, string>();
      // Setting leaveOpen to true keeps the caller's stream open after the reader is disposed.
      using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
      {
        var paramString = reader.ReadToEnd();
        // Empty pieces are dropped, so "a=1&&b=2" yields two entries.
        var pl = paramString.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var param in pl)
        {
          // A value holding a raw '=' splits into three parts and throws. For example, "x=a=b"
          // fails.
          var pair = param.Split('=');
          if (pair.Length != 2)
          {
            throw new InvalidDataException("Invalid parameter in stream: " + param);
          }
          var key = Uri.UnescapeDataString(pair[0]);
          // The '+' to space swap happens before unescaping, so "%2B" still becomes '+'. A
          // repeated key keeps its last value.
          parameters[key] = Uri.UnescapeDataString(pair[1].Replace('+', ' '));
        }
      }
      return parameters;
    }

    internal static T ExecuteWrapped<T>(Func<T> f)
    {
      try
      {
        return f();
      }
      catch (Exception ex)
      {
        Trace.TraceError("WebMethod call failed: " + ex.Message + "\r\n" + ex.StackTrace);
        // A bare throw keeps the original stack trace for the caller.
        throw;
      }
    }
  }
}
