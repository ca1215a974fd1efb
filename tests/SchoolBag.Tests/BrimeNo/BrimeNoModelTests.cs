using System;
using System.Collections.Concurrent;
using System.Threading;
using agsXMPP;
using agsXMPP.protocol.client;
using BrimeNo;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SchoolBag.Tests.BrimeNo
{
    public class BrimeNoModelTests
    {
        /// <summary>A user logged in through BrimeNoModel, collecting the events it raises.</summary>
        class User
        {
            public readonly BrimeNoModel Model = new BrimeNoModel();
            public readonly BlockingCollection<Tuple<string, Message>> Got = new BlockingCollection<Tuple<string, Message>>();

            public User(string uid)
            {
                Model.OnMessage += (s, m) => Got.Add(Tuple.Create("message", m));
                Model.OnImagesMessage += (s, m) => Got.Add(Tuple.Create("image", m));
                Model.OnVoiceMessage += (s, m) => Got.Add(Tuple.Create("voice", m));
                Model.OnLocationMessage += (s, m) => Got.Add(Tuple.Create("location", m));
                Model.OnNotifyMessage += (s, m) => Got.Add(Tuple.Create("notify", m));
                ImServers.Account(uid, "pw-" + uid);
                var ok = new ManualResetEventSlim();
                Model.setLogitiscServer(ImServers.School);
                Model.loginXmpp(ImServers.Domain, ImServers.Prosody, "test", uid, "pw-" + uid, s => ok.Set());
                Assert.True(ok.Wait(15000), uid + " did not log in");
            }

            public Message Next(string ev)
            {
                Tuple<string, Message> got;
                Assert.True(Got.TryTake(out got, 10000), "no " + ev + " event");
                Assert.Equal(ev, got.Item1);
                return got.Item2;
            }
        }

        [Fact]
        public void LoginXmpp_calls_success_and_on_a_wrong_password_the_auth_error_callback()
        {
            new User("login1");

            var model = new BrimeNoModel();
            var authError = new ManualResetEventSlim();
            bool loggedIn = false;
            model.setLogitiscServer(ImServers.School);
            model.loginXmpp(ImServers.Domain, ImServers.Prosody, "test", "login1", "wrong", s => loggedIn = true, (s, e) => authError.Set());
            Assert.True(authError.Wait(15000));
            Assert.False(loggedIn);
        }

        [Fact]
        public void LoginXmpp_to_a_port_nobody_listens_on_raises_OnServerConnError()
        {
            var model = new BrimeNoModel();
            var connError = new ManualResetEventSlim();
            model.OnServerConnError += (s, e) => connError.Set();
            model.setLogitiscServer(ImServers.School);
            model.loginXmpp(ImServers.Domain, Servers.FreePort(), "test", "nobody", "pw");
            Assert.True(connError.Wait(15000));
        }

        [Fact]
        public void SendMessage_reaches_the_receivers_OnMessage()
        {
            var a = new User("msga");
            var b = new User("msgb");
            string error = null;
            Assert.True(a.Model.SendMessage("msga", "小明", "", "msgb", "小红", "", ref error, "明天 8:00 & <交作业>"), error);
            Message m = b.Next("message");
            Assert.Equal("明天 8:00 & <交作业>", m.Body);
            Assert.Equal(MessageType.chat, m.Type);
        }

        [Fact]
        public void SendImage_SendVoice_SendLocation_raise_the_receivers_image_voice_and_location_events()
        {
            var a = new User("mediaa");
            var b = new User("mediab");
            string error = null;
            Assert.True(a.Model.SendImage("小明", "mediaa", "", "mediab", "小红", "", ref error, "http://127.0.0.1/p/1.png"), error);
            Assert.Equal("http://127.0.0.1/p/1.png", b.Next("image").Body);
            Assert.True(a.Model.SendVoice("小明", "mediaa", "", "mediab", "小红", "", ref error, "http://127.0.0.1/v/1.amr", "7"), error);
            Assert.Equal("http://127.0.0.1/v/1.amr", b.Next("voice").Body);
            Assert.True(a.Model.SendLocation("小明", "mediaa", "", "mediab", "小红", "", ref error, "39.9", "116.4", "学校东门"), error);
            JObject location = JObject.Parse(b.Next("location").Body);
            Assert.Equal("39.9", (string)location["lat"]);
            Assert.Equal("学校东门", (string)location["address"]);
        }

        [Fact]
        public void SendGroupMessage_reaches_the_other_members_as_groupchat_to_the_group()
        {
            var zhangsan = new User("zhangsan");
            var lisi = new User("lisi");
            var wangwu = new User("wangwu");
            string error = null;
            Assert.True(zhangsan.Model.SendGroupMessage("zhangsan", "张三", "", "g1", "三年级一班", "", ref error, "今天开班会"), error);
            foreach (User member in new[] { lisi, wangwu })
            {
                Message m = member.Next("message");
                Assert.Equal("今天开班会", m.Body);
                Assert.Equal(MessageType.groupchat, m.Type);
                Assert.Equal("g1", m.To.ToString());
            }
            Tuple<string, Message> own;
            Assert.False(zhangsan.Got.TryTake(out own, 1000));
        }

        [Fact]
        public void A_send_the_server_refuses_returns_false_with_its_error_text()
        {
            var a = new User("refuseda");
            string error = null;
            Assert.False(a.Model.SendGroupMessage("refuseda", "小明", "", "nosuchgroup", "", "", ref error, "hi"));
            Assert.Equal("群不存在", error);
            Assert.False(a.Model.SendGroupImage("小明", "refuseda", "", "g1", "", "", ref error, "http://127.0.0.1/p/1.png"));
            Assert.Equal("不是群成员", error);
        }

        [Fact]
        public void SendNotify_raises_the_receivers_OnNotifyMessage_from_the_notification_sender()
        {
            var a = new User("notifya");
            var b = new User("notifyb");
            a.Model.SendNotify("notifyb", "作业已布置", 2, false);
            Message m = b.Next("notify");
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
            asker.OnIq += (s, iq) => answer.Add(iq);
            asker.OnLogin += s =>
            {
                var q = new IQ { Type = IqType.get, Id = "v1", To = new Jid("versiona", ImServers.Domain, "test") };
                q.AddChild(new agsXMPP.protocol.iq.version.Version());
                asker.Send(q);
            };
            asker.Open();
            IQ result;
            Assert.True(answer.TryTake(out result, 15000));
            asker.Close();
            Assert.Equal(IqType.result, result.Type);
            Assert.Equal("MiniClient", ((agsXMPP.protocol.iq.version.Version)result.Query).Name);
            Assert.Equal("0.5", ((agsXMPP.protocol.iq.version.Version)result.Query).Ver);
        }
    }
}
