// Stand-in for agsXMPP (the XMPP client library 008 uses, not served here): the client
// connection. Open() works in the background like the library: it looks up the SRV record
// _xmpp-client._tcp.<Server> when AutoResolveConnectServer is set (falling back to Server:Port
// when there is none), connects over plain TCP, opens the stream, authenticates with SASL PLAIN,
// binds the resource, starts the session and raises OnLogin; after that each message, presence
// and iq raises its event. No TLS and no compression (008 turns both off).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using agsXMPP.protocol.client;
using agsXMPP.Xml.Dom;

namespace agsXMPP
{
    public enum XmppConnectionState { Disconnected, Connecting, Connected, Authenticating, Authenticated, Binding, SessionStarted }

    public class XmppClientConnection
    {
        const string NsStream = "http://etherx.jabber.org/streams", NsSasl = "urn:ietf:params:xml:ns:xmpp-sasl";

        public string Server;
        public string Username;
        public string Password;
        public string Resource = "agsXMPP";
        public int Priority;
        public int Port = 5222;
        public bool UseSSL;
        public bool UseCompression;
        public bool AutoResolveConnectServer = true;
        public ShowType Show = ShowType.NONE;
        public Jid MyJID;
        public XmppConnectionState XmppConnectionState { get; private set; }

        public event ObjectHandler OnLogin;
        public event ErrorHandler OnError;
        public event ErrorHandler OnSocketError;
        public event PresenceHandler OnPresence;
        public event MessageHandler OnMessage;
        public event IqHandler OnIq;
        public event XmppElementHandler OnAuthError;

        TcpClient tcp;
        Stream stream;
        readonly object writeLock = new object();
        bool closing, hasSession;
        int ids;

        public void Open()
        {
            closing = false;
            hasSession = false;
            XmppConnectionState = XmppConnectionState.Connecting;
            new Thread(Run) { IsBackground = true, Name = "XmppClientConnection" }.Start();
        }

        public void Close()
        {
            closing = true;
            try { Send("</stream:stream>"); } catch (Exception) { }
            try { tcp?.Close(); } catch (Exception) { }
            XmppConnectionState = XmppConnectionState.Disconnected;
        }

        public void Send(Element e) => Send(e.ToString());

        public void Send(string xml)
        {
            byte[] data = Encoding.UTF8.GetBytes(xml);
            lock (writeLock) stream.Write(data, 0, data.Length);
        }

        /// <summary>Sends the available presence with Show and Priority.</summary>
        public void SendMyPresence()
        {
            var p = new Presence();
            if (Show != ShowType.NONE) p.SetTag("show", Show.ToString());
            p.SetTag("priority", Priority.ToString());
            Send(p);
        }

        void Run()
        {
            try
            {
                string host = Server;
                int port = Port;
                if (AutoResolveConnectServer)
                {
                    DnsSrv.Record srv = DnsSrv.Resolve("_xmpp-client._tcp." + Server);
                    if (srv != null) { host = srv.Target; port = srv.Port; }
                }
                tcp = new TcpClient();
                tcp.Connect(host, port);
                stream = tcp.GetStream();
                XmppConnectionState = XmppConnectionState.Connected;
            }
            catch (Exception ex)
            {
                XmppConnectionState = XmppConnectionState.Disconnected;
                Raise(() => OnSocketError?.Invoke(this, ex));
                return;
            }
            try
            {
                var reader = new StanzaReader(new StreamReader(stream, new UTF8Encoding(false)));
                OpenStream();
                Element e;
                while ((e = reader.Next()) != null)
                    Handle(e, reader);
            }
            catch (Exception ex)
            {
                if (!closing) Raise(() => OnSocketError?.Invoke(this, ex));
            }
            XmppConnectionState = XmppConnectionState.Disconnected;
            try { tcp.Close(); } catch (Exception) { }
        }

        void OpenStream() =>
            Send("<?xml version='1.0' encoding='UTF-8'?><stream:stream to='" + System.Security.SecurityElement.Escape(Server) +
                 "' xmlns='jabber:client' xmlns:stream='" + NsStream + "' version='1.0'>");

