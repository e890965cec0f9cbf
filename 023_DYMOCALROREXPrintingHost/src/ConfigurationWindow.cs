/*
 * Window class registered with the Objective-C runtime as ConfigurationWindow so the nib can
 * create it; both constructors, one taking a native handle and one for unarchiving, run the empty
 * Initialize.
 */
using System;
using System.CodeDom.Compiler;
using DYMO.CALROREX.Printing.Service;

using MonoMac.AppKit;
using MonoMac.Foundation;

namespace DYMO.CALROREX.Printing.Host
{
    [Register("ConfigurationWindow")]
    public class ConfigurationWindow : NSWindow
    {
        #region Constructors

        public ConfigurationWindow(IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ConfigurationWindow(NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
