/*
 * Lists the immediate subkey names of a registry key through direct advapi32 calls, so a caller
 * can ask for the 64-bit registry view whatever the process bitness. GetSubKeyNames opens the key
 * and wraps the handle in RegHandle. It then enumerates the names by increasing index until the
 * API returns a nonzero code.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace DYMO.Common
{
    public static class RegistryHelper
    {
        [DllImport(@"advapi32.dll")]
        private static extern int RegOpenKeyEx(RegistryHive hKey,
            string subKey, int options, SAM sam, out IntPtr phkResult);

        [DllImport(@"advapi32.dll")]
        private static extern int RegEnumKeyEx(
            IntPtr hKey, UInt32 index,
            StringBuilder lpName, ref UInt32 lpcbName,
            IntPtr reserved, IntPtr lpClass,
            IntPtr lpcbClass, IntPtr lpLastWrite);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegCloseKey(IntPtr hKey);

        /// <summary>
        /// Owns the opened key handle so that RegCloseKey runs when the using block in
        /// GetSubKeyNames exits, including when a caller stops enumerating early.
        /// </summary>
        private sealed class RegHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            public RegHandle(IntPtr hKey)
                : base(true)
            {
                SetHandle(hKey);
            }

            protected override bool ReleaseHandle()
            {
                return (RegCloseKey(handle) == 0);
            }
        }

        /// <summary>
        /// This is a lazy iterator: nothing is opened until the first MoveNext, and the key stays
        /// open until enumeration ends or the enumerator is disposed. A failed open yields an empty
        /// sequence instead of throwing.
        /// </summary>
        public static IEnumerable<string> GetSubKeyNames(RegistryHive hive, string key, bool is64)
        {
            IntPtr hKey = IntPtr.Zero;
            // KEY_READ is 0x20019, and adding KEY_WOW64_64KEY (0x100) gives 0x20119.
            SAM sam = SAM.KEY_READ;
            if (is64)
            {
                sam |= SAM.KEY_WOW64_64KEY;
            }

            int result = RegOpenKeyEx(hive, key, 0, sam, out hKey);
            if (result == 0)
            {
                using (RegHandle regHandle = new RegHandle(hKey))
                {
                    UInt32 index = 0;
                    // Any nonzero result stops the loop, whether it marks the end of the list or
                    // another error, so no names after a failing index are returned.
                    do
                    {
                        const int MAX_KEY_LENGTH = 260;
                        // Reset on every pass, because RegEnumKeyEx overwrites it with the length
                        // of the name it just returned.
                        UInt32 cchKey = MAX_KEY_LENGTH;
                        StringBuilder sb = new StringBuilder(MAX_KEY_LENGTH);
                        result = RegEnumKeyEx(hKey, index++, sb,
                            ref cchKey, IntPtr.Zero, IntPtr.Zero,
                            IntPtr.Zero, IntPtr.Zero);

                        if (result == 0)
                        {
                            yield return sb.ToString();
                        }

                    } while (result == 0);
                }
            }
        }

        [FlagsAttribute]
        private enum SAM : uint
        {
            KEY_QUERY_VALUE = 0x1,
            KEY_SET_VALUE = 0x2,
            KEY_CREATE_SUB_KEY = 0x4,
            KEY_ENUMERATE_SUB_KEYS = 0x8,
            KEY_NOTIFY = 0x10,
            KEY_CREATE_LINK = 0x20,
            KEY_WOW64_32KEY = 0x200,
            KEY_WOW64_64KEY = 0x100,
            KEY_WOW64_RES = 0x300,
            /// <summary>
            /// 0x20019 is 0x20000 plus KEY_QUERY_VALUE, KEY_ENUMERATE_SUB_KEYS and KEY_NOTIFY (0x1
            /// + 0x8 + 0x10 = 0x19).
            /// </summary>
            KEY_READ = 0x20019,
            KEY_WRITE = 0x20006,
            KEY_EXECUTE = 0x20019,
            KEY_ALL_ACCESS = 0xF003F
        }
    }
}
