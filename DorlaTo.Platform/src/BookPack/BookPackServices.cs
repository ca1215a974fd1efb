/*
 * Writes and reads commodity packages. Export gathers the commodity and extension records, the
 * resource list, pages, thumbnails, chapter, cover, encrypted entity and resource files into a
 * fresh temporary directory, zips it with EPubDiscripFileBuilder and wraps the zip with
 * EncryptService. Import reverses this: ImportFromFile strips the header and unzips into a
 * temporary directory described by PubRVariant, and ImportFile rebinds the commodity to the
 * signed-in user, copies its files into the commodity directory, lets ReadResourceCore rebind and
 * copy resources, and keeps a copy of the package. GetCommidity and GetResources return what the
 * last successful ImportFile loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DorlaTo.BookPack.Do;
using DorlaTo.BookPack.Factory;
using DorlaTo.BookPack.Service.Crypt;
using DorlaTo.BookPack.Service.CustmBuild;
using DorlaTo.BookPack.Service.CustmRead;
using DorlaTo.Common.Crypto;
using DorlaTo.Common.Global;
using DorlaTo.ICore.IBookPack;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.TeachModel;
using Ionic.Zip;

namespace DorlaTo.ICore.IBookPack
{
    public interface IBookImport
    {
        /// <summary>
        /// Returns false when the package cannot be decrypted or unzipped; later failures throw.
        /// </summary>
        bool ImportFile(string fileName, object progress);

        object GetCommidity();

        IEnumerable<resource> GetResources();

        object ImportFromFile(string fileName, object progress, bool crypted);
    }
}

namespace DorlaTo.BookPack.Service
{
    /// <summary>商品记录以 XmlSerializer 的格式读写。</summary>
    public class CommidityXml
    {
        /// <summary>
        /// Creates the parent directory and overwrites any existing file.
        /// </summary>
        public void ToXml(commidity commidity, string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (var stream = new FileStream(fileName, FileMode.Create))
                new XmlSerializer(typeof(commidity)).Serialize(stream, commidity);
        }

        /// <summary>
        /// Fills the given instance through commidity.Copy rather than returning a new one; a
        /// missing file makes File.OpenRead throw.
        /// </summary>
        public void FromXml(string fileName, commidity commidity)
        {
            using (var stream = File.OpenRead(fileName))
                commidity.Copy((commidity)new XmlSerializer(typeof(commidity)).Deserialize(stream));
        }
    }

    internal static class PackDirs
    {
        public static string NewTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ubook", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Recursive copy that overwrites files of the same name; a missing source is skipped
        /// without error, so optional folders such as thumbs need no check.
        /// </summary>
        public static void CopyDir(string src, string dest)
        {
            if (!Directory.Exists(src)) return;
            Directory.CreateDirectory(dest);
            foreach (var f in Directory.GetFiles(src)) File.Copy(f, Path.Combine(dest, Path.GetFileName(f)), true);
            foreach (var d in Directory.GetDirectories(src)) CopyDir(d, Path.Combine(dest, Path.GetFileName(d)));
        }

        public static void Serialize<T>(T value, string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (var stream = new FileStream(fileName, FileMode.Create))
                new XmlSerializer(typeof(T)).Serialize(stream, value);
        }
    }

    /// <summary>
    /// 导出商品包：把商品目录里的内容（页面原样，已加密）、封面、实体文件（加密后放入）、资源文件与数据库记录
    /// 放进一个临时目录，打成 zip，再用 EncryptService 写成加密包（文件头里 ObvoRaID 为商品的 platform_id）。
    /// </summary>
    public class ExportService
    {
        /// <summary>
        /// Returns EncryptService's result; any exception propagates after the temporary directory
        /// is removed.
        /// </summary>
        public bool Save(BookModel model, List<resource> resourceList, string converFullFileName, string entityFileName, string destFileName, object progress)
        {
            string dir = PackDirs.NewTempDir();
            try
            {
                // ToXml creates the database folder, so the following writes into it have a
                // parent.
                new CommidityXml().ToXml(model.commidity, Path.Combine(dir, "database", "commidity.xml"));
                if (model.CommidityEx != null)
                {
                    Directory.CreateDirectory(Path.Combine(dir, "database"));
                    using (var stream = new FileStream(Path.Combine(dir, "database", "commidity_book.xml"), FileMode.Create))
                        new XmlSerializer(model.CommidityEx.GetType()).Serialize(stream, model.CommidityEx);
                }
                // An empty list is written when resourceList is null, so the importer always finds
                // a resource.xml to read.
                PackDirs.Serialize(resourceList ?? new List<resource>(), Path.Combine(dir, "database", "resource.xml"));

                PackDirs.CopyDir(model.GetBookPageDir(), Path.Combine(dir, "pages"));
                PackDirs.CopyDir(model.ThumbsDir, Path.Combine(dir, "thumbs"));
                string chapter = model.GetResurceCommidityIDDir() + "\\chapter.xml";
                // Copied without overwrite; the temporary directory is new, so no earlier
                // chapter.xml can be there.
                if (File.Exists(chapter)) File.Copy(chapter, Path.Combine(dir, "chapter.xml"));
                if (!string.IsNullOrEmpty(converFullFileName) && File.Exists(converFullFileName))
                    File.Copy(converFullFileName, Path.Combine(dir, "cover.png"));
                if (!string.IsNullOrEmpty(entityFileName) && File.Exists(entityFileName))
                {
                    // 实体文件在包里加密保存（阅读时由 CommidityDecrypt 解密到临时目录）
                    Directory.CreateDirectory(Path.Combine(dir, "entity"));
                    var user = GlobalVariant.Instance.User;
                    // Each entity gets a new random ResPlatformID, while ObvoRaID ties it to the
                    // commodity; without a signed-in user the user fields are null and Encrypt
                    // leaves them out of the header.
                    new CryptoService().Encrypt(entityFileName, Path.Combine(dir, "entity", Path.GetFileName(entityFileName)), new SignInfo
                    {
                        ResName = Path.GetFileName(entityFileName),
                        ResPlatformID = Guid.NewGuid().ToString(),
                        ResMainTyp = "entity",
                        ObvoRaID = model.commidity.platform_id,
                        UserAccount = user == null ? null : user.account,
                        UserPlatformID = user == null ? null : user.id
                    });
                }
                if (resourceList != null)
                {
                    Directory.CreateDirectory(Path.Combine(dir, "resource"));
                    foreach (var res in resourceList)
                    {
                        // The source path comes from the resource model and the copy is named
                        // res.filename; a resource whose file is missing is not packed but is
                        // still listed in resource.xml.
                        string file = ResourceModelFactory.CreateResourceModel(res, model.SignString).GetFullFileName();
                        if (File.Exists(file)) File.Copy(file, Path.Combine(dir, "resource", res.filename), true);
                    }
                }

                // The zip is written outside dir so it is not packed into itself; EncryptService
                // deletes it after encrypting.
                string tmp = Path.Combine(Path.GetTempPath(), "ubook", Guid.NewGuid().ToString() + ".tmp");
                new EPubDiscripFileBuilder().BuildPath(dir, tmp, progress);
                return new EncryptService().Excute(tmp, destFileName, model);
            }
            finally
            {
                // Runs even on failure, so no unpacked copy of the book stays in %TEMP%.
                Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>导入商品包：解密、解包到临时目录，读出商品与资源。</summary>
    public class ImportService : IBookImport
    {
        /// <summary>
        /// Set only by a successful ImportFile; null before that.
        /// </summary>
        BookModel bookModel;
        IList<ResourceBase> resources = new List<ResourceBase>();

        /// <summary>解包到 %TEMP%\ubook\&lt;guid&gt;；不是包时返回 null。</summary>
        public object ImportFromFile(string fileName, object progress, bool crypted)
        {
            // The decrypted zip goes to dir + ".zip", a sibling of dir, so extraction never sees
            // it inside the target.
            string dir = PackDirs.NewTempDir();
            string zip = fileName;
            try
            {
                if (crypted)
                {
                    zip = dir + ".zip";
                    new CryptoService().Decrypt2(fileName, zip, null);
                }
                using (var zf = ZipFile.Read(zip))
                    zf.ExtractAll(dir, ExtractExistingFileAction.OverwriteSilently);
            }
            catch (Exception)
            {
                // Any decryption or zip error, including a file without the expected header,
                // removes the partly filled directory and returns null; the finally block still
                // deletes the decrypted zip.
                Directory.Delete(dir, true);
                return null;
            }
            finally
            {
                // Only the decrypted copy is deleted; the input file itself is never removed.
                if (crypted && File.Exists(zip)) File.Delete(zip);
            }
            // The caller owns dir from here and must delete it.
            return new PubRVariant { EpubFileName = fileName, TempUserPackingDir = dir };
        }

        /// <summary>
        /// 导入包：商品归当前用户，文件移到商品目录，资源文件移到用户资源目录，包复制到 ucl\&lt;platform_id&gt;.epub。
        /// </summary>
        public bool ImportFile(string fileName, object progress)
        {
            // Packages are always treated as encrypted on this path.
            var rv = ImportFromFile(fileName, progress, true) as PubRVariant;
            if (rv == null) return false;
            try
            {
                // Requires a signed-in user; its id and account are dereferenced below.
                var user = GlobalVariant.Instance.User;
                var com = new commidity();
                new CommidityXml().FromXml(rv.TempUserCommidity, com);
                // Rebinds the stored commodity to the current user before the model is built from
                // it.
                com.SettleCommidity_ServerRelId(user.id, com.platform_id, com.relation_com_id);
                com.SetCommidityContent(user.account, user.id);
                // com_type decides the model, e.g. 1000 gives a ProjectModel whose extension is
                // read as teach_project.
                bookModel = CommidityModelFactory.CreateCommidityModel(com.com_type);
                bookModel.commidity = com;
                bookModel.CommidityEx = DorlaTo.BookPack.Factory.Factory.Instance.CreateReadCommidityEx(com.com_type).ReadCommidityEx(rv.TempUserCommidity_book, com);

                string target = bookModel.GetResurceCommidityIDDir();
                // Any earlier content for this commodity is deleted, so a reimport replaces it
                // instead of merging with it.
                if (Directory.Exists(target)) Directory.Delete(target, true);
                Directory.CreateDirectory(target);
                // Folders absent from the package are skipped by CopyDir; cover and chapter are
                // copied only if present.
                foreach (var sub in new[] { "entity", "pages", "thumbs" })
                    PackDirs.CopyDir(rv.TempUserPackingOpsDirs + "\\" + sub, target + "\\" + sub);
                foreach (var file in new[] { rv.TempUserPackingCover, rv.TempUserPackingChapter })
                    if (File.Exists(file)) File.Copy(file, target + "\\" + Path.GetFileName(file), true);

                resources = new ReadResourceCore().ReadResource(bookModel, rv.TempUserPackingDir);

                string dest = bookModel.GetCommidityDestFileName();
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                // Skips the copy when the package already sits at its destination, since copying a
                // file onto itself fails; the comparison resolves relative paths and ignores case.
                if (!string.Equals(Path.GetFullPath(dest), Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase))
                    File.Copy(fileName, dest, true);
                return true;
            }
            finally
            {
                // There is no catch here: failures after unpacking reach the caller, but the
                // temporary directory is still removed.
                Directory.Delete(rv.TempUserPackingDir, true);
            }
        }

        public object GetCommidity()
        {
            return bookModel;
        }

        public IEnumerable<resource> GetResources()
        {
            // Builds a new list of the raw rows on each call.
            return resources.Select(r => r.res).ToList();
        }
    }
}

namespace DorlaTo.BookPack.Service.CustmRead
{
    /// <summary>读包里的资源（database\resource.xml），资源归入给定的商品，文件移到用户资源目录。</summary>
    public class ReadResourceCore
    {
        /// <summary>
        /// Returns an empty list when the package has no resource.xml.
        /// </summary>
        public IList<ResourceBase> ReadResource(BookModel model, string dir)
        {
            var list = new List<ResourceBase>();
            string xml = dir + "\\database\\resource.xml";
            if (!File.Exists(xml)) return list;
            List<resource> rows;
            using (var stream = File.OpenRead(xml))
                rows = (List<resource>)new XmlSerializer(typeof(List<resource>)).Deserialize(stream);
            string resDir = model.GetUserResourceDir();
            Directory.CreateDirectory(resDir);
            string urlDir = model.SignString + "_" + model.commidity.platform_id + "\\resource\\";
            foreach (var res in rows)
            {
                // Each row is rebound to the target commodity and user, replacing whatever ids the
                // exporting side stored.
                res.commidity_id = model.commidity.id;
                res.commidity_platform_id = model.commidity.platform_id;
                res.user_platform_id = model.commidity.user_platform_id;
                res.book_name = model.title;
                // Only the last path segment is used, e.g. "a\b.png" becomes "b.png", so files
                // land directly in resDir; rows whose file is missing are still returned.
                string name = Path.GetFileName(res.filename ?? string.Empty);
                string src = dir + "\\resource\\" + name;
                if (name.Length > 0 && File.Exists(src))
                    File.Copy(src, Path.Combine(resDir, name), true);
                // Relative path: SignString "u1", platform_id "p9" and name "x.png" give
                // "u1_p9\resource\x.png".
                res.path = urlDir + name;
                list.Add(ResourceModelFactory.CreateResourceModel(res, model.SignString));
            }
            return list;
        }
    }
}

namespace DorlaTo.BookPack.Service.CustmBuild
{
    /// <summary>把一个目录（含子目录）打成 zip 包。</summary>
    public class EPubDiscripFileBuilder
    {
        public void BuildPath(string dir, string destFileName, object progress)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destFileName));
            // UTF-8 entry names keep non-ASCII file names intact.
            using (var zip = new ZipFile(System.Text.Encoding.UTF8))
            {
                // The empty archive directory name puts dir's contents at the zip root, the layout
                // ImportFromFile extracts into its temporary directory.
                zip.AddDirectory(dir, "");
                zip.Save(destFileName);
            }
        }
    }

    public class BuildProjectEx
    {
        /// <summary>项目的扩展记录 teach_project 写成 commidity_book.xml。</summary>
        public void BuildCommidityEx(ProjectModel model, string fileName)
        {
            PackDirs.Serialize(model.Teach_project, fileName);
        }
    }
}

namespace DorlaTo.BookPack.Service.Crypt
{
    /// <summary>把 zip 包写成加密包，文件头记录商品（ObvoRaID 为 platform_id）与当前用户。</summary>
    public class EncryptService
    {
        /// <summary>
        /// The header records the commodity name, version and ids, plus the current user's
        /// organization and account when a user is signed in.
        /// </summary>
        public bool Excute(string srcFileName, string destFileName, BookModel model)
        {
            var user = GlobalVariant.Instance.User;
            var info = new SignInfo
            {
                ObvoRaID = model.commidity.platform_id,
                ResName = model.commidity.com_name,
                ResPlatformID = model.commidity.platform_id,
                ResVersion = model.commidity.sys_version,
                ResMainTyp = "epub",
                CryptoVersion = DorlaTo.Common.ICore.CryptoVersion.General,
                OrgPlatformID = user == null ? null : Convert.ToString(user.org_id),
                OrgName = user == null ? null : user.org_name,
                UserAccount = user == null ? null : user.account,
                UserPlatformID = user == null ? null : Convert.ToString(user.id)
            };
            // GetFullPath first, so a bare file name still yields a directory (the current one)
            // rather than an empty string, which CreateDirectory rejects.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destFileName)));
            new CryptoService().Encrypt(srcFileName, destFileName, info);
            // Deletes the plain zip once encrypted; returns true every time, as failures throw
            // instead.
            File.Delete(srcFileName);
            return true;
        }
    }
}
