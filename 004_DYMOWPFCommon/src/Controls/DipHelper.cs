using DYMO.Common;
using System;
using System.Windows;
using System.Windows.Media;

namespace DYMO.WPFCommon.Controls
{
    /// <summary>
    /// A class to perform conversions between different units
    /// </summary>
    public static class DipHelper
    {
        /// <summary>
        /// WPF device independent pixels are 1/96 inch, so this is the DIP count of one inch at
        /// 100% scaling.
        /// </summary>
        private const double DpiBase = 96d;

        /// <summary>
        /// Millimeters to WPF device independent pixels
        /// </summary>
        /// <param name="mm"></param>
        /// <returns></returns>
        public static double MmToDip(double mm)
        {
            // 25.4 mm becomes 2.54 cm, which gives 96 DIP.
            return CmToDip(mm / 10);
        }

        /// <summary>
        /// Centimeters to WPF device independent pixels
        /// </summary>
        /// <param name="cm"></param>
        /// <returns></returns>
        public static double CmToDip(double cm)
        {
            return cm * DpiBase / 2.54;
        }

        /// <summary>
        /// Inches to WPF device independet pixels
        /// </summary>
        /// <param name="inch"></param>
        /// <returns></returns>
        public static double InchToDip(double inch)
        {
            return inch * DpiBase;
        }

        /// <summary>
        /// WPF device independent pixels to inches
        /// </summary>
        /// <param name="dip"></param>
        /// <returns></returns>
        public static double DipToInch(double dip)
        {
            return dip / DpiBase;
        }

        /// <summary>
        /// Points to WPF device independent pixels
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
        public static double PtToDip(double pt)
        {
            // A point is 1/72 inch, so 12 pt gives 16 DIP.
            return pt * DpiBase / 72;
        }

        /// <summary>
        /// WPF device independent pixels to centimeters
        /// </summary>
        /// <param name="dip"></param>
        public static double DipToCm(double dip)
        {
            return dip * 2.54 / DpiBase;
        }

        /// <summary>
        /// WPF device independent pixels to millimeters
        /// </summary>
        /// <param name="dip"></param>
        public static double DipToMm(double dip)
        {
            return DipToCm(dip) * 10;
        }

        /// <summary>
        /// Returns the system DPI scaling factor of the application's main window.
        /// The main window must already be shown.
        /// </summary>
        /// <returns></returns>
        private static Point GetSystemDpiFactor()
        {
            PresentationSource source = PresentationSource.FromVisual(Application.Current.MainWindow);
            // M11 and M22 hold the horizontal and vertical scale, e.g. 1.25 at 125% scaling, which
            // GetSystemDpi turns into 120 DPI.
            Matrix matrix = source.CompositionTarget.TransformToDevice;
            return new Point(matrix.M11, matrix.M22);
        }

        /// <summary>
        /// Returns the system DPI (dots per inch) of the application's main window.
        /// The main window must already be shown.
        /// </summary>
        /// <returns></returns>
        public static Point GetSystemDpi()
        {
            var dpiFactor = GetSystemDpiFactor();
            return new Point(dpiFactor.X * DpiBase, dpiFactor.Y * DpiBase);
        }

        /// <summary>
        /// Returns the physical monitor DPI (dots per inch)
        /// </summary>
        /// <param name="diagonalScreenSize">screen size in inches</param>
        public static Point GetPhysicalDpi(double diagonalScreenSize)
        {
            var dpiFactor = GetSystemDpiFactor();

            // PrimaryScreenWidth and Height are in DIPs; multiplying by the factor gives device
            // pixels, e.g. 1536 DIP at 1.25 is 1920 pixels.
            double w = SystemParameters.PrimaryScreenWidth * dpiFactor.X; // in pixels
            double h = SystemParameters.PrimaryScreenHeight * dpiFactor.Y; // in pixels

            double a = w / h; // aspect ratio 
            // Splits the diagonal by aspect ratio. A 24 inch 1920x1080 screen gives a = 1.78, hi =
            // 11.77, wi = 20.92 and about 92 DPI on both axes. A diagonal of zero yields infinite
            // DPI.
            double hi = diagonalScreenSize / Math.Sqrt(a * a + 1); // height in inches
            double wi = a * hi; // width in inches

            double dpiX = Math.Round(w / wi); // physical DPI is the number of pixels in one inch
            double dpiY = Math.Round(h / hi);

            return new Point(dpiX, dpiY);
        }

        /// <summary>
        ///  Returns the DPI scaling factor based on the current DPI settings
        /// </summary>
        public static Point DpiToScaleFactor(Point dpi)
        {
            var sysDpi = GetSystemDpi();
            // A physical 92 DPI against a system 96 DPI gives a factor of about 0.958.
            return new Point(dpi.X / sysDpi.X, dpi.Y / sysDpi.Y);
        }

        /// <summary>
        /// Returns a monitor independent DPI scaling factor
        /// </summary>
        /// <param name="diagonalScreenSize">in inches</param>
        public static Point GetScreenIndependentScaleFactor(double diagonalScreenSize)
        {
            return DpiToScaleFactor(GetPhysicalDpi(diagonalScreenSize));
        }
    }
}
