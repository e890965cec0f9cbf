using System;
using System.Reflection;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// This control extends Xceed's SplitButton control 
    /// Original control had a bug where button was open then click down on it again will close and reopen the popup menu (not desired).
    /// This control fix the issue.
    /// </summary>
    public class DymoSplitButton : SplitButton
    {
        private bool _closeFromClick;
        /// <summary>
        /// Bug fixed for Mouse down after button has open.
        /// Close Popup window if currently open, otherwise, allow the popup menu to open
        /// </summary>
        public DymoSplitButton()
        {
            PreviewMouseLeftButtonDown += DymoSplitButton_PreviewMouseLeftButtonDown;
            MouseLeave += DymoSplitButton_MouseLeave;

            //removed mmouse down preview handler on original split buton
            MethodInfo onMouseDownOutside = typeof(DropDownButton).GetMethod("OnMouseDownOutsideCapturedElement", BindingFlags.NonPublic | BindingFlags.Instance);
            // Detaches the base drop-down button's handler for mouse-down outside the captured
            // element, so a press on this control while the menu is open is no longer turned into
            // a close by that handler. The delegate is bound to this instance by method name,
            // matching the one the base registered.
            MethodInfo removeMouseDownOutside = typeof(Mouse).GetMethod("RemovePreviewMouseDownOutsideCapturedElementHandler", BindingFlags.Public | BindingFlags.Static);
            removeMouseDownOutside.Invoke(null, new object[] { this, Delegate.CreateDelegate(typeof(MouseButtonEventHandler), this, "OnMouseDownOutsideCapturedElement") });
        }

        protected override void OnIsOpenChanged(bool oldValue, bool newValue)
        {
            if (newValue)
            {
                //when IsOpen property is set to True and clickdow is not through mouse, we want to IsOpen reset to true.
                if (!_closeFromClick)
                {
                    base.OnIsOpenChanged(oldValue, newValue);
                }
                else //Indcator that close from button click, dropdown is closed and base is not called to IsOpen yet.
                {
                    // Cancels the reopen caused by the same press that was meant to close the
                    // menu.
                    IsOpen = false;
                }
                // One-shot flag: only the next open after the click is suppressed.
                _closeFromClick = false;
            }
            else
            {
                base.OnIsOpenChanged(oldValue, newValue);
            }
        }

        //reset value that controls open/close on mouse down event
        private void DymoSplitButton_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clears a flag left set if the pointer leaves without the press producing an open.
            _closeFromClick = false;
        }

        //If popup menu is open and user click on the control, it means that user want to close the popup
        private void DymoSplitButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsOpen)
            {
                // Set before the click reaches the button, so the open request it then makes is
                // cancelled in OnIsOpenChanged.
                _closeFromClick = true;
            }
        }
    }
}
