/*
 * Switches script error dialogs of a WPF WebBrowser on or off by setting Silent on its inner COM
 * browser object, which it finds through a private field by reflection.
 */
using System.Windows.Controls;
using System.Windows.Threading;
namespace SchoolbagControl.Control
{
    /// <summary>
    /// 浏览器代码隐藏
    /// </summary>
    public static class WebBrowserExtensions
    {
        public static void SuppressScriptErrors(WebBrowser webBrowser, bool hide)
        {
            var fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fiComWebBrowser == null) return;

            object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
            // If either lookup fails, the call does nothing instead of throwing.
            if (objComWebBrowser == null) return;

            objComWebBrowser.GetType().InvokeMember("Silent", System.Reflection.BindingFlags.SetProperty, null,
                objComWebBrowser, new object[] { hide });
        }
    }
}
