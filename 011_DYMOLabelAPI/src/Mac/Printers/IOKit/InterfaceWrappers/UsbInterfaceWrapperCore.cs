/*
 * Wraps the IOKit COM-style plug-in interfaces used to talk to a USB device from user space. An
 * IoCfPluginInterface is created for a registry object, and QueryInterface on it gives a typed
 * device or interface wrapper, built by InterfaceWrapperFactory from the interface GUID. The
 * device wrapper lists its interfaces through an IoIterator, and the interface wrapper opens an
 * interface, inspects its pipes and reads and writes bulk data. IUnknownBaseWrapper is the shared
 * base. It copies the native function table once, at construction, and releases the native
 * reference when disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DYMO.LabelAPI.Mac.Printers.IOKit.CoreFoundation;
using DYMO.LabelAPI.Mac.Printers.IOKit.Error;
using DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceStructs;
using ObjCRuntime;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit.InterfaceWrappers
{
    public static class InterfaceWrapperFactory
    {
        /// <summary>
        /// Maps a wrapper type to the GUID string on its matching native struct. Only the two USB
        /// wrapper types are supported, and any other type throws NotImplementedException.
        /// </summary>
        public static string GetGuid<T>()
        {
            return typeof(T) == typeof(IoUsbDeviceInterface)
                ? IUnknownBaseWrapper<IoUsbDeviceStruct100>.Guid
                : typeof(T) == typeof(IoUsbInterfaceInterface)
                    ? IUnknownBaseWrapper<IoUsbInterfaceStruct190>.Guid
                    : throw new NotImplementedException();
        }

        /// <summary>
        /// Used as the constructor delegate in QueryInterface&lt;T&gt;. It must accept the same two
        /// types as GetGuid, so both methods change together.
        /// </summary>
        public static T CreateInstance<T>(NativeHandle handle) where T : class
        {
            return typeof(T) == typeof(IoUsbDeviceInterface)
                ? new IoUsbDeviceInterface(handle) as T
                : typeof(T) == typeof(IoUsbInterfaceInterface)
                    ? new IoUsbInterfaceInterface(handle) as T
                    : throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Owns a plug-in interface pointer. Its handle is freed with IODestroyPlugInInterface rather
    /// than with an IUnknown Release.
    /// </summary>
    public class IoCfPluginInterface : IUnknownBaseWrapper<IOCFPlugInInterfaceStruct>
    {
        public IoCfPluginInterface(IoObject ioObject, Guid pluginType)
            : base(GetIoCfPluginInterface(ioObject, pluginType), x => x.IUnknown)
        {
        }

        private static NativeHandle GetIoCfPluginInterface(IoObject service, Guid pluginType)
        {
            // IOCreatePlugInInterfaceForService requires a score argument, but its value is
            // ignored here.
            var score = 0;
            // The plug-in type comes from the caller, for example the device or interface user
            // client ID. The interface type is the GuidAttribute on IOCFPlugInInterfaceStruct,
            // read through the inherited static Guid. Both CFUUIDs are disposed once the call
            // returns.
            using (var pluginUuid = new CFUUID(pluginType))
            using (var interfaceUuid = new CFUUID(Guid))
            {
                IOCreatePlugInInterfaceForService(
                        service.Handle,
                        pluginUuid.Handle,
                        interfaceUuid.Handle,
                        out var plugInInterface,
                        ref score)
                    .Validate(true);
                return plugInInterface;
            }
        }

        public T QueryInterface<T>() where T : class
        {
            // Fails by throwing instead of returning null, so callers always get a usable wrapper,
            // which they then own and must dispose.
            var queryInterface =
                QueryInterface(InterfaceWrapperFactory.GetGuid<T>(), InterfaceWrapperFactory.CreateInstance<T>, out T result);
            if (queryInterface != HRESULT.S_OK)
            {
                throw new Exception($"HRESULT: {queryInterface}");
            }
            return result;
        }

        /// <summary>
        /// Replaces the base Release() so the plug-in is destroyed the way IOKit creates it.
        /// </summary>
        protected override void ReleaseHandle()
        {
            IODestroyPlugInInterface(Handle)
                .Validate();
        }

        [DllImport(IoKit.IoKitPath, EntryPoint = "IOCreatePlugInInterfaceForService")]
        public static extern kern_return_t IOCreatePlugInInterfaceForService(
            NativeHandle service,
            NativeHandle pluginType,
            NativeHandle interfaceType,
            out NativeHandle theInterface,
            ref int theScore
        );

        [DllImport(IoKit.IoKitPath, EntryPoint = "IODestroyPlugInInterface")]
        public static extern kern_return_t IODestroyPlugInInterface(NativeHandle theInterface);
    }

    /// <summary>
    /// Enumerating this object yields every interface of the opened device. Each yielded
    /// IoUsbInterface owns its registry reference.
    /// </summary>
    public class IoUsbDeviceInterface : IUnknownBaseWrapper<IoUsbDeviceStruct100>, IEnumerable<IoUsbInterface>
    {
        public IoUsbDeviceInterface(NativeHandle handle) : base(handle, x => x.IUnknown)
        {
        }

        public void UsbDeviceOpen()
        {
            InterfaceStruct.USBDeviceOpen(Handle)
                .Validate(true);
        }

        public void UsbDeviceClose()
        {
            InterfaceStruct.USBDeviceClose(Handle)
                .Validate();
        }

        private NativeHandle CreateInterfaceIterator()
        {
            // 0xffff is IOKit's "don't care" value for these fields, so the request matches every
            // interface in any class, subclass, protocol or alternate setting.
            const ushort InterfaceClass = 0xffff;
            const ushort InterfaceSubClass = 0xffff;
            const ushort InterfaceProtocol = 0xffff;
            const ushort AlternateSetting = 0xffff;
            var request = new IOUSBFindInterfaceRequest
            {
                bInterfaceClass = InterfaceClass,
                bInterfaceSubClass = InterfaceSubClass,
                bInterfaceProtocol = InterfaceProtocol,
                bAlternateSetting = AlternateSetting
            };

            InterfaceStruct.CreateInterfaceIterator(Handle, ref request, out var iterator)
                .Validate(true);
            return iterator;
        }

        private IoIterator<IoUsbInterface> _lastEnumerator;

        public IEnumerator<IoUsbInterface> GetEnumerator()
        {
            // Only one enumerator is tracked. Starting a new enumeration disposes the previous
            // IoIterator, so an older enumerator must not be used after GetEnumerator is called
            // again.
            _lastEnumerator?.Dispose();

            var iterator = CreateInterfaceIterator();
            _lastEnumerator = new IoIterator<IoUsbInterface>(iterator, handle => new IoUsbInterface(handle));
            return _lastEnumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected override void Dispose(bool disposing)
        {
            // The tracked iterator is released before the base drops the device interface
            // reference.
            _lastEnumerator?.Dispose();
            _lastEnumerator = null;

            base.Dispose(disposing);
        }
    }

    public class IoUsbInterfaceInterface : IUnknownBaseWrapper<IoUsbInterfaceStruct190>
    {
        private const int kUSBDefaultControlCompletionTimeoutMS = 0;
        private const int kUSBDefaultControlNoDataTimeoutMS = 5000;

        public IoUsbInterfaceInterface(NativeHandle handle) : base(handle, x => x.IUnknown)
        { }

        public void USBInterfaceOpen()
        {
            InterfaceStruct.ioUsbInterfaceStruct100.USBInterfaceOpen(Handle)
                .Validate(true);
        }

        public void USBInterfaceOpenSeize()
        {
            InterfaceStruct.ioUsbInterfaceStruct183.USBInterfaceOpenSeize(Handle)
                .Validate(true);
        }

        public void USBInterfaceClose()
        {
            InterfaceStruct.ioUsbInterfaceStruct100.USBInterfaceClose(Handle)
                .Validate();
        }

        public byte GetNumEndpoints()
        {
            InterfaceStruct.ioUsbInterfaceStruct100.GetNumEndpoints(Handle, out var numPipe)
                .Validate(true);
            return numPipe;
        }

        public (IOUSBEndpointDirection, byte, IOUSBEndpointType, ushort, byte) GetPipeProperties(byte pipeRef)
        {
            InterfaceStruct.ioUsbInterfaceStruct100.GetPipeProperties(Handle, pipeRef,
                    out var bdirection, out var bendpointNumber, out var btransferType, out var wMaxPacketSize, out var binterval)
                .Validate(true);
            return (bdirection, bendpointNumber, btransferType, wMaxPacketSize, binterval);
        }

        public void ClearPipeStallBothEnds(byte pipeRef)
        {
            InterfaceStruct.ioUsbInterfaceStruct190.ClearPipeStallBothEnds(Handle, pipeRef)
                .Validate(true);
        }

        /// <summary>
        /// On entry, read holds the buffer capacity. IOKit overwrites it with the number of bytes
        /// actually received, and that count is returned. For example, a 64-byte buffer that
        /// receives 12 bytes returns 12. The fixed block pins the array so the native call can
        /// write into it.
        /// </summary>
        public uint ReadPipeTO(byte pipeRef, byte[] buffer, uint noDataTimeout = kUSBDefaultControlNoDataTimeoutMS, uint completionTimeout = kUSBDefaultControlNoDataTimeoutMS)
        {
            var read = (uint)buffer.Length;
            unsafe
            {
                fixed (byte* ptr = buffer)
                {
                    var ioReturn =
                        InterfaceStruct.ioUsbInterfaceStruct182.ReadPipeTO(Handle, pipeRef, ptr, ref read, noDataTimeout, completionTimeout);
                    ioReturn.Validate(true);
                }
            }

            return read;
        }

        public void WritePipe(byte pipeRef, byte[] buffer)
        {
            unsafe
            {
                // Writes the whole array with no timeout arguments. The pointer is cast to
                // NativeHandle because this function table entry takes a handle-typed buffer.
                fixed (byte* ptr = buffer)
                    InterfaceStruct.ioUsbInterfaceStruct100.WritePipe(Handle, pipeRef, (NativeHandle)(void*)ptr, (uint)buffer.Length)
                        .Validate(true);
            }
        }

        public void WritePipeTO(byte pipeRef, byte[] buffer, uint noDataTimeout = kUSBDefaultControlNoDataTimeoutMS, uint completionTimeout = kUSBDefaultControlNoDataTimeoutMS)
        {
            unsafe
            {
                fixed (byte* ptr = buffer)
                    InterfaceStruct.ioUsbInterfaceStruct182.WritePipeTO(Handle, pipeRef, ptr, (uint)buffer.Length, noDataTimeout, completionTimeout)
                        .Validate(true);
            }
        }

        public void WritePipeTO(byte pipeRef, ReadOnlySpan<byte> buffer, uint noDataTimeout = kUSBDefaultControlNoDataTimeoutMS, uint completionTimeout = kUSBDefaultControlNoDataTimeoutMS)
        {
            unsafe
            {
                // GetPinnableReference pins the span's memory, so stack or slice memory can be
                // written without copying it into an array first.
                fixed (byte* ptr = &buffer.GetPinnableReference())
                    InterfaceStruct.ioUsbInterfaceStruct182.WritePipeTO(Handle, pipeRef, ptr, (uint)buffer.Length, noDataTimeout, completionTimeout)
                        .Validate(true);
            }
        }
    }

    /// <summary>
    /// T must be a struct that mirrors a native function table and carries a GuidAttribute. If the
    /// attribute is missing, Guid returns null.
    /// </summary>
    public class IUnknownBaseWrapper<T> : DisposableObject where T : struct
    {
        public static string Guid => (Attribute.GetCustomAttribute(typeof(T), typeof(GuidAttribute)) as GuidAttribute)?.Value;

        private readonly IUnknownVTbl _iUnknown;
        protected T InterfaceStruct { get; }

        protected IUnknownBaseWrapper(NativeHandle handle, Func<T, IUnknownVTbl> vtblGetter) : base(handle, true)
        {
            // The handle points at a pointer to the function table. ReadIntPtr follows that first
            // pointer, and PtrToStructure copies the table into a managed struct of delegates,
            // which later calls use without re-reading native memory.
            InterfaceStruct = Marshal.PtrToStructure<T>(Marshal.ReadIntPtr(Handle));
            _iUnknown = vtblGetter(InterfaceStruct);
        }

        public uint AddRef()
        {
            return _iUnknown.AddRef(Handle);
        }

        public uint Release()
        {
            return _iUnknown.Release(Handle);
        }

        public HRESULT QueryInterface<TWrapper>(string guid, Func<NativeHandle, TWrapper> constructor,
            out TWrapper interfaceWrapper)
        {
            using (var cfUuId = new CFUUID(guid))
            {
                var queryInterface = _iUnknown.QueryInterface(Handle, cfUuId.GetBytes(), out var ptr);
                // The wrapper is built from the returned pointer whatever the result is. The
                // HRESULT is handed back for the caller to check.
                interfaceWrapper = constructor(ptr);
                return queryInterface;
            }
        }

        protected virtual void ReleaseHandle()
        {
            Release();
        }

        protected override void Dispose(bool disposing)
        {
            // A zero handle is skipped so that a wrapper with no native object never calls Release
            // or IODestroyPlugInInterface.
            if (Handle != NativeHandle.Zero)
            {
                ReleaseHandle();
            }

            base.Dispose(disposing);
        }
    }
}
