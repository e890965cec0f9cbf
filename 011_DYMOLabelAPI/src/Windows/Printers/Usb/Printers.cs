/*
 * Finds USB printers that Windows has installed as print queues and reports each one's queue name,
 * interface path, vendor ID and product ID. GetConnectedPrinters lists the present USB print
 * interfaces, then searches the present printer-class devices for children of each USB device and
 * accepts only a single child. The child's instance ID is turned into a printer name, and the USB
 * device's own instance ID yields the IDs. Native errors end in a null or empty result rather than
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.Devices.DeviceAndDriverInstallation;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Printing;

namespace DYMO.LabelAPI.Windows.Printers.Usb
{
    /// <summary>
    /// Raw SetupAPI data kept for one enumerated interface, together with its device path.
    /// </summary>
    internal struct DeviceEnumInfo
    {
        public SP_DEVINFO_DATA DeviceInstance { get; set; }
        public SP_DEVICE_INTERFACE_DATA DeviceInterface { get; set; }
        public string DevicePath { get; set; }
    }

    #region Device Info

    /// <summary>
    /// One connected USB printer as reported by GetConnectedPrinters; PrintName is the print queue
    /// name.
    /// </summary>
    public struct DeviceInfo
    {
        public ushort VendorId { get; set; }
        public ushort ProductId { get; set; }
        public string PrintDevicePath { get; set; }

        public string PrintName { get; set; }
    }

    #endregion Device Info

    public static partial class Printers
    {
        #region Get Connected Printers

        public static List<DeviceInfo> GetConnectedPrinters()
        {
            var printers = new List<DeviceInfo>();
            using var deviceInfoListHandle = PInvoke.SetupDiGetClassDevs(
                PInvoke.GUID_DEVINTERFACE_USBPRINT,
                null,
                HWND.Null,
                SETUP_DI_GET_CLASS_DEVS_FLAGS.DIGCF_PRESENT | SETUP_DI_GET_CLASS_DEVS_FLAGS.DIGCF_DEVICEINTERFACE
            );

            // An invalid list handle yields an empty list, not an exception.
            if (deviceInfoListHandle.IsInvalid)
            {
                return printers;
            }

            using var printerClassDeviceInfo = PInvoke.SetupDiGetClassDevs(
                PInvoke.GUID_DEVCLASS_PRINTER,
                null,
                HWND.Null,
                SETUP_DI_GET_CLASS_DEVS_FLAGS.DIGCF_PRESENT
            );

            if (printerClassDeviceInfo.IsInvalid)
            {
                return printers;
            }

            var devices = EnumDeviceInterfaces(deviceInfoListHandle, PInvoke.GUID_DEVINTERFACE_USBPRINT);

            foreach (var deviceInfo in devices)
            {
                // Zero or several printer-class children of one USB device make the match
                // ambiguous, so that device is skipped.
                var printerDeviceInfos = EnumDevices(printerClassDeviceInfo, deviceInfo.DeviceInstance.DevInst);
                if (printerDeviceInfos.Count != 1)
                {
                    continue;
                }

                var printerName = GetPrinterNameByDeviceInstanceId(GetInstanceId(printerDeviceInfos[0].DevInst));
                // Devices whose name lookup gives null or empty, or whose instance ID has no
                // parsable VID and PID, are left out.
                if (!string.IsNullOrEmpty(printerName) &&
                    ExtractVidAndPidFromHardwareId(GetInstanceId(deviceInfo.DeviceInstance.DevInst), out ushort vid, out ushort pid))
                {
                    printers.Add(new DeviceInfo { PrintName = printerName, PrintDevicePath = deviceInfo.DevicePath, ProductId = pid, VendorId = vid });
                }
            }

            return printers;
        }

        /// <summary>
        /// Reads a device instance ID in two configuration-manager calls, first the length and then
        /// the text; any nonzero return, meaning not CR_SUCCESS, gives null.
        /// </summary>
        private static unsafe string GetInstanceId(uint devInst)
        {
            uint deviceInstanceIdSize;
            if (PInvoke.CM_Get_Device_ID_Size(&deviceInstanceIdSize, devInst, 0) != 0)
            {
                return null;
            }

            // The reported size excludes the terminator, so one extra zeroed char keeps the text
            // terminated for new string(char*).
            fixed (char* pDeviceInstanceId = new char[(int)deviceInstanceIdSize + 1])
            {
                if (PInvoke.CM_Get_Device_IDW(devInst, new PWSTR(pDeviceInstanceId), deviceInstanceIdSize, 0) != 0)
                {
                    return null;
                }

                return new string(pDeviceInstanceId);
            }
        }

        /// <summary>
        /// Collects every interface of the given class in the list, with its instance data and
        /// path. Enumeration stops at ERROR_NO_MORE_ITEMS, and any other failure clears the list,
        /// so the caller sees all interfaces or none. An interface whose second detail query fails
        /// is skipped without clearing.
        /// </summary>
        private static unsafe List<DeviceEnumInfo> EnumDeviceInterfaces(SafeHandle deviceInfoListHandle, Guid interfaceClass)
        {
            var result = new List<DeviceEnumInfo>();
            var iDeviceInterface = 0u;

            while (true)
            {
                SP_DEVICE_INTERFACE_DATA deviceInterfaceData = new();
                // SetupAPI checks cbSize, so it is set on each fresh struct before the call.
                deviceInterfaceData.cbSize = (uint)Marshal.SizeOf(deviceInterfaceData);
                if (!PInvoke.SetupDiEnumDeviceInterfaces(deviceInfoListHandle, null, interfaceClass, iDeviceInterface, ref deviceInterfaceData))
                {
                    const int ERROR_NO_MORE_ITEMS = 259;
                    if (Marshal.GetLastWin32Error() != ERROR_NO_MORE_ITEMS)
                    {
                        result.Clear();
                    }

                    break;
                }

                uint requiredSize = 0;
                // With no buffer this call is expected to fail with ERROR_INSUFFICIENT_BUFFER and
                // only fill in requiredSize.
                if (!PInvoke.SetupDiGetDeviceInterfaceDetail(deviceInfoListHandle, deviceInterfaceData, null, 0, &requiredSize, null))
                {
                    const int ERROR_INSUFFICIENT_BUFFER = 122;
                    if (Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
                    {
                        result.Clear();
                        break;
                    }
                }

                var deviceInstanceData = new SP_DEVINFO_DATA();
                deviceInstanceData.cbSize = (uint)Marshal.SizeOf(deviceInstanceData);

                var pDeviceDetail = Marshal.AllocHGlobal((int)requiredSize);
                try
                {
                    var pDeviceInterfaceDetailData = (SP_DEVICE_INTERFACE_DETAIL_DATA_W*)pDeviceDetail.ToPointer();
                    // cbSize must be the fixed struct size, not the allocated size.
                    pDeviceInterfaceDetailData->cbSize = (uint)Marshal.SizeOf<SP_DEVICE_INTERFACE_DETAIL_DATA_W>();
                    if (PInvoke.SetupDiGetDeviceInterfaceDetail(
                            deviceInfoListHandle,
                            deviceInterfaceData,
                            pDeviceInterfaceDetailData,
                            requiredSize,
                            &requiredSize,
                            &deviceInstanceData))
                    {
                        // Despite its name, this is the number of chars taken from DevicePath: the
                        // bytes beyond the fixed struct, halved for UTF-16, plus the one char the
                        // struct already holds. With requiredSize 100 and an 8-byte struct, it is
                        // 92 / 2 + 1 = 47.
                        var headerSize = ((long)requiredSize - sizeof(SP_DEVICE_INTERFACE_DETAIL_DATA_W)) / 2 + 1; //in chars
                        var path = new string(pDeviceInterfaceDetailData->DevicePath.AsSpan((int)headerSize));
                        result.Add(new DeviceEnumInfo
                        {
                            DeviceInstance = deviceInstanceData,
                            DeviceInterface = deviceInterfaceData,
                            DevicePath = path
                        });
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(pDeviceDetail);
                }

                // The index advances even when an interface's details could not be read.
                iDeviceInterface++;
            }

            return result;
        }

        /// <summary>
        /// Returns the devices in the set whose configuration-manager parent is the given instance,
        /// walking the whole set on each call. A failed parent lookup just skips that device, while
        /// an enumeration error other than ERROR_NO_MORE_ITEMS empties the result.
        /// </summary>
        private static List<SP_DEVINFO_DATA> EnumDevices(SafeHandle deviceInfoSet, uint parent)
        {
            List<SP_DEVINFO_DATA> result = new();
            uint iDevice = 0;

            while (true)
            {
                SP_DEVINFO_DATA deviceInfo = new();
                deviceInfo.cbSize = (uint)Marshal.SizeOf(deviceInfo);
                if (!PInvoke.SetupDiEnumDeviceInfo(deviceInfoSet, iDevice, ref deviceInfo))
                {
                    const int ERROR_NO_MORE_ITEMS = 259;
                    if (Marshal.GetLastWin32Error() != ERROR_NO_MORE_ITEMS)
                    {
                        result.Clear();
                    }

                    break;
                }

                if (PInvoke.CM_Get_Parent(out uint parentDevInst, deviceInfo.DevInst, 0) == 0 &&
                    parentDevInst == parent)
                {
                    result.Add(deviceInfo);
                }

                iDevice++;
            }

            return result;
        }

        /// <summary>
        /// Tells whether the named queue's PnPData key holds a DeviceInstanceId equal, ignoring
        /// case, to the given ID. The value is read twice, first with an empty buffer to learn its
        /// size, then into a pinned buffer of that size; any unexpected status gives false.
        /// </summary>
        private static unsafe bool IsSameDeviceId(PWSTR pPrinterName, string deviceInstanceId)
        {
            // Open the printer
            if (!PInvoke.OpenPrinter(pPrinterName, out var hPrinter, null))
            {
                return false;
            }

            try
            {
                const string PNP_DATA = "PnPData";
                const string DEVICE_INSTANCE_ID = "DeviceInstanceId";

                uint valueType = 1;
                // Get the buffer size needed
                var result = PInvoke.GetPrinterDataEx(hPrinter, PNP_DATA, DEVICE_INSTANCE_ID, &valueType, [], out var cbNeeded);
                const uint ERROR_MORE_DATA = 234;
                // Only ERROR_MORE_DATA means the value exists and its size is now in cbNeeded.
                if (result != ERROR_MORE_DATA)
                {
                    return false;
                }

                fixed (byte* printersStructPointer = new byte[cbNeeded])
                {
                    //Allocate a buffer of the required size
                    var spanPrinter = new Span<byte>(printersStructPointer, (int)cbNeeded);
                    result = PInvoke.GetPrinterDataEx(hPrinter, PNP_DATA, DEVICE_INSTANCE_ID, &valueType, spanPrinter, out cbNeeded);
                    if (result != 0)
                    {
                        return false;
                    }

                    //PnP Data for print queues or print devices that are inbox or installed by the user using the Add Printer wizard of the Control Panel, contains a string value named DeviceInstanceId.
                    var pnpDeviceInstanceId = Marshal.PtrToStringAuto((nint)printersStructPointer);
                    // Check if the device instance ID matches the one we are looking for
                    return string.Equals(pnpDeviceInstanceId, deviceInstanceId, StringComparison.OrdinalIgnoreCase);
                }
            }
            finally
            {
                // Close the printer handle
                PInvoke.ClosePrinter(hPrinter);
                // The handle was closed directly, so it is marked invalid to keep the SafeHandle
                // from releasing it a second time.
                hPrinter.SetHandleAsInvalid();
            }
        }

        //Sample: @"\\?\USB#VID_0922&PID_4008#MMKKMNNNOJ#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}"
        //with VID (vendor ID) = 0922, PID (product ID) = 4008
        private static bool ExtractVidAndPidFromHardwareId(string hardwareId, out ushort vid, out ushort pid)
        {
            // Both outputs start at zero, so a missing marker returns false with zero IDs.
            vid = 0;
            pid = 0;
            // Only the first VID_ and the first PID_ count, matched ignoring case, and the four
            // chars after each are parsed as hex: VID_0922 gives 0x0922, which is 2338.
            var iVid = hardwareId.IndexOf("VID_", StringComparison.OrdinalIgnoreCase);
            var iPid = hardwareId.IndexOf("PID_", StringComparison.OrdinalIgnoreCase);

            if (iVid < 0 || iPid < 0)
            {
                return false; //no VID/PID found in hardware id
            }

            //VID steps after "VID_" (4 symbols), PID - after "PID_" (4 symbols)
            return
                ushort.TryParse(hardwareId.AsSpan(iVid + 4, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture,
                    out vid)
                && ushort.TryParse(hardwareId.AsSpan(iPid + 4, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture,
                    out pid);
        }
        #endregion
    }
}
