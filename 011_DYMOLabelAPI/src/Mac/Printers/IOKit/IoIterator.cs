/*
 * Walks IOKit object iterators as .NET enumerators. Each object IOKit returns is wrapped by a
 * caller-supplied constructor. The wrapped objects belong to the consumer, while the iterator's
 * own port is released when the iterator is disposed.
 */
using ObjCRuntime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DYMO.LabelAPI.Mac.Printers.IOKit
{
    public class BaseIoIterator : IoNativeObject
    {
        protected BaseIoIterator(NativeHandle handle) : base(handle, true) { }

        [DllImport(IoKit.IoKitPath, EntryPoint = "IOIteratorNext")]
        protected static extern NativeHandle IOIteratorNext(NativeHandle iterator);

        [DllImport(IoKit.IoKitPath, EntryPoint = "IOIteratorReset")]
        private static extern void IOIteratorReset(NativeHandle iterator);

        [DllImport(IoKit.IoKitPath, EntryPoint = "IOIteratorIsValid")]
        protected static extern bool IOIteratorIsValid(NativeHandle iterator);

        /// <summary>
        /// Restarts iteration on the native side. It is also the usual way to continue after the
        /// underlying set changed.
        /// </summary>
        public void Reset()
        {
            IOIteratorReset(Handle);
        }
    }

    public class IoIterator<T> : BaseIoIterator, IEnumerator<T> where T : IoObject
    {
        private T _current;

        private readonly Func<NativeHandle, T> _constructor;

        public IoIterator(NativeHandle handle, Func<NativeHandle, T> constructor) : base(handle)
        {
            _constructor = constructor;
        }

        T IEnumerator<T>.Current => _current;

        object IEnumerator.Current => _current;

        public bool MoveNext()
        {
            var next = IOIteratorNext(Handle);
            if (next != NativeHandle.Zero)
            {
                // Each call creates a new wrapper that owns its native object, and the iterator
                // never disposes it. Whoever consumes the enumeration must dispose every item.
                _current = _constructor(next);
            }
            else
            {
                _current = null;
                // A zero result means either the end or an invalidated iterator. IOIteratorIsValid
                // tells them apart, so a device set that changes during enumeration throws instead
                // of silently ending early.
                if (!IOIteratorIsValid(Handle))
                {
                    throw new InvalidOperationException("Collection was modified; enumeration operation may not execute");
                }
            }

            return _current != null;
        }
    }
}
