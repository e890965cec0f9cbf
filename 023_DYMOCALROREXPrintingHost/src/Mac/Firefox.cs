/*
 * Adds the Firefox pref that enables enterprise roots to user.js in every profile folder under the
 * Mac user's Firefox Profiles directory, and removes it again on cleanup. Setup appends the line
 * only where it is not already present, so repeated runs add no duplicates.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace DYMO.CALROREX.Printing.Host
{
    /// <summary>
    /// Firefox keeps its own certificate store; it trusts the roots of the keychain once
    /// security.enterprise_roots.enabled is set in the profile.
    /// </summary>
    static class Firefox
    {
        const string EnterpriseRootsPref = "user_pref(\"security.enterprise_roots.enabled\", true);";

        static string[] UserPrefFiles()
        {
            var profiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library/Application Support/Firefox/Profiles");
            // Every subfolder of Profiles counts as a profile. A missing Profiles folder gives an
            // empty array, so Setup and Cleanup then do nothing.
            return Directory.Exists(profiles) ? Directory.GetDirectories(profiles).Select(d => Path.Combine(d, "user.js")).ToArray() : new string[0];
        }

        internal static void Setup(X509Certificate2 rootCert)
        {
            foreach (var file in UserPrefFiles())
            {
                // The match is on the exact whole line, so a variant with different spacing is not
                // recognised and a second line is appended.
                if (!File.Exists(file) || !File.ReadAllLines(file).Contains(EnterpriseRootsPref))
                    File.AppendAllText(file, EnterpriseRootsPref + "\n");
            }
        }

        internal static void Cleanup()
        {
            foreach (var file in UserPrefFiles().Where(File.Exists))
            {
                // Rewrites the file without lines equal to the pref and keeps all other lines in
                // order.
                File.WriteAllLines(file, File.ReadAllLines(file).Where(l => l != EnterpriseRootsPref));
            }
        }
    }
}
