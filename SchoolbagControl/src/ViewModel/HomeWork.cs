/*
 * List-item view model that pairs a HomeWork_Dic record with a check state. One constructor takes
 * the record as it is; the other builds the record from a Message by mapping its fields. Work,
 * WorkMsg and IsCheck raise change notifications, so bound list rows update.
 */
using System;
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.SBService;
using SchoolbagControl.ViewModel;
using Message = SchoolbagControl.Model.MessageData.Message;

namespace SchoolbagControl.ViewModel
{
    public class HomeWork : NotificationObject
    {
        private Message _WorkMsg = new Message();

        private HomeWork_Dic _Work;

        public HomeWork(HomeWork_Dic work, bool ischeck)
        {
            Work = work;
            IsCheck = ischeck;
        }


        /// <summary>
        /// On this path the title fills both WTitle and Subject, and the send time fills SendTime,
        /// StartTime and EndTime alike. The messageid fills both IdentityField and WorkID, which
        /// the list later uses for deleting and paging.
        /// </summary>
        public HomeWork(Message work, bool ischeck)
        {
            _WorkMsg = work;
            Work = new HomeWork_Dic();
            Work.WTitle = _WorkMsg.title;
            Work.Subject = _WorkMsg.title;
            Work.SendContent = _WorkMsg.msgcontent.content;
            // Convert.ToDateTime throws on a send time it cannot parse, so one bad message stops
            // this constructor.
            Work.SendTime = Convert.ToDateTime(_WorkMsg.messagesendtime);
            Work.StartTime = Convert.ToDateTime(_WorkMsg.messagesendtime);
            Work.EndTime = Convert.ToDateTime(_WorkMsg.messagesendtime);
            Work.SendObj = _WorkMsg.name;
            Work.IdentityField = _WorkMsg.messageid;
            Work.WorkID = _WorkMsg.messageid;
            Work.Flag = _WorkMsg.flag[0];
            // Only the first attachment is kept; if there are none, Attr stays at its default.
            if (work.msgcontent.attachfiles.Count > 0)
            {
                Work.Attr = work.msgcontent.attachfiles[0];
            }
            IsCheck = ischeck;
        }


        public HomeWork_Dic Work
        {
            get { return _Work; }
            set { _Work = value; RaisePropertyChanged("Work"); }
        }

        public Message WorkMsg
        {
            get { return _WorkMsg; }
            set { _WorkMsg = value; RaisePropertyChanged("WorkMsg"); }
        }

        private bool _IsCheck;
        public bool IsCheck
        {
            get { return _IsCheck; }
            set { _IsCheck = value; RaisePropertyChanged("IsCheck"); }
        }
    }
}
