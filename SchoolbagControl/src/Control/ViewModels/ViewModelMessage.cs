/*
 * Holds the message list behind the unread-count badge. Messages exposes a static collection that
 * every instance shares, and delMsgCommand is bound to DelMsgCommand.
 */
using SchoolbagControl.Common;
using System;
using System.Collections.ObjectModel;

namespace SchoolbagControl.Control.ViewModels
{
    /// <summary>
    /// 消息 ViewMode 为了改变小红点上数字的变化
    /// </summary>
    class ViewModelMessage:NotificationObject
    {
        public ViewModelMessage()
        {
            delMsgCommand = new RelayCommand(new Action<object>(DelMsgCommand));
        }

        /// <summary>
        /// Pairs a service message with whether its row is checked.
        /// </summary>
        public class Message
        {
            public SBService.Msg_Message Mess { get; set; }

            public bool IsCheck { get; set; }
        }

        private void DelMsgCommand(object obj)
        {
        }

        /// <summary>
        /// Static, so all instances read and replace the same collection. A replacement raises
        /// PropertyChanged only on the instance whose setter ran.
        /// </summary>
        private static ObservableCollection<Message> _Messages = new ObservableCollection<Message>();
        public ObservableCollection<Message> Messages
        {
            get { return _Messages; }
            set { _Messages = value; RaisePropertyChanged("Messages"); }
        }

        public RelayCommand delMsgCommand { get; set; }
    }
}
