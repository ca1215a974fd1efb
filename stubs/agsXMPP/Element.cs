// Stand-in for agsXMPP (the XMPP client library 008 uses, not served here): its small XML tree.
// An Element is a tag with a namespace, attributes, text and child elements. Elements read from
// the stream are built by ElementFactory as the typed class registered for their tag and namespace
// (Message, IQ, Version, ...), so callers can test them with GetType()/HasTag(Type).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace agsXMPP.Xml.Dom
{
    public class Element
    {
        public string TagName;
        public string Namespace;
        public string Value = "";
        readonly List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();
        public readonly List<Element> ChildNodes = new List<Element>();

        public Element() { }

        public Element(string tagName, string ns = null)
        {
            TagName = tagName;
            Namespace = ns;
        }

        public string GetAttribute(string name)
        {
            foreach (var a in attributes)
                if (a.Key == name) return a.Value;
            return null;
        }

        public void SetAttribute(string name, string value)
        {
            attributes.RemoveAll(a => a.Key == name);
            if (value != null) attributes.Add(new KeyValuePair<string, string>(name, value));
        }

        public Element SelectSingleElement(string tagName) => ChildNodes.FirstOrDefault(e => e.TagName == tagName);

        public Element SelectSingleElement(Type type) => ChildNodes.FirstOrDefault(e => e.GetType() == type);

        public bool HasTag(Type type) => SelectSingleElement(type) != null;

        public string GetTag(string tagName) => SelectSingleElement(tagName)?.Value;

        /// <summary>Sets the text of the child tag, adding it when missing; null removes it.</summary>
        public void SetTag(string tagName, string value)
        {
            Element e = SelectSingleElement(tagName);
            if (value == null) { if (e != null) ChildNodes.Remove(e); return; }
            if (e == null) AddChild(e = new Element(tagName, Namespace));
            e.Value = value;
        }

        public void AddChild(Element e) => ChildNodes.Add(e);

        /// <summary>Replaces the child of the given type (or adds it).</summary>
        protected void ReplaceChild(Type type, Element e)
        {
            Element old = SelectSingleElement(type);
            if (old != null) ChildNodes.Remove(old);
            if (e != null) AddChild(e);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb, null);
            return sb.ToString();
        }

        void Write(StringBuilder sb, string parentNs)
        {
            sb.Append('<').Append(TagName);
            if (!string.IsNullOrEmpty(Namespace) && Namespace != parentNs)
                sb.Append(" xmlns='").Append(SecurityElement.Escape(Namespace)).Append('\'');
            foreach (var a in attributes)
                sb.Append(' ').Append(a.Key).Append("='").Append(SecurityElement.Escape(a.Value)).Append('\'');
            if (ChildNodes.Count == 0 && string.IsNullOrEmpty(Value)) { sb.Append("/>"); return; }
            sb.Append('>').Append(SecurityElement.Escape(Value ?? ""));
            foreach (Element c in ChildNodes) c.Write(sb, string.IsNullOrEmpty(Namespace) ? parentNs : Namespace);
            sb.Append("</").Append(TagName).Append('>');
        }
    }

    /// <summary>Builds typed elements from parsed XML, by (namespace, tag).</summary>
    public static class ElementFactory
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static void Register(string ns, string tagName, Type type) => types[ns + " " + tagName] = type;

        static ElementFactory()
        {
            Register("jabber:client", "message", typeof(protocol.client.Message));
            Register("jabber:client", "presence", typeof(protocol.client.Presence));
            Register("jabber:client", "iq", typeof(protocol.client.IQ));
            Register("jabber:iq:version", "query", typeof(protocol.iq.version.Version));
            Register("http://jabber.org/protocol/si", "si", typeof(protocol.extensions.si.SI));
            Register("http://jabber.org/protocol/si/profile/file-transfer", "file", typeof(protocol.extensions.filetransfer.File));
            Register("http://jabber.org/protocol/bytestreams", "query", typeof(protocol.extensions.bytestreams.ByteStream));
            Register("http://jabber.org/protocol/bytestreams", "streamhost", typeof(protocol.extensions.bytestreams.StreamHost));
            Register("http://jabber.org/protocol/bytestreams", "streamhost-used", typeof(protocol.extensions.bytestreams.StreamHostUsed));
        }

        public static Element FromXml(XElement x)
        {
            string ns = x.Name.NamespaceName;
            Type t;
            // Only the nine (namespace, tag) pairs registered in the static constructor come back
            // as typed objects, far fewer than agsXMPP's factory registers. Anything else, a disco
            // query for example, arrives as a plain Element, so a type test or
            // SelectSingleElement(Type) on it finds nothing.
            Element e = types.TryGetValue(ns + " " + x.Name.LocalName, out t) ? (Element)Activator.CreateInstance(t) : new Element();
            e.TagName = x.Name.LocalName;
            e.Namespace = ns;
            e.ChildNodes.Clear();
            foreach (XAttribute a in x.Attributes())
            {
                if (a.IsNamespaceDeclaration) continue;
                e.SetAttribute(a.Name.Namespace == XNamespace.Xml ? "xml:" + a.Name.LocalName : a.Name.LocalName, a.Value);
            }
            e.Value = string.Concat(x.Nodes().OfType<XText>().Select(n => n.Value));
            foreach (XElement c in x.Elements()) e.AddChild(FromXml(c));
            return e;
        }
    }
}
