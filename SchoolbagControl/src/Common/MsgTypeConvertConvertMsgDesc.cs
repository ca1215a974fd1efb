/*
 * Implements a WPF value converter that turns a numeric message type into its description in
 * square brackets, looked up in CommEnum.EnumMessage; converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace SchoolbagControl.Common
{
    public class MsgTypeConvertConvertMsgDesc : IValueConverter//将消息类型转换为消息描述信息
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = null;
            foreach (var item in CommEnum.EnumMessage)
            {
                // The value is converted to int for each entry, so a non-numeric value throws here
                // and a null value becomes 0. With no matching key the result stays null; a key
                // whose text is X yields "[X]".
                if (System.Convert.ToInt32(value) == item.Key)
                {
                    result = string.Format("[{0}]", item.Value);
                    break;
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
