using System;
using System.Collections;
using System.IO;
using System.Text;
using DorlaTo.Common.Global;
using DorlaTo.ModelService;
using DorlaTo.Model.Database;
using DorlaTo.Platform.Core.App;
using RestSharp;

namespace SchoolBag.Tests.ModelService
{
    /// <summary>
    /// Points 004's platform at the server replacement and a fresh temporary program folder, as a
    /// host does before it uses 004.
    /// </summary>
    static class Platform
    {
        public static string Base => Servers.School + "ubook/";

        public static void Start()
        {
            MyApp.HostUri = new Uri(Base);
            MyApp.Instance.StartupPath = Servers.TempDir();
            MyApp.NetworkContext.CurrentNetworkState = NetworkStatFlag.Disconnected_Passport;
            GlobalVariant.Instance.User = null;
            GlobalVariant.Instance.ResPlatformUser = null;
        }

        public static string Pwd(string plain) => Convert.ToBase64String(Encoding.UTF8.GetBytes(plain));

        /// <summary>Logs in online through 004 and takes the platform user with its organisations, as a host does.</summary>
        public static app_user LogIn(string account, string password, long[] orgs)
        {
            string msg;
            if (!new UbookUserLogin().AuthenticationUser(account, Pwd(password), out msg))
                throw new Exception(msg);
            app_user user = GlobalVariant.Instance.User;
            user.Province_org_id = orgs[0];
            user.City_Org_id = orgs[1];
            user.district_Org_id = orgs[2];
            user.School_Org_id = orgs[3];
            GlobalVariant.Instance.ResPlatformUser = user;
            MyApp.NetworkContext.CurrentNetworkState = NetworkStatFlag.Connected_Passport;
            return user;
        }

        /// <summary>Whether the server holds a session for the account (auth_logined).</summary>
        public static int Logined(string account)
        {
            var request = WebRequest.Create("auth_logined", WebRequest.WebRequestType.appRequest, Method.POST);
            request.AddWebParam("sybmol", account);
            return Convert.ToInt32(new WebClient().Execute<Hashtable>(request).Entity["result"]);
        }

        /// <summary>Removes what 004 wrote under the program folder's user\ directory.</summary>
        public static void CleanUserDir(string userId)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "user", userId);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }
}
