/*
 * Serializes access to one printer across processes by holding a POSIX named semaphore whose name
 * is built from the printer's serial number. The constructor opens or creates the semaphore, then
 * polls a non-blocking wait every 100 ms until it gets the lock or the timeout runs out. If it
 * fails, it cleans up and throws, so a constructed instance holds the lock. Dispose posts the
 * semaphore, closes the handle, and unlinks the name when this instance created it. _hasLock and
 * _isExclusive record which of those steps still apply.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Printers.Usb;
using ObjCRuntime;

namespace DYMO.LabelAPI.Mac.Printers.Usb
{
   public class DymoMacPrinterSynchronizer : IPrinterSynchronizer, IDisposable
   {
      private const string LIBC = "/usr/lib/libSystem.dylib";
      private const string BaseEventName = "/DYMO_";

      [DllImport(LIBC, EntryPoint = "sem_open", CharSet = CharSet.Ansi, SetLastError = true)]
      static extern sem_t sem_open_x64(string name, SemaphoreOpen oflag, uint mode, uint value);
      /// <summary>
      /// sem_open is variadic. On Apple arm64, variadic arguments go on the stack rather than in
      /// registers, so six placeholder ulong parameters fill x2 through x7 and push mode and value
      /// onto the stack where the C function reads them. The x64 form passes them as ordinary
      /// arguments.
      /// </summary>
      [DllImport(LIBC, EntryPoint = "sem_open", CharSet = CharSet.Ansi, SetLastError = true)]
      static extern sem_t sem_open_arm64(string name, SemaphoreOpen oflag, ulong __x2, ulong __x3, ulong __x4, ulong __x5, ulong __x6, ulong __x7, ulong mode, uint value);
      [DllImport(LIBC, EntryPoint = "sem_trywait", SetLastError = true)]
      static extern int sem_trywait(sem_t sem);
      [DllImport(LIBC, EntryPoint = "sem_post", SetLastError = true)]
      static extern int sem_post(sem_t sem);
      [DllImport(LIBC, EntryPoint = "sem_unlink", CharSet = CharSet.Ansi, SetLastError = true)]
      static extern int sem_unlink(string name);
      [DllImport(LIBC, EntryPoint = "sem_close", SetLastError = true)]
      static extern int sem_close(sem_t sem);

      /// <summary>
      /// Compared against the errno that Marshal.GetLastWin32Error returns, which the SetLastError
      /// imports capture; any errno not listed falls to each switch's default branch.
      /// </summary>
      private enum SemaphoreError
      {
         ENOENT = 2,
         EINTR = 4,
         EDEADLK = 11,
         EACCES = 13,
         EEXIST = 17,
         EINVAL = 22,
         ENFILE = 23,
         EMFILE = 24,
         ENOSPC = 28,
         EAGAIN = 35,
         ENAMETOOLONG = 63,
      }

      [Flags]
      private enum SemaphoreOpen
      {
         None = 0,
         /// <summary>
         /// O_CREAT with O_EXCL creates the semaphore only if the name is not yet taken, which is
         /// how Open learns whether this instance is the creator.
         /// </summary>
         O_CREAT = 0x0200,
         O_EXCL = 0x0800,
      }

      private struct sem_t
      {
         public NativeHandle handle;
      }

      /// <summary>
      /// sem_open signals failure by returning -1 as a pointer, which this handle matches.
      /// </summary>
      private readonly NativeHandle SEM_FAILED = new NativeHandle(-1);
      private sem_t _semaphore;
      private readonly string _semaphoreName;
      /// <summary>
      /// True only between a successful sem_trywait and the next successful sem_post.
      /// </summary>
      private bool _hasLock;
      /// <summary>
      /// True only when this instance created the semaphore, the one case where Unlink removes the
      /// name.
      /// </summary>
      private bool _isExclusive;
      private readonly TimeSpan _interval = TimeSpan.FromMilliseconds(100);

      public DymoMacPrinterSynchronizer(string serialNumber, TimeSpan timeout)
      {
         // POSIX (100% portable) script name limitation is a max length of 14 characters. Max length on Mac, however, is 31 characters.
         _semaphoreName = BaseEventName + serialNumber;
         Open();

         // Keep attempting to get the event for the given timeout
         TimeSpan currentTimeout = TimeSpan.Zero;
         // TryWait runs before the timeout check, so one attempt always follows the last sleep.
         // With a one-second timeout, attempts happen at 0, 100, … 1000 ms, eleven in all; a zero
         // timeout gives exactly one.
         while (!TryWait() && currentTimeout < timeout)
         {
            Thread.Sleep(_interval);
            currentTimeout = currentTimeout.Add(_interval);
         }

         // _hasLock reflects the last TryWait, so here it means the loop ended on the timeout.
         // Dispose then skips Post, closes the handle, and unlinks only if this instance created
         // the name.
         if (!_hasLock)
         {
            Dispose();
            throw new DYMOPrinterException($"Failed to acquire semaphore '{_semaphoreName}' within the timeout.");
         }
      }

      private void Open()
      {
         if (RuntimeInformation.ProcessArchitecture == Architecture.X64)
         {
            // Initial value 1 lets exactly one holder pass sem_trywait until it posts; mode 511
            // sets the permissions of a newly created semaphore.
            _semaphore = sem_open_x64(_semaphoreName, SemaphoreOpen.O_CREAT | SemaphoreOpen.O_EXCL, 511, 1);
         }
         else if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
         {
            _semaphore = sem_open_arm64(_semaphoreName, SemaphoreOpen.O_CREAT | SemaphoreOpen.O_EXCL, 0, 0, 0, 0, 0, 0, 511, 1);
         }

         if (_semaphore.handle != SEM_FAILED)
         {
            _isExclusive = true;
            return;
         }

         // Failed to open because it already exists
         var errno = (SemaphoreError)Marshal.GetLastWin32Error();
         // On this path another holder created the name, so _isExclusive stays false and this
         // instance never unlinks it.
         if (errno == SemaphoreError.EEXIST)
         {   
            // Get the semaphore alone then
            if (RuntimeInformation.ProcessArchitecture == Architecture.X64)
            {
               _semaphore = sem_open_x64(_semaphoreName, SemaphoreOpen.None, 511, 1);
            }
            else if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
            {
               _semaphore = sem_open_arm64(_semaphoreName, SemaphoreOpen.None, 0, 0, 0, 0, 0, 0, 511, 1);
            }

            if (_semaphore.handle != SEM_FAILED)
            {
               return;
            }
            // Re-read so the switch reports why the plain open failed rather than the earlier
            // EEXIST.
            errno = (SemaphoreError)Marshal.GetLastWin32Error();
         }

         switch (errno)
         {
            case SemaphoreError.EACCES:
               throw new DYMOPrinterException("sem_open(" + _semaphoreName + ") failed. The required permissions (for reading and/or writing) are denied for the given flags; or O_CREAT is specified, the object does not exist, and permission to create the semaphore is denied.");
            case SemaphoreError.EEXIST:
               throw new DYMOPrinterException("sem_open(" + _semaphoreName + ") failed. O_CREAT and O_EXCL were specified and the semaphore exists.");
            case SemaphoreError.EINTR:
               throw new DYMOPrinterException("sem_open(" + _semaphoreName + ") failed. The call was interrupted by a signal.");
            case SemaphoreError.EINVAL:
               throw new DYMOPrinterException("sem_open(" + _semaphoreName + ") failed. The shm_open() operation is not supported; or O_CREAT is specified and value exceeds SEM_VALUE_MAX.");
            case SemaphoreError.EMFILE:
               throw new DYMOPrinterException("sem_open(" + _semaphoreName + ") failed. The process has already reached its limit for semaphores or file descriptors in use.");
            case SemaphoreError.ENAMETOOLONG:
               throw new DYMOPrinterException("sem_open(" + _semaphoreName + ") failed. Name exceeded SEM_NAME_LEN characters.");
            case SemaphoreError.ENFILE:
               throw new DYMOPrinterException("sem_open(" + _semaphoreName + ") failed. Too many semaphores or file descriptors are open on the system.");
            case SemaphoreError.ENOENT:
               throw new DYMOPrinterException("sem_open(" + _semaphoreName + ") failed. O_CREAT is not set and the named semaphore does not exist.");
            case SemaphoreError.ENOSPC:
               throw new DYMOPrinterException("sem_open(" + _semaphoreName + ") failed. O_CREAT is specified, the file does not exist, and there is insufficient space available to create the semaphore.");
            default:
               Dispose();
               throw new DYMOPrinterException($"sem_open({_semaphoreName}) failed. Unknown reason. (${errno})");
         }
      }

      /// <summary>
      /// Never blocks. Returns true and sets _hasLock when the count was taken, and false on
      /// EAGAIN. For any other errno it disposes and throws.
      /// </summary>
      private bool TryWait()
      {
         _hasLock = sem_trywait(_semaphore) == 0;
         if (_hasLock)
         {
            return true;
         }

         // Get Error
         var errno = (SemaphoreError)Marshal.GetLastWin32Error();

         switch (errno)
         {
            case SemaphoreError.EAGAIN:
               // Someone else has the lock
               return false;
            case SemaphoreError.EDEADLK:
               Dispose();
               throw new DYMOPrinterException("sem_trywait(" + _semaphoreName + ") failed. A deadlock was detected.");
            case SemaphoreError.EINTR:
               Dispose() ;
               throw new DYMOPrinterException("sem_trywait(" + _semaphoreName + ") failed. The call was interrupted by a signal.");
            case SemaphoreError.EINVAL:
               Dispose();
               throw new DYMOPrinterException("sem_trywait(" + _semaphoreName + ") failed. Current descriptor is not a valid semaphore descriptor.");
            default:
               Dispose();
               throw new DYMOPrinterException($"sem_trywait({_semaphoreName}) failed. Unknown reason (${errno}).");
         }
      }

      /// <summary>
      /// Does nothing without the lock, and _hasLock is cleared after a successful post, so a
      /// second Dispose does not release the semaphore twice. A failed post is logged, not thrown.
      /// </summary>
      private void Post()
      {
         if (!_hasLock)
         {
            return;
         }
         if (sem_post(_semaphore) == 0)
         {
            _hasLock = false;
            return;
         }

         // Get error
         var errno = (SemaphoreError)Marshal.GetLastWin32Error();

         switch (errno)
         {
            case SemaphoreError.EINVAL:
               DYMOLog.Info("sem_post(" + _semaphoreName + ") failed. Current descriptor is not a valid semaphore descriptor.");
               break;
            default:
               DYMOLog.Info($"sem_post({_semaphoreName}) failed. Unknown reason (${errno}).");
               break;
         }
      }

      /// <summary>
      /// Skipped when the handle equals SEM_FAILED; a failed sem_close is only logged, so Dispose
      /// goes on to Unlink.
      /// </summary>
      private void Close()
      {
         if (_semaphore.handle == SEM_FAILED)
         {
            return;
         }
         if (sem_close(_semaphore) == 0)
         {
            return;
         }

         // Get error
         var errno = (SemaphoreError)Marshal.GetLastWin32Error();

         switch (errno)
         {
            case SemaphoreError.EINVAL:
               DYMOLog.Info("sem_close(" + _semaphoreName + ") failed. Current descriptor is not a valid semaphore descriptor.");
               break;
            default:
               DYMOLog.Info($"sem_close({_semaphoreName}) failed. Unknown reason (${errno}).");
               break;
         }
      }

      /// <summary>
      /// Only the creator removes the name. Processes that still have the semaphore open keep using
      /// it, while a later O_CREAT | O_EXCL open creates a new one.
      /// </summary>
      private void Unlink()
      {
         if (!_isExclusive)
         {
            return;
         }
         if (sem_unlink(_semaphoreName) == 0)
         {
            _isExclusive = false;
            return;
         }

         // Get error
         var errno = (SemaphoreError)Marshal.GetLastWin32Error();

         switch (errno)
         {
            case SemaphoreError.EACCES:
               DYMOLog.Info("sem_unlink(" + _semaphoreName + ") failed. Permission is denied to be remove the semaphore.");
               break;
            case SemaphoreError.ENAMETOOLONG:
               DYMOLog.Info("sem_unlink(" + _semaphoreName + ") failed. Name exceeded SEM_NAME_LEN characters.");
               break;
            case SemaphoreError.ENOENT:
               DYMOLog.Info("sem_unlink(" + _semaphoreName + ") failed. The named semaphore does not exist.");
               break;
            default:
               DYMOLog.Info($"sem_unlink({_semaphoreName}) failed. Unknown reason (${errno}).");
               break;
         }
      }

      /// <summary>
      /// Post needs an open handle, so it comes before sem_close; unlinking last removes the name
      /// only after this instance has given up the lock.
      /// </summary>
      public void Dispose()
      {
         Post();
         Close();
         Unlink();
         
         GC.SuppressFinalize(this);
      }
   }
}
