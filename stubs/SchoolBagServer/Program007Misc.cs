// Server replacement, 007 part: the update check ({AppCenterService}lbox/update, XML), the
// update files ({updateversionURL}XML/..., EXE/..., with updateversionURL the server's root), the notice gate ({NoticeService}notice/show),
// the login report ({CollectService}box/login) and the resource lists of the bookshelf apps
// ({app's Pro_link_address}?ticket=..&rows=..&lastID=..) and the search page (searchURL). Versions, notices and resources come
// from the catalogue; login reports are kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        static readonly List<JObject> loginReports = new List<JObject>();

        /// <summary>Compares dotted versions part by part, a missing part counting as 0 ("1.0.0" equals "1.0.0.0").</summary>
        static int CompareVersions(string a, string b)
        {
            string[] x = (a ?? "").Split('.'), y = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int p = i < x.Length && int.TryParse(x[i], out int v) ? v : 0, q = i < y.Length && int.TryParse(y[i], out int w) ? w : 0;
                if (p != q) return p.CompareTo(q);
            }
            return 0;
        }

        static Response Xml(XElement x) =>
            new Response { ContentType = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + x.ToString(SaveOptions.DisableFormatting)) };

        /// <summary>Body {"version","client"}: box/result "success" when the catalogue has a newer version, else "error" with box/messages "无需更新".</summary>
        [Route("/lbox/update")]
        public static object LboxUpdate(Request r)
        {
            JObject b;
            try { b = JsonBody(r); }
            catch (Exception) { return Xml(new XElement("box", new XElement("result", "error"), new XElement("messages", "请求格式错误"))); }
            JObject latest = Lbox["update"] as JObject ?? new JObject();
            string have = (string)b["version"], newest = (string)latest["version"];
            if (string.IsNullOrEmpty(have)) return Xml(new XElement("box", new XElement("result", "error"), new XElement("messages", "缺少版本号")));
            if (newest == null || CompareVersions(have, newest) >= 0)
                return Xml(new XElement("box", new XElement("result", "error"), new XElement("messages", "当前已是最新版本，无需更新")));
            return Xml(new XElement("box", new XElement("result", "success"), new XElement("messages", (string)latest["notes"] ?? ""), new XElement("version", newest)));
        }

        /// <summary>{updateversionURL}XML/VersionSaveNew.xml (VersionSave, XmlSerializer form) and EXE/... (the catalogue's update.files).</summary>
        [Route("/XML/VersionSaveNew.xml")]
        [Route("/EXE/*")]
        public static object UpdateFiles(Request r)
        {
            JObject latest = Lbox["update"] as JObject ?? new JObject();
            if (r.Path.StartsWith("/XML/", StringComparison.OrdinalIgnoreCase))
                return Xml(new XElement("VersionSave", new XElement("VersionID", (int?)latest["VersionID"] ?? 0)));
            string text = (string)latest["files"]?[r.Path.TrimStart('/')];
            return text == null ? (object)Response.Text(404, "no such file: " + r.Path) : Encoding.UTF8.GetBytes(text);
        }

        /// <summary>"{}" when no notice is up; else the notice with the server's time, its end and nouse ("0" lets users log in).</summary>
        [Route("/notice/show")]
        public static object NoticeShow(Request r)
        {
            DateTime now = DateTime.Now;
            JObject n = (Lbox["notices"] ?? new JArray()).OfType<JObject>().FirstOrDefault(x =>
                DateTime.Parse((string)x["start"], CultureInfo.InvariantCulture) <= now && now < DateTime.Parse((string)x["end"], CultureInfo.InvariantCulture));
            if (n == null) return "{}";
            return new JObject
            {
                ["result"] = "true", ["title"] = n["title"], ["content"] = n["content"], ["sender"] = n["sender"], ["nouse"] = (string)n["nouse"] ?? "0",
                ["nowtime"] = now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                ["endtime"] = DateTime.Parse((string)n["end"], CultureInfo.InvariantCulture).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            };
        }

        /// <summary>The login report (clienttype, device, network, account, reqIP, reqtime, reqsys, IPaddress, IPowner, usertype) is kept.</summary>
        [Route("/box/login")]
        public static object BoxLogin(Request r)
        {
            JObject b;
            try { b = JsonBody(r); }
            catch (Exception) { return new JObject { ["result"] = "false", ["content"] = "请求格式错误" }; }
            if (UserByAccount((string)b["account"]) == null) return new JObject { ["result"] = "false", ["content"] = "用户不存在" };
            b["received"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            loginReports.Add(b);
            return new JObject { ["result"] = "true", ["content"] = "" };
        }

        /// <summary>{server}res/{Pro_id}?ticket=..&rows=..&lastID=..: the next `rows` resources of the app after lastID (AppResourceInfo list).</summary>
        [Route("/res/*")]
        public static object AppResources(Request r)
        {
            if (UserByTicket(r.Query["ticket"]) == null) return Response.Text(401, "票据无效");
            JObject prod = Product(r.Path.Substring("/res/".Length).Trim('/'));
            if (prod == null) return Response.Text(404, "no such app: " + r.Path);
            var all = (prod["resources"] ?? new JArray()).OfType<JObject>().ToList();
            string last = r.Query["lastID"];
            int at = string.IsNullOrEmpty(last) ? -1 : all.FindIndex(x => (string)x["ID"] == last);
            int from = string.IsNullOrEmpty(last) ? 0 : at < 0 ? all.Count : at + 1;
            int rows = int.TryParse(r.Query["rows"], out int n) && n > 0 ? n : all.Count;
            return new JArray(all.Skip(from).Take(rows).Select(x =>
            {
                var o = (JObject)x.DeepClone();
                foreach (string k in new[] { "Image", "Attach", "Source", "Host" })
                    if (o[k] != null) o[k] = Expand((string)o[k]);
                return o;
            }));
        }
    
        /// <summary>{server}web/{Pro_id}.html: the web app's page from the catalogue.</summary>
        [Route("/web/*")]
        public static object WebAppPage(Request r)
        {
            string page = (string)Product(System.IO.Path.GetFileNameWithoutExtension(r.Path))?["page"];
            if (page == null) return Response.Text(404, "no such page: " + r.Path);
            return new Response { ContentType = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes(page) };
        }
    
        /// <summary>searchURL (the main window's "搜索" web app): the catalogue's apps whose name or introduction holds q.</summary>
        [Route("/lysearch")]
        public static object SearchPage(Request r)
        {
            string q = r.Query["q"] ?? "";
            var hits = (Lbox["products"] ?? new JArray()).OfType<JObject>()
                .Where(p => q != "" && (((string)p["Pro_name"] ?? "").Contains(q) || ((string)p["Pro_introduce"] ?? "").Contains(q)));
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>搜索</title></head><body><form action=\"lysearch\"><input name=\"q\" value=\"")
                .Append(System.Web.HttpUtility.HtmlAttributeEncode(q)).Append("\"/><input type=\"submit\" value=\"搜索\"/></form><ul>");
            foreach (JObject p in hits)
                html.Append("<li><a href=\"").Append(System.Web.HttpUtility.HtmlAttributeEncode(Expand((string)p["Pro_link_address"]))).Append("\">")
                    .Append(System.Web.HttpUtility.HtmlEncode((string)p["Pro_name"])).Append("</a></li>");
            html.Append("</ul></body></html>");
            return new Response { ContentType = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes(html.ToString()) };
        }
    }
}
