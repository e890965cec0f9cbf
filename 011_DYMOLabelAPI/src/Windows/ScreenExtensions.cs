namespace DYMO.LabelAPI.Windows
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Forms;

    public static class ScreenExtensions
    {
        [DllImport("User32.dll")]
        static extern IntPtr MonitorFromPoint([In]System.Drawing.Point pt, [In]uint dwFlags);

        [DllImport("Shcore.dll")]
        static extern IntPtr GetDpiForMonitor([In]IntPtr hmonitor, [In]DpiType dpiType, out uint dpiX, out uint dpiY);

        /// <summary>
        /// GetDpi provides the DPI of the first active screen
        /// For PerMonitor DPI applications this is the same as calling GetDPIForWindow(IntPtr hwnd)
        /// in the native API, so is the recommended way to get the screen DPI.
        /// The alternative Winforms DeviceDpi only handles PerMonitor v1 so is inaccurate for multiple screens
        /// </summary>
        public static void GetDpi(DpiType dpiType, out uint dpiX, out uint dpiY)
        {
            try
            {
                var myScreen = Screen.AllScreens.First();
                // A point one pixel inside the first screen's top-left corner selects that
                // monitor. Flag 2 makes MonitorFromPoint return the nearest monitor instead of
                // null.
                GetDpiForMonitor(MonitorFromPoint(new System.Drawing.Point(myScreen.Bounds.Left + 1, myScreen.Bounds.Top + 1), 2), dpiType, out dpiX, out dpiY);
                
                // Zero on either axis resets both axes to 96, the same fallback used by every
                // failure below.
                if (dpiX == 0 || dpiY == 0)
                {
                    CrossPlatform.Common.DYMOLog.Info($"Invalid screen DPI of {dpiX}. Using default of 96");
                    dpiX = 96;
                    dpiY = 96;
                }
            }
            catch (DllNotFoundException)
            {
                CrossPlatform.Common.DYMOLog.Info("User running version of Windows earlier than 8.1");
                dpiX = 96;
                dpiY = 96;
            }
            catch (EntryPointNotFoundException)
            {
                CrossPlatform.Common.DYMOLog.Info("User running version of Windows earlier than 8.1");
                dpiX = 96;
                dpiY = 96;
            }
            catch (Exception ex) //to handle cases like: Error HRESULT E_FAIL has been returned from a call to a COM component.
            {
                CrossPlatform.Common.DYMOLog.Error(ex);
                //use default 96
                dpiX = 96;
                dpiY = 96;
            }
        }

        /// <summary>
        /// GetScale provides the scale factor for the single monitor only DEPRECATED version of PerMonitor DPI
        /// standard in full .net applications. It should only be used for comparing scale to single monitor non-
        /// PerMonitor aware applications
        /// </summary>
        /// <returns>scale factor 1.0, 1.25 etc</returns>
        public static double GetScale()
        {
            // M11 is device pixels per WPF unit on the horizontal axis, e.g. 1.25 at 120 DPI. A
            // missing application, main window or presentation source falls back to 1.0.
            try
            {
                var source = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow);

                var matrix = source.CompositionTarget.TransformToDevice;
                return matrix.M11;
            }
            catch (NullReferenceException)
            {
                return 1.0;
            }
            catch (InvalidOperationException) // main window can be in the invalid state
            {
                return 1.0;
            }
            catch (ArgumentNullException)
            {
                return 1.0;
            }
        }
    }
}