        void Handle(Element e, StanzaReader reader)
        {
            if (e.Namespace == NsStream && e.TagName == "features")
            {
                if (XmppConnectionState < XmppConnectionState.Authenticated)
                {
                    Element mechs = e.SelectSingleElement("mechanisms");
                    // This stub only knows SASL PLAIN and, when the server does not offer it,
                    // raises OnError and closes. agsXMPP also implements other mechanisms such as
                    // DIGEST-MD5 and picks among those offered.
                    if (mechs == null || !mechs.ChildNodes.Any(m => m.Value == "PLAIN"))
                    {
                        Raise(() => OnError?.Invoke(this, new Exception("the server offers no SASL PLAIN")));
                        Close();
                        return;
                    }
                    XmppConnectionState = XmppConnectionState.Authenticating;
                    var auth = new Element("auth", NsSasl);
                    auth.SetAttribute("mechanism", "PLAIN");
                    auth.Value = Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + Username + "\0" + Password));
                    Send(auth);
                }
                else
                {
                    hasSession = e.SelectSingleElement("session") != null;
                    XmppConnectionState = XmppConnectionState.Binding;
                    var bind = new Element("bind", "urn:ietf:params:xml:ns:xmpp-bind");
                    bind.SetTag("resource", Resource);
                    SendIq("bind", bind);
                }
            }
            else if (e.Namespace == NsSasl && e.TagName == "success")
            {
                XmppConnectionState = XmppConnectionState.Authenticated;
                reader.Restart();
                OpenStream();
            }
            else if (e.Namespace == NsSasl && e.TagName == "failure")
                Raise(() => OnAuthError?.Invoke(this, e));
            else if (e.Namespace == NsStream && e.TagName == "error")
                Raise(() => OnError?.Invoke(this, new Exception("stream error: " + string.Join(" ", e.ChildNodes.Select(c => c.TagName)))));
            else if (e is IQ iq && XmppConnectionState == XmppConnectionState.Binding && iq.Id != null && iq.Id.StartsWith("agsbind"))
            {
                if (iq.Type == IqType.error)
                {
                    Raise(() => OnError?.Invoke(this, new Exception(iq.Id + " refused: " + iq)));
                    return;
                }
                if (iq.Id.StartsWith("agsbind_bind"))
                {
                    Element bound = iq.SelectSingleElement("bind");
                    string jid = bound?.GetTag("jid");
                    if (jid != null) MyJID = new Jid(jid);
                    if (hasSession) { SendIq("session", new Element("session", "urn:ietf:params:xml:ns:xmpp-session")); return; }
                }
                XmppConnectionState = XmppConnectionState.SessionStarted;
                Raise(() => OnLogin?.Invoke(this));
            }
            else if (e is Message msg)
                Raise(() => OnMessage?.Invoke(this, msg));
            else if (e is Presence pres)
                Raise(() => OnPresence?.Invoke(this, pres));
            else if (e is IQ other)
                Raise(() => OnIq?.Invoke(this, other));
        }

        void SendIq(string what, Element child)
        {
            var iq = new IQ { Type = IqType.set, Id = "agsbind_" + what + "_" + Interlocked.Increment(ref ids) };
            iq.AddChild(child);
            Send(iq);
        }

        /// <summary>Runs an event handler; what it throws goes to OnError and the connection goes on.</summary>
        void Raise(Action handler)
        {
            try { handler(); }
            catch (Exception ex)
            {
                try { OnError?.Invoke(this, ex); } catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// Splits the incoming XML stream into its top-level elements: skips the XML declaration and
    /// the stream header, returns each child of the stream root as an Element, null at the end.
    /// </summary>
    class StanzaReader
    {
        const string Root = "<stream:stream xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams'>";
        readonly TextReader input;
        readonly char[] buf = new char[4096];
        int len, pos, depth;

        public StanzaReader(TextReader input) { this.input = input; }

        /// <summary>After SASL success the server starts a new stream.</summary>
        public void Restart() => depth = 0;

        int ReadChar()
        {
            if (pos == len)
            {
                len = input.Read(buf, 0, buf.Length);
                pos = 0;
                if (len <= 0) { len = 0; return -1; }
            }
            return buf[pos++];
        }

        public Element Next()
        {
            var stanza = new StringBuilder();
            int c;
            while ((c = ReadChar()) >= 0)
            {
                if (c != '<')
                {
                    if (depth >= 2) stanza.Append((char)c);
                    continue;
                }
                string tag = ReadMarkup();
                if (tag == null) return null;
                if (tag.StartsWith("<?") || tag.StartsWith("<!--"))
                    continue;
                if (tag.StartsWith("<![CDATA["))
                {
                    if (depth >= 2) stanza.Append(tag);
                    continue;
                }
                if (tag.StartsWith("</"))
                {
                    depth--;
                    if (depth <= 0) return null;
                    stanza.Append(tag);
                    if (depth == 1) return Parse(stanza.ToString());
                }
                else if (tag.EndsWith("/>"))
                {
                    if (depth == 0) return null;
                    stanza.Append(tag);
                    if (depth == 1) return Parse(stanza.ToString());
                }
                else
                {
                    depth++;
                    if (depth >= 2) stanza.Append(tag);
                }
            }
            return null;
        }

        /// <summary>Reads one piece of markup after "&lt;": a tag (quotes respected), a comment, CDATA or declaration.</summary>
        string ReadMarkup()
        {
            var sb = new StringBuilder("<");
            char quote = '\0';
            string end = null;
            int c;
            while ((c = ReadChar()) >= 0)
            {
                sb.Append((char)c);
                if (end == null)
                {
                    if (sb.Length == 2 && c == '?') end = "?>";
                    else if (sb.Length == 4 && sb.ToString() == "<!--") end = "-->";
                    else if (sb.Length == 9 && sb.ToString() == "<![CDATA[") end = "]]>";
                }
                if (end != null)
                {
                    if (sb.Length > end.Length + 1 && sb.ToString().EndsWith(end)) return sb.ToString();
                    continue;
                }
                if (sb.Length > 1 && sb[1] == '!' && sb.Length < 9 && "<![CDATA[".StartsWith(sb.ToString())) continue;
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '"' || c == '\'') quote = (char)c;
                else if (c == '>') return sb.ToString();
            }
            return null;
        }

        static Element Parse(string xml) =>
            ElementFactory.FromXml(XElement.Parse(Root + xml + "</stream:stream>").Elements().First());
    }

    /// <summary>SRV lookup over UDP against the system's DNS servers; null when there is no record.</summary>
    static class DnsSrv
    {
        public class Record { public string Target; public int Port; public int Priority; }

        public static Record Resolve(string name)
        {
            foreach (IPAddress dns in NetworkInterface.GetAllNetworkInterfaces()
                         .SelectMany(n => { try { return n.GetIPProperties().DnsAddresses.ToArray(); } catch (Exception) { return new IPAddress[0]; } })
                         .Where(a => a.AddressFamily == AddressFamily.InterNetwork).Distinct())
            {
                try
                {
                    using (var udp = new UdpClient())
                    {
                        udp.Client.ReceiveTimeout = 2000;
                        byte[] q = Query(name);
                        udp.Send(q, q.Length, new IPEndPoint(dns, 53));
                        IPEndPoint from = null;
                        byte[] r = udp.Receive(ref from);
                        return Answer(r);
                    }
                }
                catch (Exception) { }
            }
            return null;
        }

        static byte[] Query(string name)
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x5a, 0x17, 1, 0, 0, 1, 0, 0, 0, 0, 0, 0 }, 0, 12);
            foreach (string label in name.TrimEnd('.').Split('.'))
            {
                byte[] b = Encoding.ASCII.GetBytes(label);
                ms.WriteByte((byte)b.Length);
                ms.Write(b, 0, b.Length);
            }
            ms.Write(new byte[] { 0, 0, 33, 0, 1 }, 0, 5);
            return ms.ToArray();
        }

        static Record Answer(byte[] r)
        {
            if ((r[3] & 0x0f) != 0) return null;
            int qd = r[4] << 8 | r[5], an = r[6] << 8 | r[7], p = 12;
            for (int i = 0; i < qd; i++) { ReadName(r, ref p); p += 4; }
            Record best = null;
            for (int i = 0; i < an; i++)
            {
                ReadName(r, ref p);
                int type = r[p] << 8 | r[p + 1], rdlen = r[p + 8] << 8 | r[p + 9];
                p += 10;
                if (type == 33)
                {
                    int q = p + 6;
                    var rec = new Record { Priority = r[p] << 8 | r[p + 1], Port = r[p + 4] << 8 | r[p + 5], Target = ReadName(r, ref q) };
                    if (rec.Target != "" && (best == null || rec.Priority < best.Priority)) best = rec;
                }
                p += rdlen;
            }
            return best;
        }

        static string ReadName(byte[] r, ref int p)
        {
            var labels = new System.Collections.Generic.List<string>();
            int at = p;
            bool jumped = false;
            while (r[at] != 0)
            {
                if ((r[at] & 0xc0) == 0xc0)
                {
                    if (!jumped) p = at + 2;
                    at = (r[at] & 0x3f) << 8 | r[at + 1];
                    jumped = true;
                    continue;
                }
                labels.Add(Encoding.ASCII.GetString(r, at + 1, r[at]));
                at += r[at] + 1;
            }
            if (!jumped) p = at + 1;
            return string.Join(".", labels);
        }
    }
}
