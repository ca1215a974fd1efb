// Server replacement, IM area (008 BrimeNo): the message and notification send endpoints and the
// group endpoints. A message or notification posted here is delivered to its receivers over XMPP
// (stubs/agsXMPP): messages from the relay account, notifications from the notification sender
// ("alertsender"), each a chat message whose body is JSON. Settings and the groups it starts with
// are in catalog.brimeno.json ("brimeno"); SCHOOLBAG_IM_PORT overrides the XMPP port.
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
        static readonly Dictionary<string, XmppClientConnection> imConnections = new Dictionary<string, XmppClientConnection>();
        static List<JObject> imGroups;

        static JObject ImSettings => (JObject)Catalog["brimeno"]["xmpp"];

        static JObject ImReply(string code, string msg) => new JObject { ["code"] = code, ["msg"] = msg };

        /// <summary>A logged-in connection of the account, made on first use; null if the login fails.</summary>
        static XmppClientConnection ImConnection(JToken account)
        {
            string user = (string)account["user"];
            XmppClientConnection con;
            if (imConnections.TryGetValue(user, out con) && con.XmppConnectionState == XmppConnectionState.SessionStarted)
                return con;
            string port = Environment.GetEnvironmentVariable("SCHOOLBAG_IM_PORT");
            con = new XmppClientConnection
            {
                Server = (string)ImSettings["server"],
                Port = string.IsNullOrEmpty(port) ? (int)ImSettings["port"] : int.Parse(port),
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
            imConnections[user] = con;
            return con;
        }

        /// <summary>Sends the body as a chat message to each uid; false if the account can't log in.</summary>
        static bool ImDeliver(JToken account, IEnumerable<string> uids, JObject body)
        {
            XmppClientConnection con = ImConnection(account);
            if (con == null) return false;
            string text = body.ToString(Newtonsoft.Json.Formatting.None);
            foreach (string uid in uids.Distinct())
                con.Send(new Message(new Jid(uid, (string)ImSettings["server"], null), MessageType.chat, text));
            return true;
        }

        static List<JObject> ImGroups
        {
            get
            {
                if (imGroups == null)
                    imGroups = ((JArray)Catalog["brimeno"]["groups"]).Select(g => (JObject)g.DeepClone()).ToList();
                return imGroups;
            }
        }

        static JObject ImGroup(string id) => ImGroups.FirstOrDefault(g => (string)g["id"] == id);

        static IEnumerable<string> ImMembers(JObject group) => group["members"].Select(m => (string)m["uid"]);

        /// <summary>The caller, from the cookie "uid=..."; the platform knows no one without it.</summary>
        static string ImCaller(Request r)
        {
            string cookie = r.Headers["Cookie"] ?? "";
            return cookie.Split(';').Select(c => c.Trim()).Where(c => c.StartsWith("uid=")).Select(c => c.Substring(4)).FirstOrDefault();
        }

        [Route("/im/message/send")]
        public static object ImSendMessage(Request r)
        {
            string from = r["fromid"], to = r["toid"], typechat = r["typechat"];
            if (string.IsNullOrEmpty(from)) return ImReply("1", "发送者不能为空");
            if (string.IsNullOrEmpty(to)) return ImReply("1", "接收者不能为空");
            var body = new JObject();
            foreach (string key in new[] { "fromid", "fromnick", "fromname", "fromhead", "toid", "tonick", "tohead", "typechat", "typefile", "content", "image", "voice", "voicetime" })
                body[key] = r[key] ?? "";
            body["location"] = new JObject { ["lat"] = r["lat"] ?? "", ["lng"] = r["lng"] ?? "", ["address"] = r["address"] ?? "" };
            body["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            IEnumerable<string> receivers = new[] { to };
            if (typechat == "200")
            {
                JObject group = ImGroup(to);
                if (group == null) return ImReply("1", "群不存在");
                if (!ImMembers(group).Contains(from)) return ImReply("1", "不是群成员");
                receivers = ImMembers(group).Where(u => u != from);
            }
            if (!ImDeliver(Catalog["brimeno"]["relay"], receivers, body)) return ImReply("1", "消息服务器连接失败");
            return ImReply("0", "发送成功");
        }

        [Route("/im/notify/send")]
        public static object ImSendNotify(Request r)
        {
            string from = r["fromid"], to = r["toid"], groupid = r["groupid"];
            var receivers = new List<string>();
            if (r["typechat"] == "200")
            {
                JObject group = ImGroup(groupid);
                if (group == null) return ImReply("1", "群不存在");
                receivers.AddRange(ImMembers(group).Where(u => u != from));
            }
            else if (!string.IsNullOrEmpty(to)) receivers.Add(to);
            // noticeself "0": the sender gets the notification too.
            if (r["noticeself"] == "0" && !string.IsNullOrEmpty(from)) receivers.Add(from);
            if (receivers.Count == 0) return ImReply("1", "接收者不能为空");
            var body = new JObject();
            foreach (string key in new[] { "fromid", "toid", "groupid", "notify", "type", "typechat" })
                body[key] = r[key] ?? "";
            if (!ImDeliver(Catalog["brimeno"]["notifysender"], receivers, body)) return ImReply("1", "消息服务器连接失败");
            return ImReply("0", "发送成功");
        }

        /// <summary>The group's data as GroupDataModel binds it.</summary>
        static JObject ImGroupData(JObject g, string caller)
        {
            var data = new JObject();
            foreach (string key in new[] { "id", "uid", "creator", "name", "logosmall", "logolarge", "description", "createtime" })
                data[key] = g[key] ?? "";
            data["count"] = ImMembers(g).Count().ToString();
            data["isjoin"] = caller != null && ImMembers(g).Contains(caller) ? 1 : 0;
            data["role"] = caller != null && caller == (string)g["uid"] ? "owner" : "member";
            var getmsg = g["getmsg"] as JObject;
            data["getmsg"] = caller != null && getmsg != null && getmsg[caller] != null ? (string)getmsg[caller] : "1";
            return data;
        }

        static JObject ImUsers(JObject g, IEnumerable<JToken> users)
        {
            JObject reply = ImReply("0", "");
            reply["list"] = new JArray(users.Select(u => u.DeepClone()));
            reply["uids"] = string.Join(",", users.Select(u => (string)u["uid"]));
            return reply;
        }

        /// <summary>Runs the action on the group named by "groupid", or refuses if there is none.</summary>
        static object ImOnGroup(Request r, Func<JObject, object> action)
        {
            JObject g = ImGroup(r["groupid"]);
            return g == null ? ImReply("1", "群不存在") : action(g);
        }

        /// <summary>As ImOnGroup, for what only a known caller can do.</summary>
        static object ImOnGroupAsCaller(Request r, Func<JObject, string, object> action)
        {
            string caller = ImCaller(r);
            if (caller == null) return ImReply("1", "未登录");
            return ImOnGroup(r, g => action(g, caller));
        }

        static JArray ImList(JObject g, string name) => (JArray)(g[name] ?? (g[name] = new JArray()));

        static JObject ImUser(string uid) => new JObject { ["uid"] = uid, ["name"] = uid, ["head"] = "", ["extend"] = "" };

        static bool ImRemove(JArray list, string uid)
        {
            JToken t = list.FirstOrDefault(u => (u is JObject ? (string)u["uid"] : (string)u) == uid);
            if (t == null) return false;
            t.Remove();
            return true;
        }

        [Route("/im/group/create")]
        public static object ImGroupCreate(Request r)
        {
            if (string.IsNullOrEmpty(r["name"])) return ImReply("1", "群名不能为空");
            string caller = ImCaller(r) ?? "";
            int n = ImGroups.Count + 1;
            while (ImGroup("g" + n) != null) n++;
            var g = new JObject
            {
                ["id"] = "g" + n, ["uid"] = caller, ["creator"] = caller, ["name"] = r["name"],
                ["logosmall"] = r["pic"] ?? "", ["logolarge"] = r["pic"] ?? "", ["description"] = r["description"] ?? "",
                ["createtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["members"] = caller == "" ? new JArray() : new JArray(ImUser(caller)),
            };
            ImGroups.Add(g);
            JObject reply = ImUsers(g, g["members"]);
            reply["data"] = ImGroupData(g, caller);
            reply["state"] = new JObject { ["code"] = "0", ["msg"] = "" };
            return reply;
        }

        [Route("/im/group/detail")]
        public static object ImGroupDetail(Request r) => ImOnGroup(r, g =>
        {
            JObject reply = ImReply("0", "");
            reply["data"] = ImGroupData(g, ImCaller(r));
            return reply;
        });

        [Route("/im/group/search")]
        public static object ImGroupSearch(Request r)
        {
            string s = r["search"] ?? "";
            JObject reply = ImReply("0", "");
            reply["list"] = new JArray(ImGroups.Where(g => ((string)g["name"]).Contains(s) || (string)g["id"] == s).Select(g => ImGroupData(g, ImCaller(r))));
            return reply;
        }

        /// <summary>With "groupid": the group's members; without: the caller's groups (all groups for an unknown caller).</summary>
        [Route("/im/group/list")]
        public static object ImGroupList(Request r)
        {
            if (!string.IsNullOrEmpty(r["groupid"])) return ImOnGroup(r, g => ImUsers(g, g["members"]));
            string caller = ImCaller(r);
            JObject reply = ImReply("0", "");
            reply["list"] = new JArray(ImGroups.Where(g => caller == null || ImMembers(g).Contains(caller)).Select(g => ImGroupData(g, caller)));
            return reply;
        }

        [Route("/im/group/inviteuserlist")]
        public static object ImGroupInviteUserList(Request r) => ImOnGroup(r, g => ImUsers(g, ImList(g, "invited").Select(u => (JToken)ImUser((string)u))));

        [Route("/im/group/apply")]
        public static object ImGroupApply(Request r) => ImOnGroupAsCaller(r, (g, caller) =>
        {
            if (ImMembers(g).Contains(caller)) return ImReply("1", "已是群成员");
            ImRemove(ImList(g, "applicants"), caller);
            ImList(g, "applicants").Add(caller);
            return ImReply("0", "申请已发送");
        });

        static object ImAddMember(JObject g, string uid)
        {
            if (string.IsNullOrEmpty(uid)) return ImReply("1", "用户不能为空");
            if (ImMembers(g).Contains(uid)) return ImReply("1", "已是群成员");
            ImRemove(ImList(g, "applicants"), uid);
            ImRemove(ImList(g, "invited"), uid);
            ((JArray)g["members"]).Add(ImUser(uid));
            return ImReply("0", "");
        }

        [Route("/im/group/agreeapply")]
        public static object ImGroupAgreeApply(Request r) => ImOnGroup(r, g =>
            ImList(g, "applicants").Any(u => (string)u == r["fuid"]) ? ImAddMember(g, r["fuid"]) : ImReply("1", "没有该申请"));

        [Route("/im/group/disagreeapply")]
        public static object ImGroupDisagreeApply(Request r) => ImOnGroup(r, g =>
            ImRemove(ImList(g, "applicants"), r["fuid"]) ? ImReply("0", "") : ImReply("1", "没有该申请"));

        [Route("/im/group/invite")]
        public static object ImGroupInvite(Request r) => ImOnGroup(r, g =>
        {
            if (string.IsNullOrEmpty(r["fuid"])) return ImReply("1", "用户不能为空");
            if (ImMembers(g).Contains(r["fuid"])) return ImReply("1", "已是群成员");
            ImRemove(ImList(g, "invited"), r["fuid"]);
            ImList(g, "invited").Add(r["fuid"]);
            return ImReply("0", "邀请已发送");
        });

        [Route("/im/group/agreeinvite")]
        public static object ImGroupAgreeInvite(Request r) => ImOnGroupAsCaller(r, (g, caller) =>
            ImList(g, "invited").Any(u => (string)u == caller) ? ImAddMember(g, caller) : ImReply("1", "没有该邀请"));

        [Route("/im/group/disagreeinvite")]
        public static object ImGroupDisagreeInvite(Request r) => ImOnGroupAsCaller(r, (g, caller) =>
            ImRemove(ImList(g, "invited"), caller) ? ImReply("0", "") : ImReply("1", "没有该邀请"));

        [Route("/im/group/removeuser")]
        [Route("/im/group/removewithoutnotice")]
        public static object ImGroupRemoveUser(Request r) => ImOnGroup(r, g =>
            ImRemove((JArray)g["members"], r["fuid"]) ? ImReply("0", "") : ImReply("1", "不是群成员"));

        [Route("/im/group/adduserwithoutnotice")]
        public static object ImGroupAddUser(Request r) => ImOnGroup(r, g => ImAddMember(g, r["fuid"]));

        [Route("/im/group/quit")]
        public static object ImGroupQuit(Request r) => ImOnGroupAsCaller(r, (g, caller) =>
            ImRemove((JArray)g["members"], caller) ? ImReply("0", "") : ImReply("1", "不是群成员"));

        [Route("/im/group/delete")]
        public static object ImGroupDelete(Request r) => ImOnGroup(r, g =>
        {
            ImGroups.Remove(g);
            return ImReply("0", "");
        });

        [Route("/im/group/edit")]
        public static object ImGroupEdit(Request r) => ImOnGroup(r, g =>
        {
            if (!string.IsNullOrEmpty(r["name"])) g["name"] = r["name"];
            if (r["pic"] != null) g["logosmall"] = g["logolarge"] = r["pic"];
            if (r["description"] != null) g["description"] = r["description"];
            return ImReply("0", "");
        });

        /// <summary>Whether the caller receives the group's messages ("getmsg" 1/0).</summary>
        [Route("/im/group/getmessage")]
        public static object ImGroupGetMessage(Request r) => ImOnGroupAsCaller(r, (g, caller) =>
        {
            if (!ImMembers(g).Contains(caller)) return ImReply("1", "不是群成员");
            var getmsg = (JObject)(g["getmsg"] ?? (g["getmsg"] = new JObject()));
            getmsg[caller] = r["getmsg"] ?? "1";
            return ImReply("0", "");
        });
    }
}
