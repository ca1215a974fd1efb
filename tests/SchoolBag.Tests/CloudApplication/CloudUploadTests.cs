/*
 * Runs CloudUpload against this run's moto_server. The static constructor writes the settings file
 * and creates bucket "lbox" before any test builds its own CloudUpload. Each test uploads a
 * temporary file, reads the result map's "result" flag and "msg" text, and compares the stored
 * object with the local bytes. On success "msg" is the public URL, which is the endpoint, then
 * "/lbox/", then the key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Amazon.S3.Model;
using CloudApplication;
using Xunit;

namespace SchoolBag.Tests.CloudApplicationTests
{
    public class CloudUploadTests
    {
        /// <summary>
        /// Kept so Download can strip the URL prefix and tests can build the expected URLs.
        /// </summary>
        static readonly string endpoint;

        static CloudUploadTests()
        {
            // The settings file the library reads, pointed at this run's moto_server.
            endpoint = Servers.Moto;
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "configuration.xml"),
                "<properties><entry key=\"fileAppKey\">testing</entry><entry key=\"fileAppSecret\">testing</entry>" +
                "<entry key=\"bucket\">lbox</entry><entry key=\"domain\">" + endpoint + "</entry>" +
                "<entry key=\"erssurl\">" + endpoint + "/lbox/</entry><entry key=\"timeout\">60</entry></properties>");
            // Runs after the settings file is written, so this first CloudUpload already sees the
            // local endpoint and the test credentials.
            new CloudUpload().client.PutBucket(new PutBucketRequest { BucketName = "lbox" });
        }

        /// <summary>The stored bytes behind a public URL (bucket and key are its path).</summary>
        static byte[] Download(string url)
        {
            // Strips everything up to the key. For example, endpoint + "/lbox/a/put.bin" becomes
            // "a/put.bin", which is the name Servers.Stored looks up.
            return Servers.Stored(url.Substring((endpoint + "/lbox/").Length));
        }

        [Fact]
        public void PutObject_StoresFileAndReturnsPublicUrl()
        {
            string file = Servers.TempFile(1000);
            Dictionary<string, object> map = new CloudUpload().putObject("a/put.bin", file);
            Assert.Equal(true, map["result"]);
            Assert.Equal(endpoint + "/lbox/a/put.bin", map["msg"]);
            Assert.Equal(File.ReadAllBytes(file), Download((string)map["msg"]));
        }

        [Fact]
        public void PutObjectAsy_RaisesCompletedWithUrl()
        {
            string file = Servers.TempFile(2000);
            var cu = new CloudUpload();
            string url = null;
            var done = new ManualResetEvent(false);
            // The sender is an AmazonStates whose FileName carries the public URL. The event may
            // fire on another thread, so the event object lets the test wait for it.
            cu.UpLoadFileCompleted += (s, e) => { url = ((AmazonStates)s).FileName; done.Set(); };
            // The call reports "result" true before the upload is done, so the test must wait for
            // the completed event before it checks the stored bytes.
            Assert.Equal(true, cu.putObjectAsy("async.bin", file)["result"]);
            Assert.True(done.WaitOne(30000));
            Assert.Equal(endpoint + "/lbox/async.bin", url);
            Assert.Equal(File.ReadAllBytes(file), Download(url));
        }

        [Fact]
        public void MultipartUpload_StoresSameBytes()
        {
            // 12 MiB plus 7 bytes is not a whole number of MiB, so the upload must end with a
            // short last part.
            string file = Servers.TempFile(12 * 1024 * 1024 + 7);
            var map = new CloudUpload().MultipartUpload("big.bin", file);
            Assert.Equal(true, map["result"]);
            Assert.Equal(File.ReadAllBytes(file), Download((string)map["msg"]));
        }

        [Fact]
        public void PutObject_NoSuchBucket_ReturnsFalseWithMessage()
        {
            // bucketName is static and is shared by every CloudUpload. The finally block puts it
            // back so the later tests in this class still reach "lbox".
            string bucket = CloudUpload.bucketName;
            CloudUpload.bucketName = "no-such-bucket";
            try
            {
                var map = new CloudUpload().putObject("x.bin", Servers.TempFile(10));
                Assert.Equal(false, map["result"]);
                // Only the word "bucket" is required, matched in lower case, so the test does not
                // depend on the exact wording of the service's error.
                Assert.Contains("bucket", ((string)map["msg"]).ToLowerInvariant());
            }
            finally { CloudUpload.bucketName = bucket; }
        }
    }
}
