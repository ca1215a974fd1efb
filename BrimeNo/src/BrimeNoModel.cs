/*
 * Wraps an agsXMPP client connection for a chat client. setLogitiscServer creates the connection
 * and attaches its handlers, and loginXmpp fills in the credentials and opens it, so the first
 * must run before the second or before any send method. Incoming chat messages whose body is a
 * JSON object are classified by their typechat and typefile fields and raised as text, image,
 * voice, location or notify events. Outgoing messages and notifications do not go over XMPP but
 * through Service with numeric type codes. An incoming SI file offer with a matching bytestream
 * starts a thread that connects over SOCKS5, writes the received bytes into a "Received Files"
 * folder and prints progress.
 */
using System;
using System.Threading;
using System.IO;
using agsXMPP;
using agsXMPP.Xml.Dom;
using agsXMPP.protocol.client;
using agsXMPP.protocol.extensions.filetransfer;
using agsXMPP.protocol.iq.disco;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BrimeNo.Services;
using agsXMPP.protocol.iq.version;
using agsXMPP.protocol.Base;
using agsXMPP.protocol.extensions.si;
using agsXMPP.protocol.extensions.bytestreams;
using agsXMPP.Net;
using Model;
namespace BrimeNo
{
    public class BrimeNoModel
    {
        /// <summary>
        /// Created only in setLogitiscServer; every send and notify method reads Username from it,
        /// so calling them first throws a NullReferenceException.
        /// </summary>
        private XmppClientConnection XmppCon;
        private DiscoManager discoManager;
        /// <summary>
        /// 联系人消息事件
        /// </summary>
        public event System.Action<object, Message> OnMessage;
        /// <summary>
        /// 通知消息事件
        /// </summary>
        public event System.Action<object, Message> OnNotifyMessage;
        /// <summary>
        /// 图片消息事件
        /// </summary>
        public event System.Action<object, Message> OnImagesMessage;
        /// <summary>
        /// 语音消息事件
        /// </summary>
        public event System.Action<object, Message> OnVoiceMessage;
        /// <summary>
        /// 位置消息事件
        /// </summary>
        public event System.Action<object, Message> OnLocationMessage;
        /// <summary>
        /// 服务器连接错误事件
        /// </summary>
        public event Action<object, System.Exception> OnServerConnError;
        private OnError setErrorCallBack;

        private static string _ServerPath = string.Empty;

        delegate void OnError(Object value);

