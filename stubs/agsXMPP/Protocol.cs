// Stand-in for agsXMPP (the XMPP client library 008 uses, not served here): JIDs, the three
// stanzas (message, presence, iq) and the extension elements 008 names (version, SI file offer,
// SOCKS5 bytestreams). Only the members 008 and the server replacement use.
using System;
using System.Linq;
using agsXMPP.Xml.Dom;

namespace agsXMPP
{
    public delegate void ObjectHandler(object sender);
    public delegate void ErrorHandler(object sender, Exception ex);
    public delegate void XmppElementHandler(object sender, Element e);

    /// <summary>user@server/resource</summary>
    public class Jid
    {
        /// <summary>
        /// Jid defines no Equals or GetHashCode, so two Jid objects for the same address compare
        /// unequal here and work as dictionary keys only by reference. agsXMPP's Jid compares by
        /// address instead.
        /// </summary>
        public string User;
        public string Server;
        public string Resource;

        public Jid(string jid)
        {
            int at = jid.IndexOf('@'), slash = jid.IndexOf('/', at < 0 ? 0 : at);
            if (slash >= 0) { Resource = jid.Substring(slash + 1); jid = jid.Substring(0, slash); }
            if (at >= 0) { User = jid.Substring(0, at); Server = jid.Substring(at + 1); }
            else Server = jid;
        }

        public Jid(string user, string server, string resource)
        {
            User = user;
            Server = server;
            Resource = resource;
        }

        public string Bare => string.IsNullOrEmpty(User) ? Server : User + "@" + Server;

        public override string ToString() => string.IsNullOrEmpty(Resource) ? Bare : Bare + "/" + Resource;

        public static implicit operator Jid(string jid) => jid == null ? null : new Jid(jid);
    }
}

namespace agsXMPP.protocol.Base
{
    /// <summary>A stanza: to, from, id and type attributes.</summary>
    public class Stanza : Element
    {
        public Stanza(string tagName) : base(tagName, "jabber:client") { }

        public Jid To
        {
            get { string v = GetAttribute("to"); return v == null ? null : new Jid(v); }
            set { SetAttribute("to", value?.ToString()); }
        }

        public Jid From
        {
            get { string v = GetAttribute("from"); return v == null ? null : new Jid(v); }
            set { SetAttribute("from", value?.ToString()); }
        }

        public string Id
        {
            get { return GetAttribute("id"); }
            set { SetAttribute("id", value); }
        }

        /// <summary>The type attribute as the enum; a missing or unknown one is the enum's first value.</summary>
        protected T TypeAttr<T>() where T : struct
        {
            T t;
            string v = GetAttribute("type");
            return v != null && Enum.TryParse(v, out t) ? t : default(T);
        }

        protected void SetType<T>(T value, T none) where T : struct =>
            SetAttribute("type", value.Equals(none) ? null : value.ToString());

        public void SwitchDirection()
        {
            string to = GetAttribute("to");
            SetAttribute("to", GetAttribute("from"));
            SetAttribute("from", to);
        }
    }

}

namespace agsXMPP.protocol.client
{
    using agsXMPP.protocol.Base;

    public delegate void MessageHandler(object sender, Message msg);
    public delegate void PresenceHandler(object sender, Presence pres);
    public delegate void IqHandler(object sender, IQ iq);

    public enum MessageType { normal, error, chat, groupchat, headline }
    public enum PresenceType { available, subscribe, subscribed, unsubscribe, unsubscribed, unavailable, probe, error }
    public enum IqType { get, set, result, error }
    /// <summary>
    /// ShowType defines only NONE and chat, while agsXMPP's ShowType also has away, dnd and xa, so
    /// those shows cannot be named or parsed into this enum.
    /// </summary>
    public enum ShowType { NONE = -1, chat }

    public class Message : Stanza
    {
        public Message() : base("message") { }

        public Message(Jid to, MessageType type, string body) : this()
        {
            To = to;
            Type = type;
            Body = body;
        }

        public new MessageType Type
        {
            get { return TypeAttr<MessageType>(); }
            set { SetType(value, MessageType.normal); }
        }

        public string Body
        {
            get { return GetTag("body"); }
            set { SetTag("body", value); }
        }
    }

    public class Presence : Stanza
    {
        /// <summary>
        /// Only the type attribute is modelled. agsXMPP's Presence also exposes Show, Status and
        /// Priority, which are absent here, so a show or status child read from the stream can be
        /// reached only through GetTag.
        /// </summary>
        public Presence() : base("presence") { }

