using System;
using Amazon.S3;
using Amazon.S3.Model;
using SchoolBag.Common;

namespace SchoolBag.Tests.CommonTests
{
    /// <summary>
    /// Starts the servers that app.config's settings point at (TestSettings wrote their ports) and
    /// makes the bucket. Call it before using GlobalDataCache, S3Uploader or MyAppCache.
    /// </summary>
    public static class Settings005
    {
        static bool done;

        public static void Apply()
        {
            lock (typeof(Settings005))
            {
                if (done) return;
                string school = Servers.School;   // starts moto_server too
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
