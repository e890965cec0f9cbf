/*
 * Turns a DateTime into label text from a date pattern choice and a date, time or combined mode.
 * The public method picks the parts by mode, and a private overload maps each date choice to a
 * fixed custom pattern. The given culture supplies only month and day names, the date separator
 * and the AM/PM designator, never the order of the parts. Any mode or date choice not matched
 * gives an empty string rather than an exception.
 */
using System;
using System.Globalization;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Utility class for system date and time methods
    /// </summary>
    public static class DateUtility
    {
        #region Methods

        /// <summary>
        /// Returns a formatted string date and time
        /// </summary>
        /// <param name="date">system date</param>
        /// <param name="format">date format</param>
        /// <param name="culture">culture ingo</param>
        /// <param name="timeFormat">time format</param>
        /// <returns>string date and time format</returns>
        public static string GetDateString(DateTime date, EDateFormat format, CultureInfo culture, ETimeFormat timeFormat = ETimeFormat.Date, bool use24HrTime = false)
        {
            string dateString = string.Empty;

            // Date and time are joined with a single space, date first; any mode other than the
            // three handled returns the empty string it starts with.
            if(timeFormat == ETimeFormat.DateAndTime)
            {
                dateString = string.Format("{0} {1}", GetDateString(format, date, culture), GetTimeString(date, culture, use24HrTime));
            }
            else if(timeFormat == ETimeFormat.Date)
            {
                dateString = GetDateString(format, date, culture);
            }
            else if(timeFormat == ETimeFormat.Time)
            {
                dateString = GetTimeString(date, culture, use24HrTime);
            }

            return dateString;
        }

        /// <summary>
        /// Same name as the public method but with format and date swapped, so overload resolution
        /// tells them apart by parameter order alone.
        /// </summary>
        private static string GetDateString(EDateFormat format, DateTime date, CultureInfo culture)
        {
            string dateString = string.Empty;
            switch (format)
            {
                // The "system" choices still use fixed patterns here, so the result does not
                // follow the culture's own long or short date pattern.
                case EDateFormat.LongSystemDate:
                    dateString = date.ToString("dddd, MMMM dd, yyyy", culture);
                    break;
                case EDateFormat.ShortSystemDate:
                    // In custom patterns "/" is replaced by the culture's date separator, so a
                    // culture that uses dots prints dots here.
                    dateString = date.ToString("MM/dd/yyyy", culture);
                    break;
                case EDateFormat.WeekdayLongMonthDayLongYear:
                    dateString = date.ToString("dddd, MMMM d, yyyy", culture);
                    break;
                case EDateFormat.WeekdayDayLongMonthLongYear:
                    dateString = date.ToString("dddd, d MMMM, yyyy", culture);
                    break;
                case EDateFormat.AbbrWeekdayAbbrMonthDayLongYear:
                    dateString = date.ToString("ddd, MMM d, yyyy", culture);
                    break;
                case EDateFormat.AbbrWeekdayDayAbbrMonthLongYear:
                    dateString = date.ToString("ddd, d MMM, yyyy", culture);
                    break;
                case EDateFormat.LongMonthDayLongYear:
                    dateString = date.ToString("MMMM d, yyyy", culture);
                    break;
                case EDateFormat.DayLongMonthLongYear:
                    dateString = date.ToString("d MMMM, yyyy", culture);
                    break;
                case EDateFormat.MonthDayLongYear:
                    dateString = date.ToString("M/d/yyyy", culture);
                    break;
                case EDateFormat.DayMonthLongYear:
                    dateString = date.ToString("d/M/yyyy", culture);
                    break;
                case EDateFormat.MonthDayYear:
                    dateString = date.ToString("M/d/yy", culture);
                    break;
                case EDateFormat.DayMonthYear:
                    dateString = date.ToString("d/M/yy", culture);
                    break;
                case EDateFormat.AbbrMonthDayLongYear:
                    dateString = date.ToString("MMM d, yyyy", culture);
                    break;
                case EDateFormat.AbbrMonthDayYear:
                    dateString = date.ToString("MMM d, yy", culture);
                    break;
                case EDateFormat.DayAbbrMonthLongYear:
                    dateString = date.ToString("d-MMM-yyyy", culture);
                    break;
                case EDateFormat.DayAbbrMonthYear:
                    dateString = date.ToString("d-MMM-yy", culture);
                    break;
            }

            return dateString;
        }

        private static string GetTimeString(DateTime time, CultureInfo culture, bool use24HrTime)
        {
            // guard statement for 24 hour time
            if (use24HrTime)
            {
                // H without padding gives 24-hour time, so a quarter past two in the afternoon
                // prints as 14:15.
                return time.ToString("H:mm", culture);
            }

            // Twelve-hour form with the culture's designator, so the same moment prints as 2:15 PM
            // under an English culture, and the designator may be empty in cultures that define
            // none.
            return time.ToString("h:mm tt", culture);
        }

        #endregion
    }
}
