// Server replacement: a small HTTP server that stands in for the school platform's services,
// which can't be had here. It listens on 127.0.0.1 at the port given on its command line,
// loads its catalogue (organisations, spaces, apps, classes) from catalog*.json beside it and
// keeps everything else as state built from the calls it gets.
//
// Each area of the platform is a file of this partial class; a handler is a static method
// `object Name(Request r)` marked [Route("/path")] (a path ending in "*" matches by prefix).
// A handler returns a string (text), byte[] (a file), a JToken (JSON) or a Response.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public string Path { get; }
        public RouteAttribute(string path) { Path = path; }
    }

    public class Request
    {
        public string Method;
        public string Path;
        public NameValueCollection Query;
        public NameValueCollection Form = new NameValueCollection();
        public NameValueCollection Headers;
        public byte[] RawBody;
        public string Body;

        /// <summary>A parameter from the query string or, failing that, the form body.</summary>
        public string this[string key] => Query[key] ?? Form[key];
    }

    public class Response
    {
        public int Status = 200;
        public string ContentType = "text/plain; charset=utf-8";
        public byte[] Body = new byte[0];

        public static Response Text(int status, string text) =>
            new Response { Status = status, Body = Encoding.UTF8.GetBytes(text) };
    }

    public static partial class Server
    {
        /// <summary>The catalogue loaded from catalog.json.</summary>
        public static JObject Catalog = new JObject();
        /// <summary>Serialises the handlers: state is plain collections.</summary>
        public static readonly object Sync = new object();
        public static int Port;

        static readonly Dictionary<string, MethodInfo> exact = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        static readonly List<KeyValuePair<string, MethodInfo>> prefixes = new List<KeyValuePair<string, MethodInfo>>();

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("SchoolBagServer listening on http://127.0.0.1:" + Port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port)
        {
            Port = port;
            // catalog.json, then each area's catalog.<area>.json, merged into one catalogue.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "catalog*.json").OrderBy(f => f.Length).ThenBy(f => f))
                Catalog.Merge(JObject.Parse(File.ReadAllText(file, Encoding.UTF8)));
            foreach (MethodInfo m in typeof(Server).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (RouteAttribute a in m.GetCustomAttributes(typeof(RouteAttribute), false))
                {
                    if (a.Path.EndsWith("*")) prefixes.Add(new KeyValuePair<string, MethodInfo>(a.Path.TrimEnd('*'), m));
                    else exact[a.Path] = m;
                }
            prefixes.Sort((x, y) => y.Key.Length.CompareTo(x.Key.Length));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(HttpListenerContext ctx)
        {
            Response res;
            try
            {
                Request req = Read(ctx.Request);
                MethodInfo handler;
                if (!exact.TryGetValue(req.Path, out handler))
                    handler = prefixes.Where(p => req.Path.StartsWith(p.Key, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).FirstOrDefault();
                if (handler == null) res = Response.Text(404, "no such service: " + req.Path);
                else
                {
                    object result;
                    lock (Sync) result = handler.Invoke(null, new object[] { req });
                    res = ToResponse(result);
                }
            }
            catch (Exception ex)
            {
                res = Response.Text(500, (ex is TargetInvocationException ? ex.InnerException : ex).Message);
            }
            try
            {
                ctx.Response.StatusCode = res.Status;
                ctx.Response.ContentType = res.ContentType;
                ctx.Response.ContentLength64 = res.Body.Length;
                ctx.Response.OutputStream.Write(res.Body, 0, res.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        static Request Read(HttpListenerRequest r)
        {
            var req = new Request
            {
                Method = r.HttpMethod,
                // "//" counts as "/", as on the platform's web servers: callers join base URLs
                // ending in "/" with paths starting with "/".
                Path = System.Text.RegularExpressions.Regex.Replace(r.Url.AbsolutePath, "/{2,}", "/"),
                Query = HttpUtility.ParseQueryString(r.Url.Query, Encoding.UTF8),
                Headers = r.Headers,
            };
            using (var ms = new MemoryStream())
            {
                r.InputStream.CopyTo(ms);
                req.RawBody = ms.ToArray();
            }
            req.Body = Encoding.UTF8.GetString(req.RawBody);
            string type = r.ContentType ?? "";
            if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                req.Form = HttpUtility.ParseQueryString(req.Body, Encoding.UTF8);
            return req;
        }

        static Response ToResponse(object result)
        {
            if (result is Response res) return res;
            if (result is byte[] bytes) return new Response { ContentType = "application/octet-stream", Body = bytes };
            if (result is JToken json)
                return new Response { ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json.ToString(Newtonsoft.Json.Formatting.None)) };
            return Response.Text(200, result == null ? "" : result.ToString());
        }
    }
}