        public BrimeNoModel()
        { }
        /// <summary>
        /// Only prints the message to the console; connection errors reported here never reach
        /// callers, unlike socket errors, which are forwarded to OnServerConnError.
        /// </summary>
        private void XmppCon_OnError(object sender, Exception ex)
        {
            Console.WriteLine("系统提示:连接服务器失败:" + ex.Message);
        }
        /// <summary>
        /// Marks the client as available for chat and announces that presence. This handler is
        /// attached in setLogitiscServer before any OnSuccess callback from loginXmpp, and
        /// multicast delegates run in subscription order, so presence is sent before the caller's
        /// callback runs.
        /// </summary>
        private void XmppCon_OnLogin(object sender)
        {
            XmppCon.Show = agsXMPP.protocol.client.ShowType.chat;
            XmppCon.SendMyPresence();
        }
        private void LoadChatServers()
        {
        }
        #region 接收IQ事件
        /// <summary>
        /// Passes the same sender and exception on to OnServerConnError. The event is invoked
        /// directly, so a subscriber must be attached before the connection is opened.
        /// </summary>
        private void XmppCon_OnSocketError(object sender, System.Exception ex)
        {
            OnServerConnError(sender, ex);
        }
        private string m_FileName = null;
        /// <summary>
        /// Stream id of the latest SI offer. HandleStreamHost accepts only a bytestream with this
        /// sid and passes it to the SOCKS5 socket as its session id.
        /// </summary>
        private string m_Sid;
        private DateTime m_startDateTime;
        /// <summary>
        /// Running total added in OnReceive; it is compared with m_lFileLength on disconnect and
        /// divided by it for the percentage.
        /// </summary>
        private long m_bytesTransmitted = 0;
        /// <summary>
        /// Opened in m_s5Sock_OnConnect, written in m_s5Sock_OnReceive and closed in
        /// m_s5Sock_OnDisconnect, so those callbacks must fire in that order.
        /// </summary>
        private FileStream m_FileStream;
        /// <summary>
        /// Time of the last printed progress line; OnReceive uses it to print progress about once
        /// per second.
        /// </summary>
        private DateTime m_lastProgressUpdate;
        /// <summary>
        /// File description taken from the latest SI offer; its Name decides the target file in
        /// m_s5Sock_OnConnect.
        /// </summary>
        private agsXMPP.protocol.extensions.filetransfer.File file;
        private SI si;
        private IQ siIq;
        /// <summary>
        /// 自定义的接收文件的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="iq"></param>
        void XmppCon_OnIq(object sender, IQ iq)
        {

            #region SI 文件接收
            // IQs that carry an SI element are treated as file offers; all other IQs are checked
            // only for a software-version query. A transfer starts only for an SI "set" with a
            // file child and a ByteStream query whose sid equals the SI id.
            if (iq != null)
            {
                if (iq.HasTag(typeof(SI)))
                {
                    if (iq.Type == IqType.set)
                    {
                        // The SI's file and id are stored in shared fields because the socket
                        // callbacks run later on another thread and read them from there.
                        SI si = iq.SelectSingleElement(typeof(SI)) as SI;
                        file = si.File;
                        m_Sid = si.Id;
                        if (file != null)
                        {
                            Console.WriteLine(file.Size.ToString());
                            Console.WriteLine(file.Name);
                            // The type comparison is exact, so a query whose type is a subclass of
                            // ByteStream does not match.
                            if ((iq.Query != null) && (iq.Query.GetType() == typeof(ByteStream)))
                            {
                                ThreadStart threadStart = null;

                                ByteStream bs = iq.Query as ByteStream;
                                // A bytestream whose sid belongs to a different negotiation is
                                // ignored, so no thread is started for it.
                                if (bs.Sid == m_Sid)
                                {
                                    // threadStart is always null at this point, so the delegate is
                                    // always created. HandleStreamHost runs on its own thread
                                    // because each SyncConnect attempt can block for up to the 5
                                    // second timeout.
                                    if (null == threadStart) threadStart = delegate { HandleStreamHost(bs, iq); };
                                        Thread t = new Thread(threadStart);
                                        t.Name = "LoopStreamHosts";
                                        t.Start();
                                }

                            }
                        }
                    }
                }
                else
                {
                    // Only software-version "get" requests receive an answer; every other non-SI
                    // IQ is ignored.
                    Element query = iq.Query;
                    if (query != null)
                    {
                        if (query.GetType() == typeof(agsXMPP.protocol.iq.version.Version))
                        {
                            agsXMPP.protocol.iq.version.Version v = query as agsXMPP.protocol.iq.version.Version;
                            if (iq.Type == IqType.get)
                            {
                                // SwitchDirection swaps To and From, so the same IQ object, with
                                // its original id, goes back to the requester as the result.
                                iq.SwitchDirection();
                                iq.Type = IqType.result;
                                v.Name = "MiniClient";
                                v.Ver = "0.5";
                                // Name and version are fixed strings; only the OS text comes from
                                // the running machine.
                                v.Os = Environment.OSVersion.ToString();
                                XmppCon.Send(iq);
                            }
                        }
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Closes the file when the peer drops the stream. A final progress line is printed only
        /// when the byte count equals the expected length exactly; a short or longer transfer ends
        /// without any output.
        /// </summary>
        private void m_s5Sock_OnDisconnect(object sender)
        {
            // Close stream and update UI
            m_FileStream.Close();
            m_FileStream.Dispose();

            if (m_bytesTransmitted == m_lFileLength)
            {
                UpdateProgress(sender);
            }
            else
            {
                // error occured
            }
        }
        /// <summary>
        /// Called once per received chunk. Only the first count bytes of the buffer are valid, so
        /// only those are written and added to the total.
        /// </summary>
        private void m_s5Sock_OnReceive(Object sender, byte[] data, int count)
        {
            m_FileStream.Write(data, 0, count);
            m_bytesTransmitted += count;

            // TimeSpan.Seconds is the seconds component, not TotalSeconds. For example, a gap of
            // 1.5 s gives 1 and prints progress, while 0.9 s gives 0 and prints nothing.
            if ((DateTime.Now - m_lastProgressUpdate).Seconds >= 1)
            {
                UpdateProgress(sender);
            }
        }
        /// <summary>
        /// Resets the throttle time and prints the share received. For example, 512000 of 2048000
        /// bytes gives 0.25 × 100 = 25. Because the division is done in double, a zero expected
        /// length gives NaN or Infinity instead of throwing.
        /// </summary>
        private void UpdateProgress(object sender)
        {
            // Throttle the progress event to the GUI, to once per second.
            m_lastProgressUpdate = DateTime.Now;

            // Fire the progress event.
            Double percent = ((Double)m_bytesTransmitted / m_lFileLength) * 100;
            Console.WriteLine("Percent: " + percent);

        }
        /// <summary>
        /// Runs once the SOCKS5 connection is up and before any data arrives; OnReceive writes to
        /// m_FileStream, so the stream has to be opened here first.
        /// </summary>
        private void m_s5Sock_OnConnect(object sender)
        {
            m_startDateTime = DateTime.Now;

            // Open stream
            string base_dir = Util.AppPath + @"\Received Files";

            // Creates the folder if it is missing and does nothing if it already exists.
            Directory.CreateDirectory(base_dir);

            string baseFullPath = Path.GetFullPath(base_dir);
            // The sender supplies the name, so GetFileName drops any directory part. For example,
            // "..\\..\\a.txt" becomes "a.txt".
            string fileName = Path.GetFileName(file.Name);
            string targetPath = Path.GetFullPath(Path.Combine(baseFullPath, fileName));
            // The trailing separator keeps the prefix check from accepting a sibling folder. For
            // example, "C:\\App\\Received Files2\\x" does not start with "C:\\App\\Received
            // Files\\".
            string basePrefix = baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? baseFullPath
                : baseFullPath + Path.DirectorySeparatorChar;
            // Rejects an empty name, such as one that ends in a separator, and any full path that
            // resolves outside the base folder. The IOException is thrown from inside the socket's
            // connect callback.
            if (string.IsNullOrEmpty(fileName)
                || !targetPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Invalid file name: " + file.Name);
            }

            // FileMode.Create replaces an existing file with the same name in the folder.
            m_FileStream = new FileStream(targetPath, System.IO.FileMode.Create);
        }
        /// <summary>
        /// Replaced with a new socket on each HandleStreamHost call, so the shared callbacks and
        /// fields serve one transfer at a time.
        /// </summary>
        JEP65Socket _proxySocks5Socket = null;
        JEP65Socket _p2pSocks5Socket = null;
        /// <summary>
        /// Sent to the socket as the transfer initiator and used as the address of the
        /// streamhost-used reply.
        /// </summary>
        Jid m_From;
        Jid m_To;
        /// <summary>
        /// Expected size in bytes, used for the completion check and the percentage.
        /// </summary>
        long m_lFileLength;
        /// <summary>
        /// Attaches the three socket callbacks, then tries the offered stream hosts in their listed
        /// order and skips any host without an address. It stops at the first host that connects
        /// and tells the sender which host it used. If no host connects, no reply is sent.
        /// </summary>
        void HandleStreamHost(ByteStream bs, agsXMPP.protocol.client.IQ iq)
        {
            if (bs != null)
            {
                _proxySocks5Socket = new JEP65Socket();

                _proxySocks5Socket.OnConnect += new agsXMPP.ObjectHandler(m_s5Sock_OnConnect);
                _proxySocks5Socket.OnReceive += new agsXMPP.Net.BaseSocket.OnSocketDataHandler(m_s5Sock_OnReceive);
                _proxySocks5Socket.OnDisconnect += new agsXMPP.ObjectHandler(m_s5Sock_OnDisconnect);

                StreamHost[] shs = bs.GetStreamHosts();
                foreach (StreamHost sh in shs)
                {
                    if (sh.Host != null)
                    {
                        _proxySocks5Socket.Address = sh.Host;
                        _proxySocks5Socket.Port = sh.Port;
                        // In SOCKS5 Bytestreams the session id together with the initiator and
                        // target JIDs determines the address requested from the host, so all three
                        // must match the values the sender used.
                        _proxySocks5Socket.Target = XmppCon.MyJID;
                        _proxySocks5Socket.Initiator = m_From;
                        _proxySocks5Socket.SID = m_Sid;
                        // 5000 ms per host. With n unreachable hosts, this thread can block for
                        // about n × 5 s.
                        _proxySocks5Socket.ConnectTimeout = 5000; //5 seconds?

                        // Blocks until the host connects or the timeout passes; the Connected
                        // check that follows relies on this call being synchronous.
                        _proxySocks5Socket.SyncConnect();

                        if (_proxySocks5Socket.Connected)
                        {
                            // Send Stream-host-used
                            SendStreamHostUsedResponse(sh, iq);
                            // Stops the loop so the socket is not reconfigured for a later host
                            // while it is already connected.
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The result reuses the offer's IQ id so the sender can match it to its request. It names
        /// the chosen host by JID in streamhost-used, after which the sender starts sending data.
        /// </summary>
        private void SendStreamHostUsedResponse(StreamHost sh, agsXMPP.protocol.client.IQ iq)
        {
            ByteStreamIq bsIq = new ByteStreamIq(IqType.result, m_From);
            bsIq.Id = iq.Id;

            bsIq.Query.StreamHostUsed = new StreamHostUsed(sh.Jid);

            XmppCon.Send(bsIq);
        }
        /// <summary>
        /// Closes the connection after failed authentication, unless it is already disconnected.
        /// Extra auth handlers passed to loginXmpp run alongside this one.
        /// </summary>
        private void XmppCon_OnAuthError(object sender, agsXMPP.Xml.Dom.Element e)
        {
            if (XmppCon.XmppConnectionState != agsXMPP.XmppConnectionState.Disconnected)
                XmppCon.Close();
        }
        #endregion

        /// <summary>
        /// Sends a one-to-one text message through Service instead of XMPP. The own account name
        /// comes from the connection, and SendUId goes into the nickname slot. The seven slots
        /// after Error hold image, voice, voice time, latitude, longitude, address and content;
        /// this method fills only content. The result and Error come from Service.
        /// </summary>
        public bool SendMessage(string SendUId, string SendUserName, string SendUserHead, string ToUserId, string ToUserName, string ToUserHead, ref string Error, string content = "")
        {
            BrimeNo.Services.Service sendM = new BrimeNo.Services.Service();
            string SendUName = XmppCon.Username;
            string SendNickName = SendUId;
            string sendUserName = SendUserName;
            string sendUserHead = SendUserHead;

            string ToUName = ToUserId;
            string ToNickName = ToUserName;
            string ToUserHead1 = ToUserHead;
            string content1 = content;
            string TypeChat = "100";//聊天类型，100联系人，200群聊
            string TypeFile = "1";//消息类型
            return sendM.SendMessage(SendUName, SendNickName, sendUserName, sendUserHead,
                ToUName, ToNickName, ToUserHead1, ref Error, "", "", "", "",
                "", "", content1, TypeChat, TypeFile, "", "");
        }
        /// <summary>
        /// Same as SendMessage, except the recipient is a group id and the chat type is 200. On
        /// receipt, typechat 200 turns a message into groupchat.
        /// </summary>
        public bool SendGroupMessage(string SendUId, string SendUserName, string SendUserHead, string ToGroupId, string ToUserName, string ToUserHead, ref string Error, string content = "")
        {
            BrimeNo.Services.Service sendM = new BrimeNo.Services.Service();
            string SendUName = XmppCon.Username;
            string SendNickName = SendUId;
            string sendUserName = SendUserName;
            string sendUserHead = SendUserHead;

            string ToUName = ToGroupId;
            string ToNickName = ToUserName;
            string ToUserHead1 = ToUserHead;
            string content1 = content;
            string TypeChat = "200";//聊天类型，100联系人，200群聊
            string TypeFile = "1";//消息类型
            return sendM.SendMessage(SendUName, SendNickName, sendUserName, sendUserHead,
                ToUName, ToNickName, ToUserHead1, ref Error, "", "", "", "",
                "", "", content1, TypeChat, TypeFile, "", "");
        }

        /// <summary>
        /// The first two parameters come in the reverse order from SendMessage: name first, then
        /// id. The image goes in the first slot after Error, and the message type is 2.
        /// </summary>
        public bool SendImage(string SendUserName, string SendUId, string SendUserHead, string ToUserId, string ToUserName, string ToUserHead, ref string Error, string Image = "")
        {
            BrimeNo.Services.Service sendM = new BrimeNo.Services.Service();
            string SendUName = XmppCon.Username;
            string SendNickName = SendUId;
            string sendUserName = SendUserName;
            string sendUserHead = SendUserHead;

            string ToUName = ToUserId;
            string ToNickName = ToUserName;
            string ToUserHead1 = ToUserHead;
            string image = Image;
            string TypeChat = "100";//聊天类型，100联系人，200群聊
            string TypeFile = "2";//消息类型
            return sendM.SendMessage(SendUName, SendNickName, sendUserName, sendUserHead,
                ToUName, ToNickName, ToUserHead1, ref Error, image, "", "", "",
                "", "", "", TypeChat, TypeFile, "", "");
        }

        /// <summary>
        /// Group form of SendImage, with the group id as recipient and chat type 200.
        /// </summary>
        public bool SendGroupImage(string SendUserName, string SendUId, string SendUserHead, string ToGroupId, string ToUserName, string ToUserHead, ref string Error, string Image = "")
        {
            BrimeNo.Services.Service sendM = new BrimeNo.Services.Service();
            string SendUName = XmppCon.Username;
            string SendNickName = SendUId;
            string sendUserName = SendUserName;
            string sendUserHead = SendUserHead;

            string ToUName = ToGroupId;
            string ToNickName = ToUserName;
            string ToUserHead1 = ToUserHead;
            string image = Image;
            string TypeChat = "200";//聊天类型，100联系人，200群聊
            string TypeFile = "2";//消息类型
            return sendM.SendMessage(SendUName, SendNickName, sendUserName, sendUserHead,
                ToUName, ToNickName, ToUserHead1, ref Error, image, "", "", "",
                "", "", "", TypeChat, TypeFile, "", "");
        }

        /// <summary>
        /// Voice message, type 3. The voice value and its duration fill the second and third slots
        /// after Error.
        /// </summary>
        public bool SendVoice(string SendUserName, string SendUId, string SendUserHead, string ToUserId, string ToUserName, string ToUserHead, ref string Error, string Voice = "", string voicetime = "")
        {
            BrimeNo.Services.Service sendM = new BrimeNo.Services.Service();
            string SendUName = XmppCon.Username;
            string SendNickName = SendUId;
            string sendUserName = SendUserName;
            string sendUserHead = SendUserHead;

            string ToUName = ToUserId;
            string ToNickName = ToUserName;
            string ToUserHead1 = ToUserHead;
            string TypeChat = "100";//聊天类型，100联系人，200群聊
            string TypeFile = "3";//语音类型
            string voice = Voice;
            string voicetime1 = voicetime;
            return sendM.SendMessage(SendUName, SendNickName, sendUserName, sendUserHead,
                ToUName, ToNickName, ToUserHead1, ref Error, "", voice, voicetime1, "",
                "", "", "", TypeChat, TypeFile, "", "");
        }
        /// <summary>
        /// Group form of SendVoice, with the group id as recipient and chat type 200.
        /// </summary>
        public bool SendGroupVoice(string SendUserName, string SendUId, string SendUserHead, string ToGroupId, string ToUserName, string ToUserHead, ref string Error, string Voice = "", string voicetime = "")
        {
            BrimeNo.Services.Service sendM = new BrimeNo.Services.Service();
            string SendUName = XmppCon.Username;
            string SendNickName = SendUId;
            string sendUserName = SendUserName;
            string sendUserHead = SendUserHead;

            string ToUName = ToGroupId;
            string ToNickName = ToUserName;
            string ToUserHead1 = ToUserHead;
            string TypeChat = "200";//聊天类型，100联系人，200群聊
            string TypeFile = "3";//语音类型
            string voice = Voice;
            string voicetime1 = voicetime;
            return sendM.SendMessage(SendUName, SendNickName, sendUserName, sendUserHead,
                ToUName, ToNickName, ToUserHead1, ref Error, "", voice, voicetime1, "",
                "", "", "", TypeChat, TypeFile, "", "");
        }
        /// <summary>
        /// Location message, type 4. Latitude, longitude and address fill the fourth to sixth slots
        /// after Error.
        /// </summary>
        public bool SendLocation(string SendUserName, string SendUId, string SendUserHead, string ToUserId, string ToUserName, string ToUserHead, ref string strError, string lat = "", string lng = "", string address = "")
        {
            BrimeNo.Services.Service sendM = new BrimeNo.Services.Service();
            string SendUName = XmppCon.Username;
            string SendNickName = SendUId;
            string sendUserName = SendUserName;
            string sendUserHead = SendUserHead;
            string ToUName = ToUserId;
            string ToNickName = ToUserName;
            string ToUserHead1 = ToUserHead;
            string TypeChat = "100";//聊天类型，100联系人，200群聊
            string TypeFile = "4";//位置类型
            string lat1 = lat;
            string lng1 = lng;
            string address1 = address;
            return sendM.SendMessage(SendUName, SendNickName, sendUserName, sendUserHead,
                ToUName, ToNickName, ToUserHead1, ref strError, "", "", "", lat1,
                lng1, address1, "", TypeChat, TypeFile, "", "");
        }
        /// <summary>
        /// Group form of SendLocation, with the group id as recipient and chat type 200.
        /// </summary>
        public bool SendGroupLocation(string SendUserName, string SendUId, string SendUserHead, string ToGroupId, string ToUserName, string ToUserHead, ref string strError, string lat = "", string lng = "", string address = "")
        {
            BrimeNo.Services.Service sendM = new BrimeNo.Services.Service();
            string SendUName = XmppCon.Username;
            string SendNickName = SendUId;
            string sendUserName = SendUserName;
            string sendUserHead = SendUserHead;

            string ToUName = ToGroupId;
            string ToNickName = ToUserName;
            string ToUserHead1 = ToUserHead;
            string TypeChat = "200";//聊天类型，100联系人，200群聊
            string TypeFile = "4";//位置类型
            string lat1 = lat;
            string lng1 = lng;
            string address1 = address;
            return sendM.SendMessage(SendUName, SendNickName, sendUserName, sendUserHead,
                ToUName, ToNickName, ToUserHead1, ref strError, "", "", "", lat1,
                lng1, address1, "", TypeChat, TypeFile, "", "");
        }
        public void SendFile(agsXMPP.protocol.client.IQ iq, string To)
        {

            agsXMPP.protocol.client.IQ siIq = new IQ();
            siIq.To = new Jid(To, "xmpp-host.example", XmppCon.Resource);
            siIq.From = new Jid(XmppCon.Username, "xmpp-host.example", XmppCon.Resource);
            siIq.Type = IqType.set;
        }

        /// <summary>
        /// Forwards a notification to Service under the own account name. NoticeSelf is passed on
        /// unchanged, and TypeChat defaults to 100.
        /// </summary>
        private void SendNotify(string ToUid, string GroupId, string Notify, int Type, bool NoticeSelf, int TypeChat = 100)
        {
            int noticself = 1;
            if (NoticeSelf)
            {
                noticself = 0;
            }

            BrimeNo.Services.Service sendm = new BrimeNo.Services.Service();
            sendm.SendNotify(XmppCon.Username, ToUid, GroupId, Notify, Type, NoticeSelf, TypeChat);
        }

        /// <summary>
        /// Notification to a contact: the group id is empty and the chat type is 100.
        /// </summary>
        public void SendNotify(string ToUid, string Notify, int Type, bool NoticeSelf)
        {
            int noticself = 1;
            if (NoticeSelf)
            {
                noticself = 0;
            }
            BrimeNo.Services.Service sendm = new BrimeNo.Services.Service();
            sendm.SendNotify(XmppCon.Username, ToUid, string.Empty, Notify, Type, NoticeSelf, 100);
        }
        /// <summary>
        /// Notification to a group: the recipient id is empty and the chat type is 200.
        /// </summary>
        public void SendGroupNotify(string GroupId, string Notify, int Type, bool NoticeSelf)
        {
            int noticself = 1;
            if (NoticeSelf)
            {
                noticself = 0;
            }
            BrimeNo.Services.Service sendm = new BrimeNo.Services.Service();
            sendm.SendNotify(XmppCon.Username, string.Empty, GroupId, Notify, Type, NoticeSelf, 200);
        }
        /// <summary>
        /// 获取联系人状态响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pres"></param>
        private void XmppCon_OnPresence(object sender, agsXMPP.protocol.client.Presence pres)
        {
            // Every branch ends without action, so no presence stanza, including a subscription
            // request, leads to a reply or an event.
            if (pres.Type == PresenceType.subscribe)
            {
            }
            else if (pres.Type == PresenceType.subscribed)
            {
                return;
            }
            else if (pres.Type == PresenceType.unsubscribe)
            {
                return;
            }
            else if (pres.Type == PresenceType.unsubscribed)
            {
                return;
            }
        }
        /// <summary>
        /// 消息响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void XmppCon_OnMessage(object sender, agsXMPP.protocol.client.Message msg)
        {
            // With no OnMessage subscriber, every incoming message is dropped, including the
            // notify, image, voice and location kinds, which have events of their own.
            if (OnMessage != null)
            {
                // Only chat messages are processed; normal, headline and any other type fall
                // through without effect.
                switch (msg.Type)
                {
                    case MessageType.chat:
                        {
                            // Messages from the user "alertsender" go straight to OnNotifyMessage
                            // with the body left unparsed.
                            if (msg.From.User == "alertsender")
                            {
                                OnNotifyMessage(sender, msg);
                            }
                            else
                            {
                                //根据json格式判断消息类型
                                string Str = msg.Body;

                                JObject job = null;
                                try
                                {
                                    // Plain text such as "hello" makes this call throw, and JSON
                                    // that is not an object, such as "[1]", gives null after the
                                    // as-cast. Either way the message goes to OnMessage unchanged.
                                    job = JsonConvert.DeserializeObject(Str) as JObject;
                                }
                                catch (Exception)
                                {
                                }
                                if (job == null)
                                {
                                    OnMessage(sender, msg);
                                    break;
                                }
                                msg.Type = MessageType.chat;
                                //获取发送类型
                                string TypeChat = string.Empty;
                                try
                                {
                                    // Each field is read at the top level first and then under
                                    // "data". A missing key makes the indexer return null, so
                                    // ToString throws and the catch leaves the value empty. For
                                    // example, {"data":{"typechat":"200"}} yields "200" from the
                                    // second lookup.
                                    TypeChat = job["typechat"].ToString();

                                }
                                catch (Exception ex)
                                {

                                }
                                if (string.IsNullOrEmpty(TypeChat))
                                {
                                    try
                                    {
                                        TypeChat = job["data"]["typechat"].ToString();

                                    }
                                    catch (Exception ex)
                                    {

                                    }

                                }

                                //TypeChat 200 群聊 100 联系人
                                if (TypeChat == "200")
                                {
                                    // Group messages are re-typed as groupchat and re-addressed to
                                    // the group id taken from "toid".
                                    msg.Type = MessageType.groupchat;
                                    //提取接收群聊的群id
                                    msg.To = job["toid"].ToString();
                                }
                                if (TypeChat == "300")
                                {
                                    // Type 300 only changes the message type to normal; the
                                    // message is still dispatched below by its typefile like any
                                    // other.
                                    msg.Type = MessageType.normal;
                                }
                                //获取 消息类型
                                string TypeFile = string.Empty;
                                try
                                {
                                    // Read with the same two-level lookup as typechat, top level
                                    // first and then under "data".
                                    TypeFile = job["typefile"].ToString();

                                }
                                catch (Exception ex)
                                {

                                }
                                if (string.IsNullOrEmpty(TypeFile))
                                {
                                    try
                                    {
                                        TypeFile = job["data"]["typefile"].ToString();

                                    }
                                    catch (Exception ex)
                                    {

                                    }


                                }

                                //根据消息类型判断不同类型的消息 文本消息：1
                                if (TypeFile == "1")
                                {
                                    //TypeFile=2 图片消息
                                    //TypeFile=3 语音消息
                                    string Content1 = string.Empty;
                                    try
                                    {
                                        // For text messages, the content replaces the JSON body,
                                        // so subscribers see only the message text.
                                        Content1 = job["content"].ToString();

                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    if (string.IsNullOrEmpty(Content1))
                                    {
                                        try
                                        {
                                            Content1 = job["data"]["content"].ToString();

                                        }
                                        catch (Exception ex)
                                        {

                                        }

                                    }
                                    // If neither lookup found content, the body becomes an empty
                                    // string rather than keeping the JSON.
                                    msg.Body = Content1;

                                    //获取消息，并解析
                                    OnMessage(sender, msg);
                                }
                                //图片消息
                                else if (TypeFile == "2")
                                {
                                    //获取消息，并解析

                                    string Content1 = string.Empty;
                                    try
                                    {
                                        // A string value gives its raw text; a nested object or
                                        // array would come out as indented JSON text from
                                        // ToString.
                                        Content1 = job["image"].ToString();

                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    if (string.IsNullOrEmpty(Content1))
                                    {
                                        try
                                        {
                                            Content1 = job["data"]["image"].ToString();

                                        }
                                        catch (Exception ex)
                                        {

                                        }

                                    }


                                    msg.Body = Content1;
                                    // Image subscribers receive the message with the image value
                                    // as its body.
                                    OnImagesMessage(sender, msg);
                                }
                                //语音消息
                                else if (TypeFile == "3")
                                {
                                    //获取消息，并解析
                                    string Content1 = string.Empty;
                                    try
                                    {
                                        Content1 = job["voice"].ToString();

                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    if (string.IsNullOrEmpty(Content1))
                                    {
                                        try
                                        {
                                            Content1 = job["data"]["voice"].ToString();

                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }

                                    msg.Body = Content1;
                                    // Voice subscribers receive the voice value as the body; any
                                    // duration field in the JSON is not copied.
                                    OnVoiceMessage(sender, msg);
                                }
                                //地理位置
                                else if (TypeFile == "4")
                                {
                                    //获取消息，并解析
                                    string Content1 = string.Empty;
                                    try
                                    {
                                        // If "location" is an object, for example one holding
                                        // coordinates, the body becomes that object's indented
                                        // JSON text.
                                        Content1 = job["location"].ToString();

                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                    if (string.IsNullOrEmpty(Content1))
                                    {
                                        try
                                        {
                                            Content1 = job["data"]["location"].ToString();

                                        }
                                        catch (Exception ex)
                                        {

                                        }

                                    }

                                    msg.Body = Content1;
                                    OnLocationMessage(sender, msg);
                                }
                                //不能解析的消息等待处理
                                else
                                {
                                    // Unknown or missing typefile values reach OnMessage with the
                                    // original JSON body, and with the type possibly already
                                    // changed by typechat.
                                    OnMessage(sender, msg);
                                }

                            }
                            // Ends the chat case after dispatch, so the cases below are never
                            // reached for chat messages.
                            break;
                        }
                    case MessageType.normal:
                        {
                            break;
                        }
                    case MessageType.headline:
                        {
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// 用于登录之前设置IM服务器信息
        /// </summary>
        public void setLogitiscServer(string strServerPath)
        {
            // Stores the server path in a static setting and creates a new connection. A second
            // call replaces the connection, and the handlers attached to the old one stay on the
            // old one.
            ServerPathEnums.BasePath = strServerPath;
            XmppCon = new XmppClientConnection();
            XmppCon.OnLogin += new agsXMPP.ObjectHandler(XmppCon_OnLogin);
            XmppCon.OnError += new ErrorHandler(XmppCon_OnError);
            XmppCon.OnPresence += new agsXMPP.protocol.client.PresenceHandler(XmppCon_OnPresence);
            XmppCon.OnMessage += new agsXMPP.protocol.client.MessageHandler(XmppCon_OnMessage);
            // The IQ handler drives both the file-receive path and the version replies.
            XmppCon.OnIq += new IqHandler(XmppCon_OnIq);
            //添加认证异常处理主要针对账号密码，添加认证中断
            XmppCon.OnAuthError += new XmppElementHandler(XmppCon_OnAuthError);
            XmppCon.OnSocketError += new agsXMPP.ErrorHandler(XmppCon_OnSocketError);
        }
        /// <summary>
        /// 登录接口，登录成功后发送xmpp 登录成功回调事件
        /// </summary>
        public BrimeNoModel loginXmpp(string ServerIp, int Port, string ResourceName, string Uid, string PassWord, BrimeNoModel.onSuccess OnSuccess = null, XmppElementHandler onAuthError = null)
        {

            Jid jid = new Jid(Uid + "@" + ServerIp);
            XmppCon.Server = jid.Server;
            XmppCon.Username = jid.User;
            XmppCon.Password = PassWord;
            XmppCon.Resource = ResourceName;
            // Priority 10 for this resource's presence.
            XmppCon.Priority = 10;
            XmppCon.Port = Port;
            XmppCon.UseSSL = false;
            XmppCon.AutoResolveConnectServer = true;
            XmppCon.UseCompression = false;

            // Callbacks are added on every call, so logging in again on the same connection runs
            // earlier callbacks again as well.
            if (OnSuccess != null)
            {
                XmppCon.OnLogin += new ObjectHandler(OnSuccess);
            }
            if (onAuthError != null)
            {
                XmppCon.OnAuthError += onAuthError;
            }
            try
            {
                // Success is reported later through OnLogin or OnAuthError; the console line is
                // printed as soon as Open returns, before login completes.
                XmppCon.Open();
                Console.WriteLine("登录中....");
            }
            catch (Exception eeee)
            {
                Console.WriteLine(eeee.Message);
                // Exceptions from Open are only printed before the connection is closed; the
                // method still returns this, so the return value never shows a failed login.
                XmppCon.Close();
            }
            return this;
        }

        /// <summary>
        /// Has the same signature as ObjectHandler, so loginXmpp can wrap it and add it to OnLogin.
        /// </summary>
        public delegate void onSuccess(object sender);
    }
}
