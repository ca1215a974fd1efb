/*
 * A process-wide service that manages the user's local commodity items, such as books, teaching
 * materials, multimedia books, resource libraries, teaching assistants and projects. Each
 * operation picks a per-type action from ActionFactory by com_type, forwards the work to it, and
 * then raises one of four events so listeners can refresh. Item lists and lookups come from the
 * CommidityQueue singleton. This class keeps the currently opened item and copies its records into
 * GlobalVariant. Package imports run under one static lock and pass data through the shared
 * rVariant field, from reading the package to moving its files to storing the item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using DorlaTo.BookPack.Dao;
using DorlaTo.BookPack.Do;
using DorlaTo.BookPack.Factory;
using DorlaTo.BookPack.Interface;
using DorlaTo.BookPack.Service;
using DorlaTo.Common.FileHelper;
using DorlaTo.Common.Global;
using DorlaTo.DataAccess;
using DorlaTo.ICore;
using DorlaTo.ICore.Bus;
using DorlaTo.ICore.Dao;
using DorlaTo.ICore.IBookPack;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.Model.TeachModel;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;

using log4net;
using Unity;
using DorlaTo.Common.Crypto;
using DorlaTo.Common.ICore;
using DorlaTo.ModelService;
using DorlaTo.ModelService.BaseAction;
using DorlaTo.ModelService.ServerDataService;
using DorlaTo.ModelService.ServiceEventArgs;
using DorlaTo.ModelService.Service;
using DorlaTo.ModelService.CommidityQueueImp;


namespace DorlaTo.ModelService.Service
{
    /// <summary>
    /// Reachable only through Instance, since the constructor is private; the single copy is kept
    /// in MyApp's static object store.
    /// </summary>
    public class CommityService : ICommityService, IDisposable
    {

        /// <summary>
        /// One logger, named after this class, shared by all instances.
        /// </summary>
        private static log4net.ILog _logger =
        LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Holds the object that Instance last created; reads go through MyApp's store, not through
        /// this field.
        /// </summary>
        private static ICommityService _Instance = null;
        /// <summary>
        /// Set by the constructor and filled by the actions' SetCurrentCommidity calls;
        /// SetGlobalCurrentBook reads it.
        /// </summary>
        private CurrentCommidity currentCommidity;

        /// <summary>
        /// Creates the service lazily on first access and registers it in MyApp, so later calls
        /// return the same registered object. A new one is made only while the store holds null for
        /// this interface.
        /// </summary>
        public static ICommityService Instance
        {
            get
            {
                // Because the store is checked rather than _Instance, a service registered in the
                // store by other code is reused too.
                if (MyApp.Instance.GetStaticObject<ICommityService>() == null)
                {
                    _Instance = new CommityService();
                    MyApp.Instance.SetStaticObject<ICommityService>(_Instance);
                }
                return MyApp.Instance.GetStaticObject<ICommityService>();
            }
        }

        /// <summary>
        /// IsNeedSaveMultimediaBook reads this to decide whether an unsaved multimedia book should
        /// be kept and offered for saving. OpenCommity and CreatNewMultimediaBook reset it to
        /// false.
        /// </summary>
        public bool Altered
        {
            get { return _altered; }
            set { _altered = value; }
        }
        private bool _altered = false;//切换过书 改变过 某些页面 完成默认值设置 但是数据库未保存



        /// <summary>
        /// 初始化 订阅事件
        /// </summary>
        private CommityService()
        {
            // The queue is initialised first, before any list property or FindCommityByid can be
            // used.
            CommidityQueue.Instance.Init();
            currentCommidity = new CurrentCommidity();

            // The subscription lasts as long as the single service does; nothing in this class
            // removes it.
            MyApp.Facade.BusLayer().TeachBus.ProjectAction += new Action<ProjectModel, ProjectActionType>(TeachBus_ProjectAction);


        }

        /// <summary>
        /// Handles only projects added on the teaching bus. The project is cast to BookModel so its
        /// com_type can pick the import action, and listeners are told of the new item only after
        /// the import.
        /// </summary>
        void TeachBus_ProjectAction(ProjectModel arg1, ProjectActionType arg2)
        {
            if (arg2 == ProjectActionType.Add)
            {
                // The cast throws InvalidCastException if the project is not a BookModel.
                var action = ActionFactory.CreateCommidityAction(((BookModel)arg1).com_type);
                action.ImportData(arg1);
                if (AddCommityHandler != null) AddCommityHandler(this, new CommityEventArgs(arg1));
            }

        }

        /// <summary>
        ///   当前载入的书
        /// </summary>
        public CurrentCommidity CurrentCommidity
        {
            get { return currentCommidity; }
            set { currentCommidity = value; }
        }

        /// <summary>
        /// Each list property returns the queue's own list without copying, so changes that callers
        /// make are seen by the queue.
        /// </summary>
        public List<BookModel> BookModelList
        {
            get { return CommidityQueue.Instance.BookModelList; }
        }
        public List<TeachMatlModel> TeachMatlModelList
        {
            get { return CommidityQueue.Instance.TeachMatlModelList; }
        }
        public List<MultimediaBookModel> MultimediaBookModelList
        {
            get { return CommidityQueue.Instance.MultimediaBookModelList; }
        }
        public List<ExcResourceModel> ExcResourceModelList
        {
            get { return CommidityQueue.Instance.ExcResourceModelList; }
        }
        public List<TeachAssModel> TeachAssModelList
        {
            get { return CommidityQueue.Instance.TeachAssModelList; }
        }


        public List<ProjectModel> ProjectModelList
        {
            get { return CommidityQueue.Instance.ProjectModelList; }

        }
        //////////////////////////////////////////////////////////
        public List<MultimediaBookModel> RecMultimediaBookModelList
        {
            get { return CommidityQueue.Instance.RecMultimediaBookModelList; }
        }
        public List<TeachAssModel> RecTeachAssModelList
        {
            get { return CommidityQueue.Instance.RecTeachAssModelList; }
        }
        public List<TeachMatlModel> RecTeachMatlModelList
        {
            get { return CommidityQueue.Instance.RecTeachMatlModelList; }
        }
        public List<ExcResourceModel> RecExcResourceModelList
        {
            get { return CommidityQueue.Instance.RecExcResourceModelList; }
        }
        public List<BookModel> RecBookModelList
        {
            get { return CommidityQueue.Instance.RecBookModelList; }
        }


        /// <summary>
        /// 如果是多媒体书 切没有保存2书架 可以 
        /// </summary>
        /// <param name="commityId"></param>
        /// <returns></returns>
        public bool IsNeedSaveMultimediaBook(string commityId)
        {
            // Outcomes: not found or not multimedia gives false; Altered and not saved gives true,
            // so the caller can prompt; not Altered and not saved deletes the book and gives
            // false; already saved gives false.
            var bookModel = this.FindCommityByid(commityId);

            //存在 符合条件
            if (bookModel != null && bookModel is MultimediaBookModel)
            {
                if (Altered && !bookModel.commidity.IsDataSaved2Shelf())
                {
                    return true;
                }
                // Reached only when Altered is false or the book is already saved, so an
                // untouched, unsaved multimedia book is discarded here.
                if (!bookModel.commidity.IsDataSaved2Shelf())
                {
                    DeletCommity(bookModel);
                }
            }


            return false;
        }
        /// <summary>
        /// 从首页点击了 保存2书架 按钮
        /// </summary>
        /// <param name="commityId"></param>
        /// <returns></returns>
        public bool SetSave2ShelfSignAndNotify(string commityId)
        {
            // Marks the item as saved to the shelf, writes that status through its action, and
            // raises AddCommityHandler. Save calls this after a successful export.
            var bookModel = this.FindCommityByid(commityId);

            // A missing id is an error here, not a false result.
            if (bookModel == null)
            {
                string msg = string.Format("商品 {0} 没有找到", commityId);
                throw new Exception(msg);
            }

            bookModel.commidity.SetDataSave2ShelfStatus((long)Data2ShelfStatus.Save2Shelf);

            var action = ActionFactory.CreateCommidityAction(bookModel.commidity.com_type);
            action.UpdateDB(bookModel);

            if (AddCommityHandler != null)
                AddCommityHandler(this, new CommityEventArgs(bookModel));


            return true;
        }

        /// <summary>
        /// 从首页点击了 取消多媒体书
        /// </summary>
        /// <param name="commityId"></param>
        /// <returns></returns>
        public bool CancelSaveCommidityBook(string commityId)
        {
            // Uses the same lookup and missing-id rule as SetSave2ShelfSignAndNotify, then removes
            // the item through DeletCommity.
            var bookModel = this.FindCommityByid(commityId);

            if (bookModel == null)
            {
                string msg = string.Format("{0}:商品没有找到", commityId);
                throw new Exception(msg);
            }
            DeletCommity(bookModel);

            return true;
        }

         

        /// <summary>
        /// Lookup by commodity id. Callers test the result for null before using it.
        /// </summary>
        public BookModel FindCommityByid(string id)
        {
            return CommidityQueue.Instance.FindCommityByid (id);
            
        }

        /// <summary>
        ///  用户删除本地 图书
        /// </summary>
        /// <param name="model"></param>
        public bool DeletCommity(BookModel model)
        {
            // Always returns true; a failure in DeleteAll surfaces as an exception, not as false.
            bool result = true;
            var action = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            // The event fires only after DeleteAll returns.
            action.DeleteAll(model);
            if (DeletedCommityHandler != null)
                DeletedCommityHandler(this, new CommityEventArgs(model));
            return result;
        }
        /// <summary>
        /// 点击 左侧菜单 项目管理
        /// 用户删除项目 只删除数据库
        /// </summary>
        /// <param name="model"></param>
        public void DeletCommityFalse(TeachMatlModel model)
        {
            // Uses DeleteFalse rather than DeleteAll, and raises the update event instead of the
            // delete event, so listeners treat the item as changed.
            var action = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            action.DeleteFalse(model);
            if (UpdateCommityHandler != null)
                UpdateCommityHandler(this, new CommityEventArgs(model));
        }



        /// <summary>
        /// Order of steps: relations and last read time are set first. The current item is then
        /// replaced and copied into GlobalVariant, all before the type-specific OpenCommidity runs
        /// and OpenCommityHandler fires.
        /// </summary>
        public void OpenCommity(BookModel model)
        {

            //打开书后 重新标志为 数据库保存的对象
            this.Altered = false;


            var action = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            action.SetRelationShip(model);
            action.UpdateLastReadTime(model);
            action.SetCurrentCommidity(currentCommidity, model);//设置当前图书
            SetGlobalCurrentBook();


            // This second action is chosen by the model's own com_type, while the first one used
            // commidity.com_type.
            var action2 = ActionFactory.CreateCommidityAction(model.com_type);
            action2.OpenCommidity(model);

            if (OpenCommityHandler != null)
                OpenCommityHandler(this, new CommityEventArgs(model));

        }
        /// <summary>
        /// 点击 从最近阅读移除
        /// </summary>
        /// <param name="model"></param>
        public void DeletCommityFromRecentRead(BookModel model)
        {
            // Only last_read_time is cleared and saved; the item itself is not deleted.
            model.commidity.last_read_time = null;
            var action = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            action.UpdateDB(model);
            if (UpdateCommityHandler != null)
                UpdateCommityHandler(this, new CommityEventArgs(model));
        }

        /// <summary>
        /// Writes the model through its type's action and raises no event, so views are not
        /// notified of the change.
        /// </summary>
        public void UpdateCommity(BookModel model)
        {
            var action = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            action.UpdateDB(model);
        }

        /// <summary>
        /// After export, the page and code counts are written. Only a successful export sets the
        /// save-to-shelf sign, which also raises AddCommityHandler. The export result is returned.
        /// </summary>
        public bool Save(BookModel model, string converFullFileName, string entityFileName, string destFileName, Object saveProgress)
        {
            //资源文件
            var resourceList = GlobalVariant.Instance.ResourceDao.GetResourcesByCriteria(item => item.commidity_id == model.commidity.id).ToList();
            // Only resources whose commidity_id equals the model's id are passed to the export.
            var bookExport = new ExportService();
            var result = bookExport.Save(model, resourceList, converFullFileName, entityFileName, destFileName, saveProgress);

            var action = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            //页码计数  码值计数
            action.UpdateDB(model);
            // A failed export still keeps the counts written by UpdateDB, but leaves the shelf
            // status unchanged.
            if (result)
                SetSave2ShelfSignAndNotify(model.commidity.id);
            return result;
        }

        /// <summary>
        /// 解析 epub 文件后返回签名部分，用于设备识别和课件识别
        /// </summary>
        /// <param name="epubFileName"></param>
        /// <returns></returns>
        public SignInfo ClearCommidityAccordEntityFile(string epubFileName)
        {

            //设备识别 课件识别
            ICryptoService cs = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<ICryptoService>("crypto");
            // The signature read from the package supplies ObvoRaID. Together with the current
            // user id, it forms the local commodity id.
            SignInfo si = new SignInfo();
            cs.ReadSignInfo(epubFileName, si);

            string commidityid = DorlaTo.Model.Database.commidity.MakeId(GlobalVariant.Instance.User.id, si.ObvoRaID);
            var ss = this.FindCommityByid(commidityid);
            // If an item with that id already exists, it is deleted through its type's action
            // before the signature is returned.
            if (ss != null)
            {
                var action = ActionFactory.CreateCommidityAction(ss.com_type);
                action.Delete(ss);
            }

            return si;
        }

        /// <summary>
        /// 必须所有模块 都解除了对资源的占用 并且 ui 也不能触及资源
        /// 3.0 epub 文件格式导入
        /// </summary>
        ///<returns></returns>
        public bool ImportFile(string epubFileName, object readProgress)
        {

            // ImportLocker is static, so ImportFile and ImportFromFile never run at the same time,
            // on any instance.
            lock (ImportLocker)
            {

                _logger.Debug("ImportLocker");

                // This deletes any local item whose id is made from the current user id and the
                // package's ObvoRaID. The assertion below relies on that deletion having happened
                // first.
                ClearCommidityAccordEntityFile(epubFileName);

                // If the import service returns false, the method ends here and nothing is added
                // to the database.
                IBookImport importService = new ImportService();
                //这里进行解密解包
                if (!importService.ImportFile(epubFileName, readProgress))
                {
                    return false;
                }
                // The imported model's commodity data may be replaced by the server copy below
                // before it is stored.
                BookModel bookModel = importService.GetCommidity() as BookModel;

                var resourceVariant = importService.GetResources();

                Debug.Assert(this.FindCommityByid(bookModel.commidity.id) == null);

                var action = ActionFactory.CreateCommidityAction(bookModel.commidity.com_type);

                var commiditySvrmanager = new CommitySvrManager();//获取公服的商品信息

                // The lookup is by platform_id. When the server has a record, it replaces the
                // local one, and the user-specific ids and content are then set on it.
                var remote = commiditySvrmanager.GetcommiditySvr(bookModel.commidity.platform_id);//从公服获取到的商品
                if (remote != null)//存在 则覆盖为当前的商品信息
                {
                    //赋值公服商品信息
                    bookModel.commidity = remote;
                    bookModel.commidity.SettleCommidity_ServerRelId(GlobalVariant.Instance.User.id, bookModel.commidity.platform_id,
                        bookModel.commidity.relation_com_id);
                    bookModel.commidity.SetCommidityContent(GlobalVariant.Instance.User.account, GlobalVariant.Instance.User.id);
                }

                // ImportData runs before AddDB, so the model is prepared before its row is
                // written.
                action.ImportData(bookModel);


                action.AddDB(bookModel);



                //资源记录是ucbook app生成的  公服不会有资源记录 不管导入什么 都需要独自添加到数据库中
                //resource to Database
                IResourceDao resourceDao = DaoFactory.CreateResourceDao(RepositoryType.DataBase);
                // Resource records are written to the database separately from the item itself.
                resourceDao.AddResources(resourceVariant);

                if (AddCommityHandler != null)
                    AddCommityHandler(this, new CommityEventArgs(bookModel));

                return true;
            }
        }
        /// <summary> 
        /// 导出-只用于个人教学包
        /// </summary>
        public void ExportData(BookModel model, string fileName, object readProgress)
        {
            var action = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            action.ExportData(model, fileName, readProgress);
        }



        /// <summary>
        /// Unpacks a package file to temp folders and rebuilds the model from its commodity XML
        /// files. It then replaces any existing item with the same id, moves the unpacked files
        /// into the item's resource folder and stores the item through ImportFromPath. Returns null
        /// when unpacking gives no PubRVariant.
        /// </summary>
        public BookModel ImportFromFile(string fileName, object readProgress)
        {
            lock (ImportLocker)
            {
                _logger.Debug("ImportLocker");

                // cryptoed is fixed at true, so the signature clear step runs and MoveFiles copies
                // the package file.
                bool cryptoed = true;
                if (cryptoed == true)
                {
                    var signInfo = ClearCommidityAccordEntityFile(fileName);
                }

                IBookImport importService = new ImportService();
                // The result overwrites the shared rVariant field, which ReadCommidity,
                // ReadCommidityEx and MoveFiles all read.
                rVariant = importService.ImportFromFile(fileName, readProgress, cryptoed) as PubRVariant;

                if (rVariant == null)
                {
                    return null;
                }
                // ReadCommidity must run first, because it creates rVariant.BookModel, which
                // ReadCommidityEx reads.
                ReadCommidity();
                ReadCommidityEx();



                // A second removal, this time by the id read from the package's commodity XML.
                var old_bookModel = FindCommityByid(rVariant.BookModel.commidity.id);
                if (old_bookModel != null)
                {
                    var old_action = ActionFactory.CreateCommidityAction(old_bookModel.com_type);
                    old_action.Delete(old_bookModel);
                }


                // Files are moved only after the old item is deleted, into the folder that
                // ReadCommidity cleared.
                MoveFiles(cryptoed);

                var action = ActionFactory.CreateCommidityAction(rVariant.BookModel.commidity.com_type);
                // ImportFromPath receives the whole PubRVariant after the files are already in
                // place.
                action.ImportFromPath(rVariant);

                //删除临时目录
                FileHelper.DeletePath(rVariant.TempUserPackingDir);
                 
                if (AddCommityHandler != null)
                    AddCommityHandler(this, new CommityEventArgs(rVariant.BookModel));

                // The shared rVariant field is read while the lock is still held.
                return rVariant.BookModel;
            }

        }

        /// <summary>
        /// Moves the unpacked content from the temp area into the item's resource folder: the
        /// entity, pages and thumbs folders, plus cover.png and chapter.xml.
        /// </summary>
        private void MoveFiles(bool cryptoed)
        {
            //加密文件改名字
            if (cryptoed)
            {
                string epubFileName = rVariant.BookModel.GetCommidityDestFileName();
                // The comparison ignores case, so a package that already has its destination name
                // is not copied onto itself.
                if (rVariant.EpubFileName.ToLower() != epubFileName.ToLower())
                {
                    FileHelper.CopyFile(rVariant.EpubFileName, epubFileName);
                }

            }


            var resource_commidity_filePath = rVariant.BookModel.GetResurceCommidityIDDir();

            // Each folder name is joined with a backslash to both the temp ops dir and the
            // resource folder, so these paths use Windows separators.
            string[] dir = new string[] { "entity", "pages", "thumbs" };
            foreach (var item in dir)
            {
                FileHelper.MovePath_copy_delete(rVariant.TempUserPackingOpsDirs + @"\" + item,
                    resource_commidity_filePath + @"\" + item);
            }

            FileHelper.MoveFile(rVariant.TempUserPackingCover, resource_commidity_filePath + @"\" + @"cover.png");
            FileHelper.MoveFile(rVariant.TempUserPackingChapter, resource_commidity_filePath + @"\" + @"chapter.xml");

        }


        /// <summary>
        /// 依赖资源文件路径
        /// </summary>
        /// <param name="tmodel"></param>
        /// <returns></returns>
        public MultimediaBookModel CreatNewMultimediaBook(TeachMatlModel tmodel)
        {
            // The teaching material must already be in the queue's list, as judged by
            // List.Contains; otherwise the exception names its id.
            if (!CommidityQueue.Instance.TeachMatlModelList.Contains(tmodel))
            {
                string msg = string.Format("{0}不存在！", tmodel.commidity.id);
                throw new Exception(msg);
            }
            //打开产品后，置位
            //“参照最近阅读”中移除了产品，再次进入修改一下产品，点击保存不会自动保存到最近阅读中
            //修改指定产品是为了，修改后的产品，点击图片区域进入产品，能显示出被修改的界面。
            this.Altered = false;

            // The source material's action builds the multimedia book. The new book's own type
            // then picks the action that stores it, stamps its read time and makes it current.
            var action = ActionFactory.CreateCommidityAction(tmodel.commidity.com_type);
            MultimediaBookModel model = action.CreatMultimediaBook(tmodel);//依赖资源文件路径

            var action2 = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            action2.AddDB(model);
            action2.UpdateLastReadTime(model);
            action2.SetCurrentCommidity(currentCommidity, model);//设置当前图书
            SetGlobalCurrentBook();

            return model;
        }




        /// <summary>
        /// 新建资源库
        /// </summary>
        public ExcResourceModel CreatNewExcResource()
        {
            // Created with an empty string argument, then imported, stored, stamped and made
            // current, in the same order as a new multimedia book.
            BookModel model = new ExcresourceAction().CreateInstance(string.Empty);
            var action = ActionFactory.CreateCommidityAction(model.commidity.com_type);
            action.ImportData(model);
            action.AddDB(model);
            action.UpdateLastReadTime(model);
            action.SetCurrentCommidity(currentCommidity, model);//设置当前图书
            SetGlobalCurrentBook();
            return model as ExcResourceModel;
        }



        /// <summary>
        /// Copies the current item's records into GlobalVariant. Teaching material and teaching
        /// assistant both write BookAttribute and Book; a multimedia book writes MbookAttribute and
        /// Mbook.
        /// </summary>
        private void SetGlobalCurrentBook()
        {
            if (currentCommidity.TeachMatlModel != null)
            {
                Debug.Assert(currentCommidity.TeachMatlModel.commidity != null);
                GlobalVariant.Instance.BookAttribute = currentCommidity.TeachMatlModel.commidity;

                Debug.Assert(currentCommidity.TeachMatlModel.commidity_book != null);
                GlobalVariant.Instance.Book = currentCommidity.TeachMatlModel.commidity_book;
            }

            if (currentCommidity.MultimediaBookModel != null)
            {
                Debug.Assert(currentCommidity.MultimediaBookModel.commidity_book != null);
                GlobalVariant.Instance.Mbook = currentCommidity.MultimediaBookModel.commidity_book;
                Debug.Assert(currentCommidity.MultimediaBookModel.commidity != null);
                GlobalVariant.Instance.MbookAttribute = currentCommidity.MultimediaBookModel.commidity;

            }

            // Runs after the teaching material block, so when both are set, the teaching
            // assistant's records are the ones left in BookAttribute and Book.
            if (currentCommidity.TeachAssModel != null)
            {
                Debug.Assert(currentCommidity.TeachAssModel.commidity != null);
                GlobalVariant.Instance.BookAttribute = currentCommidity.TeachAssModel.commidity;

                Debug.Assert(currentCommidity.TeachAssModel.commidity_book != null);
                GlobalVariant.Instance.Book = currentCommidity.TeachAssModel.commidity_book;

            }
        }




        /// <summary>
        /// Asks the action chosen by model.com_type whether the item may be opened.
        /// </summary>
        public bool CanOpenCommity(BookModel model)
        {
            var action = ActionFactory.CreateCommidityAction(model.com_type);
            return action.CanOpenCommity(model);
        }

        /// <summary>
        /// Raised after imports, save-to-shelf and project additions. Handlers run synchronously on
        /// the calling thread, and during imports they run inside ImportLocker.
        /// </summary>
        public event EventHandler<CommityEventArgs> AddCommityHandler;
        public event EventHandler<CommityEventArgs> DeletedCommityHandler;
        public event EventHandler<CommityEventArgs> OpenCommityHandler;
        public event EventHandler<CommityEventArgs> UpdateCommityHandler;

        /// <summary>
        /// Disposes the shared queue and clears _Instance; the object registered in MyApp stays
        /// where it is.
        /// </summary>
        public void Dispose()
        {
            CommidityQueue.Instance.Dispose();
            _Instance = null;
        }

        /// <summary>
        /// The answer comes from the action chosen by model.com_type; the model itself is not
        /// passed to ShouldShow.
        /// </summary>
        public bool ShouldShow(BookModel model)
        {
            var action = ActionFactory.CreateCommidityAction(model.com_type);
            return action.ShouldShow();
        }


        /// <summary>
        /// Per-instance scratch state for ImportFromFile. It is replaced on each import and read
        /// only while ImportLocker is held.
        /// </summary>
        PubRVariant rVariant = new PubRVariant();

        /// <summary>
        /// Builds rVariant.BookModel from the temp commodity XML. The model class comes from
        /// com_type, the user's server ids and content are set, and the item's resource folder is
        /// cleared or created for MoveFiles.
        /// </summary>
        private void ReadCommidity()
        {
            try
            {
                string filePath = rVariant.TempUserCommidity;

                commidity commidity = new commidity();
                new CommidityXml().FromXml(filePath, commidity);
                commidity.SettleCommidity_ServerRelId(GlobalVariant.Instance.User.id, commidity.platform_id, commidity.relation_com_id);

                rVariant.BookModel = CommidityModelFactory.CreateCommidityModel(commidity.com_type);
                rVariant.BookModel.commidity = commidity;

                rVariant.BookModel.commidity.SetCommidityContent(GlobalVariant.Instance.User.account, GlobalVariant.Instance.User.id);
                FileHelper.ClearOrCreatePath(rVariant.BookModel.GetResurceCommidityIDDir());



            }
            catch (Exception ex)
            {
                // Logged at Info level and rethrown, so the import stops and the lock is released
                // as the exception leaves the lock block.
                _logger.Info("ReadCommidity失败", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Static, so every instance shares the same lock.
        /// </summary>
        private static object ImportLocker = new object();

        /// <summary>
        /// Reads the type-specific extra data from the temp book file into CommidityEx, using a
        /// reader chosen by com_type. ReadCommidity must have run first.
        /// </summary>
        private void ReadCommidityEx()
        {
            try
            {
                string filePath = rVariant.TempUserCommidity_book;

                var commidity = rVariant.BookModel.commidity;
                IReadCommidityEx readCommidityEx = Factory.Instance.CreateReadCommidityEx(commidity.com_type);
                rVariant.BookModel.CommidityEx = readCommidityEx.ReadCommidityEx(filePath, commidity);

            }
            catch (Exception ex)
            {
                _logger.Info("ReadCommidityEx 失败", ex);
                throw ex;
            }
        }


    }


}
