using System;
using System.Linq;
using System.IO;
using System.Reflection;

using Microsoft.Win32;

namespace DYMO.CALROREX.Runtime
{
  /// <summary>
  /// Locates companion files in the install folder that matches the bitness of the current process.
  /// </summary>
  public static class Helpers
  {
    private const string CALROREX_APP_PATH_KEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\CALROREX.exe";
    private const string APP_PATH_VALUE_NAME = "Path";

    /// <summary>
    /// Returns the path to the directory containing the specified assembly name
    /// for the current process's bitness. For example, if the current assembly is at
    ///   C:\Program Files (x86)\DYMO\DYMO Label\Software\Runtime\CALROREX.CALROREX.Runtime.dll\CALROREX.CALROREX.Runtime.dll, and the assemblyName is CALROREX.CALROREX.Printing.dll, then the function will return:
    ///   C:\Program Files (x86)\DYMO\DYMO Label\Software\Runtime\x64
    ///   for a 64-bit process, or
    ///   C:\Program Files (x86)\DYMO\DYMO Label\Software\Runtime
    ///   for a 32-bit process
    /// This function has been put here, in CALROREX.Runtime.dll, because this is the only place where
    /// we can guarantee that we will get the correct path (x86 or x64) for any of the exes which
    /// reference CALROREX.CALROREX.Runtime.dll.  The function could have been put in, e.g., in BarcodeTab.dll,
    /// but then we couldn't be certain that the function would return the right path if it were called
    /// from, e.g., calrorex.exe.  However, we can be sure that if the exe is referencing CALROREX.CALROREX.Runtime.dll,
    /// then we will get the right path (at least as long as the ininstallation creates both x86 and
    /// x64 folders under the runtime folder).
    ///
    /// If the file is not found in the ExecutingAssembly's path we try to find it in the path defined by the CALROREX registry key.
    /// This is required because we are unable to spawn calrorex from a component as the installed path changes based on the architecture.
    /// </summary>
    /// <param name="assemblyName">Name of the assembly for which to retrieve the path (e.g., "CALROREX.CALROREX.Printing.dll")</param>
    /// <returns>Full path to specified assemblyName: e.g., "C:\Program Files (x86)\DYMO\DYMO Label\Software\Runtime\CALROREX.CALROREX.Runtime.dll\x64"</returns>
    public static string GetAssemblyLocationFor3264Component(string assemblyName)
    {
      string filePath = string.Empty;

      // Look for the file in our current environment, if it's not there we assume we are calrorex and
      // use that path instead.
      filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      // For 64-bit processes the x64 subfolder is appended, both here and for the registry path
      // below.
      filePath = Add64BitOption(filePath);
      
      // we always check for the path to be a file so this will just be redundant if it's not a 
      // file.
      filePath = Path.Combine(filePath, assemblyName);
      // A file found beside this assembly is returned before the registry is consulted.
      if (File.Exists(filePath))
      {
        return filePath;
      }

      // if we made it this far we need to look for the file in the CALROREX path as defined by the registry.
      filePath = (string)Registry.GetValue(Helpers.CALROREX_APP_PATH_KEY, Helpers.APP_PATH_VALUE_NAME, string.Empty);
      // If the registry value is missing or empty, the search falls back to this assembly's own
      // folder.
      if (string.IsNullOrEmpty(filePath))
      {
        // since we have no registry key we revert back to using our current path as it is likely in a LaunchWithoutInstallation scenario.
        filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      }

      filePath = Add64BitOption(filePath);
      filePath = Path.Combine(filePath, assemblyName);

      // This fallback path is returned without checking that the file exists.
      return filePath;
    }

    private static string Add64BitOption(string filePath)
    {
      // ensure that we use CALROREX.exe found in the Program Files/x64 folder for 64bit processes:
      if (Environment.Is64BitProcess)
      {
        // 32-bit processes use the folder as it is.
        filePath = Path.Combine(filePath, "x64");
      }

      return filePath;
    }
  }
}
