/*
 * Declares an imported dual COM logging interface with one method per severity, each taking a BSTR
 * message under a fixed DispId.
 */
namespace AddressFixerLib
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("B1530677-681D-4727-B975-B28E054B7147")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ILogger
    {
        [DispId(1)]
        void LogInfo([MarshalAs(UnmanagedType.BStr)] string message);

        [DispId(2)]
        void LogWarning([MarshalAs(UnmanagedType.BStr)] string message);

        [DispId(3)]
        void LogError([MarshalAs(UnmanagedType.BStr)] string message);
    }
}
