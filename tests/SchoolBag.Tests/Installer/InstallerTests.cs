/*
 * Tests the installer's Install and Uninstall in fresh temporary folders. Make gives each
 * installer an InstallContext whose "targetdir" parameter is that folder, ending in "/", so the
 * test can build its own file paths with the same prefix.
 */
using System.Collections;
using System.IO;
using Xunit;

namespace SchoolBag.Tests.InstallerTests
{
    public class InstallerTests
    {
        static SchoolBag.Installer.Installer Make(string targetdir)
        {
            var inst = new SchoolBag.Installer.Installer();
            inst.Context = new System.Configuration.Install.InstallContext();
            // The install steps read this parameter to find where the config files are.
            inst.Context.Parameters["targetdir"] = targetdir;
            return inst;
        }

        [Fact]
        public void Install_RenamesNewConfigOverOldOne()
        {
            string dir = Servers.TempDir() + "/";
            File.WriteAllText(dir + "SchoolbagControl.exe.config", "old");
            File.WriteAllText(dir + "app.config.new", "new");
            // The new config replaces the old SchoolbagControl.exe.config, and app.config.new is
            // gone afterwards.
            Make(dir).Install(new Hashtable());
            Assert.Equal("new", File.ReadAllText(dir + "SchoolbagControl.exe.config"));
            Assert.False(File.Exists(dir + "app.config.new"));
        }

        [Fact]
        public void Install_MissingNewConfig_IsLogged()
        {
            string dir = Servers.TempDir() + "/";
            // With no app.config.new, Install does not throw; the problem is written to
            // LOG/Install.txt instead.
            Make(dir).Install(new Hashtable());
            string log = dir + "LOG/Install.txt";
            Assert.True(File.Exists(log));
            Assert.NotEqual("", File.ReadAllText(log).Trim());
        }

        [Fact]
        public void Uninstall_Runs()
        {
            string dir = Servers.TempDir() + "/";
            Make(dir).Uninstall(new Hashtable());
            // Uninstall in a fresh folder leaves no LOG folder behind.
            Assert.False(Directory.Exists(dir + "LOG"));
        }
    }
}
