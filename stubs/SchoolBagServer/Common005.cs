// Server replacement, the services 005 (SchoolBag.Common) calls: the IM friend and group lists,
// the app centre (App.ashx), the class list, and the file service in front of S3 storage from
// which MyAppCache downloads the "my apps" file. Requests come as SchoolBag.Core.Encryption
// sends them (README, "005 SchoolBag.Common").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        /// <summary>
        /// IM friend groups per user ID: [{GroupID, GroupName, Friends: [{UserID, UserName,
        /// NickName, RemarkName}]}]. A user's list starts as their classes of the catalogue, with
        /// the other members of each class as friends.
        /// </summary>
        public static readonly Dictionary<string, JArray> ImFriends = new Dictionary<string, JArray>();

        /// <summary>
        /// IM groups: [{GroupID, GroupName, Person: [{UserID, UserName, NickName, RemarkName,
        /// TeamType}]}]; a user's group list is the groups that name them in Person.
        /// </summary>
        public static readonly JArray ImGroups = new JArray();

        /// <summary>When a user's IM lists last changed (seconds since 1970 UTC); see ImTouch.</summary>
        public static readonly Dictionary<string, long> ImChanged = new Dictionary<string, long>();

        /// <summary>Apps each user has reported with DoUpdateAppInfo: user ID → app ID → version.</summary>
        public static readonly Dictionary<string, Dictionary<string, string>> UserApps = new Dictionary<string, Dictionary<string, string>>();

        static readonly long started = Seconds();

        static long Seconds()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>Marks the IM lists of these users as changed now (for handlers that change them).</summary>
        public static void ImTouch(params string[] userIDs)
        {
            // Strictly later than the last change, so a second change within the same second is seen too.
            long last;
            foreach (string id in userIDs) ImChanged[id] = Math.Max(Seconds(), ImChanged.TryGetValue(id, out last) ? last + 1 : started + 1);
        }

        /// <summary>The catalogue's classes that name the user as teacher or student.</summary>
        static IEnumerable<JObject> ClassesOf(string userID)
        {
            return (Catalog["classes"] ?? new JArray()).Cast<JObject>().Where(c =>
                c["teachers"].Concat(c["students"]).Any(u => (string)u["uid"] == userID));
        }

        public static JArray FriendsOf(string userID)
        {
            JArray groups;
            if (!ImFriends.TryGetValue(userID, out groups))
            {
                groups = new JArray(ClassesOf(userID).Select(c => new JObject
                {
                    ["GroupID"] = c["id"],
                    ["GroupName"] = c["name"],
                    ["Friends"] = new JArray(c["teachers"].Concat(c["students"]).Where(u => (string)u["uid"] != userID)
                        .Select(u => new JObject { ["UserID"] = u["uid"], ["UserName"] = u["name"], ["NickName"] = "", ["RemarkName"] = "", ["GroupID"] = c["id"] })),
                }));
                ImFriends[userID] = groups;
            }
            return groups;
        }

        /// <summary>
        /// The list with retVal "1" when it changed after the caller's time stamp (args), else
        /// "0"; timeStamp is the time of the list's last change, for the caller to send next time.
        /// </summary>
        static JObject ImAnswer(Request r, JArray data)
        {
            long since, changed;
            long.TryParse(r["args"], out since);
            if (!ImChanged.TryGetValue(r["userID"] ?? "", out changed)) changed = started;
            return new JObject
            {
                ["Flag"] = "0",
                ["retVal"] = since < changed ? "1" : "0",
                ["timeStamp"] = changed.ToString(),
                ["data"] = data,
            };
        }

        [Route("/common/imUserFriendsData.aspx")]
        static object ImUserFriendsData(Request r)
        {
            return ImAnswer(r, FriendsOf(r["userID"] ?? ""));
        }

        [Route("/common/imUserGroupsData.aspx")]
        static object ImUserGroupsData(Request r)
        {
            string user = r["userID"] ?? "";
            return ImAnswer(r, new JArray(ImGroups.Where(g => g["Person"].Any(p => (string)p["UserID"] == user)).Select(g => TeamFor((JObject)g, user))));
        }

        static JObject CatalogApp(string appid)
        {
            return (Catalog["apps"] ?? new JArray()).Cast<JObject>().FirstOrDefault(a => (string)a["appid"] == appid);
        }

        /// <summary>The app centre: Action=DoUpdateAppInfo, and Action=DoSavejson&amp;ActionTC=GetAppVersionList.</summary>
        [Route("/App.ashx")]
        static object AppAshx(Request r)
        {
            if (r["Action"] == "DoUpdateAppInfo")
            {
                JObject app = CatalogApp(r["AppID"]);
                if (app == null || string.IsNullOrEmpty(r["UserID"]))
                    return new JObject { ["status"] = "false", ["error"] = "no such app or user: " + r["AppID"] + " " + r["UserID"] };
                Dictionary<string, string> apps;
                if (!UserApps.TryGetValue(r["UserID"], out apps)) UserApps[r["UserID"]] = apps = new Dictionary<string, string>();
                apps[(string)app["appid"]] = (string)app["appversion"];
                return new JObject { ["status"] = "true" };
            }
            if (r["Action"] == "DoSavejson" && r["ActionTC"] == "GetAppVersionList")
            {
                string[] ids = (r["AppIdList"] ?? "").Split(',').Select(s => s.Trim()).ToArray();
                return new JObject { ["status"] = "true", ["data"] = new JArray(ids.Select(CatalogApp).Where(a => a != null)) };
            }
            return new JObject { ["status"] = "false", ["error"] = "unknown action: " + r["Action"] };
        }

        /// <summary>The classes of actionUserID with their teachers and students (flat lists joined on the class id).</summary>
        [Route("/app/common/classList.aspx")]
        static object ClassList(Request r)
        {
            List<JObject> classes = ClassesOf(r["actionUserID"]).ToList();
            Func<string, JArray> members = role => new JArray(classes.SelectMany(c => c[role].Select(u =>
                new JObject { ["uid"] = u["uid"], ["name"] = u["name"], ["id"] = c["id"] })));
            return new JObject
            {
                ["classList"] = new JArray(classes.Select(c => new JObject { ["id"] = c["id"], ["name"] = c["name"] })),
                ["teacherList"] = members("teachers"),
                ["studentList"] = members("students"),
            };
        }

        /// <summary>
        /// The file service: GET /files/{bucket}/{key} answers the object from S3 storage, whose
        /// endpoint is the second command-line argument (after the port).
        /// </summary>
        [Route("/files/*")]
        static object Files(Request r)
        {
            string[] args = Environment.GetCommandLineArgs();
            string rest = Uri.UnescapeDataString(r.Path.Substring("/files/".Length));
            int slash = rest.IndexOf('/');
            if (args.Length < 3 || slash < 1) return Response.Text(404, "no such file: " + r.Path);
            // The S3 stand-in (moto_server) takes any key pair.
            var client = new AmazonS3Client(new BasicAWSCredentials("files", "files"), new AmazonS3Config { ServiceURL = args[2], ForcePathStyle = true });
            try
            {
                using (GetObjectResponse o = client.GetObject(rest.Substring(0, slash), rest.Substring(slash + 1)))
                using (var ms = new MemoryStream())
                {
                    o.ResponseStream.CopyTo(ms);
                    return ms.ToArray();
                }
            }
            catch (AmazonS3Exception ex) when (ex.StatusCode == HttpStatusCode.NotFound)
            {
                return Response.Text(404, "no such file: " + r.Path);
            }
        }
    }
}
