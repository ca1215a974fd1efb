/*
 * Two plain event-argument holders: one carries a function ID and a parameter string, the other an
 * integer event type.
 */
using System.Windows.Media.Animation;

namespace SchoolbagControl
{
    public class BookClickEventArgs
    {
        public string FunctionID;
        public string Para;
    }

    /// <summary>
    /// 桌面点击事件参数   
    /// type 触发事件
    /// </summary>
    public class DesktopTouchEventArgs
    {
        public int type;
    }
}
