/*
 * Extension and helper methods for converting units, comparing values and reaching files and
 * resources. Conversions between twips and pixels are applied field by field to Rect, Size, Point
 * and Thickness. Horizontal fields use resX and vertical fields use resY. The comparison helpers
 * check cheap cases first, such as reference identity and null, before doing any heavier work.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DYMO.CALROREX.Runtime
{
    public static class Utils
    {
        #region Data members

        /// <summary>
        /// Built once from this assembly's name in the form "/Name;component/". GetResourceStream
        /// puts it in front of relative paths so that they resolve inside this assembly.
        /// </summary>
        private static readonly string _resourcePrefix = string.Format("/{0};component/", Assembly.GetAssembly(typeof(Utils)).GetName().Name);

        #endregion

        #region Helper methods

        /// <summary>
        /// Twips are 1440 per inch. For example, 720 twips at res 96 gives 720 * 96 / 1440 = 48
        /// pixels.
        /// </summary>
        public static double ToPixels(this double twips, double res = Consts.DipsPerInch)
        {
            return twips * res / 1440.0;
        }

        /// <summary>
        /// This is the inverse of ToPixels. For example, 48 pixels at res 96 gives 48 * 1440 / 96 =
        /// 720 twips.
        /// </summary>
        public static double ToTwips(this double pixels, double res = Consts.DipsPerInch)
        {
            return pixels * 1440.0 / res;
        }

        public static Rect ToPixels(this Rect rect, double resX = Consts.DipsPerInch, double resY = Consts.DipsPerInch)
        {
            // X and Width are converted with resX, and Y and Height with resY.
            return new Rect(ToPixels(rect.X, resX), ToPixels(rect.Y, resY), ToPixels(rect.Width, resX), ToPixels(rect.Height, resY));
        }

        public static Rect ToTwips(this Rect rect, double resX = Consts.DipsPerInch, double resY = Consts.DipsPerInch)
        {
            return new Rect(ToTwips(rect.X, resX), ToTwips(rect.Y, resY), ToTwips(rect.Width, resX), ToTwips(rect.Height, resY));
        }

        public static Size ToPixels(this Size size, double resX = Consts.DipsPerInch, double resY = Consts.DipsPerInch)
        {
            return new Size(ToPixels(size.Width, resX), ToPixels(size.Height, resY));
        }

        public static Size ToTwips(this Size size, double resX = Consts.DipsPerInch, double resY = Consts.DipsPerInch)
        {
            return new Size(ToTwips(size.Width, resX), ToTwips(size.Height, resY));
        }

        public static Point ToPixels(this Point point, double resX = Consts.DipsPerInch, double resY = Consts.DipsPerInch)
        {
            return new Point(ToPixels(point.X, resX), ToPixels(point.Y, resY));
        }

        public static Point ToTwips(this Point point, double resX = Consts.DipsPerInch, double resY = Consts.DipsPerInch)
        {
            return new Point(ToTwips(point.X, resX), ToTwips(point.Y, resY));
        }

        public static Thickness ToPixels(this Thickness thickness, double resX = Consts.DipsPerInch, double resY = Consts.DipsPerInch)
        {
            // Left and Right use resX, while Top and Bottom use resY.
            return new Thickness(ToPixels(thickness.Left, resX),
                ToPixels(thickness.Top, resY),
                ToPixels(thickness.Right, resX),
                ToPixels(thickness.Bottom, resY));
        }

        public static Thickness ToTwips(this Thickness thickness, double resX = Consts.DipsPerInch, double resY = Consts.DipsPerInch)
        {
            return new Thickness(ToTwips(thickness.Left, resX),
                ToTwips(thickness.Top, resY),
                ToTwips(thickness.Right, resX),
                ToTwips(thickness.Bottom, resY));
        }

        public static bool ColorEquals(this System.Windows.Media.Color color1, System.Windows.Media.Color color2)
        {
            // Colors are equal only when all four 8-bit channels, alpha included, match.
            return (color1.A == color2.A)
                && (color1.R == color2.R)
                && (color1.G == color2.G)
                && (color1.B == color2.B);
        }

        /// <summary>
        /// There are 72 points and 96 DIPs per inch, so 12 points gives 12 / 72 * 96 = 16 DIPs.
        /// </summary>
        public static double PointsToDip(double value)
        {
            return (value / 72.0) * 96.0;
        }

        /// <summary>
        /// This is the inverse of PointsToDip, so 96 DIPs gives 72 points.
        /// </summary>
        public static double DipToPoints(double value)
        {
            return (value / 96.0) * 72.0; ;
        }

        /// <summary>
        /// Compares images without reading pixels. Two references to the same object match, and two
        /// nulls also match here.
        /// </summary>
        public static bool ImageEqualsFast(BitmapSource image1, BitmapSource image2)
        {
            if (object.ReferenceEquals(image1, image2))
            {
                return true;
            }

            // Exactly one of the images is null at this point, because two nulls already returned
            // true.
            if (((image1 != null) && (image2 == null)) || ((image1 == null) && (image2 != null)))
            {
                return false;
            }

            // The ToString text must match first, and then size, DPI and pixel format must match
            // as well.
            if (image1.ToString() != image2.ToString())
            {
                return false;
            }

            return (image1.PixelHeight == image2.PixelHeight) && (image1.PixelWidth == image2.PixelWidth) &&
                (image1.DpiX == image2.DpiX) && (image1.DpiY == image2.DpiY) && (image1.Format == image2.Format);
        }

        /// Usage of Object.Equals method is not recomended, since this method performs bit per bit comparison of objects,
        /// skipping default Equals method provided by class implementors. This method uses unofficial but more reliable 
        /// IEquatable<> interface, that is used by many .NET classes. If 'obj' parameter has IEquatable<> interface 
        /// implemented, this interface is used for objects comparison, otherwiae Object.Equals() method is used
        public static bool ObjEquals(object obj1, object obj2)
        {
            // Two nulls pass this check and then match through ReferenceEquals, so GetType is
            // never called on null.
            if ((obj1 == null && obj2 != null) || (obj1 != null && obj2 == null))
                return false;
            if (object.ReferenceEquals(obj1, obj2))
                return true;
            Type type1 = obj1.GetType();
            Type type2 = obj2.GetType();
            // Objects of different runtime types fall back to object.Equals.
            if (type1 != type2)
                return object.Equals(obj1, obj2);

            // Looks up IEquatable<T> on the runtime type by its generic name and calls its Equals
            // through reflection, with obj1 as the target.
            Type type = type1.GetInterface(typeof(IEquatable<>).FullName);
            if (type != null)
                return (bool)type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, obj1, new object[] { obj2 });

            // Logs a trace line before falling back, so types without IEquatable<> can be found in
            // the trace output.
            Trace.WriteLine(string.Format("ObjEquals(): Class {0} does not support IEquatable<> interface", type1.FullName));
            return object.Equals(obj1, obj2);
        }

        #endregion

        public static System.Windows.Resources.StreamResourceInfo GetResourceStream(string relativePath)
        {
            return Application.GetResourceStream(new Uri(_resourcePrefix + relativePath, UriKind.Relative));
        }

        /// <summary>
        /// A null or empty name returns without touching the file system.
        /// </summary>
        public static void DeleteFileSafe(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            try
            {
                // File.Delete does not throw when the file is already gone. Any exception it does
                // throw is caught, so callers never see it.
                File.Delete(fileName);
            }
            catch (Exception ex)
            {
                // The warning includes the full trace text from ExceptionUtils, covering any inner
                // exceptions too.
                Trace.TraceWarning("Unable to delete file '{0}': {1}"
                    , fileName, ExceptionUtils.GetExceptionTraceInfo(ex));
            }
        }


    }



}
