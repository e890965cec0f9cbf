/*
 * Sets the wait cursor as the mouse override on construction and restores the saved previous
 * override on Dispose, so a using block scopes it.
 */
using System;
using System.Windows.Input;

namespace DYMO.WPFCommon.Controls
{
    public class WaitCursor : IDisposable
    {
        private Cursor PreviousCursor { get; set; }

        public WaitCursor()
        {
            PreviousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Mouse.OverrideCursor = PreviousCursor;
        }

        #endregion
    }
}
