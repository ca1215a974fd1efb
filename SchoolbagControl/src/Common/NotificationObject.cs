/*
 * Base for bound view models: a derived class calls RaisePropertyChanged with the changed
 * property's name.
 */
using System.ComponentModel;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// 属性通知基类: raises PropertyChanged for the bound views.
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // Copying first keeps the null check and the call on the same handler list.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
