using System.Configuration;
using Amazon.S3;
using Amazon.S3.Model;
using SchoolBag.Common;

namespace SchoolBag.Tests.CommonTests
{
    /// <summary>
    /// Points the settings of app.config (server replacement at 127.0.0.1:8090, moto_server at
    /// 127.0.0.1:5055) at the servers this run started, and makes the bucket. Call it before
    /// GlobalDataCache or S3Uploader is first used: GlobalDataCache reads its settings once.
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
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                foreach (KeyValueConfigurationElement e in config.AppSettings.Settings)
                    e.Value = e.Value.Replace("http://127.0.0.1:8090/", school).Replace("http://127.0.0.1:5055", moto);
                config.AppSettings.Settings["OOS_ServiceURL"].Value = S3Uploader.Encrypt(moto);
                config.Save();
                ConfigurationManager.RefreshSection("appSettings");
                try { Client().PutBucket(new PutBucketRequest { BucketName = "lbox" }); }
                catch (AmazonS3Exception) { }   // made by another test already
                done = true;
            }
        }

        /// <summary>An S3 client on this run's moto_server.</summary>
        public static AmazonS3Client Client()
        {
            return new AmazonS3Client("testing", "testing", new AmazonS3Config { ServiceURL = Servers.Moto, ForcePathStyle = true });
        }
    }
}
