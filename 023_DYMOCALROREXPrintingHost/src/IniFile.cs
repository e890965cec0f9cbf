/*
 * Reads section names and string values from one INI file through the Win32 private profile
 * functions, with the file path fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
namespace DYMO.CALROREX.Printing.Host {
    internal class IniFile {
        /// <summary>
        /// Counted in characters, not bytes; the allocation multiplies it by sizeof(char).
        /// </summary>
        private const uint BUFFER_SIZE = 32768;
        private string _fileName;
        internal IniFile(string fileName) {
            // Rejects only null or empty paths; the file itself need not exist yet.
            if (string.IsNullOrEmpty(fileName)) {
                throw new ArgumentException("fileName cannot be empty");
            }
            _fileName = fileName;
        }
        internal IEnumerable<string> GetSectionNames() {
            var retList = new List<string>();
            IntPtr pSections = Marshal.AllocCoTaskMem((int)BUFFER_SIZE * sizeof(char));
            // The API writes each name followed by a null character and returns the characters
            // copied, e.g. sections a and b give a\0b\0 and 4, which the split below turns into
            // two names; a missing file or no sections returns 0 and an empty list.
            uint count = Win32.GetPrivateProfileSectionNames(pSections, BUFFER_SIZE, _fileName);
            if (count > 0) {
                string names = Marshal.PtrToStringUni(pSections, (int)count);
                retList.AddRange(names.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries));
            }
            Marshal.FreeCoTaskMem(pSections);
            return retList;
        }
        /// <summary>
        /// A missing file, section or key yields the empty default string, and longer values are
        /// cut to fit the 4096-character buffer.
        /// </summary>
        internal string GetValue(string sectionName, string valueName) {
            var valueBuffer = new StringBuilder(4096);
            Win32.GetPrivateProfileString(
                sectionName,
                valueName,
                string.Empty,
                valueBuffer,
                valueBuffer.Capacity,
                _fileName);
            return valueBuffer.ToString();
        }
    }
}
