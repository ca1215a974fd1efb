/*
 * Checks the usage-statistics path of UserActionService from start to finish. The test writes the
 * server settings file, records two actions and saves them as one XML file under the base
 * directory's user folder. It then uploads on a background thread and watches the FTP root for the
 * task and marker files. The constructor calls Part2Env.Init before each test, and Part2Env
 * supplies the FTP port, the FTP root and the WaitFor check.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DorlaTo.ICore.IUserAtionRec;
using DorlaTo.ModelService;
using Xunit;

namespace SchoolBag.Tests.ModelService2
{
    /// <summary>Usage statistics: record, save as XML beside the program, upload to the statistics FTP server.</summary>
    public class UserActionTests
    {
        public UserActionTests()
        {
            Part2Env.Init();
        }

        [Fact]
        public void Recorded_actions_are_saved_and_uploaded_to_the_ftp_server()
        {
            // The paths as the service makes them (the test host's base directory has no trailing separator).
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string local = baseDir + "user\\UserActionPath\\";
            string configDir = baseDir + "config\\userdatasvrinf";
            // Removing the save folder first means Assert.Single below counts only the file from
            // this run.
            if (Directory.Exists(local)) Directory.Delete(local, true);
            Directory.CreateDirectory(configDir);
            new XElement("userdatasvrinf", new XElement("host", "127.0.0.1"), new XElement("port", Part2Env.FtpPort))
                .Save(configDir + "\\userdatasvrinf.xml");
            try
            {
                var service = new UserActionService();
                service.AddUserAction("openBook", DateTime.Now, "Click", new ValueKeyPair { ValueKey = "book", ValueData = "数学" });
                service.AddUserActionTime("exit");

                service.SaveLocalFile();

                string file = Assert.Single(Directory.GetFiles(local));
                Assert.StartsWith("u1_" + DateTime.Now.ToString("yyyy-MM-dd") + "_", Path.GetFileName(file));
                var items = XElement.Load(file).Element("UserActionList").Elements("UserActionItem").ToList();
                // Each ActKey is expected as type, underscore, name: Click with openBook gives
                // Click_openBook, and AddUserActionTime is expected to give ClickTime_exit.
                Assert.Equal(new[] { "Click_openBook", "ClickTime_exit" }, items.Select(i => (string)i.Element("ActKey")));
                Assert.Equal("{\"book\":\"数学\"}", (string)items[0].Element("UserActionData"));

                // UploadLocalFile waits a minute after each file; the upload itself runs at once.
                new Thread(service.UploadLocalFile) { IsBackground = true }.Start();

                string day = DateTime.Now.ToString("yyyy-MM-dd"), name = Path.GetFileName(file);
                string task = Path.Combine(Part2Env.FtpRoot, "Stat", "Task", "STUDENT", day, name);
                string marker = Path.Combine(Part2Env.FtpRoot, "Stat", "Name", "STUDENT", day, name);
                // The check passes only when the marker under Stat/Name exists and the local file
                // is gone. That means the upload has finished and removed the local copy before
                // the task file is read below.
                Assert.True(Part2Env.WaitFor(() => File.Exists(marker) && !File.Exists(file)));
                Assert.Equal("Click_openBook", XElement.Load(task).Element("UserActionList").Elements("UserActionItem").Select(i => (string)i.Element("ActKey")).First());
            }
            finally
            {
                Directory.Delete(configDir, true);
                if (Directory.Exists(local)) Directory.Delete(local, true);
            }
        }
    }
}
