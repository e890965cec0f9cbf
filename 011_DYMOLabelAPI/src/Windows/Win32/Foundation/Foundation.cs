/*
 * Wraps Win32 handle, boolean and UTF-16 string pointer types so native signatures keep their
 * types while converting to and from IntPtr, bool and char*. Conversions that can lose meaning,
 * such as IntPtr to HANDLE or a constant string to a writable pointer, are explicit; the others
 * are implicit.
 */
using System;

namespace Windows.Win32.Foundation
{
    /// <summary>A Win32 handle.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal readonly struct HANDLE
    {
        internal readonly IntPtr Value;

        internal HANDLE(IntPtr value) => Value = value;

        /// <summary>
        /// Null is the zero handle, which is the default of the struct.
        /// </summary>
        internal static HANDLE Null => default;

        public static implicit operator IntPtr(HANDLE value) => value.Value;

        public static explicit operator HANDLE(IntPtr value) => new HANDLE(value);
    }

    /// <summary>A window handle.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal readonly struct HWND
    {
        internal readonly IntPtr Value;

        internal HWND(IntPtr value) => Value = value;

        internal static HWND Null => default;
    }

    /// <summary>The 32-bit Win32 BOOL.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal readonly struct BOOL
    {
        private readonly int value;

        /// <summary>
        /// True is stored as 1.
        /// </summary>
        internal BOOL(bool value) => this.value = value ? 1 : 0;

        /// <summary>
        /// Any nonzero value reads as true, not only 1, since native code may return other nonzero
        /// values.
        /// </summary>
        public static implicit operator bool(BOOL value) => value.value != 0;

        public static implicit operator BOOL(bool value) => new BOOL(value);
    }

    /// <summary>A pointer to a null-terminated UTF-16 string.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal unsafe readonly struct PWSTR
    {
        internal readonly char* Value;

        internal PWSTR(char* value) => Value = value;

        public static implicit operator char*(PWSTR value) => value.Value;

        public static explicit operator PWSTR(char* value) => new PWSTR(value);

        /// <summary>
        /// A writable string can be passed wherever a constant one is expected, so this direction
        /// is implicit.
        /// </summary>
        public static implicit operator PCWSTR(PWSTR value) => new PCWSTR(value.Value);

        /// <summary>
        /// This copies characters up to the first null character into a new string; a null pointer
        /// gives null.
        /// </summary>
        public override string ToString() => Value == null ? null : new string(Value);
    }

    /// <summary>A pointer to a constant null-terminated UTF-16 string.</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal unsafe readonly struct PCWSTR
    {
        internal readonly char* Value;

        internal PCWSTR(char* value) => Value = value;

        public static explicit operator char*(PCWSTR value) => value.Value;

        public static implicit operator PCWSTR(char* value) => new PCWSTR(value);
    }
}
