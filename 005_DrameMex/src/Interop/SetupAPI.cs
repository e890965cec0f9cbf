namespace DYMO.Interop.SetupAPI
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// An .inf file opened with SetupAPI (setupapi.dll); closed when collected.
    /// </summary>
    public class InfFile
    {
        private readonly IntPtr _handle;

        public InfFile(string path)
        {
            uint errorLine;
            _handle = SetupOpenInfFile(path, null, 0x2 /* INF_STYLE_WIN4 */, out errorLine);
            if (_handle == new IntPtr(-1))
                throw new Win32Exception();
        }

        ~InfFile()
        {
            SetupCloseInfFile(_handle);
        }

        public InfLine FindFirstLine(string section)
        {
            var line = new InfLine(this);
            return SetupFindFirstLine(_handle, section, null, out line.Context) ? line : null;
        }

        public int GetLineCount(string section)
        {
            return SetupGetLineCount(_handle, section);
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct InfContext
        {
            public IntPtr Inf;
            public IntPtr CurrentInf;
            public uint Section;
            public uint Line;
        }

        [DllImport("setupapi.dll", EntryPoint = "SetupOpenInfFileW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetupOpenInfFile(string fileName, string infClass, uint infStyle, out uint errorLine);

        [DllImport("setupapi.dll")]
        private static extern void SetupCloseInfFile(IntPtr infHandle);

        [DllImport("setupapi.dll", EntryPoint = "SetupFindFirstLineW", CharSet = CharSet.Unicode)]
        private static extern bool SetupFindFirstLine(IntPtr infHandle, string section, string key, out InfContext context);

        [DllImport("setupapi.dll", EntryPoint = "SetupGetLineCountW", CharSet = CharSet.Unicode)]
        private static extern int SetupGetLineCount(IntPtr infHandle, string section);

        [DllImport("setupapi.dll")]
        internal static extern bool SetupFindNextLine(ref InfContext contextIn, out InfContext contextOut);

        [DllImport("setupapi.dll", EntryPoint = "SetupGetStringFieldW", CharSet = CharSet.Unicode)]
        internal static extern bool SetupGetStringField(ref InfContext context, uint fieldIndex, StringBuilder buffer, int bufferSize, out int requiredSize);

        [DllImport("setupapi.dll", EntryPoint = "SetupGetLineTextW", CharSet = CharSet.Unicode)]
        internal static extern bool SetupGetLineText(ref InfContext context, IntPtr infHandle, string section, string key,
            StringBuilder buffer, int bufferSize, out int requiredSize);
    }

    /// <summary>
    /// A line of an InfFile section; the file stays open while a line is held.
    /// </summary>
    public class InfLine
    {
        private readonly InfFile _file;
        internal InfFile.InfContext Context;

        internal InfLine(InfFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Field 0 is the key (left of '='), 1.. the values; strings are substituted.
        /// </summary>
        public string GetStringField(int index)
        {
            var buffer = new StringBuilder(1024);
            int size;
            return InfFile.SetupGetStringField(ref Context, (uint)index, buffer, buffer.Capacity, out size) ? buffer.ToString() : null;
        }

        /// <summary>
        /// The values of the line (right of '='), comma-separated.
        /// </summary>
        public string GetLineText()
        {
            var buffer = new StringBuilder(1024);
            int size;
            return InfFile.SetupGetLineText(ref Context, IntPtr.Zero, null, null, buffer, buffer.Capacity, out size) ? buffer.ToString() : null;
        }

        public bool FindNextLine()
        {
            return InfFile.SetupFindNextLine(ref Context, out Context);
        }
    }
}
