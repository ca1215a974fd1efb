/*
 * Converts between a date value and display text in the form year-month-day hour:minute on a
 * 24-hour clock, dropping seconds; a null input yields null in both directions.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SchoolbagControl.Common
{
    public class DateFormat : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
    System.Globalization.CultureInfo culture)
        {
            if (value != null)
                return System.Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm");
            else return null;

        }
        public object ConvertBack(object value, Type targetType, object parameter,
    System.Globalization.CultureInfo culture)
        {
            // An empty string returns null instead of being parsed; non-empty text that is not a
            // date makes Convert.ToDateTime throw.
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                return System.Convert.ToDateTime(value);
            }

            return null;
        }
    }
}
