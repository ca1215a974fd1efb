/*
 * Tests AppProductService against the platform replacement while logged in as teacher1. The
 * service reads the user's organisations and spaces, imports app packages, lists and deletes them,
 * and builds the user entity. xUnit creates a new instance per test, so Platform.Start and LogIn
 * run before each test and Dispose cleans user 9001's folder after it. For imports, the test
 * writes a zip where ProductAction places downloads before ImportData runs.
 */
using System;
using System.IO;
using System.Linq;
using DorlaTo.Common.Global;
using DorlaTo.ImpEntity;
using DorlaTo.Model;
using DorlaTo.ModelService;
using DorlaTo.Platform.Core.App;
using Ionic.Zip;
using Xunit;

namespace SchoolBag.Tests.ModelService
{
    public class AppProductServiceTests : IDisposable
    {
        public AppProductServiceTests()
        {
            Platform.Start();
            // The organisation IDs of the login. The service's default current organisation
            // checked below is "1".
            Platform.LogIn("teacher1", "pass1", new long[] { 1, 11, 111, 1111 });
        }

        public void Dispose()
        {
            // Clears user 9001's stored spaces and apps so one test's data cannot show up in the
            // next.
            Platform.CleanUserDir("9001");
        }

        [Fact]
        public void SpacesOfTheUsersOrganisations_AreFetchedStoredAndReadBack()
        {
            var service = new AppProductService();

            Organization province = service.UserOrganizationscs.ProvinceOrganization;
            Assert.Equal(new[] { "501" }, province.Spaces.Select(s => s.id));
            Assert.Equal("省资源空间", province.Spaces[0].name);
            // A teacher sees the spaces whose user_type_t is "false"; 503 is for students only.
            Assert.Equal(new[] { "502" }, service.UserOrganizationscs.SchoolOrganization.Spaces.Select(s => s.id));
            // 504 (city) is not issued.
            Assert.Empty(service.UserOrganizationscs.CityOrganization.Spaces);
            Assert.Equal("1", service.CurrentOrganizationId);
            Assert.Equal("501", service.CurrentSpaceId);
            // The cover file named in the space exists on disk; only its first byte is checked.
            byte[] logo = File.ReadAllBytes(province.Spaces[0].coverFileName);
            Assert.Equal(0x89, logo[0]);

            // Offline, the stored spaces are read back.
            MyApp.NetworkContext.CurrentNetworkState = NetworkStatFlag.Disconnected_Passport;
            var offline = new AppProductService();
            Assert.Equal(new[] { "502" }, offline.UserOrganizationscs.SchoolOrganization.Spaces.Select(s => s.id));
        }

        [Fact]
        public void ImportedApps_AreStoredListedAndDeleted()
        {
            var service = new AppProductService();
            service.CurrentOrganizationId = "1111";
            // The school organisation and space chosen here become part of each imported product's
            // ID.
            service.CurrentSpaceId = "502";
            object added = null;
            // AppAdding receives the app built by the import. Its type depends on the product
            // kind.
            service.AppAdding += app => added = app;

            ProductInfsvrData exe = new AppProductSvrManager().getapp_product("7001");
            service.SetProductSvr(exe.result.data);
            // SetProductSvr makes Pro_id from user, organisation, space and platform ID joined by
            // "_": "9001", "1111", "502" and "7001" give "9001_1111_502_7001".
            Assert.Equal("9001_1111_502_7001", exe.result.data.Pro_id);
            var action = new ProductAction { app_product = exe.result.data };
            Directory.CreateDirectory(action.GetProductIDDir());
            using (var zip = new ZipFile())
            {
                zip.AddEntry("startmain.exe", "MZ");
                // The package is saved at DownloadFileName inside the product ID folder, holding
                // only a start executable with two bytes of content.
                zip.Save(action.DownloadFileName);
            }
            service.ImportData(exe);

            var app = Assert.IsType<ExeAppInfomation>(added);
            Assert.Equal("口算练习", app.name);
            Assert.True(File.Exists(app.AppFullFileName));
            Assert.Equal("7001", service.GetLocalapp_product("9001_1111_502_7001").platform_id);

            ProductInfsvrData web = new AppProductSvrManager().getapp_product("7002");
            service.SetProductSvr(web.result.data);
            service.ImportData(web);
            // The second product is a web page app, so the handler now gets a WebPageAppInfomation
            // with width 800.
            var page = Assert.IsType<WebPageAppInfomation>(added);
            Assert.Equal(800, page.Width);

            // A new service lists both imported apps under the one school space; the IDs are
            // sorted because the order is not fixed.
            var apps = new AppProductService().UserOrganizationscs.SchoolOrganization.Spaces.Single().Apps;
            Assert.Equal(new[] { "9001_1111_502_7001", "9001_1111_502_7002" }, apps.Select(a => a.id).OrderBy(x => x));

            service.DeletProduct(service.GetLocalapp_product("9001_1111_502_7001"));
            Assert.Null(service.GetLocalapp_product("9001_1111_502_7001"));
            // Deleting removes both the stored record and the extracted executable.
            Assert.False(File.Exists(app.AppFullFileName));
            // An unknown product ID gives null rather than an exception.
            Assert.Null(new AppProductSvrManager().getapp_product("no-such-product"));
        }

        [Fact]
        public void PackageLeavingTheProductDirectory_IsNotImported()
        {
            var service = new AppProductService();
            service.CurrentOrganizationId = "1111";
            service.CurrentSpaceId = "502";
            ProductInfsvrData data = new AppProductSvrManager().getapp_product("7003");
            service.SetProductSvr(data.result.data);
            var action = new ProductAction { app_product = data.result.data };
            Directory.CreateDirectory(action.GetProductIDDir());
            using (var zip = new ZipFile())
            {
                zip.AddEntry("startmain.dll", "MZ");
                // This entry's path points two levels above the product folder.
                zip.AddEntry("../../escaped.txt", "x");
                zip.Save(action.DownloadFileName);
            }

            // The import fails with InvalidDataException and leaves neither a stored record nor a
            // product folder behind.
            Assert.Throws<InvalidDataException>(() => service.ImportData(data));
            Assert.Null(service.GetLocalapp_product(data.result.data.Pro_id));
            Assert.False(Directory.Exists(action.GetProductDir()));
        }

        [Fact]
        public void UserEntity_CarriesThePlatformSession()
        {
            UserEntity user = new AppProductService().GetUserEntity();

            Assert.Equal("9001", user.id);
            Assert.Equal("teacher1", user.account);
            // 27 is a teacher (26, a student, picks user_type_s in the space list).
            Assert.Equal(UserType.Teacher, user.UserType);
            // The ticket is the JSESSIONID cookie kept for the resource platform address. The
            // NotNull check makes sure both sides are not merely null.
            Assert.Equal(WebClient.GetCasCook(WebClient.ResPlatformUri, "JSESSIONID"), user.UserTicket);
            Assert.NotNull(user.UserTicket);
            Assert.Equal(UserNetworkStatFlag.Connected_Passport, user.NetworkStatFlag);
        }
    }
}
