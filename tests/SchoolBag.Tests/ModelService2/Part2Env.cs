using System;
using System.Configuration;
using System.IO;
using System.Threading;
using DorlaTo.Common.Global;
using DorlaTo.ICore.Bus;
using DorlaTo.Model.Database;
using DorlaTo.ModelService;
using DorlaTo.Platform.Core.App;
using Unity;

namespace SchoolBag.Tests.ModelService2
{
    /// <summary>
    /// One environment for the tests of 004 part 2: a program root in a temp folder (local
    /// database, user folders, the control plug-in in bin\), a signed-in user, an FTP server
    /// (Debian's python3-pyftpdlib) holding the resource library, a server replacement that hands
    /// out that FTP server, the business
    /// layer registered as "bus", and an X display (Xvfb) for Application.DoEvents.
    /// </summary>
    public static class Part2Env
    {
        public const string FtpUser = "<ftp-user>", FtpPassword = "<ftp-password>";
        static bool ready;
        static readonly app_user user = new app_user { id = "u1", account = "teacher1", name = "王老师", org_id = "1111", org_name = "实验小学", user_type = 27 };

        public static string Root { get; private set; }
        public static string FtpRoot { get; private set; }
        public static int FtpPort { get; private set; }
        public static string ComidityTemp { get; private set; }

        static Uri hostUri;

        /// <summary>Starts the environment once; every call puts back the program root, user and server, which other tests change.</summary>
        public static void Init()
        {
            lock (typeof(Part2Env))
            {
                if (ready)
                {
                    MyApp.Instance.StartupPath = Root;
                    GlobalVariant.Instance.User = user;
                    MyApp.HostUri = hostUri;
                    return;
                }
                Root = Servers.TempDir();
                // ProjectModelAction builds packages under %TEMP%, which Windows always sets.
                if (Environment.GetEnvironmentVariable("TEMP") == null) Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath());
                MyApp.Instance.StartupPath = Root;
                GlobalVariant.Instance.User = user;

                FtpRoot = Servers.TempDir();
                Directory.CreateDirectory(Path.Combine(FtpRoot, "library"));
                File.WriteAllText(Path.Combine(FtpRoot, "library", "poem.txt"), "床前明月光");
                FtpPort = Servers.FreePort();
                Servers.Start("/usr/bin/python3", string.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -w -d \"{1}\" -u '{2}' -P '{3}'", FtpPort, FtpRoot, FtpUser, FtpPassword), FtpPort);

                int port = Servers.FreePort();
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SchoolBagServer.exe");
                Servers.Start("mono", string.Format("\"{0}\" {1} --ftp '{2}:{3}@127.0.0.1:{4}'", exe, port, FtpUser, FtpPassword, FtpPort), port);
                MyApp.HostUri = hostUri = new Uri("http://127.0.0.1:" + port + "/ubook/");

                ComidityTemp = Path.GetFullPath(ConfigurationManager.AppSettings["comidityTempPath"]);

                Directory.CreateDirectory(Path.Combine(Root, "bin"));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "STUDENT.DorlaTo.CommonCon.dll"), Path.Combine(Root, "bin", "STUDENT.DorlaTo.CommonCon.dll"));
                MyApp.ServiceLocator.GetInstance<IUnityContainer>().RegisterInstance<IBusFacade>("bus", new BusFacade());
                // As a host does at start: the shelf service loads the user's lists.
                DorlaTo.ModelService.Service.CommityService.Instance.ToString();

                StartDisplay();
                ready = true;
            }
        }

        /// <summary>
        /// Xvfb on the first free display (it writes the number it took to its output); DISPLAY is set
        /// for this process. Like the other servers it ends when this process is gone.
        /// </summary>
        static void StartDisplay()
        {
            var psi = new System.Diagnostics.ProcessStartInfo("bash", "-c 'Xvfb -displayfd 1 -nolisten tcp & c=$!; while kill -0 $PARENT 2>/dev/null && kill -0 $c 2>/dev/null; do sleep 1; done; kill $c 2>/dev/null'")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["PARENT"] = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            var p = System.Diagnostics.Process.Start(psi);
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            string display = p.StandardOutput.ReadLine();
            Environment.SetEnvironmentVariable("DISPLAY", ":" + display.Trim());
        }

        /// <summary>Waits until the condition holds (for the background transfers).</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            for (int i = 0; i < seconds * 10; i++)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return condition();
        }
    }
}
