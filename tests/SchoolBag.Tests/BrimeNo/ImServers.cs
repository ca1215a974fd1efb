/*
 * Starts a prosody XMPP server and a server replacement that delivers IM to it, each lazily on the
 * first read of its property. After that, later reads return the cached port or URL. Prosody gets
 * a configuration written into a temporary directory. It also gets internal_plain account files
 * for the notification sender and the catalogue's users, written before the process starts. School
 * sets SCHOOLBAG_IM_PORT from Prosody before launching SchoolBagServer.exe under mono, so reading
 * School starts both.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace SchoolBag.Tests
{
    /// <summary>
    /// For 008: prosody (XMPP, Debian's) on a free loopback port with a generated configuration
    /// (plain auth without TLS, internal_plain accounts written into its data directory), and a
    /// server replacement whose IM delivery (SCHOOLBAG_IM_PORT) points at that prosody.
    /// </summary>
    public static class ImServers
    {
        public const string Domain = "127.0.0.1";
        /// <summary>
        /// Guards both lazy starts. Monitor locks are reentrant, so School reading Prosody while
        /// holding this lock does not deadlock.
        /// </summary>
        static readonly object sync = new object();
        /// <summary>
        /// Zero means not yet started. Each is assigned only after Servers.Start returns.
        /// </summary>
        static int prosodyPort, schoolPort;
        /// <summary>
        /// Accounts directory inside prosody's data path; null until Prosody first runs.
        /// </summary>
        static string accounts;

        public static int Prosody
        {
            get
            {
                lock (sync)
                {
                    if (prosodyPort == 0)
                    {
                        string dir = Servers.TempDir();
                        int port = Servers.FreePort();
                        accounts = Path.Combine(dir, "data", Domain.Replace(".", "%2e"), "accounts");
                        Directory.CreateDirectory(accounts);
                        File.WriteAllText(Path.Combine(dir, "prosody.cfg.lua"), string.Join("\n",
                            "pidfile = \"" + dir + "/prosody.pid\"",
                            "data_path = \"" + dir + "/data\"",
                            "certificates = \"" + dir + "\"",
                            "run_as_root = true",
                            "interfaces = { \"127.0.0.1\" }",
                            "c2s_ports = { " + port + " }",
                            "c2s_require_encryption = false",
                            "allow_unencrypted_plain_auth = true",
                            "authentication = \"internal_plain\"",
                            "storage = \"internal\"",
                            "modules_enabled = { \"roster\", \"saslauth\", \"disco\" }",
                            "modules_disabled = { \"s2s\", \"tls\" }",
                            "log = { { levels = { min = \"warn\" }, to = \"console\" } }",
                            "VirtualHost \"" + Domain + "\"", ""));
                        // The server replacement's notification sender and the program's users (007's
                        // catalogue), with the passwords of its catalogue.
                        JObject im = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.brimeno.json")))["brimeno"];
                        // accounts is already set at this point, so Account does not re-enter the
                        // Prosody getter.
                        Account((string)im["notifysender"]["user"], (string)im["notifysender"]["password"]);
                        foreach (JToken u in JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalog.007.json")))["lbox"]["users"])
                            Account((string)u["user_id"], (string)u["password"]);
                        Servers.Start("prosody", "--config \"" + dir + "/prosody.cfg.lua\" -F", port);
                        prosodyPort = port;
                    }
                    return prosodyPort;
                }
            }
        }

        /// <summary>Creates (or resets) an XMPP account.</summary>
        public static void Account(string user, string password)
        {
            // Reading Prosody creates the accounts directory and starts prosody if Account is
            // called before anything else.
            if (accounts == null) { int started = Prosody; }
            // Overwriting an existing file is how an account gets reset.
            File.WriteAllText(Path.Combine(accounts, user + ".dat"),
                "return {\n\t[\"password\"] = \"" + password + "\";\n};\n");
        }

        /// <summary>A server replacement delivering IM to this prosody; its base URL ending in "/".</summary>
        public static string School
        {
            get
            {
                lock (sync)
                {
                    if (schoolPort == 0)
                    {
                        // Set before launching so the child process inherits it. Reading Prosody
                        // here also starts the XMPP server first if needed.
                        Environment.SetEnvironmentVariable("SCHOOLBAG_IM_PORT", Prosody.ToString());
                        int port = Servers.FreePort();
                        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SchoolBagServer.exe");
                        Servers.Start("mono", "\"" + exe + "\" " + port, port);
                        schoolPort = port;
                    }
                    return "http://127.0.0.1:" + schoolPort + "/";
                }
            }
        }
    }
}
