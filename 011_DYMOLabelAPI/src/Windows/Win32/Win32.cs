using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics.CodeAnalysis;

namespace Windows.Win32
{
    /// <summary>Interop helpers for <see cref="__char_32" />.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class InlineArrayIndexerExtensions
    {
        /// <summary>Gets a read-only span to the value of <paramref name="value" /> sliced at the first null character.</summary>
        /// <param name="value">The inline array to slice.</param>
        /// <returns>A read-only span to the value of <paramref name="value" /> sliced at the first null character.</returns>
        internal static global::System.ReadOnlySpan<char> SliceAtNull(this global::System.ReadOnlySpan<char> value)
        {
            // A buffer filled to capacity has no terminator; in that case the whole span is
            // returned, e.g. all 32 chars of a full __char_32.
            var index = value.IndexOf('\0');

            if (index >= 0)
            {
                return value.Slice(0, index);
            }

            return value;
        }
    }

    /// <summary>A variable-length inline array that is blittable iff T and TBlittable are blittable.</summary>
    /// <typeparam name="T">The element type of the inline array.</typeparam>
    /// <typeparam name="TBlittable">The blittable type matching the layout of T.</typeparam>
    internal unsafe struct VariableLengthInlineArray<T, TBlittable>
        where T : unmanaged
        where TBlittable : unmanaged
    {
        /// <summary>
        /// Only the first element is declared. Later elements live in memory past the struct, so
        /// the real element count must come from whoever allocated it.
        /// </summary>
        private TBlittable _e0;

        /// <summary>Gets a reference to e0 of the inline array.</summary>
        [global::System.Diagnostics.CodeAnalysis.UnscopedRefAttribute]
        internal ref T e0
        {
            get
            {
                // T and TBlittable must share size and layout, because the storage is
                // reinterpreted as T without any conversion.
                return ref global::System.Runtime.CompilerServices.Unsafe.As<TBlittable, T>(ref this._e0);
            }
        }

        /// <summary>Gets a reference to a specific element in the inline array.</summary>
        /// <param name="index">The index of the element.</param>
        /// <returns>A reference to the element.</returns>
        internal ref T this[int index]
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            [global::System.Diagnostics.CodeAnalysis.UnscopedRefAttribute]
            get
            {
                // There is no bounds check here. The index must stay below the element count
                // actually allocated, or this reaches memory outside the array.
                return ref global::System.Runtime.CompilerServices.Unsafe.Add<T>(ref this.e0, index);
            }
        }

        /// <summary>Gets a span to the inline array that is assumed to have the specified number of elements.</summary>
        /// <param name="length">The number of elements in the inline array.</param>
        /// <returns>A span for the inline array.</returns>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        [global::System.Diagnostics.CodeAnalysis.UnscopedRefAttribute]
        internal global::System.Span<T> AsSpan(int length) => global::System.Runtime.InteropServices.MemoryMarshal.CreateSpan(ref this.e0, length);
    }
}
