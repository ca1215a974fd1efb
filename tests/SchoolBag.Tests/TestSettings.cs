using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using SchoolBag.Common;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace SchoolBag.Tests
{
    /// <summary>
    /// Points the settings of app.config at this run's servers before any code reads them (Mono
    /// keeps the settings it has read, and swaps its configuration system on the first use of
    /// System.Web, see below, so they can't be changed later): OOS_* go to moto_server, the rest of the
    /// 127.0.0.1 addresses to the server replacement.
    /// </summary>
    static class TestSettings
    {
        static string File_ => AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

        /// <summary>
        /// The port the setting names, where it is free; else a free one. The runner loads the tests
        /// in more than one application domain: each must use the ports the first one wrote.
        /// </summary>
        public static int Port(string key)
        {
            if (File_ != null && File.Exists(File_))
                foreach (string line in File.ReadAllLines(File_))
                {
                    Match m = Regex.Match(line, "key=\"" + key + "\".*127\\.0\\.0\\.1:(\\d+)");
                    if (m.Success && Servers.IsFree(int.Parse(m.Groups[1].Value))) return int.Parse(m.Groups[1].Value);
                }
            return Servers.FreePort();
        }

        [ModuleInitializer]
        internal static void Init()
        {
            string file = File_;
            if (file == null || !File.Exists(file)) return;
            string moto = "http://127.0.0.1:" + Servers.MotoPort, school = "http://127.0.0.1:" + Servers.SchoolPort;
            string[] lines = File.ReadAllLines(file);
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = Regex.Replace(lines[i], @"http://127\.0\.0\.1:\d+", lines[i].Contains("key=\"OOS_") ? moto : school);
                if (lines[i].Contains("key=\"OOS_ServiceURL\""))
                    lines[i] = Regex.Replace(lines[i], "value=\"[^\"]*\"", "value=\"" + System.Security.SecurityElement.Escape(S3Uploader.Encrypt(moto)) + "\"");
            }
            File.WriteAllLines(file, lines);
            // Mono's HttpUtility looks its encoder up in the web configuration, which swaps the
            // process's configuration system for one that has none of these settings: give it
            // the default encoder first.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            // What was read before this (the runner reads its own settings) is read again from the
            // file: RefreshSection on .NET; Mono's does nothing, so its loaded configuration goes.
            System.Configuration.ConfigurationManager.RefreshSection("appSettings");
            const System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance;
            object system = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", hidden)?.GetValue(null);
            system?.GetType().GetField("cfg", hidden)?.SetValue(system, null);
        }
    }
}
