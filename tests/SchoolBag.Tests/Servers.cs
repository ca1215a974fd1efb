using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SchoolBag.Tests
{
    /// <summary>Starts the servers the tests talk to, each on a free loopback port, once per run.</summary>
    public static class Servers
    {
        static readonly object sync = new object();
        // The ports are chosen when the tests load (TestSettings writes them into the settings);
        // the servers start on first use.
        public static readonly int MotoPort = TestSettings.Port("OOS_AmazonUrl"), SchoolPort = TestSettings.Port("820");
        static bool motoStarted, schoolStarted;

        public static bool IsFree(int port)
        {
            try
            {
                var l = new TcpListener(IPAddress.Loopback, port);
                l.Start();
                l.Stop();
                return true;
            }
            catch (SocketException) { return false; }
        }

        /// <summary>A free port, other than those kept for moto_server and the server replacement.</summary>
        public static int FreePort()
        {
            while (true)
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                int port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                if (port != MotoPort && port != SchoolPort) return port;
            }
        }

        /// <summary>Starts a process and waits until it accepts connections on the port.</summary>
        public static Process Start(string file, string args, int port)
        {
            // A watcher ends the server when this test process is gone, however it ends.
            var psi = new ProcessStartInfo("bash", "-c 'eval \"exec $CMD\" & c=$!; while kill -0 $PARENT 2>/dev/null && kill -0 $c 2>/dev/null; do sleep 1; done; kill $c 2>/dev/null'")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["CMD"] = file + " " + args;
            psi.EnvironmentVariables["PARENT"] = Process.GetCurrentProcess().Id.ToString();
            var p = Process.Start(psi);
            p.OutputDataReceived += (s, e) => { };
            p.ErrorDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { p.Kill(); } catch { } };
            for (int i = 0; i < 1200; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return p; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception(file + " did not start on port " + port);
        }

        /// <summary>moto_server (S3 storage) on a free port; returns its endpoint.</summary>
        public static string Moto
        {
            get
            {
                lock (sync)
                {
                    if (!motoStarted)
                    {
                        Start("moto_server", "-H 127.0.0.1 -p " + MotoPort, MotoPort);
                        motoStarted = true;
                    }
                    return "http://127.0.0.1:" + MotoPort;
                }
            }
        }

        /// <summary>The server replacement (stubs/SchoolBagServer) on a free port; returns its base URL ending in "/".</summary>
        public static string School
        {
            get
            {
                lock (sync)
                {
                    if (!schoolStarted)
                    {
                        int port = SchoolPort;
                        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SchoolBagServer.exe");
                        // The second argument is the S3 storage behind the server's file service.
                        Start("mono", "\"" + exe + "\" " + port + " " + Moto, port);
                        schoolStarted = true;
                    }
                    return "http://127.0.0.1:" + SchoolPort + "/";
                }
            }
        }

        /// <summary>A file of size random bytes in a new temporary folder.</summary>
        public static string TempFile(int size)
        {
            string path = Path.Combine(TempDir(), "f.bin");
            var bytes = new byte[size];
            new Random(size).NextBytes(bytes);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>The bytes stored under key in bucket lbox of this run's moto_server.</summary>
        public static byte[] Stored(string key)
        {
            var config = new Amazon.S3.AmazonS3Config { ServiceURL = Moto, ForcePathStyle = true };
            using (var client = new Amazon.S3.AmazonS3Client("testing", "testing", config))
            using (var res = client.GetObject("lbox", key))
            using (var ms = new MemoryStream())
            {
                res.ResponseStream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sbtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
