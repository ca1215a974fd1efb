/*
 * Tests Net's HTTP helpers against the school server replacement: a plain GET and POST through
 * GetResponse, and both overloads of GetResponseEncryption. Replies are parsed with Json and
 * checked by path. Failures surface as WebException: a listener that never answers makes the call
 * time out, and a missing path is reported with 404 in the message. The last integer argument of
 * each helper is the timeout passed to the request.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SchoolBag.Common;
using Xunit;

namespace SchoolBag.Tests.CommonTests
{
    public class NetTests
    {
        static readonly string school = Servers.School;

        [Fact]
        public void GetResponse_GetAndPost_ReachTheServer()
        {
            // The two-argument form sends a GET; the query string carries the acting user.
            Json classes = new Json(Net.GetResponse(school + "app/common/classList.aspx?actionUserID=s3", 10));
            Assert.Equal("c2", classes.GetValue("classList[0]/id"));
            // The three-argument form sends "{}" as the request body to the same server.
            Json apps = new Json(Net.GetResponse(school + "App.ashx?Action=DoSavejson&ActionTC=GetAppVersionList&AppIdList=app1", "{}", 10));
            Assert.Equal("app1", apps.GetValue("data[0]/appid"));
        }

        [Fact]
        public void GetResponseEncryption_BothForms_ReachTheServer()
        {
            // Parameters go as one query-style string. The unknown id "nosuch" is dropped, so data
            // holds one app.
            Json apps = new Json(Net.GetResponseEncryption(school + "/App.ashx", "Action=DoSavejson&ActionTC=GetAppVersionList&AppIdList=app2,nosuch", 10));
            Assert.Equal("true", apps.GetValue("status"));
            Assert.Single((System.Collections.ArrayList)apps.GetValue("data"));
            Assert.Equal("汉字书写", apps.GetValue("data[0]/appname"));
            // This overload takes two more strings, here "s1" and "0", and returns s1's friend
            // groups.
            Json friends = new Json(Net.GetResponseEncryption(school + "/common/imUserFriendsData.aspx", "s1", "0", 10));
            Assert.Equal("1", friends.GetValue("retVal"));
            Assert.Equal("一年级(1)班", friends.GetValue("data[0]/GroupName"));
            Assert.Equal("t1", friends.GetValue("data[0]/Friends[0]/UserID"));
        }

        [Fact]
        public void SilentServerTimesOut_MissingServiceIs404()
        {
            // Port 0 makes the system choose a free port. The listener accepts connections but
            // never replies, so a request can only wait until its timeout.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
            try
            {
                var ex = Assert.Throws<WebException>(() => Net.GetResponseEncryption(url + "send", "{}", 1));
                // The status is Timeout rather than a connect failure, because the TCP connection
                // itself succeeds.
                Assert.Equal(WebExceptionStatus.Timeout, ex.Status);
                Assert.Throws<WebException>(() => Net.GetResponse(url, 1));
            }
            finally { silent.Stop(); }
            // Runs after the listener is stopped and checks only that the error message carries
            // the 404 status.
            Assert.Contains("404", Assert.Throws<WebException>(() => Net.GetResponse(school + "lbox/nosuch", 10)).Message);
        }
    }
}
