using System.Windows;

namespace SchoolBag.Controls.AppCenter
{
    /// <summary>
    /// 应用中心窗口。主界面只保留它的一个引用（MainPageViewModel.ac），没有打开它的代码。
    /// </summary>
    public class AppCenter : Window
    {
    }
}
