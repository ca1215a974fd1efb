// Server replacement, DorlaTo platform part 2 (for 004's textbook library and resource library):
// the service ids 004 sends through <base>appRequest/?serviceId=<id> (dispatched by
// Platform004.cs): the textbook records (sh_GetCommidityBookList, book_BookInfoISBN) from
// catalog.004b.json ("ubook": "commidities"), and the resource library ("ubook": "resources"):
// purchase check (always unpaid), download information and download reports. The library's files lie on an FTP
// server named on the command line: SchoolBagServer.exe <port> --ftp <user>:<password>@<host>:<port>.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        static readonly Dictionary<string, UbookService> commityServices = new Dictionary<string, UbookService>(StringComparer.Ordinal)
        {
            ["sh_GetCommidityBookList"] = CommityBookList,
            ["book_BookInfoISBN"] = CommityBookByIsbn,
            ["res_CheckResourceStatus"] = ResCheckStatus,
            ["res_DownloadResource"] = ResDownload,
            ["res_DownloadResourceSuccess"] = ResDownloadSuccess,
        };

        /// <summary>Download reports received: resource id, user id, library.</summary>
        public static readonly List<JObject> ResourceDownloads = new List<JObject>();

        static IEnumerable<JObject> CommityList(string name) =>
            ((Catalog["ubook"] as JObject)?[name] as JArray ?? new JArray()).OfType<JObject>();

        static JObject CommityAnswer(JToken content) =>
            new JObject { ["headers"] = new JObject { ["Status"] = 0 }, ["body"] = new JObject { ["content"] = content } };

        static JObject CommityError(string code) =>
            new JObject { ["headers"] = new JObject { ["Status"] = 1, ["ErrorCode"] = code }, ["body"] = new JObject() };

        /// <summary>_APP_BOOK_IDS is a list of quoted ids: 'a','b'.</summary>
        static JObject CommityBookList(JObject p, Request r)
        {
            var ids = ((string)p["_APP_BOOK_IDS"] ?? "").Split(',').Select(s => s.Trim().Trim('\'')).ToList();
            return CommityAnswer(new JArray(CommityList("commidities").Where(c => ids.Contains((string)c["com_id"]))));
        }

        static JObject CommityBookByIsbn(JObject p, Request r)
        {
            string isbn = (string)p["isbn"];
            return CommityAnswer(new JObject { ["result"] = new JArray(CommityList("commidities").Where(c => (string)c["isbn"] == isbn)) });
        }

        static JObject ResCheckStatus(JObject p, Request r)
        {
            var res = CommityList("resources").FirstOrDefault(x => (string)x["resource_id"] == (string)p["resId"]);
            if (res == null) return CommityError("no such resource");
            // A purchase stand-in answers unpaid.
            return CommityAnswer(new JObject { ["result"] = new JArray(new JObject { ["info"] = false }) });
        }

        /// <summary>Where the resource file lies: the FTP server of the command line and the file's path on it.</summary>
        static JObject ResDownload(JObject p, Request r)
        {
            var res = CommityList("resources").FirstOrDefault(x => (string)x["resource_id"] == (string)p["resId"]);
            string[] args = Environment.GetCommandLineArgs();
            int i = Array.IndexOf(args, "--ftp");
            if (res == null || i < 0 || i + 1 >= args.Length) return CommityError("resource not available");
            string ftp = args[i + 1];
            int at = ftp.LastIndexOf('@'), colon = ftp.LastIndexOf(':');
            string[] login = ftp.Substring(0, at).Split(new[] { ':' }, 2);
            return CommityAnswer(new JObject
            {
                ["ftpUser"] = login[0],
                ["ftpPWD"] = login.Length > 1 ? login[1] : "",
                ["ftpHost"] = ftp.Substring(at + 1, colon - at - 1),
                ["ftpPort"] = int.Parse(ftp.Substring(colon + 1)),
                ["relativeURL"] = res["relativeURL"],
                ["resID"] = res["resource_id"],
            });
        }

        static JObject ResDownloadSuccess(JObject p, Request r)
        {
            ResourceDownloads.Add(new JObject { ["resId"] = p["resId"], ["userId"] = p["userId"], ["libId"] = p["libId"] });
            return CommityAnswer(true);
        }
    }
}
