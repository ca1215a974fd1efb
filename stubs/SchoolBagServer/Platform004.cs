// Server replacement, DorlaTo platform part (for 004 DorlaTo.ModelService): the service ids that
// 004's WebClient sends as <base>appRequest/?serviceId=<id>&param=<json>, with the base URL
// http://127.0.0.1:<port>/ubook/. param is {"headers":{"Ticket":..,"paramters":{..}}}; the answer
// is {"headers":{"Status":0|1,"ErrorCode":..},"body":{"content":..,..}} (Status 0: success).
// Users, organisations' spaces, classes and the dictionary come from catalog.004.json ("ubook");
// sessions, homework, completions and marks are state built from the calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        delegate JObject UbookService(JObject p, Request r);

        static readonly Dictionary<string, UbookService> ubookServices = new Dictionary<string, UbookService>(StringComparer.Ordinal)
        {
            ["auth_login"] = UbookLogin,
            ["auth_logined"] = UbookLogined,
            ["auth_logout"] = UbookLogout,
            ["sapce_getSapceInfo"] = UbookSpaceInfo,
            ["product_getProductInfo"] = UbookProductInfo,
            ["cl_getJoinClassNameAndNum"] = UbookJoinClasses,
            ["sync_ClientMetaData"] = UbookMetaData,
            ["hw_Range"] = HwRange,
            ["hw_GetHomeWorkTeacherDisList"] = HwTeacherDisList,
            ["att_Upload"] = HwAttUpload,
            ["att_Down"] = HwAttDown,
            ["hw_SaveOrPublisth"] = HwSaveOrPublish,
            ["hw_Edit"] = HwEdit,
            ["hw_Do"] = HwDo,
            ["hw_QueryHomeWorkDisById"] = HwQueryDis,
            ["hw_QueryHomeWorkById"] = HwQueryHomework,
            ["hw_GetMemInfoList"] = HwMemInfoList,
            ["hw_GetComHomeWorkInfoByUser"] = HwComInfoByUser,
            ["hw_Mark"] = HwMark,
            ["hw_QueryHomeWorkComById"] = HwQueryCom,
            ["hw_GetClassStaInfo"] = HwClassSta,
        };

        /// <summary>CASTGC ticket -> account of the signed-in user.</summary>
        static readonly Dictionary<string, string> ubookSessions = new Dictionary<string, string>();
        static readonly List<JObject> homeworks = new List<JObject>();
        static readonly List<JObject> distributes = new List<JObject>();
        static readonly List<JObject> completes = new List<JObject>();
        /// <summary>Attachments by relative URL: file name and bytes.</summary>
        static readonly Dictionary<string, byte[]> attFiles = new Dictionary<string, byte[]>();
        static int ubookNextId = 1;

        [Route("/ubook/appRequest/")]
        [Route("/ubook/appRequest")]
        static object UbookAppRequest(Request r)
        {
            string id = r["serviceId"];
            UbookService service;
            if (id == null || !(ubookServices.TryGetValue(id, out service) || commityServices.TryGetValue(id, out service)))
                return Response.Text(404, "no such service id: " + id);
            JObject param = string.IsNullOrEmpty(r["param"]) ? new JObject() : JObject.Parse(r["param"]);
            JObject p = param.SelectToken("headers.paramters") as JObject ?? new JObject();
            return service(p, r);
        }

        /// <summary>The platform's picture server: the space logos of the catalogue.</summary>
        [Route("/ubook/pic/*")]
        static object UbookPicture(Request r)
        {
            string name = r.Path.Substring("/ubook/pic/".Length);
            var pic = Ubook["pictures"]?[name];
            if (pic == null) return Response.Text(404, "no such picture: " + name);
            return new Response { ContentType = "image/png", Body = Convert.FromBase64String((string)pic) };
        }

        /// <summary>Homework attachments: POST stores the body under the path, GET returns it.</summary>
        [Route("/ubook/att/*")]
        static object UbookAttachment(Request r)
        {
            string key = r.Path.Substring("/ubook/".Length);
            if (r.Method == "POST" || r.Method == "PUT")
            {
                attFiles[key] = r.RawBody;
                return "ok";
            }
            byte[] bytes;
            return attFiles.TryGetValue(key, out bytes) ? (object)bytes : Response.Text(404, "no such attachment: " + key);
        }

        static JObject Ubook => Catalog["ubook"] as JObject ?? new JObject();

        static string UbookBase(Request r) => "http://" + r.Headers["Host"] + "/ubook/";

        static JObject UbookOk(JToken content, JObject body = null)
        {
            body = body ?? new JObject();
            body["content"] = content;
            return new JObject { ["headers"] = new JObject { ["Status"] = 0 }, ["body"] = body };
        }

        static JObject UbookFail(string code)
        {
            return new JObject { ["headers"] = new JObject { ["Status"] = 1, ["ErrorCode"] = code }, ["body"] = new JObject() };
        }

        static string P(JObject p, string name) => p[name] == null || p[name].Type == JTokenType.Null ? null : p[name].ToString();

        static string UbookNewId(string prefix) => prefix + (ubookNextId++).ToString(CultureInfo.InvariantCulture);

        static IEnumerable<JObject> UbookList(string name) => (Ubook[name] as JArray ?? new JArray()).OfType<JObject>();

        static JObject UbookUser(string account) => UbookList("users").FirstOrDefault(u => (string)u["org_account"] == account);

        // ---- login ----

        static readonly Dictionary<string, string> userStateCodes = new Dictionary<string, string>
        {
            ["unverified"] = "3", ["deleted"] = "4", ["frozen"] = "5", ["inactive"] = "6",
        };

        static JObject UbookLogin(JObject p, Request r)
        {
            JObject user = UbookUser(P(p, "symbol"));
            if (user == null) return UbookFail("1");
            if ((string)user["pwd"] != P(p, "pwd")) return UbookFail("2");
            string state = (string)user["state"];
            if (state != null && userStateCodes.ContainsKey(state)) return UbookFail(userStateCodes[state]);

            string ticket = "TGT-" + Guid.NewGuid().ToString("N");
            ubookSessions[ticket] = (string)user["org_account"];
            var content = new JObject(user.Properties().Where(x => x.Name != "pwd" && x.Name != "state" && x.Name != "avatar"));
            var body = new JObject
            {
                ["domain"] = UbookBase(r) + "cas/",
                ["CASTGC"] = ticket,
                ["CASPRIVACY"] = "PRIVACY-" + Guid.NewGuid().ToString("N"),
                ["serversessionId"] = Guid.NewGuid().ToString("N"),
                ["jsessionid"] = Guid.NewGuid().ToString("N"),
                ["user_id"] = user["user_id"],
                ["item"] = user["avatar"],
            };
            return UbookOk(content, body);
        }

        static JObject UbookLogined(JObject p, Request r)
        {
            string account = P(p, "sybmol");
            return UbookOk(new JObject { ["result"] = ubookSessions.ContainsValue(account ?? "") ? 1 : 0 });
        }

        static JObject UbookLogout(JObject p, Request r)
        {
            string ticket = P(p, "CASTGC") ?? "";
            if (!ubookSessions.Remove(ticket)) return UbookFail("1");
            return UbookOk(new JObject { ["result"] = 1 });
        }

        // ---- spaces, products, classes, dictionary ----

        static JObject UbookSpaceInfo(JObject p, Request r)
        {
            var orgs = new HashSet<long>((P(p, "orgs") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse));
            var spaceData = new JArray();
            var spaceOrgData = new JArray();
            foreach (JObject space in UbookList("spaces"))
            {
                var linked = (space["orgs"] as JArray ?? new JArray()).Select(o => (long)o).Where(orgs.Contains).ToList();
                if (linked.Count == 0) continue;
                spaceData.Add(new JObject
                {
                    ["Space_id"] = space["Space_id"], ["Logo_address"] = space["Logo_address"],
                    ["del"] = space["del"], ["Issued"] = space["Issued"],
                    ["user_type_s"] = space["user_type_s"], ["user_type_t"] = space["user_type_t"],
                });
                foreach (long org in linked)
                    spaceOrgData.Add(new JObject
                    {
                        ["Org_id"] = org,
                        ["Org_name"] = UbookList("organizations").Where(o => (long)o["id"] == org).Select(o => (string)o["name"]).FirstOrDefault(),
                        ["Logo_address"] = space["Logo_address"], ["Space_id"] = space["Space_id"], ["Space_name"] = space["Space_name"],
                    });
            }
            return UbookOk(new JObject
            {
                ["result"] = new JObject
                {
                    ["spaceData"] = spaceData,
                    ["spaceOrgData"] = spaceOrgData,
                    ["picDevice"] = new JObject { ["httpURL"] = UbookBase(r) + "pic/" },
                }
            });
        }

        static JObject UbookProductInfo(JObject p, Request r)
        {
            JObject product = UbookList("products").FirstOrDefault(x => (string)x["Pro_id"] == P(p, "proId"));
            if (product == null) return UbookFail("1");
            return UbookOk(new JObject { ["result"] = new JObject { ["data"] = product.DeepClone() } });
        }

        static IEnumerable<JObject> UbookClassesOf(string userId) =>
            UbookList("classes").Where(c => (string)c["teacherId"] == userId
                || (c["students"] as JArray ?? new JArray()).Any(s => (string)s["userId"] == userId));

        static JObject UbookJoinClasses(JObject p, Request r)
        {
            var result = new JArray(UbookClassesOf(P(p, "userId")).Select(c => new JObject
            {
                ["classId"] = c["classId"], ["className"] = c["className"],
                ["num"] = (c["students"] as JArray ?? new JArray()).Count,
            }));
            return UbookOk(new JObject { ["result"] = result });
        }

        static JObject UbookMetaData(JObject p, Request r)
        {
            return UbookOk(new JObject { ["result"] = Ubook["dictionary"]?.DeepClone() ?? new JArray() });
        }

        // ---- homework ----

        static JObject UbookClass(string classId) => UbookList("classes").FirstOrDefault(c => (string)c["classId"] == classId);

        static JArray Atts(JObject p)
        {
            string[] names = (P(p, "fileName") ?? "").Split(';'), titles = (P(p, "fileTitle") ?? "").Split(';'),
                urls = (P(p, "relativeUrl") ?? "").Split(';'), sizes = (P(p, "size") ?? "").Split(';');
            var atts = new JArray();
            for (int i = 0; i < names.Length; i++)
                if (names[i].Length > 0)
                    atts.Add(new JObject
                    {
                        ["filename"] = names[i], ["title"] = i < titles.Length ? titles[i] : "",
                        ["relativeUrl"] = i < urls.Length ? urls[i] : "", ["size"] = i < sizes.Length ? sizes[i] : "",
                    });
            return atts;
        }

        static readonly string[] homeworkFields = { "title", "deadLine", "memo", "owner", "ownerId", "sState", "subject", "subjectId", "targetClasses", "targetClassIds" };

        static JObject HomeworkOf(string id) => homeworks.FirstOrDefault(h => (string)h["homeworkId"] == id);

        static JObject HwRange(JObject p, Request r)
        {
            var ranges = new JArray(UbookList("classes").Where(c => (string)c["teacherId"] == P(p, "teacherId")).Select(c => new JObject
            {
                ["classId"] = c["classId"], ["className"] = c["className"], ["subjectId"] = c["subjectId"], ["subject"] = c["subject"],
            }));
            return UbookOk(ranges);
        }

        static JObject HwTeacherDisList(JObject p, Request r)
        {
            int page = int.Parse(P(p, "cpage") ?? "1"), size = int.Parse(P(p, "pageSize") ?? "10");
            var rows = distributes.Where(d => (string)d["teacherId"] == P(p, "userID"))
                .GroupBy(d => (string)d["homeworkId"] + "|" + (string)d["classId"])
                .Select(g => g.First())
                .Select(d => new JObject
                {
                    ["homeworkId"] = d["homeworkId"], ["title"] = d["title"], ["subject"] = d["subject"], ["deadLine"] = d["deadLine"],
                    ["publishTime"] = d["publishTime"], ["classId"] = d["classId"], ["className"] = d["className"],
                }).ToList();
            return UbookOk(new JObject { ["result"] = new JArray(rows.Skip((page - 1) * size).Take(size)), ["total"] = rows.Count });
        }

        static JObject HwAttUpload(JObject p, Request r)
        {
            string dir = "att/" + P(p, "orgID") + "/" + P(p, "userID") + "/" + UbookNewId("u") + "/";
            return UbookOk(new JObject { ["result"] = new JArray(new JObject { ["uploadUrl"] = UbookBase(r) + dir, ["relativeUrl"] = dir }) });
        }

        static JObject HwAttDown(JObject p, Request r)
        {
            string id = P(p, "attID");
            JObject owner = P(p, "attType") == "complete"
                ? completes.FirstOrDefault(c => (string)c["completeId"] == id)
                : HomeworkOf(id);
            if (owner == null) return UbookFail("1");
            var result = new JArray(((JArray)owner["atts"]).Select(a => new JObject
            {
                ["attID"] = id, ["filename"] = a["filename"], ["downUrl"] = UbookBase(r) + (string)a["relativeUrl"],
            }));
            return UbookOk(new JObject { ["result"] = result });
        }

        /// <summary>sState "1" publishes: each student of each target class gets a distribution.</summary>
        static void Distribute(JObject hw)
        {
            if ((string)hw["sState"] != "1") return;
            foreach (string classId in ((string)hw["targetClassIds"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JObject c = UbookClass(classId);
                if (c == null) continue;
                foreach (JObject s in (c["students"] as JArray ?? new JArray()).OfType<JObject>())
                {
                    if (distributes.Any(d => (string)d["homeworkId"] == (string)hw["homeworkId"] && (string)d["studentId"] == (string)s["userId"] && (string)d["classId"] == classId))
                        continue;
                    distributes.Add(new JObject
                    {
                        ["distributeId"] = UbookNewId("d"), ["homeworkId"] = hw["homeworkId"],
                        ["teacher"] = hw["owner"], ["teacherId"] = hw["ownerId"], ["title"] = hw["title"],
                        ["subject"] = hw["subject"], ["subjectId"] = hw["subjectId"], ["deadLine"] = hw["deadLine"],
                        ["publishTime"] = hw["publishTime"], ["studentId"] = s["userId"], ["student"] = s["userName"],
                        ["classId"] = c["classId"], ["className"] = c["className"], ["completeStatus"] = "0", ["memo"] = hw["memo"],
                    });
                }
            }
        }

        static JObject HwSaveOrPublish(JObject p, Request r)
        {
            if (string.IsNullOrEmpty(P(p, "title"))) return UbookFail("1");
            var hw = new JObject { ["homeworkId"] = UbookNewId("h") };
            foreach (string f in homeworkFields) hw[f] = P(p, f);
            hw["atts"] = Atts(p);
            hw["publishTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            homeworks.Add(hw);
            Distribute(hw);
            return UbookOk(hw["homeworkId"]);
        }

        static JObject HwEdit(JObject p, Request r)
        {
            JObject hw = HomeworkOf(P(p, "homeworkId"));
            if (hw == null) return UbookFail("1");
            foreach (string f in homeworkFields) hw[f] = P(p, f);
            hw["atts"] = Atts(p);
            foreach (JObject d in distributes.Where(d => (string)d["homeworkId"] == (string)hw["homeworkId"]))
                foreach (string f in new[] { "title", "deadLine", "memo", "subject", "subjectId" }) d[f] = hw[f];
            Distribute(hw);
            return UbookOk(hw["homeworkId"]);
        }

        static JObject HwDo(JObject p, Request r)
        {
            JObject d = distributes.FirstOrDefault(x => (string)x["distributeId"] == P(p, "distributeId"));
            if (d == null || (string)d["studentId"] != P(p, "studentId")) return UbookFail("1");
            d["completeStatus"] = P(p, "completeStatus");
            JObject c = completes.FirstOrDefault(x => (string)x["distributeId"] == (string)d["distributeId"]);
            if (c == null)
            {
                c = new JObject { ["completeId"] = UbookNewId("c"), ["distributeId"] = d["distributeId"], ["markStatus"] = "0" };
                completes.Add(c);
            }
            c["homeworkId"] = d["homeworkId"]; c["studentId"] = d["studentId"]; c["student"] = d["student"];
            c["classId"] = d["classId"]; c["memo"] = P(p, "memo"); c["atts"] = Atts(p);
            return UbookOk(c["completeId"]);
        }

        static JObject HwQueryDis(JObject p, Request r)
        {
            return UbookOk(new JObject { ["result"] = new JArray(distributes.Where(d => (string)d["distributeId"] == P(p, "distributeId")).Select(d => d.DeepClone())) });
        }

        static JObject HomeworkView(JObject hw)
        {
            var view = new JObject(hw.Properties().Where(x => x.Name != "atts" && x.Name != "publishTime").Select(x => new JProperty(x.Name, x.Value.DeepClone())));
            return view;
        }

        static JObject HwQueryHomework(JObject p, Request r)
        {
            JObject hw = HomeworkOf(P(p, "homeworkId"));
            if (hw == null) return UbookFail("1");
            return UbookOk(new JObject { ["result"] = HomeworkView(hw), ["atts"] = hw["atts"].DeepClone() });
        }

        static JObject HwMemInfoList(JObject p, Request r)
        {
            JObject c = UbookClass(P(p, "classId"));
            if (c == null) return UbookFail("1");
            string markStatus = P(p, "markStatus");
            var members = new JArray();
            foreach (JObject s in (c["students"] as JArray ?? new JArray()).OfType<JObject>())
            {
                JObject d = distributes.FirstOrDefault(x => (string)x["homeworkId"] == P(p, "homeworkId") && (string)x["studentId"] == (string)s["userId"] && (string)x["classId"] == (string)c["classId"]);
                if (d == null) continue;
                JObject done = completes.FirstOrDefault(x => (string)x["distributeId"] == (string)d["distributeId"]);
                string marked = done == null ? "0" : (string)done["markStatus"];
                if (markStatus != null && marked != markStatus) continue;
                members.Add(new JObject
                {
                    ["userId"] = s["userId"], ["userName"] = s["userName"], ["classId"] = c["classId"],
                    ["distributeId"] = d["distributeId"], ["completeId"] = done?["completeId"],
                    ["completeStatus"] = d["completeStatus"], ["markStatus"] = marked,
                });
            }
            return UbookOk(members);
        }

        static JObject HwComInfoByUser(JObject p, Request r)
        {
            JObject hw = HomeworkOf(P(p, "homeworkId"));
            JObject c = completes.FirstOrDefault(x => (string)x["homeworkId"] == P(p, "homeworkId") && (string)x["classId"] == P(p, "classId") && (string)x["studentId"] == P(p, "studentId"));
            if (hw == null || c == null) return UbookFail("1");
            return UbookOk(new JObject { ["homework"] = HomeworkView(hw), ["complete"] = c.DeepClone() });
        }

        static JObject HwMark(JObject p, Request r)
        {
            JObject c = completes.FirstOrDefault(x => (string)x["completeId"] == P(p, "completeId"));
            if (c == null || (string)c["homeworkId"] != P(p, "homeworkId") || (string)c["studentId"] != P(p, "studentId")) return UbookFail("1");
            c["rank"] = P(p, "rank"); c["comment"] = P(p, "comment"); c["markStatus"] = "1";
            return UbookOk(c["completeId"]);
        }

        static JObject HwQueryCom(JObject p, Request r)
        {
            return UbookOk(new JObject { ["result"] = new JArray(completes.Where(c => (string)c["completeId"] == P(p, "completeId")).Select(c => c.DeepClone())) });
        }

        static JObject HwClassSta(JObject p, Request r)
        {
            var ds = distributes.Where(d => (string)d["homeworkId"] == P(p, "homeworkId") && (string)d["classId"] == P(p, "classId")).ToList();
            var cs = completes.Where(c => ds.Any(d => (string)d["distributeId"] == (string)c["distributeId"])).ToList();
            return UbookOk(new JObject
            {
                ["homeworkId"] = P(p, "homeworkId"), ["classId"] = P(p, "classId"),
                ["total"] = ds.Count, ["completed"] = cs.Count, ["marked"] = cs.Count(c => (string)c["markStatus"] == "1"),
            });
        }
    }
}
