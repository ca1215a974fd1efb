/*
 * Drives BrimeNoModel against the XMPP and school servers that ImServers points to. Each User
 * builds a model and routes its five message events into one blocking queue, tagged by event name.
 * It then logs in and waits up to 15 s for the success callback. A test sends through one model
 * and takes the next tagged event from another user within 10 s. Two tests use a bare
 * XmppClientConnection to send a plain chat or a version query to a logged-in user. Team() briefly
 * switches GlobalDataCache to the school service as user 1001 to create a group.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using agsXMPP;
using agsXMPP.protocol.client;
using BrimeNo;
using Newtonsoft.Json.Linq;
using SchoolBag.Common;
using SchoolBag.Controls.MessageCenter;
using Xunit;

namespace SchoolBag.Tests.BrimeNo
{
    public class BrimeNoModelTests
    {
        /// <summary>The password of the program's users (catalog.007.json), who send messages.</summary>
        const string Pw = "123456";

        /// <summary>A user logged in through BrimeNoModel, collecting the events it raises.</summary>
        class User
        {
            public readonly BrimeNoModel Model = new BrimeNoModel();
            /// <summary>
            /// All five events share this one queue, so Next checks both the order and the kind of
            /// arrivals. An event of another kind arriving first makes the Equal assert fail
            /// instead of being skipped.
            /// </summary>
            public readonly BlockingCollection<Tuple<string, Message>> Got = new BlockingCollection<Tuple<string, Message>>();

            /// <summary>Without a password, an XMPP account is made for uid.</summary>
            public User(string uid, string password = null)
            {
                Model.OnMessage += (s, m) => Got.Add(Tuple.Create("message", m));
                Model.OnImagesMessage += (s, m) => Got.Add(Tuple.Create("image", m));
                Model.OnVoiceMessage += (s, m) => Got.Add(Tuple.Create("voice", m));
                Model.OnLocationMessage += (s, m) => Got.Add(Tuple.Create("location", m));
                Model.OnNotifyMessage += (s, m) => Got.Add(Tuple.Create("notify", m));
                // The assignment inside the call also sets the password used for the login below.
                // For example, User("login1") creates account login1 with password "pw-login1" and
                // then logs in with it.
                if (password == null) ImServers.Account(uid, password = "pw-" + uid);
                var ok = new ManualResetEventSlim();
                Model.setLogitiscServer(ImServers.School);
                Model.loginXmpp(ImServers.Domain, ImServers.Prosody, "test", uid, password, s => ok.Set());
                // The assert sits in the constructor, so a user that does not log in within 15 s
                // fails the test before anything is sent.
                Assert.True(ok.Wait(15000), uid + " did not log in");
            }

            public Message Next(string ev)
            {
                Tuple<string, Message> got;
                // Waits up to 10 s for the next queued event. A timeout fails with "no <ev>
                // event".
                Assert.True(Got.TryTake(out got, 10000), "no " + ev + " event");
                Assert.Equal(ev, got.Item1);
                return got.Item2;
            }
        }

        /// <summary>A team of the message centre (IMNotices, on the server replacement): 1001 owns it, 1002 and 2001 are invited.</summary>
        static string Team()
        {
            // The current service is saved here and put back on the next-but-one return path, so
            // later code sees its own service again. UserID stays "1001".
            string service = GlobalDataCache.UserService;
            GlobalDataCache.UserService = ImServers.School;
            GlobalDataCache.UserID = "1001";
            // Each call creates a new group and returns its GroupID from the reply. A test calling
            // Team() twice therefore gets two different teams.
            string team = IMNotices.AddTeam("班会", "", "10").GetValue("GroupID").ToString();
            IMNotices.batchInviteJoinTeam(new List<string> { "1002", "2001" }, team);
            GlobalDataCache.UserService = service;
            return team;
        }

        [Fact]
        public void LoginXmpp_calls_success_and_on_a_wrong_password_the_auth_error_callback()
        {
            // Creates and logs in login1 with its right password first. The later refusal can then
            // only come from the wrong password, not from a missing account.
            new User("login1");

            var model = new BrimeNoModel();
            var authError = new ManualResetEventSlim();
            bool loggedIn = false;
            model.setLogitiscServer(ImServers.School);
            model.loginXmpp(ImServers.Domain, ImServers.Prosody, "test", "login1", "wrong", s => loggedIn = true, (s, e) => authError.Set());
            Assert.True(authError.Wait(15000));
            // Checked after the auth error fired, so a success callback arriving before the error
            // would also fail the test.
            Assert.False(loggedIn);
        }

        [Fact]
        public void LoginXmpp_to_a_port_nobody_listens_on_raises_OnServerConnError()
        {
            var model = new BrimeNoModel();
            var connError = new ManualResetEventSlim();
            model.OnServerConnError += (s, e) => connError.Set();
            model.setLogitiscServer(ImServers.School);
            // The port comes from Servers.FreePort(), where nothing listens. The connect fails and
            // the model must report it through OnServerConnError within 15 s.
            model.loginXmpp(ImServers.Domain, Servers.FreePort(), "test", "nobody", "pw");
            Assert.True(connError.Wait(15000));
        }

        [Fact]
        public void SendMessage_reaches_the_receivers_OnMessage_from_the_senders_JID()
        {
            var a = new User("1001", Pw);
            var b = new User("2001", Pw);
            string error = null;
            // The body holds "&" and "<…>" to check that XML escaping survives the round trip.
            // When the send returns false, error carries the reason and becomes the assert
            // message.
            Assert.True(a.Model.SendMessage("1001", "王老师", "", "2001", "李同学", "", ref error, "明天 8:00 & <交作业>"), error);
            Message m = b.Next("message");
            Assert.Equal("明天 8:00 & <交作业>", m.Body);
            Assert.Equal(MessageType.chat, m.Type);
            // Only the bare JID is compared, so the sender's resource does not matter.
            Assert.Equal("1001@" + ImServers.Domain, m.From.Bare);
        }

        [Fact]
        public void A_plain_text_chat_body_reaches_OnMessage_unchanged()
        {
            var b = new User("plainb");
            ImServers.Account("plaina", "pw-plaina");
            // The message comes from a raw connection, not from BrimeNoModel. This shows the
            // receiving model passes an unwrapped text body through OnMessage as it is.
            var sender = new XmppClientConnection { Server = ImServers.Domain, Port = ImServers.Prosody, Username = "plaina", Password = "pw-plaina", Resource = "raw" };
            // Addressed to resource "test", the resource every User passes to loginXmpp.
            sender.OnLogin += s => sender.Send(new Message(new Jid("plainb", ImServers.Domain, "test"), MessageType.chat, "你好 plain text"));
            sender.Open();
            Message m = b.Next("message");
            // The connection is closed only after the message has been taken, so it stays open
            // until delivery.
            sender.Close();
            Assert.Equal("你好 plain text", m.Body);
        }

        [Fact]
        public void SendImage_SendVoice_SendLocation_raise_the_receivers_image_voice_and_location_events()
        {
            var a = new User("1002", Pw);
            var b = new User("2002", Pw);
            string error = null;
            Assert.True(a.Model.SendImage("陈老师", "1002", "", "2002", "张同学", "", ref error, "http://127.0.0.1/p/1.png"), error);
            Assert.Equal("http://127.0.0.1/p/1.png", b.Next("image").Body);
            Assert.True(a.Model.SendVoice("陈老师", "1002", "", "2002", "张同学", "", ref error, "http://127.0.0.1/v/1.amr", "7"), error);
            Assert.Equal("http://127.0.0.1/v/1.amr", b.Next("voice").Body);
            Assert.True(a.Model.SendLocation("陈老师", "1002", "", "2002", "张同学", "", ref error, "39.9", "116.4", "学校东门"), error);
            // The location event's body is JSON. Only lat and address are checked here.
            JObject location = JObject.Parse(b.Next("location").Body);
            Assert.Equal("39.9", (string)location["lat"]);
            Assert.Equal("学校东门", (string)location["address"]);
        }

        [Fact]
        public void SendGroupMessage_reaches_the_other_team_members_from_the_sender_as_groupchat_to_the_team()
        {
            // The team is created before anyone logs in, with 1001 as owner and 1002 and 2001 as
            // the invited members.
            string team = Team();
            var owner = new User("1001", Pw);
            var members = new[] { new User("1002", Pw), new User("2001", Pw) };
            string error = null;
            Assert.True(owner.Model.SendGroupMessage("1001", "王老师", "", team, "班会", "", ref error, "今天开班会"), error);
            foreach (User member in members)
            {
                Message m = member.Next("message");
                Assert.Equal("今天开班会", m.Body);
                Assert.Equal(MessageType.groupchat, m.Type);
                // The recipient is the team id itself, not a user JID.
                Assert.Equal(team, m.To.ToString());
                Assert.Equal("1001@" + ImServers.Domain, m.From.Bare);
            }
            Tuple<string, Message> own;
            // The owner's queue must stay empty for 1 s, so the sender gets no copy of its own
            // group message.
            Assert.False(owner.Got.TryTake(out own, 1000));
        }

        [Fact]
        public void A_send_the_server_refuses_returns_false_with_its_error_text()
        {
            var a = new User("2002", Pw);
            string error = null;
            Assert.False(a.Model.SendGroupMessage("2002", "张同学", "", "nosuchgroup", "", "", ref error, "hi"));
            Assert.Equal("群不存在", error);
            // A fresh team is made here, and 2002 is not among the users Team() invites. The
            // refusal text is therefore the non-member one.
            Assert.False(a.Model.SendGroupImage("张同学", "2002", "", Team(), "", "", ref error, "http://127.0.0.1/p/1.png"));
            Assert.Equal("不是群成员", error);
        }

        [Fact]
        public void SendNotify_raises_the_receivers_OnNotifyMessage_from_the_notification_sender()
        {
            var a = new User("notifya");
            var b = new User("notifyb");
            a.Model.SendNotify("notifyb", "作业已布置", 2, false);
            Message m = b.Next("notify");
            // The message comes from the user alertsender, not from notifya. The real sender's id
            // travels inside the JSON body as fromid.
            Assert.Equal("alertsender", m.From.User);
            JObject body = JObject.Parse(m.Body);
            Assert.Equal("作业已布置", (string)body["notify"]);
            Assert.Equal("notifya", (string)body["fromid"]);
            Assert.Equal("2", (string)body["type"]);
        }

        [Fact]
        public void A_version_query_is_answered_with_MiniClient()
        {
            var a = new User("versiona");
            ImServers.Account("versionb", "pw-versionb");
            var asker = new XmppClientConnection { Server = ImServers.Domain, Port = ImServers.Prosody, Username = "versionb", Password = "pw-versionb", Resource = "ask" };
            var answer = new BlockingCollection<IQ>();
            // Every iq that reaches OnIq is queued. After login the stub's state is
            // SessionStarted, so its bind handling no longer intercepts any iq.
            asker.OnIq += (s, iq) => answer.Add(iq);
            asker.OnLogin += s =>
            {
                // A get query with id "v1", sent to versiona's "test" resource, where the
                // BrimeNoModel user is logged in.
                var q = new IQ { Type = IqType.get, Id = "v1", To = new Jid("versiona", ImServers.Domain, "test") };
                q.AddChild(new agsXMPP.protocol.iq.version.Version());
                asker.Send(q);
            };
            asker.Open();
            IQ result;
            Assert.True(answer.TryTake(out result, 15000));
            asker.Close();
            Assert.Equal(IqType.result, result.Type);
            // The test expects the model's client to answer with name MiniClient and version 0.5.
            Assert.Equal("MiniClient", ((agsXMPP.protocol.iq.version.Version)result.Query).Name);
            Assert.Equal("0.5", ((agsXMPP.protocol.iq.version.Version)result.Query).Ver);
        }
    }
}
