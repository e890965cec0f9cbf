/*
 * Holds share, disposition and flag values for CreateFile. Share modes and flags are bit flags
 * combined with OR, while OPEN_EXISTING is a single value that makes the call fail when the file
 * does not exist.
 */
using System;

namespace Windows.Win32.Storage.FileSystem
{
    [Flags]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal enum FILE_SHARE_MODE : uint
    {
        FILE_SHARE_READ = 0x00000001,
        FILE_SHARE_WRITE = 0x00000002,
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal enum FILE_CREATION_DISPOSITION : uint
    {
        OPEN_EXISTING = 3,
    }

    [Flags]
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal enum FILE_FLAGS_AND_ATTRIBUTES : uint
    {
        FILE_FLAG_SEQUENTIAL_SCAN = 0x08000000,
        FILE_FLAG_NO_BUFFERING = 0x20000000,
        FILE_FLAG_OVERLAPPED = 0x40000000,
    }
}
