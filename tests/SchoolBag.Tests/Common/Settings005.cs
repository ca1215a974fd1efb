using System;
using System.Configuration;
using System.Reflection;
using System.Text.RegularExpressions;
using Amazon.S3;
using Amazon.S3.Model;
using SchoolBag.Common;

namespace SchoolBag.Tests.CommonTests
{
    /// <summary>
    /// Points the settings of app.config (server replacement at 127.0.0.1:8090, moto_server at
    /// 127.0.0.1:5055; OOS_* go to moto_server) at the servers this run started, and makes the
    /// bucket. Call it before using GlobalDataCache, S3Uploader or MyAppCache.
    /// </summary>
    public static class Settings005
    {
        static bool done;

        public static void Apply()
        {
            lock (typeof(Settings005))
            {
                if (done) return;
                string school = Servers.School, moto = Servers.Moto;
                Save(settings =>
                {
                    foreach (KeyValueConfigurationElement e in settings)
                        e.Value = Regex.Replace(e.Value, @"http://127\.0\.0\.1:\d+", (e.Key.StartsWith("OOS_") ? moto : school).TrimEnd('/'));
                    settings["OOS_ServiceURL"].Value = S3Uploader.Encrypt(moto);
                });
                // GlobalDataCache reads its settings once, when first touched (Mono may do that as
                // soon as a method naming it is compiled, before this ran): it gets them again.
                var now = ConfigurationManager.AppSettings;
                GlobalDataCache.Service = now["802"];
                GlobalDataCache.UserService = now["820"];
                GlobalDataCache.MessageService = now["950"];
                GlobalDataCache.AppService = now["982"];
                GlobalDataCache.AppCenterService = now["1006"];
                GlobalDataCache.NoticeService = now["1042"];
                GlobalDataCache.CollectService = now["1072"];
                try { Client().PutBucket(new PutBucketRequest { BucketName = "lbox" }); }
                catch (AmazonS3Exception) { }   // made by another test already
                done = true;
            }
        }

        /// <summary>Changes settings in the configuration file and makes the next read see them.</summary>
        public static void Save(Action<KeyValueConfigurationCollection> change)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            change(config.AppSettings.Settings);
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
            // Mono's RefreshSection does nothing; dropping its loaded configuration makes the
            // next read load the saved file.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
        }

        /// <summary>An S3 client on this run's moto_server.</summary>
        public static AmazonS3Client Client()
        {
            return new AmazonS3Client("testing", "testing", new AmazonS3Config { ServiceURL = Servers.Moto, ForcePathStyle = true });
        }
    }
}
