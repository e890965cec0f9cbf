/*
 * Maps each TextFitMode value to a localized display string from Strings, and maps such a string
 * back to the enum, for WPF bindings. Convert and ConvertBack use the same three Strings entries,
 * so a round trip returns the original value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    public class TextFitModeConverter : IValueConverter
    {
        /// <summary>
        /// Shared instance, which TextFitModeEnum also calls directly to build display names
        /// outside a binding.
        /// </summary>
        public static TextFitModeConverter Default = new TextFitModeConverter();
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = "";
            
            // Value must be a boxed TextFitMode; a value not matched by any case leaves result as
            // the empty string.
            switch ((TextFitMode)value)
            {
                case TextFitMode.None:
                    result = Strings.TextFitMode_None;
                    break;
                    
                case TextFitMode.ShrinkToFit:
                    result = Strings.TextFitMode_ShrinkToFit;
                    break;
                    
                case TextFitMode.AlwaysFit:
                    result = Strings.TextFitMode_AlwaysFit;
                    break;
            }
            
            return result;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Compares by ordinal equality against the current Strings values; text that matches
            // none of them throws ArgumentException.
            string valueString = value.ToString();
            if (valueString == Strings.TextFitMode_None)
                return TextFitMode.None;

            if (valueString == Strings.TextFitMode_ShrinkToFit)
                return TextFitMode.ShrinkToFit;
            
            if (valueString == Strings.TextFitMode_AlwaysFit)
                return TextFitMode.AlwaysFit;
            
            throw new ArgumentException();
        }
    }
}
