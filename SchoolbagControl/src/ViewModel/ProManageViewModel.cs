/*
 * Exposes one static collection of running apps through the instance property Progresss. Every
 * ProManageViewModel, and any code that writes to progresss, therefore sees the same list.
 */
using System.Collections.ObjectModel;
using SchoolbagControl.Common;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// 进度管理（正在运行的网页应用）。所有实例共用一个列表 progresss。
    /// </summary>
    public class ProManageViewModel : NotificationObject
    {
        /// <summary>
        /// 正在运行的应用，每个 App.ID 只有一项
        /// </summary>
        public static ObservableCollection<ProAppInfo> progresss = new ObservableCollection<ProAppInfo>();

        public ObservableCollection<ProAppInfo> Progresss
        {
            get { return progresss; }
        }
    }
}
