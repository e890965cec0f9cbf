using System;
using System.Runtime.InteropServices;

namespace DYMO.PrinterCommands {
    /// <summary>
    /// A interop helper class to marshal structures to and from byte arrays.
    /// </summary>
    internal static class Interop {
        /// <summary>
        /// Converts an array of bytes to a structure of a given type
        /// </summary>
        /// <typeparam name="T">The type of structure to convert <paramref name="buffer"/> to.</typeparam>
        /// <param name="buffer">The array of bytes to marshal.</param>
        /// <returns>An instance of the structure as filled in from the array of bytes.</returns>
        internal static T ToStruct<T>(this byte[] buffer) {
            var result = new GCHandle();
            try {
                // Reading past the buffer would take memory outside the array. A longer buffer is
                // allowed, and the extra bytes are ignored.
                if (buffer.Length < Marshal.SizeOf<T>()) {
                    throw new ArgumentException("Incorrect buffer length", nameof(buffer));
                }

                // Pinned so the garbage collector cannot move the array while the native copy
                // reads from its address.
                result = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                return (T) Marshal.PtrToStructure(result.AddrOfPinnedObject(), typeof(T));
            }
            finally {
                // The handle is allocated only after the length check, so the check guards against
                // freeing a handle that was never made.
                if (result.IsAllocated) {
                    result.Free();
                }
            }
        }

        /// <summary>
        /// Converts a structure to an array of bytes
        /// </summary>
        /// <typeparam name="T">The type of structure.</typeparam>
        /// <param name="source">The structure to get data from.</param>
        /// <returns>A byte array containing the marshalled structure data.</returns>
        internal static byte[] FromStruct<T>(this T source) where T : struct {
            var result = new GCHandle();
            try {
                // Marshal.SizeOf gives the unmanaged layout size, which can differ from the
                // managed size.
                var resultBytes = new byte[Marshal.SizeOf(typeof(T))];
                result = GCHandle.Alloc(resultBytes, GCHandleType.Pinned);
                // false: the target is a new buffer, so there is no earlier structure content to
                // destroy.
                Marshal.StructureToPtr(source, result.AddrOfPinnedObject(), false);
                return resultBytes;
            }
            finally {
                if (result.IsAllocated) {
                    result.Free();
                }
            }
        }
    }
}
