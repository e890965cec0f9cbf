/*
 * Wraps a paging-file-backed Windows file mapping and a writable view of it, and exposes the view
 * as a raw byte pointer. With a name, every process that creates the same name gets the same
 * memory. Dispose or the finalizer unmaps the view and closes the handle.
 */
using System;

namespace DYMO.CALROREX
{
    public sealed class SharedMemory : IDisposable
    {
        private IntPtr m_hFileMap = IntPtr.Zero;
        private string m_name;
        private IntPtr m_address;

        /// <summary>
        /// A pointer to the mmap file buffer
        /// </summary>
        public unsafe byte* Address
        {
            get 
            {
                return ((byte*)m_address.ToPointer());
            }
        }

        /// <summary>
        /// The handle to this object
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return m_hFileMap;
            }
        }

        public SharedMemory(int size)
            : this(size, null)
        {

        }
        public SharedMemory(int size, string name)
        {
            // InvalidHandleValue backs the mapping with the paging file instead of a disk file; a
            // size of zero makes the call fail, which throws below.
            m_hFileMap = Win32.CreateFileMapping(Win32.InvalidHandleValue, IntPtr.Zero, Win32.PAGE_READWRITE, 0, (uint)size, name);
            if (m_hFileMap == IntPtr.Zero)
            {
                throw new Exception(Strings.Error_UnableToCreateMMap); 
            }
            this.m_name = name;
            // A zero byte count maps the whole mapping.
            m_address = Win32.MapViewOfFile(m_hFileMap, Win32.FILE_MAP_WRITE, 0, 0, IntPtr.Zero); 
        }

        public void Dispose()
        {
            // Suppresses finalization so the handle is not released a second time by the
            // finalizer.
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        private void Dispose(bool disposing)
        { 
            Win32.UnmapViewOfFile(m_address);
            Win32.CloseHandle(m_hFileMap);
            m_address = IntPtr.Zero;
            m_hFileMap = IntPtr.Zero;
        }

        ~SharedMemory()
        {
            Dispose(false);
        }
    }
}
