/*
 * WPF binding converters that map serialization settings to booleans and back, and build Thickness
 * margins from a double, an existing margin or an element's position. Each class stands alone and
 * holds no state. WPF calls Convert when the source changes and calls ConvertBack, where a class
 * supports it, when the target is edited. The side to use comes from the binding's
 * ConverterParameter: either a side name, or a four-character 0/1 mask in Left, Top, Right, Bottom
 * order.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using DYMO.Common;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.DataSerialization;

namespace DYMO.WPFCommon.ValueConverters
{
    #region Specialized Enum Boolean converters
    #region formSerializationDirection
    /// <summary>
    /// Helper converter for converting boolean values to SerializationDirection(row)
    /// </summary>
    [ValueConversion(typeof(bool), typeof(ESerializationDirection))]
    public class IsRowBasedConverter : IValueConverter
    {
        /// <summary>
        /// Parses value.ToString() as an ESerializationDirection name, so the source may be the
        /// enum itself or its name as a string. The parameter is never read, and the result is true
        /// only for Row. An unknown name makes Enum.Parse throw, and a null value fails on
        /// ToString.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ESerializationDirection currentDir = (ESerializationDirection)Enum.Parse(typeof(ESerializationDirection), value.ToString());
           //return true if the parameter and value are same
            return currentDir.Equals(ESerializationDirection.Row);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isRowBased = (bool)value;
            // Mirrors IsColumnBasedConverter.ConvertBack: true gives Row here and false gives
            // Column. The value must be a boxed bool, or the cast throws.
            if (!isRowBased)
            {
                return ESerializationDirection.Column;
            }
            else
            {
                return ESerializationDirection.Row;
            }
        }
    }

    /// <summary>
    /// Helper converter for converting boolean values to SerializationDirection(column)
    /// </summary>
    [ValueConversion(typeof(bool), typeof(ESerializationDirection))]
    public class IsColumnBasedConverter : IValueConverter
    {
        /// <summary>
        /// Parses the value the same way as IsRowBasedConverter.Convert, but returns true only for
        /// Column.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ESerializationDirection currentDir = (ESerializationDirection)Enum.Parse(typeof(ESerializationDirection), value.ToString());
            //return true if the parameter and value are same
            return currentDir.Equals(ESerializationDirection.Column);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isColumnBased = (bool)value;
            // The inverse of IsRowBasedConverter's mapping: true gives Column and false gives Row.
            if (isColumnBased)
            {
                return ESerializationDirection.Column;
            }
            else
            {
                return ESerializationDirection.Row;
            }
        }
    }
    #endregion

    /// <summary>
    /// Helper converter for converting boolean values to SerializationType
    /// </summary>
    [ValueConversion(typeof(bool), typeof(ESerializationType))]
    public class IsSequentialConverter : IValueConverter
    {
        /// <summary>
        /// Parses the value's string form as an ESerializationType and returns true only for
        /// Sequential; the parameter is not read.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ESerializationType currentDir = (ESerializationType)Enum.Parse(typeof(ESerializationType), value.ToString());
            //return true if the parameter and value are same
            return currentDir.Equals(ESerializationType.Sequential);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isSequential = (bool)value;
            // Any false maps to Simultaneous, so only these two members are ever written back to
            // the source.
            if (isSequential)
            {
                return ESerializationType.Sequential;
            }
            else
            {
                return ESerializationType.Simultaneous;
            }
        }
    }
    #endregion

    /// <summary>
    /// Turns a double into a Thickness that holds its negation on one side and zero on the other
    /// three, and reads a side back out of a Thickness.
    /// </summary>
    public class NegativeMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example: value 12 with parameter "Top" gives Thickness(0, -12, 0, 0). The value must
            // be a boxed double and the parameter non-null, because both are used without checks.
            Double val = ((Double)value) * -1; // Negated the value

            switch (parameter.ToString())
            {
                case "Left":
                    return new Thickness(val, 0, 0, 0);
                case "Top":
                    return new Thickness(0, val, 0, 0);
                case "Right":
                    return new Thickness(0, 0, val, 0);
                case "Bottom":
                    return new Thickness(0, 0, 0, val);
                // Any side name not listed falls back to Left.
                default:
                    return new Thickness(val, 0, 0, 0);
            }
        }

        /// <summary>
        /// Returns the side named by the parameter exactly as it is stored in the Thickness, with
        /// the same Left fallback as Convert.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Thickness margin = (Thickness)value;
            Double source = 0;

            switch (parameter.ToString())
            {
                case "Left":
                    source = margin.Left;
                    break;
                case "Top":
                    source = margin.Top;
                    break;
                case "Right":
                    source = margin.Right;
                    break;
                case "Bottom":
                    source = margin.Bottom;
                    break;
                default:
                    source = margin.Left;
                    break;
            }

            return source;
        }
    }

    /// <summary>
    /// Keeps or zeroes each side of an existing Thickness according to a 0/1 mask, in one direction
    /// only.
    /// </summary>
    public class PartialMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no parameter the mask is all ones, so the margin passes through unchanged.
            string prm = "1111";
            if (parameter != null)
            {
                prm = parameter.ToString();
                if (!ValidatePrmString(prm))
                {
                    throw new ArgumentException(
                        string.Format("The parameter string \"{0}\" is in an invalid format. The string must be 4 chars long and only contain 1's and 0's", prm));
                }
            }

            // The mask is checked before the value's type, so a bad mask throws ArgumentException
            // even when the source is not a Thickness.
            if (!(value is Thickness))
            {
                throw new Exception("PartialMarginConverter can only be bound to a property of type Thickness");
            }
            var margin = (Thickness)value;
            var ret = new Thickness();
            // After validation each mask digit is 0 or 1 and works as a multiplier. Example:
            // margin (5, 6, 7, 8) with mask "1010" gives (5, 0, 7, 0).
            ret.Left = margin.Left * int.Parse(prm.Substring(0, 1));
            ret.Top = margin.Top * int.Parse(prm.Substring(1, 1));
            ret.Right = margin.Right * int.Parse(prm.Substring(2, 1));
            ret.Bottom = margin.Bottom * int.Parse(prm.Substring(3, 1));

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Zeroed sides cannot be recovered, so ConvertBack throws instead of returning a
            // value.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Accepts exactly four characters, each '0' or '1'. This guarantees that every int.Parse
        /// call in Convert succeeds.
        /// </summary>
        private bool ValidatePrmString(string prm)
        {
            if (prm.Length != 4) return false;
            foreach (char c in prm)
            {
                if(c != '1' && c != '0')
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Spreads one double onto the sides selected by a 0/1 mask and returns the result as a
    /// Thickness.
    /// </summary>
    public class FilterMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string prm = "1111";
            if (parameter != null)
            {
                prm = parameter.ToString();
                if (!ValidatePrmString(prm))
                {
                    throw new ArgumentException(
                        string.Format("The parameter string \"{0}\" is in an invalid format. The string must be 4 chars long and only contain 1's and 0's", prm));
                }
            }

             // The source must be a boxed double; an int or any other numeric type fails this
             // check and throws.
             if (!(value is Double))
            {
                throw new Exception("PartialMarginConverter can only be bound to a property of type double");
            }
            var val = (double)value;
            var ret = new Thickness();
            // Example: value 4 with mask "0101" gives Thickness(0, 4, 0, 4). With no parameter,
            // all four sides are set to 4.
            ret.Left = val * int.Parse(prm.Substring(0, 1));
            ret.Top = val * int.Parse(prm.Substring(1, 1));
            ret.Right = val * int.Parse(prm.Substring(2, 1));
            ret.Bottom = val * int.Parse(prm.Substring(3, 1));

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Applies the same rule as PartialMarginConverter's validator: exactly four characters,
        /// each '0' or '1'.
        /// </summary>
        private bool ValidatePrmString(string prm)
        {
            if (prm.Length != 4) return false;
            foreach (char c in prm)
            {
                if (c != '1' && c != '0')
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Derives a margin that has only a left side from where a LabelEditFrame sits inside a
    /// CanvasNavigationBar.
    /// </summary>
    public class MarginConverterFromXPosition : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CanvasNavigationBar cnv = (CanvasNavigationBar)value;
            // The bound value must be the CanvasNavigationBar itself. FindVisualChild is asked for
            // a LabelEditFrame below it, and the frame's origin is then translated into the bar's
            // coordinate space.
            LabelEditFrame leframe = DYMO.WPFCommon.HelperClasses.VisualTreeHelpers.FindVisualChild<LabelEditFrame>(cnv);
            Point editFramePoint =
                        leframe.TranslatePoint(new Point(0, 0), cnv);

            var ret = new Thickness()
            {
                Left = editFramePoint.X,//X Position of the DocEdit frame gives the correct left margin
                Top = 0,
                Right = 0,
                Bottom = 0,
            };

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns an all-zero Thickness whatever the input is.
            var ret = new Thickness(0, 0, 0, 0);

            return ret;
        }
    }
}
