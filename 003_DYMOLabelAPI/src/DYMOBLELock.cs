/*
 * Allows one BLE activity at a time: Enter claims the lock for a reason only while idle, and Exit
 * returns it to idle only for the reason holding it.
 */
using System.Threading;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    [DYMOExport(typeof(LabelAPI.Interfaces.IDYMOBLELock), true)]
    public class DYMOBLELock : IDYMOBLELock
    {
        /// <summary>
        /// Static, so all instances share one monitor while each keeps its own state.
        /// </summary>
        private static object token = new object();

        private ELockState _currentState = ELockState.BLEIdle;

        public DYMOBLELock()
        {
            CurrentBLEState = ELockState.BLEIdle;
        }

        public bool Enter(ELockState reason)
        {
            bool result = false;
            try
            {
                // Check and claim happen under one monitor; after Enter(A) returns true, Enter(B)
                // returns false until Exit(A).
                System.Threading.Monitor.Enter(token);
                if (CurrentBLEState != ELockState.BLEIdle)
                {
                    result = false;
                }
                else
                {
                    CurrentBLEState = reason;
                    result = true;
                }

                return result;
            }
            finally
            {
                Monitor.Exit(token);
            }
        }

        public bool Exit(ELockState reason)
        {
            // A reason that does not hold the lock gets false, and the state stays unchanged.
            if (CurrentBLEState != reason)
            {
                return false;
            }

            try
            {
                System.Threading.Monitor.Enter(token);
                CurrentBLEState = ELockState.BLEIdle;
                return true;

            }
            finally
            {
                System.Threading.Monitor.Exit(token);
            }
        }
        protected ELockState CurrentBLEState { get { return _currentState; } set { _currentState = value; } }
    }
}
