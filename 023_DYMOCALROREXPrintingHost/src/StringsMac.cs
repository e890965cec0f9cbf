/*
 * Looks up a localized string by key for the current thread's UI culture, reading resources
 * straight from an assembly on disk. The search order is a folder named by the full culture name
 * (for example fr-CA), then one named by the two-letter language (fr), then the main service
 * assembly in the base folder. If no file, resource or key is found, the key itself is returned.
 */
using System;
using System.Linq;
using System.Threading;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Collections;

namespace DYMO.CALROREX.Printing.Host
{
    public class StringsMac
    {
        internal StringsMac() { }

        public static string LocalizedString(string key)
        {
            var baseFolder = AppDomain.CurrentDomain.BaseDirectory;

            var assemblyFile = Path.Combine(baseFolder, Thread.CurrentThread.CurrentUICulture.Name, @"DYMO.CALROREX.Printing.Service.resources.dll");
            if(!File.Exists(assemblyFile))
            {
                assemblyFile = Path.Combine(baseFolder, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, @"DYMO.CALROREX.Printing.Service.resources.dll");
            }
            if(!File.Exists(assemblyFile))
            {
                assemblyFile = Path.Combine(baseFolder, @"DYMO.CALROREX.Printing.Service.dll");
            }
            if(!File.Exists(assemblyFile))
            {
                return key;
            }
            var asm = Assembly.LoadFrom(assemblyFile);

            if (asm == null)
            {
                return key;
            }

            var resourceNames = asm.GetManifestResourceNames();
            if (resourceNames.Length < 1)
            {
                return key;
            }

            // Only the first manifest resource is read; keys are compared by exact, case-sensitive
            // string equality, and the first match wins.
            System.IO.Stream s = asm.GetManifestResourceStream(resourceNames[0]);
            ResourceReader resources = new ResourceReader(s);

            foreach (DictionaryEntry res in resources.OfType<DictionaryEntry>())
            {
                if (res.Key.ToString() == key)
                {
                    return res.Value.ToString();
                }
            }

            return key;
        }
    }
}
