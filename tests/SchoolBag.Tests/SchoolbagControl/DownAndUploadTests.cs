/*
 * Exercises the DownAndUpload classes against live local servers. Files are written under the
 * server replacement's static/007 route, downloaded through DownloadFile and NewDownload, and
 * compared byte for byte. One upload goes to moto_server through UploadFile. Every transfer
 * reports on another thread, so each test waits on a ManualResetEvent for at most 30 seconds
 * before reading what the handlers captured.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Amazon.S3.Model;
using CloudApplication;
using DownAndUpload;
using Xunit;

namespace SchoolBag.Tests.SchoolbagControlTests
{
    /// <summary>DownAndUpload against the server replacement's file route and moto_server.</summary>
    public class DownAndUploadTests
    {
        /// <summary>Puts a file on the server replacement and returns its address.</summary>
        static string Serve(string name, byte[] data)
        {
            // Writes into the base directory's static/007 folder and returns the matching
            // static/007 path on Servers.School.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "static", "007");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, name), data);
            return Servers.School + "static/007/" + name;
        }

        static byte[] Bytes(int size)
        {
            var b = new byte[size];
            // Seeding Random with size makes the content repeatable for a given size: for example,
            // Bytes(5000) yields the same 5000 bytes on every run.
            new Random(size).NextBytes(b);
            return b;
        }

        [Fact]
        public void FileDownload_ReportsProgressAndCompletion()
        {
            byte[] data = Bytes(300000);
            string url = Serve("update.bin", data);
            string dir = Servers.TempDir() + Path.DirectorySeparatorChar;
            var progress = new List<int>();
            DownloadFile.DownloadCompletedEventArgs done = null;
            var finished = new ManualResetEvent(false);
            var df = new DownloadFile();
            // Progress handlers may run on a thread other than the test's, hence the lock around
            // the shared list. Each event is also expected to carry the URL as FileName.
            df.DownloadProgress += (s, e) => { lock (progress) progress.Add(e.DownloadArge); Assert.Equal(url, e.FileName); };
            df.DownloadCompleted += (s, e) => { done = e; finished.Set(); };
            df.FileDownload(url, dir, "saved.bin", "p");
            Assert.True(finished.WaitOne(30000));
            Assert.Null(done.Error);
            Assert.Equal(url, done.FileName);
            Assert.Equal("p", done.Param);
            // The saved file is at dir plus the name given as the third argument; dir ends with a
            // separator, so plain concatenation gives the full path.
            Assert.Equal(data, File.ReadAllBytes(dir + "saved.bin"));
            Assert.NotEmpty(progress);
        }

        [Fact]
        public void Downloads_ReportMissingFileAsError()
        {
            string url = Servers.School + "static/007/none.bin";
            string dir = Servers.TempDir() + Path.DirectorySeparatorChar;
            DownloadFile.DownloadCompletedEventArgs done = null;
            var finished = new ManualResetEvent(false);
            var df = new DownloadFile();
            df.DownloadCompleted += (s, e) => { done = e; finished.Set(); };
            // Serve never writes none.bin, so the download's completion is expected to carry an
            // error rather than throw.
            df.FileDownload(url, dir, "none.bin", null);
            Assert.True(finished.WaitOne(30000));
            Assert.NotNull(done.Error);

            AsyncCompletedEventArgs httpDone = null;
            // Reset lets the same event serve the second download, the one made through
            // HttpDownloadFileAsync.
            finished.Reset();
            var hd = new DownloadFile();
            hd.DownloadDataCompleted += (s, e) => { httpDone = e; finished.Set(); };
            hd.HttpDownloadFileAsync(url, dir + "none2.bin", null);
            Assert.True(finished.WaitOne(30000));
            Assert.NotNull(httpDone.Error);
        }

        [Fact]
        public void HttpDownloadFileAsync_SenderCarriesAddressAndParam()
        {
            byte[] data = Bytes(200000);
            string url = Serve("homework.zip", data);
            string path = Path.Combine(Servers.TempDir(), "homework.zip");
            object sender = null;
            int last = -1;
            var finished = new ManualResetEvent(false);
            var df = new DownloadFile();
            df.DownloadProgressChanged += (s, e) => last = e.ProgressPercentage;
            df.DownloadDataCompleted += (s, e) => { sender = s; Assert.Null(e.Error); finished.Set(); };
            df.HttpDownloadFileAsync(url, path, "x");
            Assert.True(finished.WaitOne(30000));
            // The sender of DownloadDataCompleted is expected to be the nested MyWebClient, which
            // carries the address and the param passed to HttpDownloadFileAsync.
            var client = Assert.IsType<DownloadFile.MyWebClient>(sender);
            Assert.Equal(url, client.FileName);
            Assert.Equal("x", client.Param);
            // Progress events may still be on their way when the completion arrives, and Mono's
            // WebClient need not report the last percent.
            Assert.True(SpinWait.SpinUntil(() => last > 0, 5000));
            Assert.Equal(data, File.ReadAllBytes(path));
        }

        [Fact]
        public void NewDownload_RecordsStateInSysSetIni()
        {
            string url = Serve("book.zip", Bytes(5000));
            string dir = Servers.TempDir() + Path.DirectorySeparatorChar;
            NewDownload.DownloadCompletedEventArgs done = null;
            var finished = new ManualResetEvent(false);
            var nd = new NewDownload();
            nd.DownloadCompleted += (s, e) => { done = e; finished.Set(); };
            // The folder is new, so before the download the State read is expected to give the
            // empty default.
            Assert.Equal("", NewDownload.ReadString("SysSet", "State", "", dir + "SysSet.ini"));
            nd.Download(dir + "book.zip", url, dir + "book.zip~space1");
            Assert.True(finished.WaitOne(30000));
            Assert.Null(done.Error);
            Assert.Equal(dir + "book.zip~space1", done.Param);
            // After a completed download the State key is expected to hold DOWNORCOM's number, and
            // Save then overwrites it with COMP's number.
            Assert.Equal(((int)DownloadState.DOWNORCOM).ToString(), NewDownload.ReadString("SysSet", "State", "", dir + "SysSet.ini"));
            nd.Save(dir, DownloadState.COMP);
            Assert.Equal(((int)DownloadState.COMP).ToString(), NewDownload.ReadString("SysSet", "State", "", dir + "SysSet.ini"));
        }

        [Fact]
        public void UploadCloudAsync_StoresFileInCloudStorage()
        {
            // CloudApplication's settings file, pointed at this run's moto_server.
            string endpoint = Servers.Moto;
            string cfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration");
            Directory.CreateDirectory(cfg);
            File.WriteAllText(Path.Combine(cfg, "configuration.xml"),
                "<properties><entry key=\"fileAppKey\">testing</entry><entry key=\"fileAppSecret\">testing</entry>" +
                "<entry key=\"bucket\">lbox</entry><entry key=\"domain\">" + endpoint + "</entry>" +
                "<entry key=\"erssurl\">" + endpoint + "/lbox/</entry><entry key=\"timeout\">60</entry></properties>");
            // The bucket named in the settings is created first through CloudUpload's client,
            // because a fresh moto_server has no buckets.
            new CloudUpload().client.PutBucket(new PutBucketRequest { BucketName = "lbox" });

            byte[] data = Bytes(4000);
            string local = Path.Combine(Servers.TempDir(), "answer.doc");
            File.WriteAllBytes(local, data);
            UploadFile.UploadCompletedEventArgs done = null;
            int percent = 0;
            var finished = new ManualResetEvent(false);
            var up = new UploadFile();
            up.UploadProgress += (s, e) => percent = e.UploadArge.ProgressPercentage;
            up.UploadCompleted += (s, e) => { done = e; finished.Set(); };
            // The first argument is the storage key, which Servers.Stored reads back below. The
            // second is the local file, which the completion reports as FileName.
            up.UploadCloudAsync("homework/answer1.doc", local);
            Assert.True(finished.WaitOne(30000));
            Assert.Null(done.Error);
            Assert.Equal(local, done.FileName);
            // The last progress event before completion is expected to report 100 percent.
            Assert.Equal(100, percent);
            Assert.Equal(data, Servers.Stored("homework/answer1.doc"));
        }
    }
}
