/*
 * Maps a number to Visibility: zero becomes Hidden and anything else Visible, and a converter
 * parameter that parses as false swaps the two; converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace DYMO.WPFCommon.ValueConverters
{
	[ValueConversion(typeof(int), typeof(Visibility))]
	public class IntToVisibilityConverter : IValueConverter
	{	
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			Visibility visObject = Visibility.Visible;
			int intVal = System.Convert.ToInt32( value );
			//if no handle to field, hide!
			if( intVal == 0 )
				visObject = Visibility.Hidden;

			//check parameter
			if( parameter != null )
			{
				bool convParam = false;
				// Only a parameter parsing as false inverts the result, so value 0 with "False"
				// yields Visible; "True" or unparseable text leaves the result unchanged.
				if( Boolean.TryParse( parameter.ToString(), out convParam )
					&& !convParam )
				{
					if( visObject == Visibility.Hidden )
						visObject = Visibility.Visible;
					else
						visObject = Visibility.Hidden;
				}
			}
			return visObject;		
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
