/*
 * Checks that HtmlCommon.GetHtml decodes a deflate-compressed reply. A one-shot HttpListener on a
 * free local port answers the first request with the JSON compressed by DeflateStream and a
 * Content-Encoding: deflate header. The returned string must equal the original JSON.
 */
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using BrimeNo.Services;
using Xunit;

namespace SchoolBag.Tests.BrimeNo
{
    public class HtmlCommonTests
    {
        [Fact]
        public void GetHtml_unwraps_a_deflate_encoded_body()
        {
            const string json = "{\"code\":\"0\",\"msg\":\"群已创建\"}";
            int port = Servers.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The listener answers on a pool thread while GetHtml blocks on this thread waiting
            // for the reply.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                HttpListenerContext ctx = listener.GetContext();
                var raw = new MemoryStream();
                // leaveOpen keeps raw usable after z is disposed. Disposing z flushes the final
                // compressed block, so raw.Length is read only after the using ends.
                using (var z = new DeflateStream(raw, CompressionMode.Compress, true))
                {
                    byte[] b = Encoding.UTF8.GetBytes(json);
                    z.Write(b, 0, b.Length);
                }
                ctx.Response.AddHeader("Content-Encoding", "deflate");
                ctx.Response.ContentLength64 = raw.Length;
                ctx.Response.OutputStream.Write(raw.ToArray(), 0, (int)raw.Length);
                ctx.Response.Close();
            });
            string body = HtmlCommon.GetHtml("http://127.0.0.1:" + port + "/im/group/create", Encoding.UTF8, "POST", "", Encoding.UTF8.GetBytes("name=a"), null);
            listener.Stop();
            Assert.Equal(json, body);
        }
    }
}
