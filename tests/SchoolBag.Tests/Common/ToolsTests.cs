/*
 * Tests the helpers in Tools: AES encryption with a key string, MD5 of a string and of a file, and
 * string width, where a CJK character counts as two.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using SchoolBag.Common;
using Xunit;

namespace SchoolBag.Tests.CommonTests
{
    public class ToolsTests
    {
        [Fact]
        public void AES_RoundTripsAndNeedsTheKey()
        {
            string secret = Tools.AESEncrypt("{\"data\":[\"中文 text\"]}", "MsgKey");
            // Encrypting the same text twice gives different output, yet both results decrypt, so
            // nothing can compare ciphertexts directly.
            Assert.NotEqual(secret, Tools.AESEncrypt("{\"data\":[\"中文 text\"]}", "MsgKey"));
            Assert.Equal("{\"data\":[\"中文 text\"]}", Tools.AESDecrypt(secret, "MsgKey"));
            // ThrowsAny accepts any CryptographicException subtype raised by decrypting with the
            // wrong key.
            Assert.ThrowsAny<CryptographicException>(() => Tools.AESDecrypt(secret, "other"));
        }

        [Fact]
        public void MD5AndWidth()
        {
            // The string hash is upper-case hex, while the file hash on the next lines is
            // lower-case, so callers must not mix them without normalising case.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Tools.GetStrMD5("abc"));
            string file = Path.Combine(Servers.TempDir(), "f.txt");
            File.WriteAllText(file, "abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Tools.GetMD5HashFromFile(file));
            // Hashing still works while another stream holds the file open for reading with
            // FileShare.Read.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Tools.GetMD5HashFromFile(file));
            // Assert.Throws needs the exact type, so a missing file must surface as a plain
            // Exception, not a FileNotFoundException.
            Assert.Throws<Exception>(() => Tools.GetMD5HashFromFile(file + ".missing"));
            Assert.Equal(4, Tools.GetStrLength("ab中"));
            // "ab中" has width 4. The cut at 6 stops before 文 even though 4 + 2 would reach exactly
            // 6.
            Assert.Equal("ab中", Tools.GetStrWithLen("ab中文字", 6));
        }
    }
}
