/*
 * Follows a bookshelf resource from its listing to its start file. The test logs in to get a
 * ticket and lists p203's resources. For each resource it downloads the attachment with
 * NewDownload and unzips it with ZipDemo. It then reads StartFile.xml to find the file that should
 * contain the resource's title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using DownAndUpload;
using Newtonsoft.Json.Linq;
using SchoolbagControl.Common;
using SchoolbagControl.Model.ServiceData;
using SchoolbagControl.ViewModel;
using Xunit;

namespace SchoolBag.Tests.SchoolbagControlTests
{
    /// <summary>The bookshelf's resources as AppResService lists them and BookUserViewModel opens them.</summary>
    public class BookShelfTests
    {
        [Fact]
        public void ListedResources_DownloadAndUnzipToTheFileStartFileXmlNames()
        {
            // HttpUtils logs through CommonHelp.Log, which touches WPF: a plain client sends the same GETs.
            var wc = new WebClient { Encoding = Encoding.UTF8 };
            string login = wc.DownloadString(Servers.School + "appRequest/?serviceId=auth_login&param=" +
                Uri.EscapeDataString("{\"headers\":{\"Ticket\":\"\",\"paramters\":{\"symbol\":\"student01\",\"pwd\":\"123456\"}}}"));
            // The ticket sits at body.content.ticket of the login reply and is passed on the list
            // request below.
            string ticket = (string)JObject.Parse(login)["body"]["content"]["ticket"];
            // As AppResService.MoreRes asks the app's list (p203's Pro_link_address) and reads it.
            string json = wc.DownloadString(Servers.School + "res/p203?ticket=" + ticket + "&rows=10&lastID=");
            var list = new JavaScriptSerializer().Deserialize<List<AppResourceInfo>>(json);
            Assert.Equal(4, list.Count);
            foreach (AppResourceInfo res in list)
            {
                // As BookUserViewModel.HttpDownLode, down_DownloadCompleted and ZipComp do.
                string unZipPath = Path.Combine(Servers.TempDir(), res.ID) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(unZipPath);
                string exePath = unZipPath + Path.GetFileName(res.Attach);
                NewDownload.DownloadCompletedEventArgs done = null;
                var finished = new ManualResetEvent(false);
                var dc = new NewDownload();
                dc.DownloadCompleted += (s, e) => { done = e; finished.Set(); };
                // The third argument is the file path plus ~1111, the same shape of parameter that
                // NewDownload_RecordsStateInSysSetIni expects back as the completion's Param.
                dc.Download(exePath, res.Attach, exePath + "~1111");
                // The completion handler runs on another thread, so the test waits on the event
                // for up to 30 seconds before reading done.
                Assert.True(finished.WaitOne(30000));
                Assert.Null(done.Error);

                BookUserViewModel.DataP p = new ZipDemo().ExtractZip(exePath, unZipPath, "", "", new BookUserViewModel.DataP { outpath = unZipPath });
                Assert.False(string.IsNullOrEmpty(p.RootDic));
                // RootDic is the folder inside the archive, and the ExeXml/path text of
                // StartFile.xml names the start file relative to it.
                string exe = XMLHelp.GetXmlNodeByXpath(Path.Combine(unZipPath, p.RootDic, "StartFile.xml"), "ExeXml/path").InnerText.Trim();
                Assert.Contains(res.Title, File.ReadAllText(Path.Combine(unZipPath, p.RootDic, exe)));
            }
        }
    }
}
