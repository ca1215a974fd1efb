using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using SchoolbagControl.SBService;
using Xunit;

namespace SchoolBag.Tests.SchoolbagControlTests
{
    /// <summary>The ResourceDic SOAP proxy against a listener that records the request and answers.</summary>
    public class ResourceDicTests
    {
        const string Ns = "http://tempuri.org/";

        /// <summary>Answers each request with the envelope built from its SOAPAction; records the last request.</summary>
        class SoapListener : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            public readonly string Url;
            public string Action, Body;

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
                        Action = ctx.Request.Headers["SOAPAction"];
                        Body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                        string op = Action.Trim('"').Substring(Ns.Length);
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

        [Fact]
        public void SyncAndAsyncOperations_SendDocumentLiteralAndReadTheAnswer()
        {
            using (var server = new SoapListener(op => op == "MsgGetShare"
                ? "<Header><State>1</State><Message>ok</Message></Header><Message><Msg_ShareMessage><AppID>app1</AppID><MessageID>m1</MessageID>" +
                  "<Param>a~u~1~600~800~i~p</Param><SendObj>Li</SendObj><SendTime>2026-01-02T03:04:05</SendTime><Tag>t</Tag></Msg_ShareMessage></Message>"
                : "<Header><State>1</State><Message>sent</Message></Header>"))
            {
                var rd = new ResourceDic { Url = server.Url };
                Msg_ReusltGetShare share = rd.MsgGetShare(new Msg_GetShareRequeest
                {
                    Header = new MsgRequestHeader { Token = "tk", Version = "1.0.0.2" },
                    MsgType = "7", PageIndex = 2, PageSize = 5, Tag = "t",
                });
                Assert.Equal("\"http://tempuri.org/MsgGetShare\"", server.Action);
                Assert.Contains("<MsgGetShare xmlns=\"http://tempuri.org/\"><request><Header><Token>tk</Token>", server.Body);
                Assert.Contains("<PageIndex>2</PageIndex>", server.Body);
                Assert.Equal("1", share.Header.State);
                Assert.Equal("p", share.Message[0].Param.Split('~')[6]);
                Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), share.Message[0].SendTime);

                SendMessageCompletedEventArgs done = null;
                var finished = new ManualResetEvent(false);
                rd.SendMessageCompleted += (s, e) => { done = e; finished.Set(); };
                rd.SendMessageAsync(new MsgRequest_SendMessage
                {
                    Header = new MsgRequestHeader { Token = "tk" }, MsgType = 7,
                    Recipients = new MsgRequest_PersonType { PersonType = new[] { new Msg_PersonType { PID = "u2", PName = "Wang", PIdty = "2" } } },
                });
                Assert.True(finished.WaitOne(30000));
                Assert.Null(done.Error);
                Assert.Equal("sent", done.Result.Header.Message);
                Assert.Contains("<Recipients><PersonType><Msg_PersonType><PID>u2</PID>", server.Body);
            }
        }
    }
}
