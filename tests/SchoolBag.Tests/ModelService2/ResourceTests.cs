/*
 * Tests resources and bookmarks attached to a book item, and the downloads of ResourceHelper.
 * Files are copied in as resources, then found and cleaned per book. Bookmarks are found and
 * cleaned per book id, leaving other ids alone. A library resource comes over the Part2Env FTP
 * server and web resources come over a local Python HTTP server. Downloads report through
 * DownloadCompleted, so the test collects the event arguments under a lock and polls with
 * Part2Env.WaitFor until the expected count is reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DorlaTo.DataAccess;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel;
using DorlaTo.ModelService.ResAction;
using DorlaTo.ModelService.Service;
using DorlaTo.ModelService.ServiceEventArgs;
using Xunit;

namespace SchoolBag.Tests.ModelService2
{
    /// <summary>Resources and bookmarks of a book; downloads from the resource library (FTP) and the web (HTTP).</summary>
    public class ResourceTests
    {
        /// <summary>
        /// A bare window owner for the download calls, with a zero handle.
        /// </summary>
        class Owner : IWin32Window
        {
            public IntPtr Handle => IntPtr.Zero;
        }

        public ResourceTests()
        {
            Part2Env.Init();
        }

        [Fact]
        public void Resources_and_bookmarks_of_a_book_are_created_found_and_cleaned()
        {
            var book = CommityService.Instance.CreatNewExcResource();
            string a = Path.Combine(Part2Env.Root, "a.MP3"), b = Path.Combine(Part2Env.Root, "b.txt");
            File.WriteAllText(a, "aaa");
            File.WriteAllText(b, "bb");
            var added = new List<ResourceEventArgs>();

            // CreateResources copies each file in and calls the callback once per file. The MP3
            // extension becomes the lower-case type mp3, and size is the byte count, 3 for "aaa".
            var created = new ResourceService().CreateResources(new[] { a, b }, new ResourceParam { BookModel = book, X = 5, Y = 6, IsHotzone = 1 }, (s, e) => added.Add(e));

            Assert.Equal(2, added.Count);
            Assert.Equal("mp3", created[0].res.res_type);
            Assert.Equal(3, created[0].res.size);
            Assert.Equal("aaa", File.ReadAllText(created[0].GetFullFileName()));
            var action = new ResourceAction();
            Assert.Equal(2, action.FindResources(book.commidity.id).Count());

            // CleanResource removes every resource found for the book id.
            action.CleanResource(book.commidity.id);
            Assert.Empty(action.FindResources(book.commidity.id));

            var marks = DaoFactory.CreateBookmarkDao(RepositoryType.JSON);
            // Two bookmarks belong to the book and one to "other", so cleaning can be shown to
            // remove only the book's.
            marks.AddBookmark(new book_mark { id = Guid.NewGuid().ToString("N"), commdity_id = book.commidity.id, page_index = 1 });
            marks.AddBookmark(new book_mark { id = Guid.NewGuid().ToString("N"), commdity_id = book.commidity.id, page_index = 3 });
            marks.AddBookmark(new book_mark { id = Guid.NewGuid().ToString("N"), commdity_id = "other", page_index = 1 });
            var bookmarks = new BookmarkAction();
            Assert.Equal(2, bookmarks.FindBookmark(book.commidity.id).Count());

            bookmarks.CleanBookmark(book.commidity.id);
            Assert.Empty(bookmarks.FindBookmark(book.commidity.id));
            Assert.Single(bookmarks.FindBookmark("other"));
            CommityService.Instance.DeletCommity(book);
        }

        [Fact]
        public void Library_resource_downloads_over_ftp_and_web_resource_over_http()
        {
            var helper = new ResourceHelper();
            var done = new List<DownloadCompletedArg>();
            helper.DownloadCompleted += (s, e) => { lock (done) done.Add(e); };

            // A UCSearch download goes to the FTP library, and the content asserted is what
            // Part2Env wrote to library/poem.txt. The x argument of 10 comes back as vo.x.
            helper.DownloadResource(new Owner(), new ResourceDownloadInfo
            {
                type = ResourceSearchType.UCSearch,
                vo = new ResourceSearchVo { resource_id = "res-poem", title = "静夜思朗读", format_name = "txt" }
            }, 10, 20);

            Assert.True(Part2Env.WaitFor(() => { lock (done) return done.Count == 1; }));
            // This download is tagged public, and its saved file keeps the .txt extension taken
            // from format_name.
            var ftp = done[0].param;
            Assert.Equal("public", ftp.downloadType);
            Assert.Equal(".txt", Path.GetExtension(ftp.filename));
            Assert.Equal("床前明月光", File.ReadAllText(ftp.filename));
            Assert.Equal(10, ftp.vo.x);

            string web = Servers.TempDir();
            File.WriteAllText(Path.Combine(web, "clip.mp4"), "video bytes");
            int port = Servers.FreePort();
            // A Python HTTP server on a fresh port serves the web folder for the net downloads.
            Servers.Start("/usr/bin/python3", string.Format("-m http.server {0} --bind 127.0.0.1 --directory \"{1}\"", port, web), port);

            helper.DownloadNetResource(new Owner(), new ResourceDownloadInfo
            {
                vo = new ResourceSearchVo { title = "月亮", DownLoadUrl = "http://127.0.0.1:" + port + "/clip.mp4" }
            }, 0, 0);

            Assert.True(Part2Env.WaitFor(() => { lock (done) return done.Count == 2; }));
            var http = done[1].param;
            // Net downloads are tagged netresource, and their type is the URL's extension without
            // the dot: mp4.
            Assert.Equal("netresource", http.downloadType);
            Assert.Equal("mp4", http.vo.resType);
            Assert.Equal("video bytes", File.ReadAllText(http.filename));

            // A player page whose media address is its first query parameter: that address is
            // downloaded, its case kept.
            File.WriteAllText(Path.Combine(web, "Moon.mp4"), "moon bytes");
            helper.DownloadNetResource(new Owner(), new ResourceDownloadInfo
            {
                vo = new ResourceSearchVo { title = "月亮", DownLoadUrl = "http://127.0.0.1:" + port + "/player.html?url=http://127.0.0.1:" + port + "/Moon.mp4" }
            }, 0, 0);

            Assert.True(Part2Env.WaitFor(() => { lock (done) return done.Count == 3; }));
            // The third event carries the file fetched from the address in the query parameter,
            // not the player page.
            Assert.Equal("moon bytes", File.ReadAllText(done[2].param.filename));
        }
    }
}
