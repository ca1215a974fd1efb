// Server replacement, 007 part: organisations' spaces and their apps, app details, my apps
// (added apps are listed until removed), the app store lists and search, the class roster, and
// the app and bookshelf resource packages to download (zips made from the catalogue's package
// description).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        /// <summary>My apps by user_id: (proId, spaceId, organId, deleted).</summary>
        static readonly Dictionary<string, List<JObject>> myApps = new Dictionary<string, List<JObject>>();

        static List<JObject> MyApps(string userId)
        {
            if (!myApps.TryGetValue(userId ?? "", out var list)) myApps[userId ?? ""] = list = new List<JObject>();
            return list;
        }

        /// <summary>Each organisation has one space whose ID is the organisation's (the client relies on it).</summary>
        static IEnumerable<JObject> SpaceProducts(string spaceId) =>
            ((JArray)Org(spaceId)?["products"] ?? new JArray()).OfType<JObject>().Select(x => Product((string)x["Product_id"])).Where(p => p != null);

        static string UserTypeCode(JObject p) => (string)p["user_type"] ?? "144";

        /// <summary>An app as the store lists carry it (Logo_link relative to appDevice.httpURL).</summary>
        static JObject ListedApp(JObject p) => new JObject
        {
            ["Logo_link"] = p["Logo_link"], ["Pro_id"] = p["Pro_id"], ["Pro_name"] = p["Pro_name"],
            ["Pro_link_address"] = Expand((string)p["Pro_link_address"]), ["Total_core"] = (string)p["Total_core"] ?? "0", ["Pro_type"] = (int?)p["Pro_type"] ?? 0,
        };

        static JObject AppList(IEnumerable<JObject> products)
        {
            var list = products.ToList();
            return new JObject { ["total"] = list.Count, ["data"] = new JArray(list.Select(ListedApp)), ["picDevice"] = AppDevice(), ["appDevice"] = AppDevice() };
        }

        // ---- {AppService}?serviceId=...&param=... (UserService) ----

        static readonly Dictionary<string, Func<Request, JObject, JToken>> appOps = new Dictionary<string, Func<Request, JObject, JToken>>
        {
            ["sapce_getSapceInfo"] = SapceGetSapceInfo,
            ["sapce_getProductInfo"] = SapceGetProductInfo,
            ["product_getProductInfo"] = ProductGetProductInfo,
            ["personalProduct_lst"] = PersonalProductLst,
            ["personalProduct_add"] = PersonalProductAdd,
            ["personalProduct_del"] = PersonalProductDel,
            ["user_getUserClassInfo"] = UserGetUserClassInfo,
            ["getProductRecommendationListBySpaceID"] = (r, p) => new JObject { ["body"] = new JObject { ["content"] = AppList(
                SpaceProducts((string)p["spaceID"]).Where(x => (int?)x["recommend"] > 0).OrderByDescending(x => (int?)x["recommend"])) } },
            ["getProductListBySpaceID"] = ProductListBySpaceID,
        };

        [Route("/")]
        public static object AppGateway(Request r) => Gateway(r, appOps);

        /// <summary>result.spaceData: the issued spaces of the organisations named (separated by ',' or ';').</summary>
        static JToken SapceGetSapceInfo(Request r, JObject p)
        {
            var ids = ((string)p["orgs"] ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            var spaces = ids.Select(Org).Where(o => o != null).Select(o => new JObject
            {
                ["space_id"] = o["id"], ["space_name"] = (string)o["space_name"] ?? (string)o["name"], ["sort"] = (int?)o["sort"] ?? 0,
                ["issued"] = (bool?)o["issued"] ?? true, ["logo_address"] = Expand((string)o["logo"]) ?? "", ["space_type"] = (int?)o["space_type"] ?? 1,
            });
            var orgData = ids.Select(Org).Where(o => o != null).Select(o => new JObject
            {
                ["Space_id"] = o["id"], ["Space_name"] = (string)o["space_name"] ?? (string)o["name"], ["Logo_address"] = Expand((string)o["logo"]) ?? "", ["Org_id"] = o["id"], ["Org_name"] = o["name"],
            });
            return EnvelopeResult(new JObject { ["spaceData"] = new JArray(spaces), ["picDevice"] = AppDevice(), ["appDevice"] = AppDevice(), ["spaceOrgData"] = new JArray(orgData) });
        }

        /// <summary>result.proData: the space's products; result.info: its name and logo.</summary>
        static JToken SapceGetProductInfo(Request r, JObject p)
        {
            string id = (string)p["spaceId"];
            JObject o = Org(id);
            var pro = ((JArray)o?["products"] ?? new JArray()).OfType<JObject>().Where(x => Product((string)x["Product_id"]) != null).Select(x =>
            {
                JObject prod = Product((string)x["Product_id"]);
                return new JObject
                {
                    ["space_id"] = id, ["space_name"] = (string)o["space_name"] ?? (string)o["name"], ["Product_id"] = prod["Pro_id"],
                    ["Product_name"] = prod["Pro_name"], ["Product_logo"] = Expand((string)prod["Logo_link"]), ["is_default"] = (int?)x["is_default"] ?? 0,
                };
            });
            var result = new JObject { ["proData"] = new JArray(pro), ["picDevice"] = AppDevice(), ["appDevice"] = AppDevice() };
            if (o != null)
                result["info"] = new JObject { ["space_name"] = (string)o["space_name"] ?? (string)o["name"], ["Logo_link"] = Expand((string)o["logo"]) ?? "", ["name"] = o["name"] };
            return EnvelopeResult(result);
        }

        /// <summary>result.data: the product (Logo_link as a full address).</summary>
        static JToken ProductGetProductInfo(Request r, JObject p)
        {
            JObject prod = Product((string)p["proId"]);
            if (prod == null) return EnvelopeResult(new JObject { ["data"] = null });
            var d = new JObject
            {
                ["Pro_id"] = prod["Pro_id"], ["Pro_name"] = prod["Pro_name"], ["Pro_type"] = (int?)prod["Pro_type"] ?? 0,
                ["user_type"] = UserTypeCode(prod), ["Pro_version"] = prod["Pro_version"], ["Pro_link_address"] = Expand((string)prod["Pro_link_address"]),
                ["cooperator_id"] = prod["cooperator_id"], ["Logo_link"] = Self + (string)prod["Logo_link"], ["Pro_introduce"] = prod["Pro_introduce"] ?? "",
                ["Win_height"] = prod["Win_height"] ?? "", ["win_width"] = prod["win_width"] ?? "", ["Total_core"] = (string)prod["Total_core"] ?? "0",
                ["issue_date"] = prod["issue_date"] ?? "",
            };
            return EnvelopeResult(new JObject { ["data"] = d, ["picDevice"] = AppDevice(), ["appDevice"] = AppDevice() });
        }

        /// <summary>content: the IDs of the user's added (and removed) apps.</summary>
        static JToken PersonalProductLst(Request r, JObject p)
        {
            var list = MyApps((string)p["userId"]);
            var added = list.Where(x => !(bool)x["deleted"]).ToList();
            return new JObject
            {
                ["body"] = new JObject
                {
                    ["content"] = new JObject
                    {
                        ["addedProIds"] = new JArray(added.Select(x => x["proId"])),
                        ["addedSpaceIds"] = new JArray(added.Select(x => x["spaceId"])),
                        ["addedOrganIds"] = new JArray(added.Select(x => x["organId"])),
                        ["deledProIds"] = new JArray(list.Where(x => (bool)x["deleted"]).Select(x => x["proId"])),
                    }
                }
            };
        }

        /// <summary>content.inserted 1 for a new app, content.updated 1 for one added before.</summary>
        static JToken PersonalProductAdd(Request r, JObject p)
        {
            string pro = (string)p["proId"], user = (string)p["userId"];
            if (Product(pro) == null || UserById(user) == null)
                return new JObject { ["body"] = new JObject { ["content"] = new JObject { ["proId"] = pro, ["userId"] = user, ["inserted"] = 0, ["updated"] = 0 } } };
            var list = MyApps(user);
            JObject row = list.FirstOrDefault(x => (string)x["proId"] == pro && (string)x["spaceId"] == (string)p["spaceId"] && (string)x["organId"] == (string)p["organId"]);
            bool isNew = row == null;
            if (isNew) list.Add(row = new JObject { ["proId"] = pro, ["spaceId"] = p["spaceId"], ["organId"] = p["organId"] });
            row["deleted"] = false;
            return new JObject { ["body"] = new JObject { ["content"] = new JObject { ["proId"] = pro, ["userId"] = user, ["inserted"] = isNew ? 1 : 0, ["updated"] = isNew ? 0 : 1 } } };
        }

        /// <summary>content.deleted: 1 when the app was among the user's apps.</summary>
        static JToken PersonalProductDel(Request r, JObject p)
        {
            string pro = (string)p["proId"], user = (string)p["userId"];
            var rows = MyApps(user).Where(x => (string)x["proId"] == pro && !(bool)x["deleted"]
                && (string.IsNullOrEmpty((string)p["spaceId"]) || (string)x["spaceId"] == (string)p["spaceId"])).ToList();
            foreach (var x in rows) x["deleted"] = true;
            return new JObject { ["body"] = new JObject { ["content"] = new JObject { ["proId"] = pro, ["userId"] = user, ["deleted"] = rows.Count > 0 ? 1 : 0 } } };
        }

        static IEnumerable<string> ClassIds(JObject u) => (u["classes"] ?? new JArray()).OfType<JObject>().Select(c => (string)c["class_id"]);

        /// <summary>result: the user's classes with their students and teachers.</summary>
        static JToken UserGetUserClassInfo(Request r, JObject p)
        {
            JObject me = UserById((string)p["userId"]);
            var classIds = me == null ? new List<string>() : ClassIds(me).Distinct().ToList();
            var classInfo = classIds.Select(Class).Where(c => c != null).Select(c => new JObject
            {
                ["class_id"] = c["class_id"], ["class_name"] = c["class_name"], ["school_org_id"] = c["school"], ["school_org_name"] = (string)Org((string)c["school"])?["name"],
                ["grade_name"] = c["grade_name"], ["nick"] = c["nick"], ["del"] = "0",
            });
            var students = new JArray();
            var teachers = new JArray();
            foreach (JObject u in Users.Values)
                foreach (JObject c in (u["classes"] ?? new JArray()).OfType<JObject>().Where(c => classIds.Contains((string)c["class_id"])))
                {
                    var row = new JObject
                    {
                        ["class_id"] = c["class_id"], ["user_id"] = u["user_id"], ["name"] = u["name"], ["account"] = u["account"],
                        ["School_Org_id"] = u["school"], ["user_type"] = (string)u["user_type"], ["class_name"] = (string)Class((string)c["class_id"])?["class_name"],
                    };
                    if ((int?)u["user_type"] == 27)
                    {
                        row["subject_id"] = c["subject_id"];
                        row["subject_name"] = (string)(Lbox["subjects"] ?? new JArray()).OfType<JObject>().FirstOrDefault(s => (string)s["SubjectID"] == (string)c["subject_id"])?["SubjectName"] ?? "";
                        teachers.Add(row);
                    }
                    else if ((int?)u["user_type"] == 26) students.Add(row);
                }
            return EnvelopeResult(new JObject { ["classInfo"] = new JArray(classInfo), ["studentInfo"] = students, ["teacherInfo"] = teachers });
        }

        /// <summary>The app store's latest apps: the space's products, newest first.</summary>
        static JToken ProductListBySpaceID(Request r, JObject p) => new JObject { ["body"] = new JObject { ["content"] = AppList(
            SpaceProducts((string)p["spaceID"]).OrderByDescending(x => (string)x["issue_date"] ?? "")) } };

        /// <summary>The app store's search: the space's products whose name holds proName.</summary>
        static JToken ProductListBySpaceIDProName(Request r, JObject p)
        {
            string name = (string)p["proName"] ?? "";
            return new JObject { ["body"] = new JObject { ["content"] = AppList(SpaceProducts((string)p["spaceID"]).Where(x => ((string)x["Pro_name"] ?? "").Contains(name))) } };
        }

        // ---- packages: {server}apps/{Pro_id}.zip, or {server}apps/{ID}.zip of an app's resource (a resource's Attach),
        // made from the catalogue's "package" (folder and files) ----

        [Route("/apps/*")]
        public static object AppPackage(Request r)
        {
            string id = Path.GetFileNameWithoutExtension(r.Path);
            JObject pkg = (Product(id) ?? (Lbox["products"] ?? new JArray()).SelectMany(p => p["resources"] ?? new JArray()).OfType<JObject>()
                .FirstOrDefault(x => (string)x["ID"] == id))?["package"] as JObject;
            if (pkg == null) return Response.Text(404, "no package: " + id);
            using (var ms = new MemoryStream())
            {
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (var f in (JObject)pkg["files"])
                        using (var w = new StreamWriter(zip.CreateEntry((string)pkg["folder"] + "/" + f.Key).Open(), new UTF8Encoding(false)))
                            w.Write((string)f.Value);
                return new Response { ContentType = "application/zip", Body = ms.ToArray() };
            }
        }
    }
}
