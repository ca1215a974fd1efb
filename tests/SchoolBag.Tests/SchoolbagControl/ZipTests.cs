/*
 * Tests the archive helpers ZipUnHelper, ZipFloClass and CommonHelp on small zips that MakeZip
 * builds with SharpZipLib. Each test works in a new temporary folder and checks the extracted text
 * and nested folders. It also checks that an entry named ../evil.txt never lands beside the output
 * folder, whether the helper throws or skips the entry.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using SchoolbagControl.Common;
using SchoolbagControl.Common.Exc;
using Xunit;

namespace SchoolBag.Tests.SchoolbagControlTests
{
    /// <summary>The zip helpers of 007 (ZipUnHelper, ZipFloClass, CommonHelp).</summary>
    public class ZipTests
    {
        static string MakeZip(string dir, string password, params string[] names)
        {
            string zip = Path.Combine(dir, "in.zip");
            // Each entry holds the UTF-8 text "data of " followed by its name, so a.txt contains
            // data of a.txt. Disposing the stream finishes the archive on disk.
            using (var zs = new ZipOutputStream(File.Create(zip)))
            {
                // Setting Password encrypts the entries put after it.
                if (password != null) zs.Password = password;
                foreach (string name in names)
                {
                    zs.PutNextEntry(new ZipEntry(name));
                    byte[] data = System.Text.Encoding.UTF8.GetBytes("data of " + name);
                    zs.Write(data, 0, data.Length);
                }
            }
            return zip;
        }

        [Fact]
        public void ZipUnHelper_UnZipsFoldersAndRefusesEntriesOutsideTarget()
        {
            string dir = Servers.TempDir();
            string outDir = Path.Combine(dir, "out") + Path.DirectorySeparatorChar;
            new ZipUnHelper().UnZip(MakeZip(dir, null, "a.txt", "sub/b.txt"), outDir);
            Assert.Equal("data of a.txt", File.ReadAllText(Path.Combine(outDir, "a.txt")));
            Assert.Equal("data of sub/b.txt", File.ReadAllText(Path.Combine(outDir, "sub", "b.txt")));

            string evil = MakeZip(dir, null, "../evil.txt");
            // For ../evil.txt, ZipUnHelper is expected to throw IOException instead of skipping
            // the entry, and nothing may be written into dir.
            Assert.Throws<IOException>(() => new ZipUnHelper().UnZip(evil, outDir));
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
        }

        [Fact]
        public void ZipFloClass_UnZip_UsesPasswordAndSkipsEntriesOutsideTarget()
        {
            string dir = Servers.TempDir();
            string outDir = Path.Combine(dir, "out");
            string zip = MakeZip(dir, "pw", "a.txt", "../evil.txt");
            // With the right password UnZip is expected to extract a.txt and return true, while
            // ../evil.txt is passed over without failing the call.
            Assert.True(ZipFloClass.UnZip(zip, outDir, "pw"));
            Assert.Equal("data of a.txt", File.ReadAllText(Path.Combine(outDir, "a.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));

            // A wrong password and a missing archive are both expected to give false rather than
            // an exception.
            Assert.False(ZipFloClass.UnZip(zip, Path.Combine(dir, "out2"), "wrong"));
            Assert.False(ZipFloClass.UnZip(Path.Combine(dir, "missing.zip"), outDir, null));

            // Entries in folders the archive holds no folder entry for.
            Assert.True(ZipFloClass.UnZip(MakeZip(dir, null, "sub/deep/b.txt"), outDir, null));
            Assert.Equal("data of sub/deep/b.txt", File.ReadAllText(Path.Combine(outDir, "sub", "deep", "b.txt")));
        }

        [Fact]
        public void ZipFloClass_unZipFile_ExtractsEveryRootEntryIntoNewFolder()
        {
            string dir = Servers.TempDir();
            string outDir = Path.Combine(dir, "Week1");
            // The result is expected to be the name of the last root entry: 2.png, since the
            // entries are 1.png then 2.png.
            string result = ZipFloClass.unZipFile(MakeZip(dir, null, "1.png", "2.png"), outDir);
            Assert.Equal("data of 1.png", File.ReadAllText(Path.Combine(outDir, "1.png")));
            Assert.Equal("data of 2.png", File.ReadAllText(Path.Combine(outDir, "2.png")));
            Assert.Equal("2.png", result);
        }

        [Fact]
        public void CommonHelp_CompressAndDecompressPackage_RoundTrip()
        {
            string dir = Servers.TempDir();
            string a = Path.Combine(dir, "a.txt"), b = Path.Combine(dir, "b.bin");
            File.WriteAllText(a, "first");
            File.WriteAllBytes(b, new byte[10000]);
            string zip = Path.Combine(dir, "pack.zip");
            // Each call adds one file to pack.zip, which the first call creates.
            CommonHelp.CompressFile(zip, a);
            CommonHelp.CompressFile(zip, b);
            CommonHelp.CompressFile(zip, a);    // the same name replaces its part
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            CommonHelp.DecompressFile(zip, outDir);
            Assert.Equal("first", File.ReadAllText(Path.Combine(outDir, "a.txt")));
            // b.bin is 10000 zero bytes, so only its length is checked, not its content.
            Assert.Equal(10000, new FileInfo(Path.Combine(outDir, "b.bin")).Length);
        }

        [Fact]
        public void CommonHelp_UnZipFile_MakesFoldersAndSkipsEntriesOutsideTarget()
        {
            string dir = Servers.TempDir();
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            // The output folder is created beforehand, but UnZipFile itself has to make the nested
            // sub/deep folders.
            CommonHelp.UnZipFile(MakeZip(dir, null, "a.txt", "sub/deep/b.txt", "../evil.txt"), outDir);
            Assert.Equal("data of a.txt", File.ReadAllText(Path.Combine(outDir, "a.txt")));
            Assert.Equal("data of sub/deep/b.txt", File.ReadAllText(Path.Combine(outDir, "sub", "deep", "b.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "evil.txt")));
        }
    }
}
