/*
 * Loads managed assemblies and native DLLs from an architecture-specific subfolder beside this
 * assembly, chosen by the bitness of the running process. Both methods build the same kind of path
 * and log failures before rethrowing.
 */
#region

using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

#endregion

namespace DYMO.CrossPlatform.Common.Windows.Helpers
{
    public static class FileLoader
    {
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string dllToLoad);

        public static Assembly LoadAssembly(string assemblyName)
        {
            var asmDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // For a 64-bit process loading Foo.dll, the path becomes <this assembly's
            // folder>\x64\Foo.dll. A 32-bit process uses x86 instead.
            var asmPath = Path.Combine(asmDir, (Environment.Is64BitProcess ? "x64" : "x86"), assemblyName);

            DYMOLog.Info(string.Format("Loading {0} from {1}", assemblyName, asmPath));

            try
            {
                return Assembly.LoadFrom(asmPath);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceInformation(e.ToString());
                throw e;
            }
            
        }

        public static void LoadNativeLibrary(string libraryName)
        {
            var asmDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var nativeLibraryPath = Path.Combine(asmDir, (Environment.Is64BitProcess ? "x64" : "x86"), libraryName);

            try
            {
                // The returned module handle is not kept.
                LoadLibrary(nativeLibraryPath);
            }
            catch (Exception e)
            {
                DYMOLog.Error(e);
                throw e;
            }
        }
    }
}
