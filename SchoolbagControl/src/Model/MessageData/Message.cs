/*
 * Data holders for messages and message lists. name is copied from DataCacheHelper.UserInfo.Name
 * at construction, so user info must be loaded before any Message is created. flag defaults to
 * "1". The constructors create empty lists, so to, attachfiles and messages are never null at
 * first.
 */
using System.Collections.Generic;
using SchoolbagControl.Common;

namespace SchoolbagControl.Model.MessageData
{
	public class Message
	{
        public string name = DataCacheHelper.UserInfo.Name;
        public string messageid;
		public string title;
		public string from;
        public bool isCheck;
		public List<string> to;
		public string messagetype;
		public MessageContent msgcontent;
		public string messagesendtime;
		public string flag="1";
        public Message()
        {
            to = new List<string>();
            msgcontent = new MessageContent();
        }
		
	}

	public class MessageContent
	{
		public string content;
		public List<string> attachfiles;
        public MessageContent()
        {
            attachfiles = new List<string>();
        }
	}

	public class Messages
	{
		public string result;
		public string errormsg;
        public List<Message> messages;
        public Messages()
        {
            messages = new List<Message>();
        }
	}
}
