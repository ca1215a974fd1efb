/*
 * Defines the signing metadata and the file format that wraps content with it. Encrypt writes a
 * text header of escaped ISignInfo values followed by the source bytes unchanged. Decrypt2,
 * Decrypt and ReadSignInfo each go through ReadHeader, which checks the first line and leaves the
 * stream at the first content byte; they then copy the rest out or turn the header into property
 * values. Header names are the ISignInfo property names, so a property added to ISignInfo is both
 * written and read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DorlaTo.Common.ICore
{
    public enum CryptoVersion
    {
        General,
        AES
    }

    /// <summary>签名信息：加密文件头里记录的机构、用户和资源。</summary>
    public interface ISignInfo
    {
        string OrgPlatformID { get; set; }
        string OrgName { get; set; }
        string ResName { get; set; }
        string ResPlatformID { get; set; }
        string ResVersion { get; set; }
        CryptoVersion CryptoVersion { get; set; }
        string UserAccount { get; set; }
        string UserPlatformID { get; set; }
        string Tag { get; set; }
        string ResMainTyp { get; set; }
        string ObvoRaID { get; set; }
    }

    public interface ICryptoService
    {
        byte[] Decrypt(string fileName, DorlaTo.Common.Crypto.SignInfo3 signInfo);

        void ReadSignInfo(string fileName, DorlaTo.Common.Crypto.SignInfo signInfo);
    }
}

namespace DorlaTo.Common.Crypto
{
    using DorlaTo.Common.ICore;

    public class SignInfo : ISignInfo
    {
        public string OrgPlatformID { get; set; }
        public string OrgName { get; set; }
        public string ResName { get; set; }
        public string ResPlatformID { get; set; }
        public string ResVersion { get; set; }
        public CryptoVersion CryptoVersion { get; set; }
        public string UserAccount { get; set; }
        public string UserPlatformID { get; set; }
        public string Tag { get; set; }
        public string ResMainTyp { get; set; }
        public string ObvoRaID { get; set; }
    }

    /// <summary>读取整个文件内容时用的签名信息。</summary>
    public class SignInfo3 : SignInfo
    {
    }

    /// <summary>
    /// 加密文件的格式（本仓库自定，最简单的可往返格式，不保密）：
    /// 第一行 "DorlaTo-Crypto 1"，其后每行 "名称: 值"（值经 Uri.EscapeDataString 转义）记录签名信息，
    /// 一个空行之后是原文件的内容，原样保存。
    /// </summary>
    public class CryptoService : ICryptoService
    {
        /// <summary>
        /// The first line must equal this string exactly; a '\r' before the newline would fail the
        /// check.
        /// </summary>
        const string Magic = "DorlaTo-Crypto 1";

        public void Encrypt(string srcFileName, string destFileName, SignInfo signInfo)
        {
            var header = new StringBuilder();
            header.Append(Magic).Append('\n');
            // Enumerates the interface's properties, so only ISignInfo members are written even
            // for a subclass; null values are skipped and stay unset when read back.
            foreach (var p in typeof(ISignInfo).GetProperties())
            {
                object v = p.GetValue(signInfo, null);
                // Escaping keeps values free of newlines and of ": ", e.g. ResName "a b" is
                // written as "ResName: a%20b"; the enum is written by name, such as "General".
                if (v != null) header.Append(p.Name).Append(": ").Append(Uri.EscapeDataString(v.ToString())).Append('\n');
            }
            // The empty line ends the header.
            header.Append('\n');
            using (var dest = new FileStream(destFileName, FileMode.Create, FileAccess.Write))
            using (var src = new FileStream(srcFileName, FileMode.Open, FileAccess.Read))
            {
                byte[] h = Encoding.UTF8.GetBytes(header.ToString());
                dest.Write(h, 0, h.Length);
                // Content bytes follow the header unchanged.
                src.CopyTo(dest);
            }
        }

        /// <summary>去掉文件头，把内容写到 destFileName。</summary>
        public void Decrypt2(string srcFileName, string destFileName, ISignInfo[] signInfos)
        {
            using (var src = new FileStream(srcFileName, FileMode.Open, FileAccess.Read))
            {
                // ReadHeader leaves the stream just past the blank line, so only the content is
                // copied.
                ReadHeader(src, srcFileName);
                using (var dest = new FileStream(destFileName, FileMode.Create, FileAccess.Write))
                    src.CopyTo(dest);
            }
        }

        /// <summary>
        /// Loads the whole content into memory, so the file must fit in it.
        /// </summary>
        public byte[] Decrypt(string fileName, SignInfo3 signInfo)
        {
            using (var src = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                ReadHeader(src, fileName);
                var ms = new MemoryStream();
                src.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Names missing from the header leave the matching property unchanged; CryptoVersion is
        /// parsed by name, and an unknown name makes Enum.Parse throw.
        /// </summary>
        public void ReadSignInfo(string fileName, SignInfo signInfo)
        {
            Dictionary<string, string> values;
            using (var src = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                values = ReadHeader(src, fileName);
            foreach (var p in typeof(ISignInfo).GetProperties())
            {
                string v;
                if (!values.TryGetValue(p.Name, out v)) continue;
                if (p.PropertyType == typeof(CryptoVersion))
                    p.SetValue(signInfo, Enum.Parse(typeof(CryptoVersion), v), null);
                else
                    p.SetValue(signInfo, v, null);
            }
        }

        /// <summary>读文件头，流停在内容的第一个字节。</summary>
        static Dictionary<string, string> ReadHeader(Stream src, string fileName)
        {
            // Later lines with the same name overwrite earlier ones.
            var values = new Dictionary<string, string>();
            bool first = true;
            while (true)
            {
                string line = ReadLine(src);
                // End of stream before the blank line, an over-long line, or a wrong first line
                // all throw InvalidDataException, which ImportFromFile turns into a null result.
                if (line == null || (first && line != Magic))
                    throw new InvalidDataException("不是加密文件：" + fileName);
                first = false;
                // Skips the magic line; any later line equal to it is skipped as well.
                if (line == Magic) continue;
                if (line.Length == 0) return values;
                int i = line.IndexOf(": ", StringComparison.Ordinal);
                // Lines without ": " after at least one character are ignored.
                if (i > 0) values[line.Substring(0, i)] = Uri.UnescapeDataString(line.Substring(i + 2));
            }
        }

        /// <summary>
        /// Collects bytes up to '\n' and decodes them as UTF-8 at once, so multi-byte characters
        /// stay whole; the '\n' is consumed and a '\r' is kept.
        /// </summary>
        static string ReadLine(Stream src)
        {
            var bytes = new List<byte>();
            int b;
            while ((b = src.ReadByte()) != -1 && b != '\n')
            {
                bytes.Add((byte)b);
                // More than 65536 bytes without a newline is treated as not a header.
                if (bytes.Count > 65536) return null;
            }
            // Returns null at end of stream only when nothing was read; a final line without '\n'
            // is still returned.
            if (b == -1 && bytes.Count == 0) return null;
            return Encoding.UTF8.GetString(bytes.ToArray());
        }
    }
}
