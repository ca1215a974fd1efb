/*
 * Tests CommityService, the textbook library, on the shared Part2Env environment. The cases are:
 * exporting a textbook to a .ucl package, deleting it and importing it back with its pages
 * decrypted into the temp folder; opening a book into recent reading, moving it to the recycle
 * state and deleting it together with its multimedia book; importing an external resource package
 * twice; keeping a new multimedia book only when it is saved; and taking the server's record on
 * import. Every textbook comes from NewTextbook. CommityService.Instance is one object shared by
 * all tests, so most tests delete the items they created.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DorlaTo.BookPack.Factory;
using DorlaTo.Common.Global;
using DorlaTo.DataAccess;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.ModelService.BaseAction;
using DorlaTo.ModelService.CommidityCrypt;
using DorlaTo.ModelService.CommidityQueueImp;
using DorlaTo.ModelService.ServerDataService;
using DorlaTo.ModelService.Service;
using Xunit;

namespace SchoolBag.Tests.ModelService2
{
    /// <summary>The textbook library: export, import (encrypted package), open, recent read, recycle, delete.</summary>
    public class CommidityTests
    {
        public CommidityTests()
        {
            Part2Env.Init();
        }

        /// <summary>
        /// This is the user that Part2Env.Init puts back before each test. Item ids are built from
        /// it and the platform id, as the MakeId assertions show.
        /// </summary>
        static string UserId => GlobalVariant.Instance.User.id;

        /// <summary>A textbook on the shelf: two pages encrypted in place by CommidityEncrypt, and a cover.</summary>
        static TeachMatlModel NewTextbook(string name, string pid = null)
        {
            // With no platform id given, a new key is generated, so each textbook gets its own
            // folders. The last test passes a fixed id instead.
            pid = pid ?? commidity.GenerateEncKey(null);
            var model = new TeachMatlModel
            {
                commidity = new commidity { platform_id = pid, user_platform_id = UserId, com_name = name, com_type = 1, download_time = DateTime.Now.ToString("s") },
                commidity_book = new commidity_book { platform_id = pid, title = name }
            };
            // MakePid sets commidity.id. The book row then takes the same id, which later
            // assertions expect to equal commidity.MakeId(UserId, platform_id).
            model.commidity.MakePid();
            model.commidity_book.id = model.commidity.id;
            Directory.CreateDirectory(model.GetBookPageDir());
            File.WriteAllText(model.GetBookPageDir() + "\\p1.html", "第一页");
            File.WriteAllText(model.GetBookPageDir() + "\\p2.html", "第二页");
            // CryptDir encrypts the pages in place, which is why the first test finds p1.html no
            // longer holding its text.
            new CommidityEncrypt().CryptDir(model.GetBookPageDir());
            File.WriteAllBytes(model.ConverFullFileName, new byte[] { 0x89, 0x50, 0x4e, 0x47 });
            var action = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            // The item goes through the action chosen for its com_type: first its database rows,
            // then ImportData.
            action.AddDB(model);
            action.ImportData(model);
            return model;
        }

        [Fact]
        public void Exported_textbook_imports_back_with_its_pages_decrypted_to_the_temp_folder()
        {
            var service = CommityService.Instance;
            var book = NewTextbook("语文 七年级");
            Assert.NotEqual("第一页", File.ReadAllText(book.GetBookPageDir() + "\\p1.html"));
            string package = Path.Combine(Part2Env.Root, "export", book.commidity.platform_id + ".ucl");

            // Save builds the package from the model and the cover file. The delete then removes
            // the row and the item's resource folder, so only the package can bring the textbook
            // back.
            Assert.True(service.Save(book, book.ConverFullFileName, null, package, null));
            Assert.True(service.DeletCommity(book));
            Assert.Null(service.FindCommityByid(book.commidity.id));
            Assert.False(Directory.Exists(book.GetResurceCommidityIDDir()));

            // ImportFromFile returns the model. Its id is rebuilt from the current user and the
            // package's platform id.
            var imported = service.ImportFromFile(package, null);

            Assert.IsType<TeachMatlModel>(imported);
            Assert.Equal(commidity.MakeId(UserId, book.commidity.platform_id), imported.commidity.id);
            Assert.Contains(imported, service.TeachMatlModelList);
            Assert.True(File.Exists(imported.GetCommidityDestFileName()));
            // Decrypted pages go under ComidityTemp, in a folder named by platform id with a pages
            // subfolder.
            string pages = Path.Combine(Part2Env.ComidityTemp, book.commidity.platform_id, "pages");
            Assert.Equal("第一页", File.ReadAllText(Path.Combine(pages, "p1.html")));
            Assert.Equal("第二页", File.ReadAllText(Path.Combine(pages, "p2.html")));

            // Without overwrite, pages already in the temp folder are kept; with it they are written again.
            File.WriteAllText(Path.Combine(pages, "p1.html"), "changed");
            new CommidityDecrypt().DecryptBookPages(imported, null, null);
            Assert.Equal("changed", File.ReadAllText(Path.Combine(pages, "p1.html")));
            // The overload with true as its second argument overwrites.
            new CommidityDecrypt().DecryptBookPages(imported, true, null, null);
            Assert.Equal("第一页", File.ReadAllText(Path.Combine(pages, "p1.html")));
        }

        [Fact]
        public void Opened_book_is_read_recently_until_removed_and_recycling_is_stored()
        {
            var service = CommityService.Instance;
            var book = NewTextbook("数学 七年级");

            // OpenCommity makes the book current and sets the global Book to its book row. It also
            // adds the book to recent reading and creates one multimedia book named after the
            // title plus "1".
            service.OpenCommity(book);

            Assert.Same(book, service.CurrentCommidity.TeachMatlModel);
            Assert.Same(book.commidity_book, GlobalVariant.Instance.Book);
            Assert.Contains(book, service.RecTeachMatlModelList);
            var mbook = Assert.Single(book.MultimediaBookModelList);
            Assert.Equal("数学 七年级1", mbook.commidity.com_name);
            Assert.Same(mbook, service.FindCommityByid(mbook.commidity.id));

            service.DeletCommityFromRecentRead(book);
            Assert.DoesNotContain(book, service.RecTeachMatlModelList);

            // DeletCommityFalse only marks the item as deleted. After CommidityQueue is
            // initialised again, the item read back is in the Delete state and still has its one
            // multimedia book.
            service.DeletCommityFalse(book);
            CommidityQueue.Instance.Init();
            var reread = service.FindCommityByid(book.commidity.id);
            Assert.Equal(BookState.Delete, reread.BookState);
            Assert.Single(((TeachMatlModel)reread).MultimediaBookModelList);

            // The real delete also removes the multimedia book, both from the service and from the
            // JSON commidity store.
            Assert.True(service.DeletCommity(reread));
            Assert.Null(service.FindCommityByid(book.commidity.id));
            Assert.Null(service.FindCommityByid(mbook.commidity.id));
            Assert.Empty(DaoFactory.CreateCommidityDao(RepositoryType.JSON).GetCommiditysByCriteria(c => c.id == book.commidity.id || c.id == mbook.commidity.id));
        }

        [Fact]
        public void External_resource_package_imports_and_its_entity_decrypts_to_the_temp_folder()
        {
            var service = CommityService.Instance;
            // The new external resource is already in ExcResourceModelList before it is saved.
            var res = service.CreatNewExcResource();
            Assert.Contains(res, service.ExcResourceModelList);
            string entity = Path.Combine(Part2Env.Root, "poem.txt");
            File.WriteAllText(entity, "举头望明月", Encoding.UTF8);
            string package = Path.Combine(Part2Env.Root, "export", res.commidity.platform_id + ".ucl");
            // For an external resource, Save takes the entity file instead of a cover.
            Assert.True(service.Save(res, null, entity, package, null));
            service.DeletCommity(res);

            Assert.True(service.ImportFile(package, null));

            var imported = service.FindCommityByid(res.commidity.id);
            Assert.IsType<ExcResourceModel>(imported);
            Assert.Contains(imported, service.ExcResourceModelList);
            // The returned path is the plain copy under ComidityTemp, then the platform id, then
            // entity, and it keeps the file name poem.txt.
            string plain = new CommidityDecrypt().DecryptExcresourceEntity(imported);
            Assert.Equal(Path.Combine(Part2Env.ComidityTemp, res.commidity.platform_id, "entity", "poem.txt"), Path.GetFullPath(plain));
            Assert.Equal("举头望明月", File.ReadAllText(plain, Encoding.UTF8));

            // Importing the same package again replaces the item instead of adding a second one.
            Assert.True(service.ImportFile(package, null));
            Assert.Single(service.ExcResourceModelList.Where(m => m.commidity.id == res.commidity.id));
        }

        [Fact]
        public void New_multimedia_book_stays_on_the_shelf_only_when_saved()
        {
            var service = CommityService.Instance;
            var book = NewTextbook("英语 七年级");

            // The new multimedia book becomes current. Its name suffix is 1 here and 2 for the
            // next one made from the same book.
            var mbook = service.CreatNewMultimediaBook(book);

            Assert.Same(mbook, service.CurrentCommidity.MultimediaBookModel);
            Assert.Equal("英语 七年级1", mbook.commidity.com_name);
            // With Altered set, IsNeedSaveMultimediaBook says true. Once
            // SetSave2ShelfSignAndNotify has marked the book, it says false and the book stays
            // findable.
            service.Altered = true;
            Assert.True(service.IsNeedSaveMultimediaBook(mbook.commidity.id));
            Assert.True(service.SetSave2ShelfSignAndNotify(mbook.commidity.id));
            Assert.False(service.IsNeedSaveMultimediaBook(mbook.commidity.id));
            Assert.Same(mbook, service.FindCommityByid(mbook.commidity.id));

            // Neither saved nor altered: asking drops it.
            var other = service.CreatNewMultimediaBook(book);
            Assert.Equal("英语 七年级2", other.commidity.com_name);
            Assert.False(service.IsNeedSaveMultimediaBook(other.commidity.id));
            Assert.Null(service.FindCommityByid(other.commidity.id));
            service.DeletCommity(book);
        }

        [Fact]
        public void Imported_textbook_takes_the_platform_record_when_the_server_has_one()
        {
            var service = CommityService.Instance;
            // The fixed platform id math-7a is one the server replacement has a record for. That
            // is why the import below shows the server's title and publisher instead of the local
            // name.
            var book = NewTextbook("旧名字", "math-7a");
            string package = Path.Combine(Part2Env.Root, "export", "math-7a.ucl");
            service.Save(book, book.ConverFullFileName, null, package, null);
            service.DeletCommity(book);

            var imported = service.ImportFromFile(package, null);

            Assert.Equal("数学 七年级上册", imported.commidity.com_name);
            Assert.Equal("人民教育出版社", imported.commidity.publisher);
            Assert.Equal(commidity.MakeId(UserId, "math-7a"), imported.commidity.id);
            Assert.Same(imported, service.FindCommityByid(imported.commidity.id));

            commidity com;
            commidity_book combook;
            // GetServerCommityEx looks a book up by a code string. A known code gives the book row
            // with platform id math-7a and two pages; an unknown one returns false.
            Assert.True(new CommitySvrManager().GetServerCommityEx("9787107000001", out com, out combook));
            Assert.Equal("math-7a", combook.platform_id);
            Assert.Equal(2L, combook.pagecount);
            Assert.False(new CommitySvrManager().GetServerCommityEx("000", out com, out combook));
            service.DeletCommity(imported);
        }
    }
}
