/*
 * Tests S3Uploader against moto once Settings005.Apply has started the servers and made bucket
 * "lbox". Results are dictionaries with "Success" and "Message"; on success Message is the public
 * URL. Stored bytes are compared through Servers.Stored by key. The multipart test also records
 * progress events, and the async test collects its results from the completion event.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading;
using SchoolBag.Common;
using Xunit;

namespace SchoolBag.Tests.CommonTests
{
    public class S3UploaderTests
    {
        static S3UploaderTests() { Settings005.Apply(); }

        [Fact]
        public void PutObject_StoresFileAndReturnsUrl()
        {
            string file = Servers.TempFile(1000);
            Dictionary<string, object> r = new S3Uploader().PutObject("s3/put.bin", file);
            Assert.Equal(true, r["Success"]);
            Assert.Equal(Servers.Moto + "/lbox/s3/put.bin", r["Message"]);
            // Servers.Stored takes the key inside the bucket, here "s3/put.bin".
            Assert.Equal(File.ReadAllBytes(file), Servers.Stored("s3/put.bin"));
        }

        [Fact]
        public void MultipartUpload_SendsPart_ReportsProgress()
        {
            // One 512 KiB part: S3 storage refuses parts under 5 MiB but the last, so larger files
            // fail here (see the README).
            string file = Servers.TempFile(300000);
            var uploader = new S3Uploader();
            var progress = new List<int>();
            uploader.MultipartUploadProgressChanged += p => progress.Add(p);
            Dictionary<string, object> r = uploader.MultipartUpload("s3/multi.bin", file);
            Assert.Equal(true, r["Success"]);
            // A single part gives exactly two progress reports, 0 before and 100 after, in that
            // order.
            Assert.Equal(new[] { 0, 100 }, progress);
            Assert.Equal(File.ReadAllBytes(file), Servers.Stored("s3/multi.bin"));
        }

        [Fact]
        public void BeginPutObject_RaisesCompletedOnSuccessAndFailure()
        {
            var results = new List<Dictionary<string, object>>();
            // An AutoResetEvent resets itself after each wait, so the same event serves both the
            // success and the failure upload.
            var done = new AutoResetEvent(false);
            var uploader = new S3Uploader();
            // results[0] comes from the first upload and results[1] from the second, since each
            // wait finishes before the next upload starts.
            uploader.BeginPutObjectCompeleted += r => { results.Add(r); done.Set(); };
            string file = Servers.TempFile(2000);
            uploader.BeginPutObject("s3/async.bin", file);
            Assert.True(done.WaitOne(30000));
            Assert.Equal(true, results[0]["Success"]);
            Assert.Equal(Servers.Moto + "/lbox/s3/async.bin", results[0]["Message"]);
            Assert.Equal(File.ReadAllBytes(file), Servers.Stored("s3/async.bin"));

            // An uploader whose bucket does not exist.
            uploader = new S3Uploader();
            // bucketName is a private instance field with no setter, so it is set through
            // reflection. Renaming the field would make GetField return null and break this line.
            typeof(S3Uploader).GetField("bucketName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(uploader, "nosuch");
            uploader.BeginPutObjectCompeleted += r => { results.Add(r); done.Set(); };
            uploader.BeginPutObject("s3/none.bin", file);
            Assert.True(done.WaitOne(30000));
            // A failed upload is reported through the same event with Success false and the error
            // text, not as an exception.
            Assert.Equal(false, results[1]["Success"]);
            Assert.Contains("bucket", ((string)results[1]["Message"]).ToLower());
        }
    }
}
