using System.Windows;

namespace SchoolBag.Controls
{
    /// <summary>
    /// 控件间共享的窗口：消息中心打开时设为它自己，提示框和弹出窗口以它为父窗口
    /// </summary>
    public static class INotifyProperty
    {
        public static Window Owner;
    }
}
