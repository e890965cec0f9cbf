/*
 * Parses either the process arguments or a '|'-separated string into an initialize-only flag, a
 * plug-and-play printer and label file given as name/value pairs, and a single file path to open.
 * Serialize joins these values back with '|' in the form the string constructor reads, but it
 * writes only one case: initialize-only first, then the file to open, then the printer and label
 * pair.
 */
using System;
using System.Diagnostics;

namespace DYMO.CALROREX
{
     /// <summary>
     /// This class handles the command line parameters of the application
     /// </summary>
     public class CommandLineParams
     {
          private const string InitializeOnlyParamName = "/initialize-only";
          private const string PnpLabelFileParamName = "--pnp-label-file";
          private const string PnpPrinterParamName = "--pnp-printer";
          private const char SerializeSeparator = '|';

          private string _fileToOpen;
          private bool _isInitializingOnly;
          private string _pnpLabelFile;
          private string _pnpPrinter;

          public string FileToOpen
          {
               get { return _fileToOpen; }
          }

          public bool IsInitializingOnly
          {
               get { return _isInitializingOnly; }
          }

          public string PnpLabelFile
          {
               get { return _pnpLabelFile; }
          }

          public string PnpPrinter
          {
               get { return _pnpPrinter; }
          }

          /// <summary>
          /// Exact, case-sensitive match; returns the first occurrence or -1.
          /// </summary>
          private static int IndexOf(string[] a, string s)
          {
               for (int i = 0; i < a.Length; i++)
               {
                    if (a[i] == s)
                    {
                         return i;
                    }
               }

               return -1;
          }

          public CommandLineParams(string commandLine)
          {
               // RemoveEmptyEntries drops the empty piece after the trailing separator that
               // Serialize appends.
               Initialize(commandLine.Split(new []{SerializeSeparator}, StringSplitOptions.RemoveEmptyEntries));
          }

          public CommandLineParams(string[] args)
          {
               Initialize(args);
          }

          private void Initialize(string[] args)
          {
               _isInitializingOnly = (IndexOf(args, InitializeOnlyParamName) >= 0);
               _pnpLabelFile = GetParamValue(args, PnpLabelFileParamName);
               _pnpPrinter = GetParamValue(args, PnpPrinterParamName);
               // A file is taken only when the command line has exactly one argument and no switch
               // produced a value; for example ["C:\a.label"] opens that file.
               if (!_isInitializingOnly && string.IsNullOrEmpty(_pnpPrinter) && string.IsNullOrEmpty(_pnpLabelFile) && args.Length == 1)
               {
                    // In this case the command line contains one paramete which is a path to a label file to be opened at startup
                    _fileToOpen = args[0];
               }
          }

          public string Serialize()
          {
               if (_isInitializingOnly)
               {
                    return InitializeOnlyParamName;
               }
               if (!string.IsNullOrEmpty(_fileToOpen))
               {
                    return _fileToOpen;
               }
               
               string s = "";
               if (!string.IsNullOrEmpty(_pnpPrinter))
               {
                    // For printer "P" and file "F" the result is
                    // "--pnp-printer|P|--pnp-label-file|F|".
                    s += PnpPrinterParamName + SerializeSeparator + _pnpPrinter + SerializeSeparator;
               }
               if (!string.IsNullOrEmpty(_pnpLabelFile))
               {
                    s += PnpLabelFileParamName + SerializeSeparator + _pnpLabelFile + SerializeSeparator;
               }
               return s;
          }

		/// <summary>
		/// The value is the argument that follows the switch; a switch in the last position yields
		/// an empty string and a trace error.
		/// </summary>
		private static string GetParamValue(string[] args, string paramName)
		{
			int paramIndex = IndexOf(args, paramName);
			if (paramIndex >= 0)
			{
				if (paramIndex < args.Length - 1)
				{
					return args[paramIndex + 1];
				}
				else
				{
					Trace.TraceError("CommandLineParams.GetParamValue: '{0}' is the last param, skipped", paramName);
				}
			}
			return "";
		}
	}
}
