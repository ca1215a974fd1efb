using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using SchoolbagControl.SBService;
using Xunit;

namespace SchoolBag.Tests.SchoolbagControlTests
{
    /// <summary>The ResourceDic SOAP proxy against a listener that records the requests and answers.</summary>
    public class ResourceDicTests
    {
        const string Ns = "http://tempuri.org/";

        /// <summary>Answers each request with the envelope of its operation; keeps (SOAPAction, body) of each.</summary>
        class SoapListener : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public readonly List<string[]> Requests = new List<string[]>();

            public SoapListener(Func<string, string> result)
            {
                int port = Servers.FreePort();
                Url = "http://127.0.0.1:" + port + "/ResourceDic.asmx";
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch { return; }
                        string action = ctx.Request.Headers["SOAPAction"];
                        lock (Requests) Requests.Add(new[] { action, new StreamReader(ctx.Request.InputStream).ReadToEnd() });
                        string op = action.Trim('"').Substring(Ns.Length);
                        byte[] res = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                            "<" + op + "Response xmlns=\"" + Ns + "\"><" + op + "Result>" + result(op) + "</" + op + "Result></" + op + "Response></soap:Body></soap:Envelope>");
                        ctx.Response.ContentType = "text/xml; charset=utf-8";
                        ctx.Response.OutputStream.Write(res, 0, res.Length);
                        ctx.Response.Close();
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose() => listener.Close();
        }

        /// <summary>
        /// Calls the proxy in an application domain of its own: the proxy reads its settings and
        /// the web services configuration, which must not meet the settings other tests rewrite.
        /// </summary>
        public class Client : MarshalByRefObject
        {
            public string[] Run(string url)
            {
                var rd = new ResourceDic { Url = url };
                Msg_ReusltGetShare share = rd.MsgGetShare(new Msg_GetShareRequeest
                {
                    Header = new MsgRequestHeader { Token = "tk", Version = "1.0.0.2" },
                    MsgType = "7", PageIndex = 2, PageSize = 5, Tag = "t",
                });
                SendMessageCompletedEventArgs done = null;
                var finished = new ManualResetEvent(false);
                rd.SendMessageCompleted += (s, e) => { done = e; finished.Set(); };
                rd.SendMessageAsync(new MsgRequest_SendMessage
                {
                    Header = new MsgRequestHeader { Token = "tk" }, MsgType = 7,
                    Recipients = new MsgRequest_PersonType { PersonType = new[] { new Msg_PersonType { PID = "u2", PName = "Wang", PIdty = "2" } } },
                });
                if (!finished.WaitOne(30000)) return null;
                return new[]
                {
                    share.Header.State, share.Message[0].Param.Split('~')[6], share.Message[0].SendTime.Value.ToString("s"),
                    done.Error == null ? null : done.Error.Message, done.Error == null ? done.Result.Header.Message : null,
                };
            }
        }

        [Fact]
        public void SyncAndAsyncOperations_SendDocumentLiteralAndReadTheAnswer()
        {
            using (var server = new SoapListener(op => op == "MsgGetShare"
                ? "<Header><State>1</State><Message>ok</Message></Header><Message><Msg_ShareMessage><AppID>app1</AppID><MessageID>m1</MessageID>" +
                  "<Param>a~u~1~600~800~i~p</Param><SendObj>Li</SendObj><SendTime>2026-01-02T03:04:05</SendTime><Tag>t</Tag></Msg_ShareMessage></Message>"
                : "<Header><State>1</State><Message>sent</Message></Header>"))
            {
                AppDomain domain = AppDomain.CreateDomain("ResourceDic", null, new AppDomainSetup
                {
                    ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                    ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
                });
                string[] r;
                try
                {
                    var client = (Client)domain.CreateInstanceAndUnwrap(typeof(Client).Assembly.FullName, typeof(Client).FullName);
                    r = client.Run(server.Url);
                }
                finally { AppDomain.Unload(domain); }

                Assert.Equal(new[] { "1", "p", "2026-01-02T03:04:05", null, "sent" }, r);
                Assert.Equal(2, server.Requests.Count);
                Assert.Equal("\"http://tempuri.org/MsgGetShare\"", server.Requests[0][0]);
                Assert.Contains("<MsgGetShare xmlns=\"http://tempuri.org/\"><request><Header><Token>tk</Token>", server.Requests[0][1]);
                Assert.Contains("<PageIndex>2</PageIndex>", server.Requests[0][1]);
                Assert.Equal("\"http://tempuri.org/SendMessage\"", server.Requests[1][0]);
                Assert.Contains("<Recipients><PersonType><Msg_PersonType><PID>u2</PID>", server.Requests[1][1]);
            }
        }
    }
}
