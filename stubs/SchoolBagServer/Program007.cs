// Server replacement, the program's (007) part: what the calls of 007 share. The platform's
// gateway takes `serviceId=<op>&param=<json>` (in the query, as 007's UserService and HttpUtils
// build it) and answers `{"headers":{..},"body":{"content":..}}`, which the client reads back
// through JavaScriptSerializer. Users, tickets, my apps, messages, timetables and files are
// state built from the calls; organisations, spaces, apps, classes, the real-name roster and
// the preset users come from catalog.007.json (key "lbox").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        /// <summary>The program's catalogue (catalog.007.json).</summary>
        static JObject Lbox => (JObject)Catalog["lbox"];

        /// <summary>Users by user_id: the catalogue's, then those registered through the calls.</summary>
        static Dictionary<string, JObject> users;
        /// <summary>Login tickets (handed out by auth_login) to user_id.</summary>
        static readonly Dictionary<string, string> tickets = new Dictionary<string, string>();
        static int nextId = 90000;

        static Dictionary<string, JObject> Users
        {
            get
            {
                if (users == null)
                {
                    users = new Dictionary<string, JObject>();
                    foreach (JObject u in Lbox["users"] ?? new JArray())
                        users[(string)u["user_id"]] = (JObject)u.DeepClone();
                }
                return users;
            }
        }

        static string NewId() => (nextId++).ToString();

        /// <summary>The base URL of this server; "{server}" in the catalogue stands for it.</summary>
        static string Self => "http://127.0.0.1:" + Port + "/";

        static string Expand(string s) => s == null ? null : s.Replace("{server}", Self);

        static JObject UserByAccount(string symbol)
        {
            if (string.IsNullOrEmpty(symbol)) return null;
            return Users.Values.FirstOrDefault(u => (string)u["account"] == symbol)
                ?? Users.Values.FirstOrDefault(u => (string)u["cellphone"] == symbol || (string)u["mail"] == symbol);
        }

        static JObject UserById(string id) => id != null && Users.TryGetValue(id, out JObject u) ? u : null;

        static JObject UserByTicket(string ticket) => ticket != null && tickets.TryGetValue(ticket, out string id) ? UserById(id) : null;

        static JObject Org(string id) => (Lbox["organizations"] ?? new JArray()).OfType<JObject>().FirstOrDefault(o => (string)o["id"] == id);

        /// <summary>The organisation of the given type on the way up from the school.</summary>
        static JObject OrgOfType(string schoolId, string type)
        {
            for (JObject o = Org(schoolId); o != null; o = Org((string)o["parent"]))
                if ((string)o["type"] == type) return o;
            return null;
        }

        static JObject Product(string id) => (Lbox["products"] ?? new JArray()).OfType<JObject>().FirstOrDefault(p => (string)p["Pro_id"] == id);

        static JObject Class(string id) => (Lbox["classes"] ?? new JArray()).OfType<JObject>().FirstOrDefault(c => (string)c["class_id"] == id);

        static string Md5(string s)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")).Select(b => b.ToString("x2")));
        }

        // ---- the gateway envelope ----

        /// <summary>The `param` JSON of a gateway call: from the query (as the client sends it), else the form.</summary>
        static JObject GatewayParam(Request r)
        {
            string p = r.Query["param"] ?? r.Form["param"];
            if (string.IsNullOrEmpty(p)) return new JObject();
            return JObject.Parse(p);
        }

        /// <summary>headers.paramters of the gateway call.</summary>
        static JObject Paramters(Request r) => GatewayParam(r)["headers"]?["paramters"] as JObject ?? new JObject();

        static string GatewayService(Request r) => r.Query["serviceId"] ?? r.Form["serviceId"];

        /// <summary>The reply as the client reads it: headers (no Date: JavaScriptSerializer wants its own format) and body.content.</summary>
        static JObject Envelope(JToken content, string action = "")
        {
            return new JObject
            {
                ["headers"] = new JObject { ["ID"] = "", ["Ticket"] = "", ["JSessionID"] = "", ["bodyType"] = "", ["EncryptType"] = "", ["Action"] = action, ["Status"] = 0 },
                ["body"] = new JObject { ["content"] = content },
            };
        }

        /// <summary>The reply whose body.content is {"result": result} (the client's ContentBase).</summary>
        static JObject EnvelopeResult(JToken result, string action = "") => Envelope(new JObject { ["result"] = result }, action);

        /// <summary>Runs the gateway operation named by serviceId from the given table.</summary>
        static object Gateway(Request r, Dictionary<string, Func<Request, JObject, JToken>> ops)
        {
            string id = GatewayService(r);
            if (id == null || !ops.TryGetValue(id, out var op))
                return Response.Text(404, "no such serviceId: " + id);
            return op(r, Paramters(r));
        }

        /// <summary>The "app device" block the app lists carry (the server their logos and packages are under).</summary>
        static JObject AppDevice() => new JObject
        {
            ["deviceContent"] = "", ["deviceContentName"] = "", ["deviceId"] = "1", ["deviceName"] = "app", ["devicePriority"] = "1",
            ["deviceType"] = "http", ["ftpHost"] = "", ["ftpPWD"] = "", ["ftpPort"] = "", ["ftpRelativeURL"] = "", ["ftpUser"] = "",
            ["httpURL"] = Self, ["networkType"] = "", ["networkTypeName"] = "", ["serverId"] = "1",
        };

        /// <summary>Reads a JSON body (the client posts JSON as text); an empty body gives an empty object.</summary>
        static JObject JsonBody(Request r) => string.IsNullOrWhiteSpace(r.Body) ? new JObject() : JObject.Parse(r.Body);
    }
}
