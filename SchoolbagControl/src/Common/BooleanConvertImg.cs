/*
 * Picks a message icon path for WPF bindings: a value whose text is "2" maps to the read-message
 * image and anything else to the unread one. Conversion runs one way only.
 */
using System;
using System.Windows.Data;

namespace SchoolbagControl.Common
{
    public class BooleanConvertImg : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.ToString() == "2")
            {
                return "../Img/msg/ReadedMsg.png";
            }
            else
            {
                return "../Img/msg/UnreadMsg.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
