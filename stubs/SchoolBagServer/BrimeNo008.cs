// Server replacement, IM area (008 BrimeNo): the message and notification send endpoints and the
// group endpoints. A message or notification posted here is delivered to its receivers over XMPP
// (stubs/agsXMPP): messages from the sender's own account (a user of catalog.007.json, logged in
// with its password there), to a team's other members for a team of IM006.cs; notifications from
// the notification sender ("alertsender"), each a chat message whose body is JSON. Settings and
// the groups it starts with are in catalog.brimeno.json ("brimeno"); SCHOOLBAG_IM_PORT overrides
// the XMPP port.
// Every reply is {"code","msg"} with "0" for success.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using agsXMPP;
using agsXMPP.protocol.client;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        static readonly Dictionary<string, XmppClientConnection> bnConnections = new Dictionary<string, XmppClientConnection>();
        static List<JObject> bnGroups;

        static JObject BnSettings => (JObject)Catalog["brimeno"]["xmpp"];

        static JObject BnReply(string code, string msg) => new JObject { ["code"] = code, ["msg"] = msg };

        /// <summary>A logged-in connection of the account, made on first use; null if the login fails.</summary>
        static XmppClientConnection BnConnection(JToken account)
        {
            string user = (string)account["user"];
            XmppClientConnection con;
            if (bnConnections.TryGetValue(user, out con) && con.XmppConnectionState == XmppConnectionState.SessionStarted)
                return con;
            string port = Environment.GetEnvironmentVariable("SCHOOLBAG_IM_PORT");
            con = new XmppClientConnection
            {
                Server = (string)BnSettings["server"],
                Port = string.IsNullOrEmpty(port) ? (int)BnSettings["port"] : int.Parse(port),
                Username = user,
                Password = (string)account["password"],
                Resource = "server",
                AutoResolveConnectServer = false,
            };
            var done = new ManualResetEvent(false);
            bool ok = false;
            con.OnLogin += s => { ok = true; done.Set(); };
            con.OnAuthError += (s, e) => done.Set();
            con.OnSocketError += (s, e) => done.Set();
            con.Open();
            if (!done.WaitOne(10000) || !ok)
            {
                con.Close();
                return null;
            }
            bnConnections[user] = con;
            return con;
        }

        /// <summary>Sends the body as a chat message to each uid; false if the account can't log in.</summary>
        static bool BnDeliver(JToken account, IEnumerable<string> uids, JObject body)
        {
            XmppClientConnection con = BnConnection(account);
            if (con == null) return false;
            string text = body.ToString(Newtonsoft.Json.Formatting.None);
            foreach (string uid in uids.Distinct())
                con.Send(new Message(new Jid(uid, (string)BnSettings["server"], null), MessageType.chat, text));
            return true;
        }

        static List<JObject> BnGroups
        {
            get
            {
                if (bnGroups == null)
                    bnGroups = ((JArray)Catalog["brimeno"]["groups"]).Select(g => (JObject)g.DeepClone()).ToList();
                return bnGroups;
            }
        }

        static JObject BnGroup(string id) => BnGroups.FirstOrDefault(g => (string)g["id"] == id);

        static IEnumerable<string> BnMembers(JObject group) => group["members"].Select(m => (string)m["uid"]);

        /// <summary>The caller, from the cookie "uid=..."; the platform knows no one without it.</summary>
        static string BnCaller(Request r)
        {
            string cookie = r.Headers["Cookie"] ?? "";
            return cookie.Split(';').Select(c => c.Trim()).Where(c => c.StartsWith("uid=")).Select(c => c.Substring(4)).FirstOrDefault();
        }

        [Route("/im/message/send")]
        public static object BnSendMessage(Request r)
        {
            string from = r["fromid"], to = r["toid"], typechat = r["typechat"];
            if (string.IsNullOrEmpty(from)) return BnReply("1", "发送者不能为空");
            if (string.IsNullOrEmpty(to)) return BnReply("1", "接收者不能为空");
            var body = new JObject();
            foreach (string key in new[] { "fromid", "fromnick", "fromname", "fromhead", "toid", "tonick", "tohead", "typechat", "typefile", "content", "image", "voice", "voicetime" })
                body[key] = r[key] ?? "";
            body["location"] = new JObject { ["lat"] = r["lat"] ?? "", ["lng"] = r["lng"] ?? "", ["address"] = r["address"] ?? "" };
            body["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            IEnumerable<string> receivers = new[] { to };
            if (typechat == "200")
            {
                JObject team = Team(to);
                if (team == null) return BnReply("1", "群不存在");
                if (!MemberIDs(team).Contains(from)) return BnReply("1", "不是群成员");
                receivers = MemberIDs(team).Where(u => u != from);
            }
            if (!BnDeliver(new JObject { ["user"] = from, ["password"] = UserById(from)?["password"] }, receivers, body)) return BnReply("1", "消息服务器连接失败");
            return BnReply("0", "发送成功");
        }

        [Route("/im/notify/send")]
        public static object BnSendNotify(Request r)
        {
            string from = r["fromid"], to = r["toid"], groupid = r["groupid"];
            var receivers = new List<string>();
            if (r["typechat"] == "200")
            {
                JObject group = BnGroup(groupid);
                if (group == null) return BnReply("1", "群不存在");
                receivers.AddRange(BnMembers(group).Where(u => u != from));
            }
            else if (!string.IsNullOrEmpty(to)) receivers.Add(to);
            // noticeself "0": the sender gets the notification too.
            if (r["noticeself"] == "0" && !string.IsNullOrEmpty(from)) receivers.Add(from);
            if (receivers.Count == 0) return BnReply("1", "接收者不能为空");
            var body = new JObject();
            foreach (string key in new[] { "fromid", "toid", "groupid", "notify", "type", "typechat" })
                body[key] = r[key] ?? "";
            if (!BnDeliver(Catalog["brimeno"]["notifysender"], receivers, body)) return BnReply("1", "消息服务器连接失败");
            return BnReply("0", "发送成功");
        }

        /// <summary>The group's data as GroupDataModel binds it.</summary>
        static JObject BnGroupData(JObject g, string caller)
        {
            var data = new JObject();
            foreach (string key in new[] { "id", "uid", "creator", "name", "logosmall", "logolarge", "description", "createtime" })
                data[key] = g[key] ?? "";
            data["count"] = BnMembers(g).Count().ToString();
            data["isjoin"] = caller != null && BnMembers(g).Contains(caller) ? 1 : 0;
            data["role"] = caller != null && caller == (string)g["uid"] ? "owner" : "member";
            var getmsg = g["getmsg"] as JObject;
            data["getmsg"] = caller != null && getmsg != null && getmsg[caller] != null ? (string)getmsg[caller] : "1";
            return data;
        }

        static JObject BnUsers(JObject g, IEnumerable<JToken> users)
        {
            JObject reply = BnReply("0", "");
            reply["list"] = new JArray(users.Select(u => u.DeepClone()));
            reply["uids"] = string.Join(",", users.Select(u => (string)u["uid"]));
            return reply;
        }

        /// <summary>Runs the action on the group named by "groupid", or refuses if there is none.</summary>
        static object BnOnGroup(Request r, Func<JObject, object> action)
        {
            JObject g = BnGroup(r["groupid"]);
            return g == null ? BnReply("1", "群不存在") : action(g);
        }

        /// <summary>As BnOnGroup, for what only a known caller can do.</summary>
        static object BnOnGroupAsCaller(Request r, Func<JObject, string, object> action)
        {
            string caller = BnCaller(r);
            if (caller == null) return BnReply("1", "未登录");
            return BnOnGroup(r, g => action(g, caller));
        }

        static JArray BnList(JObject g, string name) => (JArray)(g[name] ?? (g[name] = new JArray()));

        static JObject BnUser(string uid) => new JObject { ["uid"] = uid, ["name"] = uid, ["head"] = "", ["extend"] = "" };

        static bool BnRemove(JArray list, string uid)
        {
            JToken t = list.FirstOrDefault(u => (u is JObject ? (string)u["uid"] : (string)u) == uid);
            if (t == null) return false;
            t.Remove();
            return true;
        }

        [Route("/im/group/create")]
        public static object BnGroupCreate(Request r)
        {
            if (string.IsNullOrEmpty(r["name"])) return BnReply("1", "群名不能为空");
            string caller = BnCaller(r) ?? "";
            int n = BnGroups.Count + 1;
            while (BnGroup("g" + n) != null) n++;
            var g = new JObject
            {
                ["id"] = "g" + n, ["uid"] = caller, ["creator"] = caller, ["name"] = r["name"],
                ["logosmall"] = r["pic"] ?? "", ["logolarge"] = r["pic"] ?? "", ["description"] = r["description"] ?? "",
                ["createtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["members"] = caller == "" ? new JArray() : new JArray(BnUser(caller)),
            };
            BnGroups.Add(g);
            JObject reply = BnUsers(g, g["members"]);
            reply["data"] = BnGroupData(g, caller);
            reply["state"] = new JObject { ["code"] = "0", ["msg"] = "" };
            return reply;
        }

        [Route("/im/group/detail")]
        public static object BnGroupDetail(Request r) => BnOnGroup(r, g =>
        {
            JObject reply = BnReply("0", "");
            reply["data"] = BnGroupData(g, BnCaller(r));
            return reply;
        });

        [Route("/im/group/search")]
        public static object BnGroupSearch(Request r)
        {
            string s = r["search"] ?? "";
            JObject reply = BnReply("0", "");
            reply["list"] = new JArray(BnGroups.Where(g => ((string)g["name"]).Contains(s) || (string)g["id"] == s).Select(g => BnGroupData(g, BnCaller(r))));
            return reply;
        }

        /// <summary>With "groupid": the group's members; without: the caller's groups (all groups for an unknown caller).</summary>
        [Route("/im/group/list")]
        public static object BnGroupList(Request r)
        {
            if (!string.IsNullOrEmpty(r["groupid"])) return BnOnGroup(r, g => BnUsers(g, g["members"]));
            string caller = BnCaller(r);
            JObject reply = BnReply("0", "");
            reply["list"] = new JArray(BnGroups.Where(g => caller == null || BnMembers(g).Contains(caller)).Select(g => BnGroupData(g, caller)));
            return reply;
        }

        [Route("/im/group/inviteuserlist")]
        public static object BnGroupInviteUserList(Request r) => BnOnGroup(r, g => BnUsers(g, BnList(g, "invited").Select(u => (JToken)BnUser((string)u))));

        [Route("/im/group/apply")]
        public static object BnGroupApply(Request r) => BnOnGroupAsCaller(r, (g, caller) =>
        {
            if (BnMembers(g).Contains(caller)) return BnReply("1", "已是群成员");
            BnRemove(BnList(g, "applicants"), caller);
            BnList(g, "applicants").Add(caller);
            return BnReply("0", "申请已发送");
        });

        static object BnAddMember(JObject g, string uid)
        {
            if (string.IsNullOrEmpty(uid)) return BnReply("1", "用户不能为空");
            if (BnMembers(g).Contains(uid)) return BnReply("1", "已是群成员");
            BnRemove(BnList(g, "applicants"), uid);
            BnRemove(BnList(g, "invited"), uid);
            ((JArray)g["members"]).Add(BnUser(uid));
            return BnReply("0", "");
        }

        [Route("/im/group/agreeapply")]
        public static object BnGroupAgreeApply(Request r) => BnOnGroup(r, g =>
            BnList(g, "applicants").Any(u => (string)u == r["fuid"]) ? BnAddMember(g, r["fuid"]) : BnReply("1", "没有该申请"));

        [Route("/im/group/disagreeapply")]
        public static object BnGroupDisagreeApply(Request r) => BnOnGroup(r, g =>
            BnRemove(BnList(g, "applicants"), r["fuid"]) ? BnReply("0", "") : BnReply("1", "没有该申请"));

        [Route("/im/group/invite")]
        public static object BnGroupInvite(Request r) => BnOnGroup(r, g =>
        {
            if (string.IsNullOrEmpty(r["fuid"])) return BnReply("1", "用户不能为空");
            if (BnMembers(g).Contains(r["fuid"])) return BnReply("1", "已是群成员");
            BnRemove(BnList(g, "invited"), r["fuid"]);
            BnList(g, "invited").Add(r["fuid"]);
            return BnReply("0", "邀请已发送");
        });

        [Route("/im/group/agreeinvite")]
        public static object BnGroupAgreeInvite(Request r) => BnOnGroupAsCaller(r, (g, caller) =>
            BnList(g, "invited").Any(u => (string)u == caller) ? BnAddMember(g, caller) : BnReply("1", "没有该邀请"));

        [Route("/im/group/disagreeinvite")]
        public static object BnGroupDisagreeInvite(Request r) => BnOnGroupAsCaller(r, (g, caller) =>
            BnRemove(BnList(g, "invited"), caller) ? BnReply("0", "") : BnReply("1", "没有该邀请"));

        [Route("/im/group/removeuser")]
        [Route("/im/group/removewithoutnotice")]
        public static object BnGroupRemoveUser(Request r) => BnOnGroup(r, g =>
            BnRemove((JArray)g["members"], r["fuid"]) ? BnReply("0", "") : BnReply("1", "不是群成员"));

        [Route("/im/group/adduserwithoutnotice")]
        public static object BnGroupAddUser(Request r) => BnOnGroup(r, g => BnAddMember(g, r["fuid"]));

        [Route("/im/group/quit")]
        public static object BnGroupQuit(Request r) => BnOnGroupAsCaller(r, (g, caller) =>
            BnRemove((JArray)g["members"], caller) ? BnReply("0", "") : BnReply("1", "不是群成员"));

        [Route("/im/group/delete")]
        public static object BnGroupDelete(Request r) => BnOnGroup(r, g =>
        {
            BnGroups.Remove(g);
            return BnReply("0", "");
        });

        [Route("/im/group/edit")]
        public static object BnGroupEdit(Request r) => BnOnGroup(r, g =>
        {
            if (!string.IsNullOrEmpty(r["name"])) g["name"] = r["name"];
            if (r["pic"] != null) g["logosmall"] = g["logolarge"] = r["pic"];
            if (r["description"] != null) g["description"] = r["description"];
            return BnReply("0", "");
        });

        /// <summary>Whether the caller receives the group's messages ("getmsg" 1/0).</summary>
        [Route("/im/group/getmessage")]
        public static object BnGroupGetMessage(Request r) => BnOnGroupAsCaller(r, (g, caller) =>
        {
            if (!BnMembers(g).Contains(caller)) return BnReply("1", "不是群成员");
            var getmsg = (JObject)(g["getmsg"] ?? (g["getmsg"] = new JObject()));
            getmsg[caller] = r["getmsg"] ?? "1";
            return BnReply("0", "");
        });
    }
}
