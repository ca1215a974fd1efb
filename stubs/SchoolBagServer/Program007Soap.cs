// Server replacement, 007 part: the ResourceDic web service (SOAP 1.1, document/literal, wrapped,
// namespace of the request, "http://tempuri.org/" in 007's SBService proxy) for the operations the
// live program calls: SendMessage (share an app), MsgGetShare (the web apps' share bridge),
// GetShareBlackboard (shared blackboards), SyncToService / SyncToClient (the timetable). They
// work on the same messages and timetables as the message service. The caller is the user whose
// login ticket is Header.Token (or the token argument).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";

        [Route("/ResourceDic.asmx")]
        public static object ResourceDic(Request r)
        {
            XElement call;
            try { call = XDocument.Parse(r.Body).Root.Element(soap + "Body").Elements().First(); }
            catch (Exception) { return SoapFault("soap:Client", "not a SOAP 1.1 request"); }
            XNamespace ns = call.Name.Namespace;
            XElement req = call.Element(ns + "request");
            JObject user = UserByTicket((string)req?.Element(ns + "Header")?.Element(ns + "Token") ?? (string)call.Element(ns + "token"));
            string op = call.Name.LocalName;
            if (user == null && (op == "SendMessage" || op == "MsgGetShare" || op == "GetShareBlackboard" || op == "SyncToService" || op == "SyncToClient"))
                return SoapFault("soap:Client", "票据无效，请重新登录");
            XElement result;
            switch (op)
            {
                case "SendMessage": result = SoapSendMessage(ns, req, user); if (result == null) return SoapFault("soap:Client", "没有接收人"); break;
                case "MsgGetShare": result = SoapMsgGetShare(ns, req, user); break;
                case "GetShareBlackboard": result = SoapGetShareBlackboard(ns, user); break;
                case "SyncToService": result = SoapSyncToService(ns, req, user); break;
                case "SyncToClient": result = SoapSyncToClient(ns, user); break;
                default: return SoapFault("soap:Client", "no such operation: " + op);
            }
            var env = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap.NamespaceName),
                new XElement(soap + "Body", new XElement(ns + (op + "Response"), new XElement(ns + (op + "Result"), result.Elements()))));
            return new Response { ContentType = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + env.ToString(SaveOptions.DisableFormatting)) };
        }

        static Response SoapFault(string code, string text)
        {
            var env = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap.NamespaceName),
                new XElement(soap + "Body", new XElement(soap + "Fault", new XElement("faultcode", code), new XElement("faultstring", text))));
            return new Response { Status = 500, ContentType = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + env.ToString(SaveOptions.DisableFormatting)) };
        }

        static XElement OkHeader(XNamespace ns, string message = "") => new XElement(ns + "Header", new XElement(ns + "State", "1"), new XElement(ns + "Message", message));

        static string IdentityOf(JObject u) => (int?)u["user_type"] == 27 ? "1" : "2";

        /// <summary>A share message, stored like the message service's "send" (Url, then MsgParam, as attachments).</summary>
        static XElement SoapSendMessage(XNamespace ns, XElement req, JObject user)
        {
            var to = (req.Element(ns + "Recipients")?.Element(ns + "PersonType")?.Elements(ns + "Msg_PersonType") ?? Enumerable.Empty<XElement>())
                .Select(p => (string)p.Element(ns + "PID")).Where(id => UserById(id) != null).ToList();
            if (to.Count == 0) return null;
            string url = (string)req.Element(ns + "Url"), param = (string)req.Element(ns + "MsgParam");
            string type = (string)req.Element(ns + "MsgType") ?? "1";
            var files = new[] { url, type == "7" ? param : null }.Where(f => f != null);
            JObject m = Store(user, to, type, (string)req.Element(ns + "Title"), (string)req.Element(ns + "Content"), files);
            m["param"] = param;
            m["companyId"] = (string)req.Element(ns + "CompanyID");
            m["tag"] = (string)req.Element(ns + "Tag");
            return new XElement("r", OkHeader(ns, (string)m["messageid"]));
        }

        /// <summary>The page (PageIndex from 1) of the user's share messages of the app's company and tag.</summary>
        static XElement SoapMsgGetShare(XNamespace ns, XElement req, JObject user)
        {
            string uid = (string)user["user_id"];
            string company = (string)req.Element(ns + "CompanyID"), tag = (string)req.Element(ns + "Tag");
            int size = (int?)req.Element(ns + "PageSize") ?? 10, index = (int?)req.Element(ns + "PageIndex") ?? 1;
            var shares = Inbox(uid, new[] { (string)req.Element(ns + "MsgType") ?? "7" }).Select(m =>
            {
                string param = (string)m["param"] ?? "";
                string app = param.Split('~')[0];
                string co = (string)m["companyId"] ?? (string)Product(app)?["cooperator_id"];
                return new { m, param, app, co };
            }).Where(x => (string.IsNullOrEmpty(company) || string.IsNullOrEmpty(x.co) || x.co == company)
                && (string.IsNullOrEmpty(tag) || string.IsNullOrEmpty((string)x.m["tag"]) || (string)x.m["tag"] == tag))
                .Skip(size * Math.Max(index - 1, 0)).Take(size);
            return new XElement("r", OkHeader(ns), new XElement(ns + "Message", shares.Select(x =>
            {
                JObject from = UserById((string)x.m["from"]);
                return new XElement(ns + "Msg_ShareMessage",
                    new XElement(ns + "AppID", x.app), new XElement(ns + "MessageID", (string)x.m["messageid"]), new XElement(ns + "Param", x.param),
                    new XElement(ns + "SendObjID", (string)x.m["from"]), new XElement(ns + "SendObj", (string)x.m["name"]),
                    new XElement(ns + "SendObjIdtType", from == null ? "" : IdentityOf(from)),
                    new XElement(ns + "SendTime", SoapTime(x.m)), new XElement(ns + "Tag", (string)x.m["tag"] ?? ""));
            })));
        }

        static string SoapTime(JObject m) =>
            DateTime.ParseExact((string)m["messagesendtime"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>The blackboards shared with the user (blackboard messages), newest first; ShareID names the zip ({homeworkURL}blackboard/{ShareID}.zip).</summary>
        static XElement SoapGetShareBlackboard(XNamespace ns, JObject user)
        {
            string uid = (string)user["user_id"];
            return new XElement("r", new XElement(ns + "ShareList", Inbox(uid, new[] { "6" }).Select(m =>
            {
                string file = ((JArray)m["attachfiles"]).Select(f => (string)f).FirstOrDefault() ?? "";
                return new XElement(ns + "Blackboard",
                    new XElement(ns + "IdentityField", (string)m["messageid"]), new XElement(ns + "Title", (string)m["title"]),
                    // XmlSerializer writes a char as its number.
                    new XElement(ns + "Flag", ((int)FlagOf(m, uid)[0]).ToString()),
                    new XElement(ns + "SendObj", (string)m["from"]), new XElement(ns + "SendName", (string)m["name"]), new XElement(ns + "SendTime", SoapTime(m)),
                    new XElement(ns + "ETag", file), new XElement(ns + "ShareURI", file), new XElement(ns + "ShareFileName", System.IO.Path.GetFileName(file)),
                    new XElement(ns + "ShareID", ShareIdOf(m)));
            })));
        }

        /// <summary>Saves the user's timetable (SyllabusInfo: SName, SNode), read back by SyncToClient and the message service's batchgetmsginfo.</summary>
        static XElement SoapSyncToService(XNamespace ns, XElement req, JObject user)
        {
            timetables[(string)user["user_id"]] = new JArray((req.Element(ns + "Syllabuses")?.Elements(ns + "SyllabusInfo") ?? Enumerable.Empty<XElement>())
                .Select(s => new JObject { ["Name"] = (string)s.Element(ns + "SName"), ["Node"] = (string)s.Element(ns + "SNode") }));
            return new XElement("r", OkHeader(ns));
        }

        static XElement SoapSyncToClient(XNamespace ns, JObject user)
        {
            JArray t = timetables.TryGetValue((string)user["user_id"], out JArray x) ? x : new JArray();
            return new XElement("r", OkHeader(ns), new XElement(ns + "Syllabuses", t.Select(s =>
                new XElement(ns + "SyllabusInfo", new XElement(ns + "SName", (string)s["Name"]), new XElement(ns + "SNode", (string)s["Node"])))));
        }
    }
}
