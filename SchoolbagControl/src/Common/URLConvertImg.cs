/*
 * A WPF value converter that turns an app ID into the string returned by
 * CommonHelp.GetAppImageByAppID, and it supports one-way bindings only.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using SchoolbagControl.Common;

namespace SchoolbagControl.Common
{
    public class URLConvertImg : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = null;
            // A null value, or any exception from the helper, is swallowed and the binding
            // receives null.
            try
            {
                s = CommonHelp.GetAppImageByAppID(value.ToString());
            }
            catch
            {
                
            }
            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
