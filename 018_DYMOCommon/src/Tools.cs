/*
 * Gathers static helpers for validating and classifying strings, reading enum attributes,
 * converting twips and measurement strings to pixels and back, resizing and drawing images,
 * detecting text encodings from a stream's preamble, splitting and joining lines, picking font
 * styles, saving and loading XML, and building file names. The methods are independent and share
 * no state except the cached StringFormat returned by GetStringFormat. Several overloads delegate
 * to a core version: the rectangle, size and point unit conversions call the scalar ToPixels and
 * ToTwips, and the image scaling and stretching methods route through GetThumbnailImage. The
 * culture name lookups all end in the string overload.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
namespace DYMO.Common
{
    public static class Tools
    {
        #region ======================================= EXTENSION METHODS ===========================================

        public static bool IsNumeric(this string value)
        {
            double n;
            // NumberStyles.Number accepts surrounding whitespace, a leading or trailing sign, a
            // decimal point and group separators. These are read from the current UI culture, not
            // the formatting culture, so under an en-US UI culture "1,234.5" passes. A null string
            // makes TryParse return false.
            return double.TryParse(value, System.Globalization.NumberStyles.Number,
                                   Thread.CurrentThread.CurrentUICulture.NumberFormat, out n);
        }

        public static bool IsContainsOnlyNumber(this string value)
        {
            double n;
            // NumberStyles.Integer allows only whitespace and a leading sign, so "-12" passes and
            // "1.5" fails. Because the value is parsed into a double, integers far beyond the
            // range of long still pass.
            return double.TryParse(value, System.Globalization.NumberStyles.Integer,
                                   Thread.CurrentThread.CurrentUICulture.NumberFormat, out n);
        }

        public static bool IsLatinAlpha(this string value)/* the method works only with English letters*/
        {
            // Starts true, so an empty string counts as all Latin letters. A null string throws
            // from ToUpper.
            bool ret = true;
            string valueUpperCase = value.ToUpper();
            string alphChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            for (int i = 0; i < valueUpperCase.Length; i++)
            {
                // Every character must be one of A to Z after upper-casing, so digits, spaces and
                // accented letters all make the result false.
                if (alphChars.IndexOf(valueUpperCase[i]) == -1)
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static bool IsTeamCityUnitTestRunning()
        {
            // True when the TEAMCITY_VERSION environment variable is present and not empty.
            return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TEAMCITY_VERSION"));
        }

        public static bool IsContainsAlphaOrNumeric(this string value)
        {
            // Starts false, so an empty string returns false. The loop stops at the first
            // character that is either a Latin letter or a single character that IsNumeric
            // accepts.
            bool ret = false;
            string valueUpperCase = value.ToUpper();
            string alphChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            for (int i = 0; i < valueUpperCase.Length; i++)
            {
                if (alphChars.IndexOf(valueUpperCase[i]) != -1)
                {
                    ret = true;
                    break;
                }
                // Each character is tested on its own as a one-character string, so "a1" stops at
                // the 'a' and "!5" stops at the '5'.
                if (valueUpperCase[i].ToString().IsNumeric())
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        public static bool IsUpperCase(this string value)
        {
            bool ret = false;
            // A string with no cased letters, such as "123", equals its upper-case form and so
            // counts as upper case. It also counts as lower case.
            if (value.Equals(value.ToUpper()))
                ret = true;
            return ret;
        }

        public static bool IsLowerCase(this string value)
        {
            bool ret = false;
            if (value.Equals(value.ToLower()))
                ret = true;
            return ret;
        }

        public static bool IsMixedCase(this string value)
        {
            bool ret = false;
            // Only true when the string differs from both its upper and lower forms, so "Ab" is
            // mixed, while "AB", "ab" and "12" are not.
            if (!value.IsUpperCase() && !value.IsLowerCase())
                ret = true;
            return ret;
        }

        public static bool IsInRange(this double value, double min, double max)
        {
            // Both bounds are inclusive, and a NaN value or bound always yields false.
            return (min <= value && value <= max);
        }

        public static bool Is2D(this BarcodeType type)
        {
            bool bRes = false;
            // Only QRCode and Pdf417 count as two-dimensional. Every other BarcodeType returns
            // false.
            if (BarcodeType.QRCode == type || BarcodeType.Pdf417 == type)
                bRes = true;
            return bRes;
        }

        public static string GetLocalizedDescription(this Enum value)
        {
            if (value != null)
            {
                // The enum is looked up as a field by its ToString name. A combined flags value or
                // an undefined number produces a name that is no field, so GetField returns null
                // and the method falls through to string.Empty.
                FieldInfo fi = value.GetType().GetField(value.ToString());
                if (fi != null)
                {
                    // Only the first LocalizedDescriptionAttribute is used. If it is absent or has
                    // an empty Description, the enum name itself is returned.
                    LocalizedDescriptionAttribute[] attributes = (LocalizedDescriptionAttribute[])fi.GetCustomAttributes(typeof(LocalizedDescriptionAttribute), false);
                    if (attributes.Length > 0)
                    {
                        if (!string.IsNullOrEmpty(attributes[0].Description))
                            return attributes[0].Description;
                        else
                            return value.ToString();
                    }
                    else
                        return value.ToString();
                }
            }
            return string.Empty;
        }
        public static double GetHCenter(this System.Windows.Rect rect)
        {
            return rect.X + rect.Width / 2;
        }

        public static double GetVCenter(this System.Windows.Rect rect)
        {
            return rect.Y + rect.Height / 2;
        }
       
        public static double GetAssociatedValue(this Enum value)
        {
            if (value != null)
            {
                FieldInfo fi = value.GetType().GetField(value.ToString());
                if (fi != null)
                {
                    // When the field has no AssociatedValueAttribute, or no field matches the
                    // value's name, the result is double.NaN rather than 0, so callers must test
                    // with double.IsNaN.
                    AssociatedValueAttribute[] attributes = (AssociatedValueAttribute[])fi.GetCustomAttributes(typeof(AssociatedValueAttribute), false);
                    if (attributes.Length > 0)                    
                    {
                        double val = 0;
                        // The attribute's value is read while a ScopeUSLocale instance exists, and
                        // the instance is disposed when the using block ends.
                        using (new ScopeUSLocale())
                        {
                          val = attributes[0].AssociatedValue;
                        }
                        return val;
                    }                    
                    else
                        return double.NaN;
                }
            }
            return double.NaN;
        }

        public static System.Windows.Media.Color BlendWithColor(System.Windows.Media.Color color, System.Windows.Media.Color backColor, double amount) 
        {
            // amount is a percentage of the foreground colour. Values outside 0 to 100 throw
            // InvalidOperationException before any blending.
            if (amount > 100 || amount < 0)
            {
                throw new InvalidOperationException("Amount of color blend must be between 0 and 100");
            }
            // from 0 to 1
            amount = amount / 100;
            // This is a linear mix per channel, truncated by the byte cast. With color.R 200,
            // backColor.R 100 and amount 25, the result is 0.25*200 + 0.75*100 = 125. FromRgb
            // makes the result fully opaque whatever the inputs' alpha.
            byte r = (byte)((color.R * amount) + backColor.R * (1 - amount));
            byte g = (byte)((color.G * amount) + backColor.G * (1 - amount));
            byte b = (byte)((color.B * amount) + backColor.B * (1 - amount));

            return System.Windows.Media.Color.FromRgb(r, g, b);
        }

        public static int FindIndex<T>(this System.Collections.ObjectModel.ObservableCollection<T> coll, Predicate<T> predicate)
        {
            // The predicate runs over the whole collection when Count() is taken, then again when
            // First() re-enumerates. The index comes from IndexOf on the first matching element,
            // and the method returns -1 when nothing matches.
            var res = from T obj in coll where predicate.Invoke(obj) == true select obj;
            if (res.Count() > 0)
            {
                return coll.IndexOf(res.First());
            }
            else
                return -1;
        }

        public static List<T> AsList<T>(this System.Collections.ObjectModel.ObservableCollection<T> coll)
        {
            // Builds a new list, so later changes to the observable collection don't show in the
            // result.
            List<T> lst = new List<T>();
            lst.AddRange(coll);
            return lst;
        }
        #endregion

        #region ======================================= MEASURE UNITS CONVERTING =============================
        /// <summary>
        /// Convert the unit from TWIPS to PIXEL.
        /// </summary>
        /// <param name="twips">Value in TWIPS.</param>
        /// <param name="res">The resolution, DPI.</param>
        /// <returns>Value in pixels.</returns>
        public static float ToPixels(float twips, float res)
        {
            // Twips are divided by Constants.TWIPS per inch and then scaled by DPI. For example, a
            // value equal to Constants.TWIPS at 300 DPI gives 300 pixels.
            return twips * res / Constants.TWIPS;
        }

        /// <summary>
        /// Convert the unit from TWIPS to PIXEL.
        /// </summary>
        /// <param name="twips">Value in TWIPS.</param>
        /// <param name="res">The resolution, DPI.</param>
        /// <returns>Value in pixels.</returns>
        public static double ToPixels(double twips, double res)
        {
            return twips * res / Constants.TWIPS;
        }

        /// <summary>
        /// Convert the unit from PIXEL to TWIPS.
        /// </summary>
        /// <param name="pixels">Value in PIXEL.</param>
        /// <param name="res">The resolution, DPI.</param>
        /// <returns>Value in TWIPS.</returns>
        public static float ToTwips(float pixels, float res)
        {
            // This is the inverse of ToPixels: 300 pixels at 300 DPI gives Constants.TWIPS twips,
            // one inch.
            return pixels * Constants.TWIPS / res;
        }

        /// <summary>
        /// Convert the unit from PIXEL to TWIPS.
        /// </summary>
        /// <param name="pixels">Value in PIXEL.</param>
        /// <param name="res">The resolution, DPI.</param>
        /// <returns>Value in TWIPS.</returns>
        public static double ToTwips(double pixels, double res)
        {
            return pixels * Constants.TWIPS / res;
        }

        /// <summary>
        /// Convert the unit from TWIPS to PIXEL.
        /// </summary>
        /// <param name="twips">Value in TWIPS.</param>
        /// <param name="resX">The X resolution, DPI.</param>
        /// <param name="resY">The Y resolution, DPI.</param>
        /// <param name="useXRes">In the case the rectangle is round this parameter defines which resolution should be used. If value is true then resX will be used.</param>
        /// <returns>Value in pixels.</returns>
        public static float ToPixels(float twips, float resX, float resY, bool useXRes)
        {
            // A single resolution is applied for both axes. useXRes only picks which one.
            if (useXRes)
            {
                return twips * resX / Constants.TWIPS;
            }
            else
            {
                return twips * resY / Constants.TWIPS;
            }
        }

        /// <summary>
        /// Convert the unit from PIXEL to TWIPS.
        /// </summary>
        /// <param name="pixels">Value in PIXEL.</param>
        /// <param name="resX">The X resolution, DPI.</param>
        /// <param name="resY">The Y resolution, DPI.</param>
        /// <param name="useXRes">In the case the rectangle is round this parameter defines which resolution should be used. If value is true then resX will be used.</param>
        /// <returns>Value in TWIPS.</returns>
        public static float ToTwips(float pixels, float resX, float resY, bool useXRes)
        {
            if (useXRes)
            {
                return pixels * Constants.TWIPS / resX;
            }
            else
            {
                return pixels * Constants.TWIPS / resY;
            }
        }

        /// <summary>
        /// Convert the unit from TWIPS to PIXEL.
        /// </summary>
        /// <param name="rect">Value in TWIPS.</param>
        /// <param name="resX">The X resolution, DPI.</param>
        /// <param name="resY">The Y resolution, DPI.</param>
        /// <returns>Value in pixels.</returns>
        public static RectangleF ToPixels(RectangleF rect, float resX, float resY)
        {
            // X and Width use resX, while Y and Height use resY, so non-square DPI scales each
            // axis on its own.
            return new RectangleF(ToPixels(rect.X, resX), ToPixels(rect.Y, resY), ToPixels(rect.Width, resX), ToPixels(rect.Height, resY));
        }

        /// <summary>
        /// Convert the unit from PIXEL to TWIPS.
        /// </summary>
        /// <param name="rect">Value in PIXEL.</param>
        /// <param name="resX">The X resolution, DPI.</param>
        /// <param name="resY">The Y resolution, DPI.</param>
        /// <returns>Value in TWIPS.</returns>
        public static RectangleF ToTwips(RectangleF rect, float resX, float resY)
        {
            // This mirrors the pixel conversion: horizontal members divide by resX and vertical
            // members by resY.
            return new RectangleF(ToTwips(rect.X, resX), ToTwips(rect.Y, resY), ToTwips(rect.Width, resX), ToTwips(rect.Height, resY));
        }

        /// <summary>
        /// Convert the unit from TWIPS to PIXEL.
        /// </summary>
        /// <param name="size">Value in TWIPS.</param>
        /// <param name="resX">The X resolution, DPI.</param>
        /// <param name="resY">The Y resolution, DPI.</param>
        /// <returns>Value in pixels.</returns>
        public static SizeF ToPixels(SizeF size, float resX, float resY)
        {
            // Width is converted with resX and Height with resY.
            return new SizeF(ToPixels(size.Width, resX), ToPixels(size.Height, resY));
        }

        /// <summary>
        /// Convert the unit from PIXEL to TWIPS.
        /// </summary>
        /// <param name="size">Value in PIXEL.</param>
        /// <param name="resX">The X resolution, DPI.</param>
        /// <param name="resY">The Y resolution, DPI.</param>
        /// <returns>Value in TWIPS.</returns>
        public static SizeF ToTwips(SizeF size, float resX, float resY)
        {
            return new SizeF(ToTwips(size.Width, resX), ToTwips(size.Height, resY));
        }

        /// <summary>
        /// Convert the unit from TWIPS to PIXEL.
        /// </summary>
        /// <param name="point">Value in TWIPS.</param>
        /// <param name="resX">The X resolution, DPI.</param>
        /// <param name="resY">The Y resolution, DPI.</param>
        /// <returns>Value in pixels.</returns>
        public static PointF ToPixels(PointF point, float resX, float resY)
        {
            // X is converted with resX and Y with resY.
            return new PointF(ToPixels(point.X, resX), ToPixels(point.Y, resY));
        }

        /// <summary>
        /// Convert the unit from PIXEL to TWIPS.
        /// </summary>
        /// <param name="point">Value in PIXEL.</param>
        /// <param name="resX">The X resolution, DPI.</param>
        /// <param name="resY">The Y resolution, DPI.</param>
        /// <returns>Value in TWIPS.</returns>
        public static PointF ToTwips(PointF point, float resX, float resY)
        {
            return new PointF(ToTwips(point.X, resX), ToTwips(point.Y, resY));
        }

        /// <summary>
        /// Converts measurement string, e.g "0.1 cm" to DPI (dots or pixels per inch).
        /// </summary>
        /// <param name="s">String measurement value to be converted, e.g. "10 cm" or "1.5 inch" or "120 pt" or "3.4 mm"</param>
        /// <param name="resolution">DPI.</param>
        /// <param name="defaultUnit">Metric or English.</param>
        /// <returns>number of pixels.</returns>
        public static double MeasurementToPixel(string s, double resolution, MeasureUnits defaultUnit)
        {
            double result = 0.0;
            // Trimming and lower-casing make units match regardless of case, so "10 CM" is read
            // the same as "10cm". A null string throws here, and an empty or blank string returns
            // 0.
            s = s.Trim().ToLower();
            if (s.Length > 0)
             {
                // find the index of the beginning of the characters portion of the original string
                 int charIndex = s.LastIndexOfAny("0123456789.,".ToCharArray())+1;
                string tempS = s.Substring(0, charIndex).Trim();
                string chars = s.Substring(charIndex, s.Length-charIndex).Trim();
                double conv = 1.0;

                // check for no character portion of the string
                // and check for beginning of mm or quotes
                if( (chars.Length > 0) && 
                    (chars.IndexOf("mm") != 0) && 
                    (chars.IndexOf("\"") != 0) )
                {
                    // "cm" is tested before "m" because "cm" doesn't start with "m". "km" is
                    // reachable because it starts with "k". All metric units are normalised to
                    // millimetres, with conv holding the millimetres per unit.
                    if(chars.IndexOf("cm") == 0)
                    {
                        chars = "mm";
                        conv = 10.0;
                    }
                    else if(chars.IndexOf("m") == 0)
                    {
                        chars = "mm";
                        conv = 1000.0;
                    }
                    else if(chars.IndexOf("km") == 0)
                    {
                        chars = "mm";
                        conv = 1000000.0;
                    }
                    else if(chars.IndexOf("in") == 0)
                    {
                        // Any unit starting with "in" counts as inches, including "inch" and
                        // "inches". Imperial units are normalised to inches with conv in inches
                        // per unit.
                        chars = "\"";
                    }
                    else if(chars.IndexOf("feet") == 0 || chars.IndexOf("foot") == 0 || chars.IndexOf("ft") == 0)
                    {
                        chars = "\"";
                        conv = 12.0;
                    }
                    else if(chars.IndexOf("yard") == 0 || chars.IndexOf("yd") == 0)
                    {
                        chars = "\"";
                        conv = 36.0;
                    }
                    else if(chars.IndexOf("pt") == 0 || chars.IndexOf("point") == 0)
                    {
                        chars = "\"";
                        // Points are 1/72 inch, so "72 pt" at 96 DPI gives 72 * (1/72) * 96 = 96
                        // pixels.
                        conv = 1.0 / 72.0;
                    }
                    else
                    {
                        // chars is not recognized
                        chars = "";
                    }                    
                } // else valid string was found

                // if no character part of string or char could not be recognized then use default units
                if(chars.Length == 0)
                {
                    // With no unit or an unknown one, English means inches. Metric means
                    // centimetres, not millimetres, because conv is set to 10. So "5" at 300 DPI
                    // in Metric gives 5*10*300/Constants.MMPERINCH.
                    if(defaultUnit == MeasureUnits.English)
                    {
                        chars = "\"";
                    }
                    else
                    {
                        chars = "mm";
                        conv = 10.0;
                    }
                }

                // calculate the value in the specified units
                result = Convert.ToDouble(tempS) * conv * resolution;

                // convert metric units to inches
                if(chars == "mm")
                {
                    // Millimetre results are turned into inches before being returned as pixels.
                    // For example, "2.54 cm" at 300 DPI is 2.54*10*300 divided by
                    // Constants.MMPERINCH.
                    result /= Constants.MMPERINCH;
                }
            }

            return result;
        }
        #endregion

        #region =================================== UNIT CONVERTINGS ====================================
        public static float TwipsToUnits(float value, MeasureUnits units)
        {
            float res = 0.0f;
            // English gives inches and Metric gives millimetres. Any other MeasureUnits value
            // falls through and returns 0.
            switch (units)
            {
                case MeasureUnits.English:
                    res = value / Constants.TWIPS;
                    break;

                case MeasureUnits.Metric:
                    res = (value / Constants.TWIPS) * Constants.MMPERINCH;
                    break;
            }
            return res;
        }

        public static float UnitsToTwips(float value, MeasureUnits units)
        {
            // This is the inverse of TwipsToUnits. Any other MeasureUnits value returns 0 rather
            // than throwing.
            float res = 0.0f;
            switch (units)
            {
                case MeasureUnits.English:
                    res = value * Constants.TWIPS;
                    break;

                case MeasureUnits.Metric:
                    res = (value * Constants.TWIPS) / Constants.MMPERINCH;
                    break;
            }
            return res;
        }
        #endregion

        #region =============================== IMAGE TOOLS =================================
        [NoCoverage]
        private static bool ThumbnailCallback()
        {
            // Image.GetThumbnailImage requires an abort callback. Returning false tells GDI+ not
            // to abort.
            return false;
        }

        /// <summary>
        /// Change image size having its maximum dimension equal to the given value.
        /// Proportions are also kept.
        /// </summary>
        public static Image ScaleImage(Image image, int size)
        {
            if (image == null)
                return null;
            // The shorter side is the one compared with size and set to it, and the longer side is
            // scaled by integer arithmetic. A 400x200 image with size 100 becomes 200x100. When
            // the shorter side is already at most size, the same instance is returned, so callers
            // cannot assume they own a new image.
            if (image.Width > image.Height)
            {
                if (image.Height <= size) return image;
                return GetThumbnailImage(image, image.Width * size / image.Height, size);
            }
            else
            {
                if (image.Width <= size) return image;
                return GetThumbnailImage(image, size, image.Height * size / image.Width);
            }
        }

        public static Image GetThumbnailImage(Image image, int thumbWidth, int thumbHeight)
        {
            Bitmap bitmap = image as Bitmap;
            // One-bit indexed bitmaps are redrawn with nearest-neighbour sampling and a 0.5
            // threshold into a new default-format bitmap, then halftoned. All other images go
            // through the GDI+ thumbnail routine.
            if (bitmap != null && bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
            {
                Bitmap newBitmap = new Bitmap(thumbWidth, thumbHeight);
                using (Graphics g = Graphics.FromImage(newBitmap))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

                    System.Drawing.Imaging.ImageAttributes ImageAttributes = new System.Drawing.Imaging.ImageAttributes();

                    ImageAttributes.SetThreshold(0.5f);

                    g.DrawImage(
                        image,
                        new Rectangle(0, 0, thumbWidth, thumbHeight),
                        0,
                        0,
                        image.Width,
                        image.Height,
                        GraphicsUnit.Pixel,
                        ImageAttributes);
                }
                return HalftoneImage(newBitmap);
            }
            else
            {
                // The result is a new Image that the caller must dispose. The source image is left
                // untouched.
                return image.GetThumbnailImage(thumbWidth, thumbHeight, new Image.GetThumbnailImageAbort(ThumbnailCallback), IntPtr.Zero);
            }
        }

        public static Image StretchImage(Image image, Size size)
        {
            if (image == null)
                return null;
            // This stretch ignores aspect ratio. An image already at the requested size is
            // returned as the same instance, not a copy.
            if ((image.Width == size.Width) && (image.Height == size.Height))
                return image;
            return GetThumbnailImage(image, size.Width, size.Height);
        }

        public static float ScaledWidth(SizeF size, float maxHeight)
        {
            // This only ever shrinks. A 200x100 size with maxHeight 50 gives width 100, and a size
            // already within the limit keeps its width.
            if (size.Height > maxHeight)
            {
                return (size.Width * maxHeight / size.Height);
            }
            return size.Width;
        }

        public static float ScaledHeight(SizeF size, float maxWidth)
        {
            // Height shrinks in proportion when the width exceeds maxWidth. With 200x100 and
            // maxWidth 100, the height becomes 50.
            if (size.Width > maxWidth)
            {
                return (size.Height * maxWidth / size.Width);
            }
            return size.Height;
        }

        public static SizeF ScaleSizeByWidth(SizeF size, float maxWidth)
        {
            // The width is clamped to maxWidth and the height is derived with ScaledHeight. A size
            // already narrow enough is returned unchanged.
            if (size.Width > maxWidth)
            {
                return new SizeF(maxWidth, ScaledHeight(size, maxWidth));
            }
            return size;
        }

        public static SizeF ScaleSizeByHeight(SizeF size, float maxHeight)
        {
            // The height is clamped to maxHeight and the width is derived with ScaledWidth. Sizes
            // within the limit are returned unchanged.
            if (size.Height > maxHeight)
            {
                return new SizeF(ScaledWidth(size, maxHeight), maxHeight);
            }
            return size;
        }
        #endregion

        #region =============================== BYTES AND DATA TOOLS ===================================
        /// <summary>
        /// Автоопределение кодировки текстового файла
        /// </summary>
        /// <param name="path">Имя открываемого файла</param>
        /// <param name="defaultEncoding">Кодировка, которая используется, если ничего подходящего не найдено</param>
        /// <returns>Кодировка файла</returns>
        public static Encoding AutoDetectEncoding(string path, Encoding defaultEncoding)
        {
            // The file is opened read-only and closed after detection. It throws if the path does
            // not exist.
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return AutoDetectEncoding(fs, defaultEncoding);
            }
        }
        /// <summary>
        /// Autodetect encoding
        /// </summary>
        /// <param name="stream">input stream</param>
        /// <param name="defaultEncoding">default encoding that will be used if nothing else found</param>
        /// <returns>the autononded encoding</returns>
        public static Encoding AutoDetectEncoding(Stream stream, Encoding defaultEncoding)
        {
            byte[] preambleBytes = new byte[10];
            // Up to ten bytes are read and the stream is moved back by the count actually read.
            // The stream must therefore support seeking, and its position ends where it started.
            // Unread buffer slots stay zero.
            long res = stream.Read(preambleBytes, 0, 10);
            stream.Seek(-res, SeekOrigin.Current);

            byte[] preamble = Encoding.UTF32.GetPreamble();
            // UTF-32 is tested first because its little-endian preamble begins with the same two
            // bytes as UTF-16 little-endian. Otherwise a UTF-32 file would be reported as UTF-16.
            if (CompareArrays(preambleBytes, preamble, preamble.Length))
            {
                return Encoding.UTF32;
            }
            EncodingInfo[] encodings = Encoding.GetEncodings();
            foreach (EncodingInfo enc in encodings)
            {
                // Every installed encoding is tried in the order GetEncodings returns them, and
                // the first whose preamble matches wins. Encodings with an empty preamble never
                // match, because CompareArrays returns false for length 0.
                Encoding e = Encoding.GetEncoding(enc.CodePage);
                preamble = e.GetPreamble();
                if (CompareArrays(preambleBytes, preamble, preamble.Length))
                {
                    return e;
                }
            }
            return defaultEncoding;
        }

        public static bool CompareArrays(byte[] array1, byte[] array2, int length)
        {
            // A zero length or a null array means no match, not a trivially true one.
            if (length == 0 || array1 == null || array2 == null)
                return false;

            int array1Length = array1.Length;
            int array2Length = array2.Length;

            for (int i = 0; i < length; i++)
            {
                // If either array is shorter than length, the result is false rather than an index
                // exception.
                if (i >= array1Length || i >= array2Length)
                {
                    return false;
                }

                if (array1[i] != array2[i])
                {
                    return false;
                }

            }
            return true;
        }

        // Converts a byte array up to the first zero byte to a string
        public static string ConvertBytesToAsciiString(byte[] bytes)
        {
            // Bytes are decoded with Encoding.Default, not strictly ASCII, so bytes above 127
            // follow that encoding.
            Encoding encoding = Encoding.Default;

            int count = 0;
            // Only the bytes before the first zero are decoded. Without a zero, the whole array is
            // used.
            foreach (byte b in bytes)
            {
                if (0 == b)
                    break;
                count++;
            }

            char[] chars = new char[encoding.GetCharCount(bytes, 0, count)];
            encoding.GetChars(bytes, 0, count, chars, 0);
            string str = new string(chars);
            return str;
        }
        /// <summary>
        /// Separetes the string to list of lines sepatrated manually
        /// </summary>
        /// <param name="str"></param>
        public static List<string> SeparateStringToLines(string str)
        {
            List<string> lines = new List<string>();
            // Null or empty input gives an empty list, not a list with one empty line.
            if (string.IsNullOrEmpty(str))
                return lines;
            int len = str.Length;
            int i = 0;
            int curLineStart = 0;
            while (i < len)
            {
                char chr = str[i];                
                // CR, LF and CRLF are each accepted as one line break, and a CRLF pair is skipped
                // as a unit so it does not produce an extra empty line.
                if ((chr == '\r') || (chr == '\n'))
                {
                    lines.Add(str.Substring(curLineStart, i - curLineStart));
                    if (chr == '\r' && i + 1 < len && str[i + 1] == '\n')
                    {
                        i += 2;
                    }
                    else
                    {
                        i++;
                    }
                    curLineStart = i;
                }
                else
                    i++;
            }

            // The text after the last break is always added, so "a\r\nb\n" gives "a", "b" and a
            // final empty string.
            lines.Add(str.Substring(curLineStart, i - curLineStart));

            return lines;
        }

        public static string JoinLines(IEnumerable<string> lines, string lineSeparator)
        {
           // The lambda appends each line followed by lineSeparator to the StringBuilder passed as
           // the accumulator.
           StringBuilder sb =  FP.FoldAcc(lines, (l, acc) => {acc.Append(l);acc.Append(lineSeparator);} , new StringBuilder());

           // Removes the one trailing separator, so with ", " the lines "a" and "b" become "a, b".
           // When nothing was appended, the builder is shorter than the separator and stays empty.
           if (sb.Length >= lineSeparator.Length)
               sb.Remove(sb.Length - lineSeparator.Length, lineSeparator.Length);
           return sb.ToString();
        }

        public static Image ScaleImage(Image image, Size size)
        { 
            if (image == null) 
                return null; 
            // kWidth and kHeight are the fractions by which each side exceeds the target. For
            // 400x200 into 100x100, kWidth is 300/400 = 0.75 and kHeight is 100/200 = 0.5.
            double kWidth = (double)(image.Width - size.Width) / (double)image.Width; 
            double kHeight = (double)(image.Height - size.Height) / (double)image.Height;    
            // The side with the larger excess is fitted exactly and the other is reduced by the
            // same fraction. In the 400x200 example, the result is 100 by 200-round(150)=50.
            // Math.Max keeps at least one pixel.
            if( kWidth >  kHeight )
            { 
                if (kWidth > 0) 
                {
                    return GetThumbnailImage(image, size.Width, Math.Max(1, image.Height - Convert.ToInt32(image.Height*kWidth)));
                }
            }
            else 
            { 
                if (kHeight > 0) 
                {
                    return GetThumbnailImage(image, Math.Max(1, image.Width - Convert.ToInt32(image.Width*kHeight)) , size.Height);
                }
            }  
            // When neither side exceeds the target, the original instance is returned and the
            // image is never enlarged.
            return image; 
        } 

        public static void DrawImageWithAspectRatio(Graphics graphics, Image image, RectangleF rect)
        {
            // Width over rect width is float division. The side with the larger ratio fills the
            // rectangle and the other is centred. A 400x200 image in a 100x100 rectangle draws at
            // 100x50, offset 25 from the top.
            if ((image.Width / rect.Width) > (image.Height / rect.Height))
            {
                 float w = rect.Width;
                 float h = (float)Math.Max(1, (image.Height * w) / image.Width);
                 graphics.DrawImage(image, rect.Left, rect.Top + ((rect.Height - h) / 2), w, h);
            }
            else
            {
                 float h = rect.Height;
                 float w = (float)Math.Max(1, (image.Width * h) / image.Height);
                 graphics.DrawImage(image, rect.Left + ((rect.Width - w) / 2), rect.Top, w, h);
            }
         }

        public static SizeF GetImageSizeForDrawingWithAspectRatio(Image image, SizeF size)
        {
            // This uses the same fit as DrawImageWithAspectRatio but returns only the size,
            // without the one-pixel minimum. A zero image or target dimension leads to division by
            // zero.
            if ((image.Width / size.Width) > (image.Height / size.Height))
                return new SizeF(size.Width, (image.Height * size.Width) / image.Width);
            else
                return new SizeF((image.Width * size.Height) / image.Height, size.Height);
        }

        public static Image HalftoneImage(Image image)
        {
            // Builds an ErrorDiffusionHalftoning over the image and returns what its Process call
            // produces.
            ErrorDiffusionHalftoning halftoning = new ErrorDiffusionHalftoning(image);
            return halftoning.Process();
        }

        public static Image GrayscaleImage(Image image)
        {
            // Builds a GrayScaleHalftoning over the image and returns what its Process call
            // produces.
            GrayScaleHalftoning grayscale = new GrayScaleHalftoning(image);
            return grayscale.Process();
        }
        #endregion
        #region =============================== FONT TOOLS ===================================
        public static FontStyle GetFirstAvailableFontStyle(string fontFamilyName)
        {
            return GetFirstAvailableFontStyle(fontFamilyName, FontStyle.Regular);
        }

        public static FontStyle GetFirstAvailableFontStyle(string fontFamilyName, FontStyle preferredStyle)
        {
            var result = preferredStyle;

            // Constructing a FontFamily for a name that is not installed throws ArgumentException.
            // The family is disposed once the style is chosen.
            using (FontFamily fontFam = new FontFamily(fontFamilyName))
            {
                if (!fontFam.IsStyleAvailable(result))
                {
                    // When the preferred style is missing, the FontStyle values are tried in enum
                    // declaration order and the first available is taken. If none is available,
                    // the preferred style is returned anyway.
                    foreach (FontStyle fs in Enum.GetValues(typeof(FontStyle)))
                    {
                        if (fontFam.IsStyleAvailable(fs))
                        {
                            result = fs;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This holds the cached StringFormat, which is filled on the first call to
        /// GetStringFormat.
        /// </summary>
        private static StringFormat gStringFormat = null;

        public static StringFormat GetStringFormat()
        {
            // The first call stores the GenericTypographic result with no wrapping and trailing
            // spaces measured. Every later call returns that same instance, so a caller that
            // changes it changes it for all.
            if (gStringFormat == null)
            {
                gStringFormat = StringFormat.GenericTypographic;
                gStringFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.MeasureTrailingSpaces;
                gStringFormat.Trimming = StringTrimming.None;
            }

            return gStringFormat;
        }
        #endregion
        #region =============================== SAVING TOOLS ===================================
        public static void SaveXmlDocument(XmlDocument doc, string path, Encoding encoding)
        {
            using (XmlTextWriter xtw = new XmlTextWriter(path, encoding))
            {
                // Output is indented with one tab character per nesting level. The using block
                // closes the file after saving.
                xtw.Formatting = Formatting.Indented;
                xtw.Indentation = 1;
                xtw.IndentChar = '\t';
                doc.Save(xtw);
            }
        }
        #endregion
        #region =============================== ENUMS TOOLS ===================================
        public static IEnumerable<T> GetEnumeration<T>()
        {
            // Because this is an iterator, the check runs only on the first MoveNext, not when
            // GetEnumeration is called.
            if (!typeof(T).IsSubclassOf(typeof(Enum)))
            {
                throw new ArgumentException("Must be an Enum type");
            }

            // The values array is cast to int[], so this only works for enums whose underlying
            // type is int. Other underlying types throw InvalidCastException.
            int[] en = (int[])Enum.GetValues(typeof(T));

            for (int i = 0; i < en.Length; i++)
            {
                int val = en[i];
                yield return (T)Enum.ToObject(typeof(T), val);
            }
        }

        public static string EnumToString(System.Enum en)
        {
            return en.ToString();
        }

        public static T StringToEnum<T>(string value)
        {
            // Parsing ignores case, so "red" matches Red. Unknown names throw ArgumentException
            // from Enum.Parse.
            return (T)Enum.Parse(typeof(T), value, true);
        }
        #endregion
        #region ====================== MISC TOOLS =====================
        public static string FixFileName(string fileName, char replacement)
        {
            char[] chars = fileName.ToCharArray();
            string invalidCh = new string(Path.GetInvalidFileNameChars());
            // The replacement is checked against the platform's invalid file-name characters
            // first, so the output can never contain one.
            if (invalidCh.IndexOf(replacement) >= 0)
            {
                throw new ArgumentException("the replacement char is one of invalid characters");
            }
            for (int i = 0; i < chars.Length; i++)
            {
                // Each invalid character is replaced in place. On Windows, "a:b" with '_' gives
                // "a_b".
                if (invalidCh.IndexOf(chars[i]) >= 0)
                {
                    chars[i] = replacement;
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// Makes the first letter capital
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ci"></param>
        /// <returns></returns>
        public static string PrettyName(string str, System.Globalization.CultureInfo ci)
        {
            // Null and empty strings are returned as they are.
            if (string.IsNullOrEmpty(str))
                return str;

            if (ci == null)
                ci = System.Globalization.CultureInfo.InvariantCulture;
            // Only the first character is upper-cased, using the given culture or the invariant
            // one when ci is null. The rest is kept unchanged.
            return str[0].ToString().ToUpper(ci) + str.Substring(1); 
        }

        public static Uri UriOrFile(string uri)
        {
            // Absolute strings are used directly. Relative ones are resolved against the current
            // directory into a file URI.
            Uri res = new Uri(uri, UriKind.RelativeOrAbsolute);

            if (!res.IsAbsoluteUri)
            {               
                res = new Uri(Path.GetFullPath(uri));
            }
            return res;
        }

        public static void LoadXmlFromFile(XmlDocument doc, string fileName)
        {
            // FileShare.Read lets other readers open the file while it loads.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                 // With no resolver, the document loads without fetching external DTDs or entities
                 // it references.
                 doc.XmlResolver = null;
                 doc.Load(fs); 
            }
        }

        /// <summary>
        /// Get the name in the current UI culture if exsists, else in its neutral culture, else en, else an empty string
        /// </summary>
        public static string GetCultureSpecificName(IDictionary<string, string> names)
        {
            return GetCultureSpecificName(names, System.Globalization.CultureInfo.CurrentUICulture.Name);
        }

        public static string GetCultureSpecificName(IDictionary<string, string> names, System.Globalization.CultureInfo cultureInfo)
        {
            return GetCultureSpecificName(names, cultureInfo.Name);
        }

        /// <summary>
        /// Get the name in the given culture if exsists, else in its neutral culture, else en, else an empty string
        /// </summary>
        public static string GetCultureSpecificName(IDictionary<string, string> names, string culture)
        {
            string value;

            // For "fr-CA", the lookup tries "fr-CA", then "fr", then "en", and returns an empty
            // string when none exists. Key matching follows the dictionary's own comparer.
            if (names.TryGetValue(culture, out value))
                return value;
         
            // strip off the country part
            {
                // Only the part before the first hyphen is kept. A name without a hyphen is looked
                // up a second time unchanged.
                int cut = culture.IndexOf('-');
                if (cut >= 0)
                    culture = culture.Substring(0, cut);
            }

            if (names.TryGetValue(culture, out value))
                return value;

            // and finally try the default
            culture = "en";
            if (names.TryGetValue(culture, out value))
                return value;

            return string.Empty;
        }

        public static void Swap<T>(ref T d1, ref T d2)
        {
            T temp = d1;
            d1 = d2;
            d2 = temp;
        }

        // Generates a unique file name in the specified folder
        public static string GenerateUniqueFileName(string folder, string fileName) 
        {
            string ext = Path.GetExtension(fileName);
            string prefix = Path.GetFileNameWithoutExtension(fileName);
            fileName = Path.Combine(folder, fileName);

            // 249 characters is the length limit on the full path. The plain name is used only
            // when it is both free and short enough.
            if (!File.Exists(fileName) && fileName.Length <= 249)
                return fileName;
                
            int i = 0;
            // Candidates are numbered "name-1.ext" up to "name-100.ext", and the first free one is
            // returned.
            while (++i <= 100)
            {
                fileName = Path.Combine(folder, string.Format("{0}-{1}{2}", prefix, i, ext));
                // If a candidate is too long, the prefix loses exactly the excess characters and
                // the counter restarts at 1. If the excess would remove the whole prefix, the loop
                // stops.
                if (fileName.Length > 249)
                {
                    int removeSize = fileName.Length - 249;
                    if (removeSize >= prefix.Length)
                        break;

                    prefix = prefix.Remove(prefix.Length - removeSize, removeSize);
                    i = 0;
                }
                else if (!File.Exists(fileName))
                    return fileName;
            }

            // After 100 taken names, or a prefix too short to trim, a random name with the
            // original extension is returned.
            return Path.Combine(folder, Path.GetRandomFileName() + ext);
        }

        /// <summary>
        /// Removes incremental suffix
        /// </summary>
        public static string RemoveFilePathSuffix(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return string.Empty;
            string ext = Path.GetExtension(fileName);
            string folder = Path.GetDirectoryName(fileName);
            // Only the name part loses its suffix, and the folder and extension are kept. So
            // "C:\\a\\report-12.txt" becomes "C:\\a\\report.txt".
            string name = RemoveFileNameSuffix(Path.GetFileNameWithoutExtension(fileName));
            return Path.Combine(folder, name + ext);
        }

        public static string RemoveFileNameSuffix(string fileName)
        {
            // Every trailing digit, hyphen and space is trimmed, so "scan2" also becomes "scan"
            // and "2024" becomes empty.
            return fileName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '-', ' ');
        }

        public static string ReplaceChars(string str, IEnumerable<char> chars, string replaceTo)
        {
            string s = str;
            // The characters are replaced in sequence on the running result. A replaceTo string
            // that contains a later character in chars is replaced again.
            foreach (char chr in chars)
            {
                s = s.Replace(chr + "", replaceTo);
            }
            return s;
        }

        public static string GetThisMemberName([CallerMemberName] string name = null)
        {
            // CallerMemberName fills name with the calling member's name when no argument is
            // passed, so it returns that member's name.
            return name;
        }

        public static string GetMemberName<T>(Expression<Func<T>> memberExpression)
        {
            // The lambda body must be a member access such as () => this.Width, which returns
            // "Width". Any other body throws InvalidCastException.
            MemberExpression expressionBody = (MemberExpression)memberExpression.Body;
            return expressionBody.Member.Name;
        }

        #endregion
    }
}