        public new PresenceType Type
        {
            get { return TypeAttr<PresenceType>(); }
            set { SetType(value, PresenceType.available); }
        }
    }

    public class IQ : Stanza
    {
        public IQ() : base("iq") { }

        public new IqType Type
        {
            get { return TypeAttr<IqType>(); }
            set { SetAttribute("type", value.ToString()); }
        }

        /// <summary>The child named "query", whatever its namespace.</summary>
        public Element Query
        {
            get { return SelectSingleElement("query"); }
            set
            {
                ChildNodes.RemoveAll(e => e.TagName == "query");
                if (value != null) AddChild(value);
            }
        }
    }
}

namespace agsXMPP.protocol.iq.disco
{
    /// <summary>008 only declares a field of this type and never creates one.</summary>
    public class DiscoManager { }
}

namespace agsXMPP.protocol.iq.version
{
    /// <summary>jabber:iq:version query (XEP-0092).</summary>
    public class Version : Element
    {
        public Version() : base("query", "jabber:iq:version") { }

        public string Name { get { return GetTag("name"); } set { SetTag("name", value); } }
        public string Ver { get { return GetTag("version"); } set { SetTag("version", value); } }
        public string Os { get { return GetTag("os"); } set { SetTag("os", value); } }
    }
}

namespace agsXMPP.protocol.extensions.filetransfer
{
    /// <summary>The file of an SI file-transfer offer (XEP-0096).</summary>
    public class File : Element
    {
        public File() : base("file", "http://jabber.org/protocol/si/profile/file-transfer") { }

        public string Name { get { return GetAttribute("name"); } set { SetAttribute("name", value); } }

        public long Size
        {
            get { long n; return long.TryParse(GetAttribute("size"), out n) ? n : 0; }
            set { SetAttribute("size", value.ToString()); }
        }
    }
}

namespace agsXMPP.protocol.extensions.si
{
    /// <summary>Stream initiation (XEP-0095).</summary>
    public class SI : Element
    {
        public SI() : base("si", "http://jabber.org/protocol/si") { }

        public string Id { get { return GetAttribute("id"); } set { SetAttribute("id", value); } }

        public filetransfer.File File
        {
            get { return SelectSingleElement(typeof(filetransfer.File)) as filetransfer.File; }
            set { ReplaceChild(typeof(filetransfer.File), value); }
        }
    }
}

namespace agsXMPP.protocol.extensions.bytestreams
{
    using agsXMPP.protocol.client;

    /// <summary>SOCKS5 bytestreams query (XEP-0065).</summary>
    public class ByteStream : Element
    {
        public ByteStream() : base("query", "http://jabber.org/protocol/bytestreams") { }

        public string Sid { get { return GetAttribute("sid"); } set { SetAttribute("sid", value); } }

        public StreamHost[] GetStreamHosts() => ChildNodes.OfType<StreamHost>().ToArray();

        public StreamHostUsed StreamHostUsed
        {
            get { return SelectSingleElement(typeof(StreamHostUsed)) as StreamHostUsed; }
            set { ReplaceChild(typeof(StreamHostUsed), value); }
        }
    }

    public class StreamHost : Element
    {
        public StreamHost() : base("streamhost", "http://jabber.org/protocol/bytestreams") { }

        public string Host { get { return GetAttribute("host"); } set { SetAttribute("host", value); } }

        public int Port
        {
            get { int n; return int.TryParse(GetAttribute("port"), out n) ? n : 0; }
            set { SetAttribute("port", value.ToString()); }
        }

        public Jid Jid
        {
            get { string v = GetAttribute("jid"); return v == null ? null : new Jid(v); }
            set { SetAttribute("jid", value?.ToString()); }
        }
    }

    public class StreamHostUsed : Element
    {
        public StreamHostUsed() : base("streamhost-used", "http://jabber.org/protocol/bytestreams") { }

        public StreamHostUsed(Jid jid) : this() { SetAttribute("jid", jid?.ToString()); }
    }

    /// <summary>An IQ carrying a bytestreams query.</summary>
    public class ByteStreamIq : IQ
    {
        public ByteStreamIq(IqType type, Jid to)
        {
            Type = type;
            To = to;
            AddChild(new ByteStream());
        }

        public new ByteStream Query => SelectSingleElement(typeof(ByteStream)) as ByteStream;
    }
}
