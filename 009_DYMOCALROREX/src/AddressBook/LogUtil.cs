/*
 * Appends lines to a per-user log file under the roaming application-data folder and rolls the
 * file over once it passes a size limit kept in the current user's registry. The path and the
 * limit are resolved lazily on the first LogInfo call and cached in static fields shared by every
 * caller. Only timestamped entries check the size. An oversized file is copied to the backup name,
 * then recreated empty before the new entry is written.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace DYMO.CALROREX.AddressBook
{
	/// <summary>
	/// Log utility class
	/// </summary>
	public class LogUtil
	{
		/// <summary>
		/// Empty until GetLogFilePath succeeds; while it stays empty, each LogInfo call repeats the
		/// lookup.
		/// </summary>
		private static string m_logFile = string.Empty;
		private static string m_logFileOld = string.Empty;

        /// <summary>
        /// Limit in kilobytes, with zero meaning not yet loaded; the default 1024 gives a threshold
        /// of 1,048,576 bytes.
        /// </summary>
        private static int m_logFileMaxSize = 0;

		public LogUtil()
		{
		}

		public static void LogInfo(string info)
		{
			// Untimed entries are written tab-indented and skip the size check.
			LogInfo(info, false);
		}

		public static void LogInfo(string info, bool logTime)
		{
			if (m_logFile.Length == 0)
			{
				GetLogFilePath();
			}

            // Only the first call touches the registry, because a positive cached limit returns at
            // once.
            GetMaxLogFileSize();

			try
			{
				bool replaceLog = false;

				// if log file is greater than the maximum size, always start a new file
				if (logTime)
				{
					try
					{
						if (File.Exists(m_logFile))
						{
							FileStream fs = File.OpenRead(m_logFile);
							if (fs != null)
							{
                                if (fs.Length > (m_logFileMaxSize * 1024))
								{
									fs.Close();
									fs = null;
									// Overwrites any earlier backup, so only one generation of old
									// entries is kept.
									File.Copy(m_logFile, m_logFileOld, true);
									replaceLog = true;
								}
							}
							if (fs != null)
							{
								fs.Close();
							}
						}
					}
					catch
					{
					}
				}

				StreamWriter sw = null;

				// CreateText truncates the existing file, which completes the rollover.
				if (!File.Exists(m_logFile) || replaceLog)
				{
					sw = File.CreateText(m_logFile);
				}
				else
				{
					sw = File.AppendText(m_logFile);
				}

				DateTime currentTime = System.DateTime.Now;
				string tsStr = string.Empty;
			
				if (logTime)
				{
					tsStr = string.Format("{0} {1}: {2}", currentTime.ToShortDateString(), currentTime.ToShortTimeString(), info);
				}
				else
				{
					tsStr = string.Format("\t{0}", info);
				}

				sw.WriteLine(tsStr);
				sw.Flush();
				sw.Close();
			}
			catch(Exception ex)
			{
				string msg = ex.Message;
			}
		}

		private static void GetLogFilePath()
		{
			string appDataStr = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			string FilePath = string.Empty;

			if (appDataStr != null && appDataStr.Length > 0)
			{
				appDataStr = appDataStr.Trim();
				// Adds a separator only when the folder does not already end in a backslash.
				if (appDataStr.LastIndexOf("\\") != appDataStr.Length - 1)
				{
					FilePath = string.Format("{0}\\{1}\\{2}", appDataStr, "CardScan", Util.PlugInPathComponenet);
				}
				else
				{
					FilePath = string.Format("{0}{1}\\{2}", appDataStr, "CardScan", Util.PlugInPathComponenet);
				}

				if (FilePath.Length > 0 && !Directory.Exists(FilePath))
				{
					Directory.CreateDirectory(FilePath);
				}

				if (FilePath.Length > 0 && Directory.Exists(FilePath))
				{
                    m_logFile = string.Format(@"{0}\{1}", FilePath, Util.PlugInLogFile);
                    m_logFileOld = string.Format(@"{0}\{1}", FilePath, Util.PlugInLogOldFile);
				}
                else
                {
                    // Bare file names resolve against the process's current directory.
                    m_logFile = Util.PlugInLogFile;
                    m_logFileOld = Util.PlugInLogOldFile;
                }
			}
		}

        private static void GetMaxLogFileSize()
        {
            if (m_logFileMaxSize > 0)
            {
                return;
            }

            RegistryKey regKey = Util.GetRegistryKey(Registry.CurrentUser, Util.RegKey, true, true);

            if (regKey != null)
            {
                object obj = regKey.GetValue("MaxLogFileSize");
                if (obj != null)
                {
                    try
                    {
                        int size = Convert.ToInt32(obj);

                        if (size > 0)
                        {
                            m_logFileMaxSize = size;
                        }
                    }
                    catch
                    {
                        // An unconvertible value falls back to the default; zero or negative
                        // values are caught by the check at the end.
                        m_logFileMaxSize = Util.LogFileMaxSize;
                    }
                }
                else
                {
                    // Seeds the missing value with the default, which is why the key was opened
                    // writable.
                    regKey.SetValue("MaxLogFileSize", Util.LogFileMaxSize);
                }

                regKey.Close();
            }

            if (m_logFileMaxSize == 0)
            {
                m_logFileMaxSize = Util.LogFileMaxSize;
            }
        }
	}
}
