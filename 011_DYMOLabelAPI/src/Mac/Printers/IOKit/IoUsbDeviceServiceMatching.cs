/*
 * Finds IOUSBDevice services in the IOKit registry and enumerates them as IoUsbDevice objects. A
 * matching dictionary is built once at construction. Each enumeration runs a new
 * IOServiceGetMatchingServices query, and only the latest iterator is kept and released on
 * dispose. Find scans the results, disposes the devices it rejects and returns the first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using CoreFoundation;
using DYMO.LabelAPI.Mac.Printers.IOKit.Error;

namespace DYMO.LabelAPI.Mac.Printers.IOKit
{
    public class IoUsbDeviceServiceMatching : NativeObject, IEnumerable<IoUsbDevice>
    {
        private const string IOUSBDevice = "IOUSBDevice";

        private IoIterator<IoUsbDevice> _lastEnumerator;

        [DllImport(IoKit.IoKitPath, EntryPoint = "IOServiceMatching")]
        private static extern ObjCRuntime.NativeHandle IOServiceMatching(string name);

        [DllImport(IoKit.IoKitPath, EntryPoint = "IOServiceGetMatchingServices")]
        private static extern kern_return_t IOServiceGetMatchingServices(
            ObjCRuntime.NativeHandle masterPort,
            ObjCRuntime.NativeHandle matching,
            out ObjCRuntime.NativeHandle iterator);

        /// <summary>
        /// IOServiceMatching creates a matching dictionary for the IOUSBDevice class, which this
        /// object owns.
        /// </summary>
        public IoUsbDeviceServiceMatching() : base(IOServiceMatching(IOUSBDevice), true)
        {
        }

        public IEnumerator<IoUsbDevice> GetEnumerator()
        {
            // Only the most recent iterator is tracked, so starting another enumeration disposes
            // the previous one.
            _lastEnumerator?.Dispose();

            var iterator = GetIterator();
            // A zero iterator is logged and gives an empty enumeration, so callers such as Find
            // return null instead of failing.
            if (iterator.Handle == System.IntPtr.Zero)
            {
                CrossPlatform.Common.DYMOLog.Info("GetIterator() returned NULL handle");
                return Enumerable.Empty<IoUsbDevice>().GetEnumerator();
            }

            _lastEnumerator = new IoIterator<IoUsbDevice>(iterator, handle => new IoUsbDevice(handle));
            return _lastEnumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private ObjCRuntime.NativeHandle GetIterator()
        {
            // Zero is the default main port value that IOServiceGetMatchingServices accepts.
            var masterPort = ObjCRuntime.NativeHandle.Zero;
            // IOServiceGetMatchingServices consumes one reference to the matching dictionary. The
            // extra retain keeps this object's reference valid, so it can enumerate again and
            // still release its own reference on dispose.
            Retain();

            IOServiceGetMatchingServices(masterPort, Handle, out var iterator)
                .Validate(true);

            return iterator;
        }

        /// <summary>
        /// Ownership of the returned device passes to the caller. Rejected devices are disposed at
        /// once, and returning from the foreach disposes the iterator but not the device it
        /// yielded.
        /// </summary>
        public IoUsbDevice Find(Func<IoUsbDevice, bool> predicate)
        {
            foreach (var device in this)
            {
                if (predicate(device))
                {
                    return device;
                }

                device.Dispose();
            }

            return null;
        }

        protected override void Dispose(bool disposing)
        {
            _lastEnumerator?.Dispose();
            _lastEnumerator = null;

            base.Dispose(disposing);
        }
    }
}
