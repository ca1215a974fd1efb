/*
 * Runs UbookUserLogin against the server replacement. It covers four cases: an online login that
 * stores the user locally and keeps the CAS ticket cookie, a logout that ends the server session,
 * refused logins with their messages, and an offline login against the stored row once the server
 * cannot be reached. The constructor only calls Platform.Start, so each test begins with no user
 * and the disconnected network state. The server-side session is read through Platform.Logined.
 */
using System;
using System.Linq;
using DorlaTo.Common.Global;
using DorlaTo.DataAccess.AdoDotNet;
using DorlaTo.ModelService;
using DorlaTo.Platform.Core.App;
using Xunit;

namespace SchoolBag.Tests.ModelService
{
    public class UbookUserLoginTests
    {
        public UbookUserLoginTests()
        {
            Platform.Start();
        }

        [Fact]
        public void OnlineLoginStoresUserAndCookies_LogoutEndsSession()
        {
            var login = new UbookUserLogin();
            string msg;
            // The password goes in Base64-encoded by Platform.Pwd. The local row instead stores
            // EncropyPassword of the plain text, as asserted below.
            Assert.True(login.AuthenticationUser("student2", Platform.Pwd("pass3"), out msg), msg);

            Assert.Equal("9102", GlobalVariant.Instance.User.id);
            Assert.Equal("张同学", GlobalVariant.Instance.User.name);
            var stored = new UbookUserAdoRespository().GetUsersByCriteria(u => u.id == "9102").Single();
            Assert.Equal("student2", stored.org_account);
            Assert.Equal(login.EncropyPassword("pass3"), stored.password);
            Assert.Equal(1L, stored.auto_login);
            Assert.StartsWith(Platform.Base, WebClient.CasUri.OriginalString);
            // After the online login, the ticket-granting cookie CASTGC is held for CasUri and
            // starts with TGT-.
            Assert.StartsWith("TGT-", WebClient.GetCasCook(WebClient.CasUri, "CASTGC"));
            Assert.True(login.Authentication("student2"));
            Assert.Equal(1, Platform.Logined("student2"));

            // SendLogoOut clears the global user, and auth_logined then reports 0 for the account.
            login.SendLogoOut();
            Assert.Null(GlobalVariant.Instance.User);
            Assert.Equal(0, Platform.Logined("student2"));

            // A second login of the stored user updates its row.
            Assert.True(login.AuthenticationUser("student2", Platform.Pwd("pass3"), out msg), msg);
            Assert.Equal("登陆成功", msg);
            Assert.Single(new UbookUserAdoRespository().GetUsersByCriteria(u => u.id == "9102"));
        }

        [Fact]
        public void RefusedLogins_GiveTheirMessages()
        {
            var login = new UbookUserLogin();
            string msg;
            Assert.False(login.AuthenticationUser("student2", Platform.Pwd("wrong"), out msg));
            Assert.Equal("密码错误，请重新输入", msg);
            Assert.False(login.AuthenticationUser("nobody", Platform.Pwd("x"), out msg));
            Assert.Equal("账号不存在", msg);
            Assert.False(login.AuthenticationUser("frozen1", Platform.Pwd("pass5"), out msg));
            Assert.Equal("用户冻结", msg);

            // Only user types 26 and 27 may log in.
            Assert.False(login.AuthenticationUser("parent1", Platform.Pwd("pass4"), out msg));
            Assert.Equal("不是有效帐号不允许登录", msg);
            // A login refused for its user type leaves no global user and no local row for the
            // refused account's id.
            Assert.Null(GlobalVariant.Instance.User);
            Assert.Empty(new UbookUserAdoRespository().GetUsersByCriteria(u => u.id == "9201"));
        }

        [Fact]
        public void ServerGone_LogsInOfflineAgainstStoredUser()
        {
            var login = new UbookUserLogin();
            string msg;
            // The online login first stores student1 locally, which the offline path later checks
            // against. The global user is then cleared, so the assertions below only see what the
            // offline path sets.
            Assert.True(login.AuthenticationUser("student1", Platform.Pwd("pass2"), out msg), msg);
            GlobalVariant.Instance.User = null;

            // HostUri now points at a fresh port, so Authentication returns false and
            // AuthenticationUser checks the stored row instead.
            MyApp.HostUri = new Uri("http://127.0.0.1:" + Servers.FreePort() + "/ubook/");
            Assert.False(login.Authentication("student1"));
            Assert.False(login.AuthenticationUser("student1", Platform.Pwd("wrong"), out msg));
            // Offline, a wrong password gives this message instead of the online one.
            Assert.Equal("不是有效用户", msg);
            Assert.True(login.AuthenticationUser("student1", Platform.Pwd("pass2"), out msg), msg);
            Assert.Equal("9101", GlobalVariant.Instance.User.id);
            Assert.Equal(26L, GlobalVariant.Instance.User.user_type);
        }
    }
}
