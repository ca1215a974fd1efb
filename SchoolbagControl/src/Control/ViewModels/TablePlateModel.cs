/*
 * Implements INotifyPropertyChanged through a private helper that raises PropertyChanged with a
 * given property name, so WPF bindings refresh.
 */
using System;
using System.ComponentModel;

namespace SchoolbagControl.Control.ViewModels
{
    public class TablePlateModel : INotifyPropertyChanged
    {

        //事件
        public event PropertyChangedEventHandler PropertyChanged;

        //事件处理语法
        private void NotifyPropertyChanged(String info)
        {

            // When no handler has subscribed, the event is null and nothing is raised.
            if (PropertyChanged != null)  // 事件调用...
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }

        }
    
    }
}
