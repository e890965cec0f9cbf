using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Windows.Win32
{
    /// <summary>
    /// Holds up to 32 chars. Shorter text is null-terminated, but text of exactly 32 chars has no
    /// terminator, so the stored length can be ambiguous.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal unsafe struct __char_32
    {
        private const int SpanLength = 32;

        internal fixed char Value[SpanLength];

        internal readonly int Length => SpanLength;

        /// <summary>Gets the contents of the instance as a <see cref="Span{Char}"/>.</summary>
        /// <returns>A <see cref="Span{Char}"/> containing the contents of the instance.</returns>
        [UnscopedRefAttribute]
        internal Span<char> AsSpan() => MemoryMarshal.CreateSpan(ref Value[0], SpanLength);

        /// <summary>Gets the contents of the instance as a <see cref="ReadOnlySpan{Char}"/>.</summary>
        /// <returns>A <see cref="Span{Char}"/> containing the contents of the instance.</returns>
        [UnscopedRefAttribute]
        internal readonly ReadOnlySpan<char> AsReadOnlySpan() => MemoryMarshal.CreateReadOnlySpan(in Unsafe.AsRef(in Value[0]), SpanLength);

        /// <summary>Checks if the instance is equal to the specified <see cref="ReadOnlySpan{Char}"/>.</summary>
        /// <param name="value">The value to check.</param>
        /// <returns><langword name="true"/> if the strings are equal, <langword name="false"/> otherwise.</returns>
        /// <remarks>If length of <paramref name="value"/> is less than capacity of the <see langword="fixed"/> <see langword="char"/> buffer, this method will behave like <see cref="MemoryExtensions.SequenceEqual{T}(Span{T}, ReadOnlySpan{T})"/> but stop at the first <see langword="null"/> if any;
        /// otherwise, it will behave like <see cref="MemoryExtensions.SequenceEqual{T}(Span{T}, ReadOnlySpan{T})"/> as if <paramref name="value"/> is truncated to length of <see langword="fixed"/> <see langword="char"/> buffer.
        /// The same problem about disambiguation between capacity and actual length noted <see href="https://github.com/microsoft/CsWin32/issues/847">here</see> applies here.</remarks>
        internal readonly bool Equals(scoped ReadOnlySpan<char> value)
        {
            // Only a value of exactly 32 chars is compared with the whole buffer, trailing nulls
            // included. Any other length is compared with the buffer cut at its first null, e.g.
            // AB followed by nulls equals "AB".
            return value.Length != SpanLength ?
                AsReadOnlySpan().SliceAtNull().SequenceEqual(value) :
                // There could be duplicated nulls, so mustn't stop at first null.
                AsReadOnlySpan().SequenceEqual(value);
        }

        /// <summary>Checks if the instance is equal to the specified <see cref="string"/>.</summary>
        /// <param name="value">The value to check.</param>
        /// <returns><langword name="true"/> if the strings are equal, <langword name="false"/> otherwise.</returns>
        internal readonly bool Equals(string value) => Equals(value.AsSpan());

        /// <summary>Gets the <see cref="string"/> value of the instance.</summary>
        /// <param name="length">The actual length, not including trailing <see langword="null"/> if present.</param>
        /// <returns>The <see cref="string"/> value of the instance.</returns>
        internal readonly string ToString(int length)
        {
            // length must be 0 to 32 or Slice throws. Nulls inside that range are kept in the
            // resulting string.
            return AsReadOnlySpan().Slice(0, length).ToString();
        }

        /// <summary>Gets the <see cref="string"/> value of the instance.</summary>
        /// <returns>The <see cref="string"/> value of the instance.</returns>
        public override readonly string ToString()
        {
            return AsReadOnlySpan().SliceAtNull().ToString();
        }

        public static implicit operator __char_32(string value) => (__char_32)value.AsSpan();

        public static implicit operator __char_32(scoped ReadOnlySpan<char> value)
        {
            __char_32 result;
            // SkipInit leaves the buffer uninitialized. CopyTo fills the prefix and throws if
            // value is longer than 32 chars, and the Clear below zeroes the rest so no stale stack
            // data remains.
            Unsafe.SkipInit(out result);
            value.CopyTo(result.AsSpan());
            var remainingLength = value.Length;
            // Example: a 5-char value clears chars 5 to 31, which also supplies the null
            // terminator.
            result.AsSpan().Slice(remainingLength, SpanLength - remainingLength).Clear();
            return result;
        }
    }
}
