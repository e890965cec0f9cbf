using System;
using System.IO;
using System.Linq;

namespace DYMO.CALROREX.Printing.Host
{
	/// <summary>
	/// Firefox keeps its own certificate store; it trusts the roots of the Windows store once
	/// security.enterprise_roots.enabled is set in the profile.
	/// </summary>
	static class Firefox
	{
		const string EnterpriseRootsPref = "user_pref(\"security.enterprise_roots.enabled\", true);";

		internal static void EnableEnterpriseRoots()
		{
			var firefoxPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Mozilla\Firefox");
			var profiles = new IniFile(Path.Combine(firefoxPath, "profiles.ini"));

			foreach (var section in profiles.GetSectionNames().Where(s => s.StartsWith("Profile")))
			{
				var path = profiles.GetValue(section, "Path");
				if (string.IsNullOrEmpty(path))
					continue;

				if (profiles.GetValue(section, "IsRelative") == "1")
					path = Path.Combine(firefoxPath, path.Replace('/', '\\'));

				var userPrefs = Path.Combine(path, "user.js");
				if (Directory.Exists(path) && (!File.Exists(userPrefs) || !File.ReadAllLines(userPrefs).Contains(EnterpriseRootsPref)))
					File.AppendAllText(userPrefs, EnterpriseRootsPref + "\r\n");
			}
		}
	}
}
