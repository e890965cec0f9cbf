/*
 * Computes where the WPF main window sits and how wide it is, using WinForms screen bounds when
 * the window is maximized. Both methods walk Screen.AllScreens in the order it returns them. Each
 * stops at the first screen whose right edge is not more than half the restored window's width to
 * the left of the restored right edge.
 */
using System.Windows.Forms;
using System.Windows;
using Application = System.Windows.Application;

namespace DYMO.WPFCommon.HelperClasses
{
    public static class ApplicationLocationHelper
    {
        /// <summary>
        /// Returns the top-left of the main window; when maximized, X is the right edge of the last
        /// screen lying left of the window's restored centre, and Y stays 0.
        /// </summary>
        public static Point getCurrentApplicationPoint()
        {
            Point rect = new Point(0, 0);
            Screen[] AllScreens;
            double X, Y;
            X = 0.0;
            Y = 0.0;
            // Get the list of all screens.
            AllScreens = Screen.AllScreens;

            double ScreenLeft = Application.Current.MainWindow.Left;
            double ScreenTop = Application.Current.MainWindow.Top;

            // Example: two 1920-wide screens side by side, with restored bounds right 3000 and
            // width 800. 3000-1920=1080 is above 400, so X=1920. The second screen's right edge of
            // 3840 fails the test and ends the loop, giving (1920, 0).
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                foreach (Screen screen in AllScreens)
                {
                    double rightScreen = screen.Bounds.Right;

                    if (Application.Current.MainWindow.RestoreBounds.Right - rightScreen > Application.Current.MainWindow.RestoreBounds.Width/2) 
                        X = screen.Bounds.Right;
                    else 
                        break;
                }
            }
            else
            {
                X = ScreenLeft;
                Y = ScreenTop;
            }
            rect = new Point(X, Y);
            
            return rect;
        }

        public static double getApplicationWidth()
        {
            Screen[] AllScreens;
            double width;
            width = Application.Current.MainWindow.ActualWidth ;

            // Get the list of all screens.
            AllScreens = Screen.AllScreens;

            // Uses the same test as getCurrentApplicationPoint, and the first screen that fails it
            // supplies the width. In the example there, the second screen gives 1920. If no screen
            // fails, or the window is not maximized, ActualWidth is kept.
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                foreach (Screen screen in AllScreens)
                {
                    double rightScreen = screen.Bounds.Right;

                    if (Application.Current.MainWindow.RestoreBounds.Right - rightScreen > Application.Current.MainWindow.RestoreBounds.Width / 2)
                        continue;
                    else
                    {
                        width = screen.Bounds.Width;
                        break;
                    }
                }
            }          
            return width;
        }

    }
}
