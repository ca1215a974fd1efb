// Server replacement, 007 part: the message service ({MessageService}batchgetallmsg, getMsgInfo,
// delMsgInfo, send, getMsgNum, batchgetmsginfo, with MessageService the server's root) that messages, homework and blackboard shares go
// through, and the files named after them ({homeworkURL}blackboard/{id}.zip,
// {managerURL}FileSave/{id}.png|.rar). A sent message is in each receiver's lists, unread until
// opened, until that receiver deletes it. Calls come as 005's transport sends them: a form
// userID=..&args=.. (args a path such as "1,7/2/0"), or the message JSON as the body.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        /// <summary>Messages: messageid, from, name, to, messagetype, title, content, attachfiles, messagesendtime,
        /// param/companyId/tag (shares), read (receivers who opened it), deleted (receivers who deleted it).</summary>
        static readonly List<JObject> messages = new List<JObject>();
        /// <summary>Saved timetables by user_id: [{Name, Node}].</summary>
        static readonly Dictionary<string, JArray> timetables = new Dictionary<string, JArray>();
        /// <summary>Files put to FileSave/ or blackboard/, by path.</summary>
        static readonly Dictionary<string, byte[]> savedFiles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The client's page size (DataCacheHelper.Rows): its lists offer "加载更多" from 10 items on.</summary>
        const int MessagePage = 10;

        static string[] Args(Request r) => (r.Form["args"] ?? "").Split('/');

        /// <summary>The receiver's live messages of the given types, newest first.</summary>
        static IEnumerable<JObject> Inbox(string userId, IEnumerable<string> types) =>
            messages.Where(m => ((JArray)m["to"]).Any(t => (string)t == userId) && !((JArray)m["deleted"]).Any(t => (string)t == userId)
                && types.Contains((string)m["messagetype"])).Reverse();

        static string FlagOf(JObject m, string userId) => ((JArray)m["read"]).Any(t => (string)t == userId) ? "2" : "1";

        /// <summary>A message as the client's MessageData.Message reads it.</summary>
        static JObject Wire(JObject m, string userId, bool withFiles = true) => new JObject
        {
            ["messageid"] = m["messageid"], ["title"] = m["title"], ["from"] = m["from"], ["name"] = m["name"], ["isCheck"] = false,
            ["to"] = m["to"], ["messagetype"] = m["messagetype"], ["messagesendtime"] = m["messagesendtime"], ["flag"] = FlagOf(m, userId),
            ["msgcontent"] = new JObject { ["content"] = m["content"], ["attachfiles"] = withFiles ? m["attachfiles"] : new JArray() },
        };

        static JObject Messages(string result, string error, IEnumerable<JObject> list) =>
            new JObject { ["result"] = result, ["errormsg"] = error, ["messages"] = new JArray(list) };

        /// <summary>A blackboard share's ID: the name of its file (blackboard/{name}.zip in S3 storage), else the message ID.</summary>
        static string ShareIdOf(JObject m)
        {
            string file = ((JArray)m["attachfiles"]).Select(f => (string)f).FirstOrDefault(f => !string.IsNullOrEmpty(f));
            if (file == null) return (string)m["messageid"];
            string path = Uri.TryCreate(file, UriKind.Absolute, out Uri u) ? u.AbsolutePath : file;
            return Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
        }

        static JObject MessageById(string id) => messages.FirstOrDefault(m => (string)m["messageid"] == id);

        /// <summary>Stores a message sent by `from` to the receivers; returns it.</summary>
        static JObject Store(JObject from, IEnumerable<string> to, string type, string title, string content, IEnumerable<string> files, string time = null)
        {
            var m = new JObject
            {
                ["messageid"] = NewId(), ["from"] = from["user_id"], ["name"] = from["name"], ["to"] = new JArray(to.Distinct()),
                ["messagetype"] = type, ["title"] = title ?? "", ["content"] = content ?? "", ["attachfiles"] = new JArray(files),
                ["messagesendtime"] = DateTime.TryParse(time, out DateTime t) ? t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                ["read"] = new JArray(), ["deleted"] = new JArray(),
            };
            messages.Add(m);
            return m;
        }

        /// <summary>args "types/page/hasRead": the page (from 1, 10 a page) of the user's messages of those types; hasRead "1" keeps the unread ones.</summary>
        [Route("/batchgetallmsg")]
        public static object BatchGetAllMsg(Request r)
        {
            string user = r.Form["userID"];
            string[] a = Args(r);
            if (a.Length < 3 || !int.TryParse(a[1], out int page) || UserById(user) == null) return Messages("error", "参数错误", new JObject[0]);
            var list = Inbox(user, a[0].Split(',')).Where(m => a[2] != "1" || FlagOf(m, user) == "1");
            return Messages("success", "", list.Skip(MessagePage * Math.Max(page - 1, 0)).Take(MessagePage).Select(m => Wire(m, user)));
        }

        /// <summary>args "id/type": the message, now read by the user; type 0 leaves out the attachments.</summary>
        [Route("/getMsgInfo")]
        public static object GetMsgInfo(Request r)
        {
            string user = r.Form["userID"];
            string[] a = Args(r);
            JObject m = MessageById(a[0]);
            bool mine = m != null && (((JArray)m["to"]).Any(t => (string)t == user) || (string)m["from"] == user) && !((JArray)m["deleted"]).Any(t => (string)t == user);
            if (!mine) return Messages("error", "消息不存在", new JObject[0]);
            if (((JArray)m["to"]).Any(t => (string)t == user) && FlagOf(m, user) == "1") ((JArray)m["read"]).Add(user);
            return Messages("success", "", new[] { Wire(m, user, a.Length < 2 || a[1] != "0") });
        }

        /// <summary>args: the IDs (separated by ',' or ';') the user deletes from their lists.</summary>
        [Route("/delMsgInfo")]
        public static object DelMsgInfo(Request r)
        {
            string user = r.Form["userID"];
            var found = (r.Form["args"] ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(id => MessageById(id.Trim()))
                .Where(m => m != null && ((JArray)m["to"]).Any(t => (string)t == user) && !((JArray)m["deleted"]).Any(t => (string)t == user)).ToList();
            if (found.Count == 0) return Messages("error", "消息不存在", new JObject[0]);
            foreach (JObject m in found) ((JArray)m["deleted"]).Add(user);
            return Messages("success", "", new JObject[0]);
        }

        /// <summary>The body is the client's MessageData.Message (from, to, messagetype, title, name, msgcontent, messagesendtime).</summary>
        [Route("/send")]
        public static object SendMsg(Request r)
        {
            JObject b = JsonBody(r);
            JObject from = UserById((string)b["from"]);
            var to = (b["to"] ?? new JArray()).Select(t => (string)t).Where(t => UserById(t) != null).ToList();
            if (from == null) return Messages("error", "发送人不存在", new JObject[0]);
            if (to.Count == 0) return Messages("error", "没有接收人", new JObject[0]);
            var files = (b["msgcontent"]?["attachfiles"] ?? new JArray()).Select(f => (string)f).ToList();
            JObject m = Store(from, to, (string)b["messagetype"] ?? "1", (string)b["title"], (string)b["msgcontent"]?["content"], files, (string)b["messagesendtime"]);
            if ((string)m["messagetype"] == "7" && files.Count > 0) m["param"] = files[files.Count - 1];
            return Messages("success", "", new JObject[0]);
        }

        /// <summary>args "types": the user's unread messages of those types (the new-message check).</summary>
        [Route("/getMsgNum")]
        public static object GetMsgNum(Request r)
        {
            string user = r.Form["userID"];
            if (UserById(user) == null) return Messages("error", "用户不存在", new JObject[0]);
            return Messages("success", "", Inbox(user, (r.Form["args"] ?? "").Split(',')).Where(m => FlagOf(m, user) == "1").Select(m => Wire(m, user)));
        }

        /// <summary>The user's saved timetable (ScheduleData.Schedule: result, errormsg, scheduleData [{Name, Node}]).</summary>
        [Route("/batchgetmsginfo")]
        public static object BatchGetMsgInfo(Request r)
        {
            string user = r.Form["userID"];
            if (UserById(user) == null) return new JObject { ["result"] = "error", ["errormsg"] = "用户不存在", ["scheduleData"] = new JArray() };
            return new JObject { ["result"] = "success", ["errormsg"] = "", ["scheduleData"] = timetables.TryGetValue(user, out JArray t) ? t : new JArray() };
        }

        // ---- files named after shares: a file put there, else the share's attachment of that kind ----

        [Route("/blackboard/*")]
        [Route("/FileSave/*")]
        public static object SharedFile(Request r)
        {
            if (r.Method == "PUT" || r.Method == "POST")
            {
                savedFiles[r.Path] = r.RawBody;
                return "";
            }
            if (savedFiles.TryGetValue(r.Path, out byte[] data)) return data;
            string ext = Path.GetExtension(r.Path);
            string name = Path.GetFileNameWithoutExtension(r.Path);
            JObject m = MessageById(name) ?? messages.FirstOrDefault(x => ShareIdOf(x) == name);
            string file = m == null ? null : ((JArray)m["attachfiles"]).Select(f => (string)f)
                .FirstOrDefault(f => f != null && f.StartsWith("http", StringComparison.OrdinalIgnoreCase) && string.Equals(Path.GetExtension(new Uri(f).AbsolutePath), ext, StringComparison.OrdinalIgnoreCase));
            if (file == null) return Response.Text(404, "no such file: " + r.Path);
            // The attachment lives on this server (a file put there, or 005's file service over S3
            // storage) or in S3 storage (moto_server).
            string[] args = Environment.GetCommandLineArgs();
            if (file.StartsWith(Self, StringComparison.OrdinalIgnoreCase))
            {
                string local = new Uri(file).AbsolutePath;
                if (local.StartsWith("/files/", StringComparison.OrdinalIgnoreCase)) return Files(new Request { Method = "GET", Path = local });
                return savedFiles.TryGetValue(local, out data) ? (object)data : Response.Text(404, "no such file: " + file);
            }
            // S3 storage (the server's second argument) is read through the file service, which signs its requests.
            string s3 = args.Length > 2 ? args[2].TrimEnd('/') + "/" : null;
            if (s3 != null && file.StartsWith(s3, StringComparison.OrdinalIgnoreCase))
                return Files(new Request { Method = "GET", Path = "/files/" + new Uri(file).AbsolutePath.TrimStart('/') });
            using (var wc = new System.Net.WebClient())
                return wc.DownloadData(file);
        }
    }
}
