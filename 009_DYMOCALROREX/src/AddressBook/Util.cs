/*
 * Static helpers shared by the plug-in: registry access that creates missing keys level by level,
 * log paths named after the running executable, filename checking and cleaning, path shortening
 * and word wrapping for display, and registry reads of mail profiles, the default mail client and
 * the last identity. Office settings are looked up through FindOutlookRegistryKey, which tries
 * installed version keys newest first and takes the first match. GetRegistryKey and LogUtil call
 * each other: the logger reads its size limit through GetRegistryKey, and GetRegistryKey logs its
 * failures through the logger. The registry readers report absence as null, empty or false.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections;
using System.Security.Principal;
using System.Security.AccessControl;

using Microsoft.Win32;
using DYMO.CALROREX.Desktop.OE;

namespace DYMO.CALROREX.AddressBook
{
	public class Util
	{
        /// <summary>
        /// Win32 message send; the constants below are list-view and header message numbers formed
        /// as base plus offset, e.g. HDM_SETITEM = 0x1200 + 4 = 0x1204.
        /// </summary>
        [DllImport("user32.dll",EntryPoint="SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        const int LVM_FIRST = 0x1000;
        const int LVM_GETHEADER = (LVM_FIRST + 31);
        const int HDM_FIRST = 0x1200;
        const int HDM_SETITEM = (HDM_FIRST + 4);
        const int HDM_SETIMAGELIST = (HDM_FIRST + 8);
        const int HDM_GETIMAGELIST = (HDM_FIRST + 9);

        private const int PROFILESCAN_MIN_VER = 15;

        public const string LordarelPathComponent = "Lordarel";
        public const string CSSyncPathComponenet = "CSSync";
        public const string PlugInPathComponenet = "CSNetPlugIn";
        public const string PlugInLogFile = "CSPlugIn.log";
        public const string PlugInLogOldFile = "CSPlugIn.old.log";
        public const string RegKey = "SOFTWARE\\CardScan\\CSNet Plug-in";
        /// <summary>
        /// Default log size limit in kilobytes, used by LogUtil when the registry holds no usable
        /// value.
        /// </summary>
        public const int LogFileMaxSize = 1024;

        public Util() {}

        /// <summary>
        /// An empty user name gives the fixed default name, and any other name gives that name plus
        /// '.xml', e.g. 'user1' becomes 'user1.xml'; a null name throws on Length.
        /// </summary>
        public static string GetConfigFileNameFromUsername(string userName)
        {
            string fileName = "CSPlugInConfig.xml";

            if (userName.Length > 0)
            {
                fileName = string.Format("{0}.xml", userName);
            }

            return fileName;
        }

        /// <summary>
        /// Opens path under root with the requested access and, when the key does not exist, builds
        /// it through CreateKeyRecursively. A null root returns null, and any exception is logged
        /// and also leaves the result null.
        /// </summary>
        public static RegistryKey GetRegistryKey(RegistryKey root, string path, bool createNewKey, bool writable)
        {
            if (root == null)
            {
                return null;
            }

            RegistryKey regKey = null;

            try
            {
                regKey = root.OpenSubKey(path, writable);

                if (regKey == null)
                {
                    regKey = CreateKeyRecursively(Registry.CurrentUser, path);
                }
            }
            catch(Exception ex)
            {
                string log = string.Format("Error getting registry key of \"{0}\" under \"{1}\". Error type: {2}. Error message: {3}",
                    path, root.ToString(), ex.GetType().ToString(), ex.Message);
                LogUtil.LogInfo(log);
            }

            return regKey;
        }

        /// <summary>
        /// Builds %AppData%\Lordarel\CSSync without creating it, and returns empty when AppData
        /// cannot be resolved.
        /// </summary>
        public static string GetSyncLogFolder()
        {
            string appDataStr = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string FilePath = string.Empty;

            // get the XML doc filepath
            if (appDataStr != null && appDataStr.Length > 0)
            {
                appDataStr = appDataStr.Trim();
                if (appDataStr.LastIndexOf("\\") != appDataStr.Length - 1)
                {
                    FilePath = string.Format("{0}\\{1}\\{2}", appDataStr, LordarelPathComponent, CSSyncPathComponenet);
                }
                else
                {
                    FilePath = string.Format("{0}{1}\\{2}", appDataStr, LordarelPathComponent, CSSyncPathComponenet);
                }
            }

            return FilePath;
        }

        /// <summary>
        /// Names the log after the running executable, lowercased and with '.exe' cut off, e.g.
        /// 'Host.EXE' gives 'host.log'. The flag only picks the fallback name used when the process
        /// name cannot be read. The folder is created if needed, and empty is returned when
        /// application data cannot be resolved.
        /// </summary>
        public static string GetSyncLogFilePath(bool isOutlookModule)
        {
            string logFolder = Util.GetSyncLogFolder();
            string logFilePath = string.Empty;
            string currentExecFileName = (isOutlookModule ? "CSNetPlgOL.log" : "CSNetPlgOE.log");

            string appName = string.Empty;
            // Any exception while reading the module path resets appName, so the fallback name is
            // used.
            try
            {
                Process thisProcess = Process.GetCurrentProcess();
                if (thisProcess != null)
                {
                    appName = thisProcess.MainModule.FileName;
                    appName = appName.ToLower();
                    int ic = appName.LastIndexOf("\\");
                    // The check ic > 0 leaves the name whole when it has no backslash or only a
                    // leading one.
                    if (ic > 0 && ic < (appName.Length - 1))
                    {
                        appName = appName.Substring(ic + 1, appName.Length - ic - 1);
                    }
                    // Cuts at the first '.exe', so 'a.exe.b' becomes 'a'; a name that starts with
                    // '.exe' is kept as is.
                    if (appName.IndexOf(".exe") > 0)
                    {
                        appName = appName.Substring(0, appName.IndexOf(".exe"));
                    }
                }
            }
            catch
            {
                appName = string.Empty;
            }
            if (appName.Length > 0)
            {
                currentExecFileName = string.Format("{0}.log", appName);
            }

            if (logFolder.Length > 0 && !Directory.Exists(logFolder))
            {
                Directory.CreateDirectory(logFolder);
            }

            if (logFolder.Length > 0 && Directory.Exists(logFolder))
            {
                logFilePath = string.Format("{0}\\{1}", logFolder, currentExecFileName);
            }

            return logFilePath;
        }



        /// <summary>
        /// Splits the path at its last separator, makes sure the parent exists by recursing on the
        /// parent path, then opens or creates the last level under it. Example: 'A\B\C' with only
        /// 'A' present recurses for 'A\B', creates B under A, and then creates C under B.
        /// Intermediate parent keys are closed before returning; rootKey stays open for the caller.
        /// </summary>
        private static RegistryKey CreateKeyRecursively(RegistryKey rootKey, string path)
        {
            RegistryKey retKey = null;
            RegistryKey parentKey = null;
            string parentPath = string.Empty;
            string currentPath = string.Empty;

            // strip of the the current level path, and create the path level by level
            // check if parent key exists, if not ...
            int idx = path.LastIndexOf("\\");

            // Trailing separators are stripped one at a time, so 'A\B\' splits as parent 'A' and
            // child 'B'.
            while (idx == (path.Length - 1))
            {
                path = path.Remove(idx, 1);
                idx = path.LastIndexOf("\\");
            }

            if (idx >= 0)
            {
                parentPath = path.Substring(0, idx);
                currentPath = path.Substring(idx+1, path.Length - idx - 1);
            }
            else if (path.Length > 0)
            {
                // A single-level path has no parent and is created directly under rootKey.
                currentPath = path;
            }

            if (parentPath.Length > 0)
            {
                // Opened writable because a child may be created under it.
                parentKey = rootKey.OpenSubKey(parentPath, true);

                if (parentKey == null)
                {
                    parentKey = CreateKeyRecursively(rootKey, parentPath);
                }
            }
            else
            {
                parentKey = rootKey;
            }

            if (parentKey != null)
            {
                // An existing key is returned read-only; only a newly created key comes back
                // writable.
                retKey = parentKey.OpenSubKey(currentPath);

                if (retKey == null)
                {
                    retKey = parentKey.CreateSubKey(currentPath);
                }
            }

            if (parentKey != null && parentKey != rootKey)
            {
                parentKey.Close();
            }

            return retKey;
        }

		/// <summary>
		/// Returns false when any of the nine characters \ / : * ? " &lt; &gt; | occurs anywhere in
		/// the name; a null name throws.
		/// </summary>
		public static bool ValidateFileName(string fileName)
		{
			bool retStatus = true;
      
			if (fileName.IndexOf("\\") >= 0 ||
				fileName.IndexOf("/") >= 0 ||
				fileName.IndexOf(":") >= 0 ||
				fileName.IndexOf("*") >= 0 ||
				fileName.IndexOf("?") >= 0 ||
				fileName.IndexOf("\"") >= 0 ||
				fileName.IndexOf("<") >= 0 ||
				fileName.IndexOf(">") >= 0 ||
				fileName.IndexOf("|") >= 0)
			{
				retStatus = false;
			}

			return retStatus;
		}

		/// <summary>
		/// Removes the same nine characters that ValidateFileName rejects, so the result always
		/// passes that check; a name made only of them becomes empty.
		/// </summary>
		public static string StripIllegalFileChars(string fileName)
		{
			string retFileName = fileName;

			retFileName = retFileName.Replace("\\","");
			retFileName = retFileName.Replace("/","");
			retFileName = retFileName.Replace(":","");
			retFileName = retFileName.Replace("*","");
			retFileName = retFileName.Replace("?","");
			retFileName = retFileName.Replace("\"","");
			retFileName = retFileName.Replace("<","");
			retFileName = retFileName.Replace(">","");
			retFileName = retFileName.Replace("|","");

			return retFileName;
		}

		/// <summary>
		/// Uses the newest Office version's profiles key, or else the Windows Messaging Subsystem
		/// location; the caller must close the returned key.
		/// </summary>
		private static RegistryKey GetOutlookProfilesRegKey()
		{
            RegistryKey rKey = Util.FindOutlookRegistryKey("Software\\Microsoft\\Office\\{0}\\Outlook\\Profiles\\Outlook");
            if (rKey == null)
            {
                rKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles");
            }

            return rKey;
		}

        private static string GetDefaultOutlookProfileName()
        {
            string profile = string.Empty;

            // Tries the newest Office version's Outlook key first and the messaging-subsystem
            // profiles key otherwise; a missing DefaultProfile value gives the empty default
            // passed to GetValue.
            RegistryKey rKey = Util.FindOutlookRegistryKey("Software\\Microsoft\\Office\\{0}\\Outlook");
            if (rKey == null)
            {
                rKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows Messaging Subsystem\\Profiles");
            }
            if (rKey != null)
            {
                profile = rKey.GetValue("DefaultProfile", string.Empty).ToString();
                rKey.Close();
            }

            return profile;
        }

        /// <summary>
        /// The pattern needs a {0} slot, which receives each version key name. Only names of the
        /// form digits.digits are tried, ordered numerically, so '16.0' comes before '15.0' and
        /// '9.0' after '15.0', although string order would differ. Returns the first key that
        /// opens, which the caller must close, or null when none opens or the Office key is absent.
        /// </summary>
        private static RegistryKey FindOutlookRegistryKey(string pattern)
        {
            var key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Office");
            if (key == null)
            {
                return null;
            }

            // these are the sub key names (i.e. 15.0/16.0)
            var officeVersions =
                key.GetSubKeyNames()
                .Select(k =>
                    new
                    {
                        Key = k,
                        VersionMatch = System.Text.RegularExpressions.Regex.Match(k, @"^(?<Major>\d+)\.(?<Minor>\d+)$")
                    })
                .Where(ver => ver.VersionMatch.Success && ver.VersionMatch.Groups.Count == 3)
                .Select(ver => new
                {
                    ver.Key,
                    Major = int.Parse(ver.VersionMatch.Groups["Major"].Value),
                    Minor = int.Parse(ver.VersionMatch.Groups["Minor"].Value)
                })
                .OrderByDescending(ver => ver.Major)
                .ThenByDescending(ver => ver.Minor)
                .Select(ver => ver.Key);

            // Each candidate is opened with the full formatted pattern from the hive root, not
            // relative to the Office key held above.
            foreach (var ver in officeVersions)
            {
                // try opening the key relative to our version
                var subKey = Registry.CurrentUser.OpenSubKey(string.Format(pattern, ver));

                // if it opened, return it
                if (subKey != null)
                    return subKey;
            }

            return null;
        }

		/// <summary>
		/// Returns null, not an empty array, when no profiles key exists, and defaultProfile is
		/// then empty.
		/// </summary>
		public static string[] GetOutlookProfiles(ref string defaultProfile)
		{
			defaultProfile = string.Empty;
			string[] foundProfiles = null;

			RegistryKey rKey = Util.GetOutlookProfilesRegKey();
			if (rKey != null)
			{
				foundProfiles = rKey.GetSubKeyNames();
				defaultProfile = Util.GetDefaultOutlookProfileName();
				rKey.Close();
			}

			return foundProfiles;
		}

		/// <summary>
		/// True only when PickLogonProfile exists and its text is exactly '1'; any other value or a
		/// missing key means no prompt.
		/// </summary>
		public static bool PromptForOutlookProfile()
		{
			bool bPromptUser = false;
			string strPickLogonProfile = string.Empty;

            RegistryKey rKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Exchange\\Client\\Options");
            if (rKey != null)
            {
                if (rKey.GetValue("PickLogonProfile") != null)
                {
                    strPickLogonProfile = rKey.GetValue("PickLogonProfile").ToString();
                    if (string.Compare(strPickLogonProfile, "1") == 0)
                    {
                        bPromptUser = true;
                    }
                }

                rKey.Close();
            }

            return bPromptUser;
		}

        /// <summary>
        /// Shortens a path for display by keeping up to numParentLevels leading segments, then
        /// '\...\' and the last segment, and finally clipping to maxPathLength plus '...'. Output
        /// always uses backslashes whatever delimit is. A numParentLevels of zero or less keeps
        /// every parent, and a maxPathLength of zero or less disables both the early return and the
        /// clip. Example: 'C:\a\b\c\file.txt' with '\', 1, 10 becomes 'C:\...\file.txt', then
        /// 'C:\...\fil...'.
        /// </summary>
        public static string TruncatePath(string path, string delimit, int numParentLevels, int maxPathLength)
        {
            string retVal = path;

            int curLevel = 0;
            int idx = -1;
            string p = path;
            string curParent = string.Empty;
            int len = 0;

            // return, if truncate feature will not be applied, and the path length is within limitation
            if (maxPathLength > 0 && path.Length <= maxPathLength)
            {
                return path;
            }

            // get the index of the delimiter
            idx = p.IndexOf(delimit);

            // A path without delimit is left whole and only clipped below.
            if (idx >= 0)
            {
                retVal = string.Empty;

                // get "numParentLevels" levels of parents paths from the tail
                while (idx >= 0)
                {
                    len = p.Length;
                    // Leading delimiters, as in '\\server', collapse to one backslash at the front
                    // and do not count as a level.
                    if (idx == 0)
                    {
                        if (retVal.Length == 0)
                        {
                            // always place the starting delimiter at front
                            retVal = @"\";
                        }
                        if (idx < (len - 1))
                        {
                            p = p.Substring(idx + 1, len - idx - 1);
                        }
                        else
                        {
                            p = string.Empty;
                        }
                        idx = p.IndexOf(delimit);
                    }
                    else
                    {
                        curParent = p.Substring(0, idx);
                        curLevel++;

                        if (curParent.Length > 0)
                        {
                            if (retVal.Length > 0 && !retVal.EndsWith(@"\"))
                            {
                                retVal = string.Format(@"{0}\", retVal);
                            }
                            retVal = string.Format(@"{0}{1}", retVal, curParent);
                        }

                        // remove the current parent path string
                        if (idx < (len - 1))
                        {
                            p = p.Substring(idx + 1, len - idx - 1);
                        }
                        else
                        {
                            p = string.Empty;
                        }
                        idx = p.IndexOf(delimit);

                        // The break comes after p is advanced, so p then holds everything past the
                        // kept parents.
                        if (curLevel == numParentLevels)
                        {
                            break;
                        }
                    }
                }

                // add the current path segment
                if (p.Length > 0)
                {
                    idx = p.LastIndexOf(delimit);

                    if (idx >= 0)
                    {
                        // A trailing delimiter is dropped so the last non-empty segment is the one
                        // shown.
                        if (idx == p.Length - 1)
                        {
                            // remove the last delimiter
                            p = p.Substring(0, idx);
                            idx = p.LastIndexOf(delimit);
                        }

                        if (idx >= 0 && idx < (p.Length - 1))
                        {
                            // append the last path element to the result
                            string child = p.Substring(idx + 1, p.Length - idx - 1);
                            retVal = string.Format(@"{0}\...\{1}", retVal, child);
                        }
                    }
                    else
                    {
                        // last path element does not contain "\\", append wholesale
                        retVal = string.Format(@"{0}\{1}", retVal, p);
                    }
                }
            }

            // Keeps maxPathLength characters and then adds three dots, so the result can exceed
            // the limit by three.
            if (maxPathLength > 0 && retVal.Length > maxPathLength)
            {
                retVal = string.Format("{0}...", retVal.Substring(0, maxPathLength));
            }

            return retVal;
        }


        /// <summary>
        /// The 'B' format gives the 32 hex digits, hyphenated and wrapped in braces.
        /// </summary>
        public static string GetGuidString(Guid guid)
        {
            return guid.ToString("B");
        }


        /// <summary>
        /// Normalizes any text the Guid constructor accepts to the braced form; null or empty gives
        /// empty, and a malformed string throws FormatException.
        /// </summary>
        public static string GetGuidString(string guidStr)
        {
            if (guidStr == null || guidStr.Length == 0)
            {
                return string.Empty;
            }

            Guid guid = new Guid(guidStr);

            return GetGuidString(guid);
        }

		/// <summary>
		/// Compares olProfile with the profile key names, ignoring case; defaultProfile is filled
		/// whenever the profiles key exists, even without a match.
		/// </summary>
		public static bool IsProfileValid(string olProfile, out string defaultProfile)
		{
			defaultProfile = string.Empty;
			string[] foundProfiles = null;
			bool retCode = false;

			RegistryKey rKey = Util.GetOutlookProfilesRegKey();

			if (rKey != null)
			{
				foundProfiles = rKey.GetSubKeyNames();
				defaultProfile = Util.GetDefaultOutlookProfileName();

				if (foundProfiles != null && foundProfiles.Length > 0)
				{
					for (int i = 0; i < foundProfiles.Length; i++)
					{
						if (string.Compare(olProfile, foundProfiles[i], true) == 0)
						{
							retCode = true;
							break;
						}
					}
				}

				rKey.Close();
			}

			return retCode;
		}


		/// <summary>
		/// Switches the machine-wide default mail client only when a default value is present, that
		/// value differs from the client name ignoring case, and the client's own subkey exists;
		/// the key is opened writable under HKEY_LOCAL_MACHINE.
		/// </summary>
		public static void SetOutlookAsDefaultMailClient()
		{
            RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\Mail", true);
            if (rKey != null)
			{
				// get the current default
				object objDefault = rKey.GetValue("");

				if (objDefault != null && 
					string.Compare(objDefault.ToString(), "Microsoft Outlook", true) != 0)
				{
					RegistryKey rOut = rKey.OpenSubKey("Microsoft Outlook");
					if (rOut != null)
					{
						rKey.SetValue("", "Microsoft Outlook");
						rOut.Close();
					}
				}

				rKey.Close();
			}
		}

        /// <summary>
        /// Same default check as the parameterless overload, plus OutlookIsClient reports whether
        /// the client is registered under the mail clients key at all, so 'installed but not
        /// default' can be told apart.
        /// </summary>
        public static bool OutlookIsDefaultMailClient(out bool OutlookIsClient)
        {
            RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\Mail");
            OutlookIsClient = false;

            if (rKey != null)
            {
                // is outlook installed?
                RegistryKey rOut = rKey.OpenSubKey("Microsoft Outlook");
                if (rOut != null)
                {
                    OutlookIsClient = true;
                    rOut.Close();
                }

                // get the current default
                object objDefault = rKey.GetValue("");

                if (objDefault != null &&
                    string.Compare(objDefault.ToString(), "Microsoft Outlook", true) == 0)
                {
                    rKey.Close();
                    return true;
                }

                rKey.Close();
            }

            return false;
        }

		/// <summary>
		/// True only when the machine-wide default mail client value equals the client name,
		/// ignoring case.
		/// </summary>
		public static bool OutlookIsDefaultMailClient()
		{
            RegistryKey rKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\Mail");
            if (rKey != null)
            {
                // get the current default
                object objDefault = rKey.GetValue("");

                if (objDefault != null &&
                    string.Compare(objDefault.ToString(), "Microsoft Outlook", true) == 0)
                {
                    rKey.Close();
                    return true;
                }

                rKey.Close();
            }

            return false;
		}

		/// <summary>
		/// True when the profiles key exists and has at least one subkey.
		/// </summary>
		public static bool OutlookHasProfile()
		{
			string[] foundProfiles = null;
			bool retCode = false;

			RegistryKey rKey = Util.GetOutlookProfilesRegKey();

			if (rKey != null)
			{
				foundProfiles = rKey.GetSubKeyNames();
				if (foundProfiles != null && foundProfiles.Length > 0)
				{
					retCode = true;
				}

				rKey.Close();
			}

			return retCode;
		}

		/// <summary>
		/// Makes no selection: it hands currentProfile back as selectedProfile with DialogResult.OK
		/// and returns true.
		/// </summary>
		public static bool SetOutlookProfile(
			string currentProfile,
			bool ignoreConfiguredProfile,
			bool showProgress,
			Form progressParent,
			string progressTitle,
			string progressPrompt,

			string profileDlgTitle,
			string profileDlgPrompt,
			string OKBtnText,
			string CancelBtnText,

			out string selectedProfile,
			out DialogResult dialogResult)
		{
			dialogResult = DialogResult.OK;
			selectedProfile = currentProfile;


			return true;
		}

		/// <summary>
		/// Fixed 40-character width; BreakString decides where the lines break.
		/// </summary>
		public static string WrapStringForMessageBox(string original)
		{
			int limit = 40;

			return BreakString(original, limit);
		}

		/// <summary>
		/// Replaces the first space met after a line reaches limit characters with a newline, so
		/// lines can run past limit until a space appears and no word is split. Existing line
		/// breaks reset the count. Example with limit 5: 'aaaaaa bb' becomes 'aaaaaa', newline,
		/// 'bb'. Strings no longer than limit, or a limit of zero or less, come back unchanged.
		/// </summary>
		public static string BreakString(string original, int limit)
		{
			if (original.Length <= limit || limit <= 0)
			{
				return original;
			}

			// we'll insert line break at or before the limit
			string wrapped = string.Empty;
			int lineLength = 0;
			ArrayList lineBreakAry = new ArrayList();
			int readStartPos = 0;
			int idxRead = -1;

			// get the existing line breaks
			idxRead = original.IndexOf(Environment.NewLine, readStartPos);

			while (idxRead >= 0)
			{
				lineBreakAry.Add(idxRead);
				if ((idxRead + 1) >= original.Length)
				{
					break;
				}

				readStartPos = idxRead + 1;
				idxRead = original.IndexOf(Environment.NewLine, readStartPos);
			}

			for (int i = 0; i < original.Length; i++)
			{
				if (lineBreakAry.Contains(i))
				{
					lineLength = 0;
					wrapped = string.Format("{0}{1}", wrapped, original[i]);
				}
				else
				{
					if (lineLength >= limit)
					{
						if (original[i].ToString() == " ")
						{
							wrapped = string.Format("{0}{1}", wrapped, Environment.NewLine);
							lineLength = 0;
							continue;
						}
					}

					wrapped = string.Format("{0}{1}", wrapped, original[i]);
					lineLength++;
				}
			}

			return wrapped;
		}

		/// <summary>
		/// Both fields are cleared first; returns true when either 'Last User ID' or 'Last
		/// Username' has text, so one field may still be empty on success.
		/// </summary>
		public static bool GetCurrentIdentity(ref OEIdentity identity)
		{
			identity.Id = string.Empty;
			identity.Name = string.Empty;
			bool retCode = false;

            RegistryKey rKey = Registry.CurrentUser.OpenSubKey("Identities");
            if (rKey != null)
            {
                object obj = rKey.GetValue("Last User ID");
                if (obj != null && obj.ToString().Length > 0)
                {
                    identity.Id = obj.ToString();
                    retCode = true;
                }

                obj = rKey.GetValue("Last Username");
                if (obj != null && obj.ToString().Length > 0)
                {
                    identity.Name = obj.ToString();
                    retCode = true;
                }
            }

            return retCode;
		}
	}
}
