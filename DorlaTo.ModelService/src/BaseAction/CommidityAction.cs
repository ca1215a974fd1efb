/*
 * Holds the shared base for commodity (book) operations. Subclasses supply the steps for the
 * queue, related objects, memory, import, display and lookup, and this class chains them into
 * deletion sequences. It also gives default persistence through the JSON commodity repository.
 * Hard deletion removes the local epub and resource directory, then the database row, then related
 * data, then the queue entry, while soft deletion only flags the state and saves. Other helpers
 * build new records from existing ones, pull server data into a model, write serialized data back
 * into the teaching tables, and encrypt a directory's files in place.
 */
using System;
using System.IO;
using log4net;
using DorlaTo.BookPack.Do;
using DorlaTo.Common.Crypto;
using DorlaTo.Common.FileHelper;
using DorlaTo.Common.Global;
using DorlaTo.Common.ICore;
using DorlaTo.ICore.Dao;
using DorlaTo.Model;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.ModelService.ResAction;
using DorlaTo.ModelService.ServerDataService;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;
using DorlaTo.Platform.Util;
using DorlaTo.DataAccess;




namespace DorlaTo.ModelService.BaseAction
{
    //教材服务方法
    //用到模板的设计模式
    /// <summary>
    ///     教材实体的各种操作基类
    /// </summary>
    public abstract class CommidityAction
    {
        #region 以下抽象方法由各子类去实现

        public abstract void DeleteFromQueue(BookModel model);

        public abstract void DeleteReleativeCommidity(BookModel model);


        public abstract void DeleteReleativeMemory(BookModel model);


        public abstract void ImportData(BookModel model);


        public abstract bool ShouldShow();


        public abstract object FindCommidityEx(string comId);
        public abstract bool CanOpenCommity(BookModel model);

        public abstract void SetCurrentCommidity(CurrentCommidity com,BookModel model);

        #endregion
        public abstract BookModel CreateInstance(string com_name);
        #region 抽象子类中未必实现的方法

        /// <summary>
        /// Full removal runs in this order: local files, database row, related commodities through
        /// the subclass, then the queue entry. It differs from Delete only in the third step.
        /// </summary>
        public virtual void DeleteAll(BookModel model)
        {
            DeleteEntity(model);
            DeleteFromDB(model);
            DeleteReleativeCommidity(model);//删除教材关联对象
            DeleteFromQueue(model);
        }

        /// <summary>
        /// Same sequence as DeleteAll, but the third step clears related memory through the
        /// subclass instead of related commodities.
        /// </summary>
        public virtual void Delete(BookModel model)
        {
            DeleteEntity(model);
            DeleteFromDB(model);
            DeleteReleativeMemory(model);
            DeleteFromQueue(model);
        }


        /// <summary>
        /// Soft delete: the files and the database row stay, BookState becomes Delete, and the
        /// record is rewritten through UpdateDB.
        /// </summary>
        public virtual void DeleteFalse(BookModel model)
        {
            model.BookState = BookState.Delete;
            UpdateDB(model);
        }

        public virtual void DeleteEntity(BookModel model)
        {
            // The path is built from the user directory, the model's SignString and the
            // commodity's platform_id; for example, platform_id abc gives
            // UserDir/SignString/abc.epub.
            string fileToDel = Path.Combine(GlobalVariant.Instance.UserDir, model.SignString,
                                            model.commidity.platform_id + ".epub"); //删除Epub
            FileHelper.DeleteFile(fileToDel);
            string CommidityDir = model.GetResurceCommidityIDDir(); //删除本地交互数据
            FileHelper.DeletePath(CommidityDir);
        }


        /// <summary>
        /// Removal goes through the DAO from the application facade, while AddDB and UpdateDB
        /// create their DAO from DaoFactory with the JSON repository type.
        /// </summary>
        public virtual void DeleteFromDB(BookModel model)
        {
            //从数据库中删除
            ICommidityDao commidityDao = MyApp.Facade.DaoLayer().CreateCommidityDao();
            commidityDao.DeleteCommidity(model.commidity);
        }


        /// <summary>
        /// Throws NotImplementedException unless a subclass overrides it.
        /// </summary>
        public virtual void ExportData(BookModel model, string fileName, Object readProgress)
        {
            throw new NotImplementedException("没有实现该方法！");
        }


       
        /// <summary>
        /// The default import only stores the variant's BookModel record via AddDB; subclasses that
        /// need files or related data override it.
        /// </summary>
        public virtual void ImportFromPath(PubRVariant rVariant)
        {
            AddDB(rVariant.BookModel);
        }


        public virtual void OpenCommidity(BookModel model)
        {
        }


        public virtual void AddDB(BookModel model)
        {
            ICommidityDao commidityDao = DaoFactory.CreateCommidityDao(RepositoryType.JSON);
            commidityDao.AddOrUpdateCommidity(model.commidity);
        }


        public virtual void UpdateDB(BookModel model)
        {
            ICommidityDao commidityDao = DaoFactory.CreateCommidityDao(RepositoryType.JSON);
            commidityDao.UpdateCommidity(model.commidity);
        }


        public virtual void UpdateLastReadTime(BookModel model)
        {
            // The s format gives the sortable yyyy-MM-ddTHH:mm:ss form in local time, the same
            // form CreateCommidity uses for its timestamps.
            model.commidity.last_read_time = DateTime.Now.ToString("s");//设置记录格式为xml可读写；
            UpdateDB(model);

        }

        public virtual MultimediaBookModel CreatMultimediaBook(BookModel model)
        {
            return null;
        }


        public virtual void SetRelationShip(BookModel model)
        {
        }


        /// <summary>
        /// Builds a new record for com_name from the model's commodity. Fields are copied first,
        /// then identity, owner, type, price, timestamps and counters are overwritten.
        /// </summary>
        public virtual commidity CreateCommidity(string com_name, BookModel model)
        {
            var com = new commidity();
            com.EmptyObj();

            // Any exception from Copy is swallowed, so if copying fails the object stays as
            // EmptyObj left it and the assignments below still run.
            try
            {
                com.Copy(model.commidity);
            }
            catch
            {
            }

            // A freshly generated platform_id replaces the copied one; this id also names the epub
            // file that DeleteEntity removes.
            com.platform_id = commidity.GenerateEncKey(null);
            com.user_platform_id = GlobalVariant.Instance.User.id;
            com.MakePid();
            com.com_name = com_name;
            com.com_type = model.com_type;
            com.com_type_name = DorlaTo.Common.SysDicHelper.SysDicHelper.MapId2Name((int)model.com_type);
            com.price = 0.0;
            com.book_in_time = DateTime.Now.ToString("s");
            com.modified_time = DateTime.Now.ToString("s");
            com.importer = GlobalVariant.Instance.User.account;
            com.modifier = GlobalVariant.Instance.User.account;
            com.sys_version = "3.0.0.0";
            com.download_time = DateTime.Now.ToString("s");
            com.download_times = 0;
            com.recommend = 0;
            com.data_status = 0;

            return com;
        }


        /// <summary>
        /// Writes each part of a serialized export through its JSON DAO: commodity and project
        /// first, then flow nodes, pages, fills, resources and object properties. ForEach is called
        /// on every list, so none may be null.
        /// </summary>
        public void ImportDbData(DbDatasSerializer dbdata)
        {
            ICommidityDao commidityDao = DaoFactory.CreateCommidityDao(RepositoryType.JSON);
            ICommidityBookDao commidityBookDao = DaoFactory.CreateCommidityBookDao(RepositoryType.JSON);
            ITeachProjectDao teachProjectDao = DaoFactory.CreateTeachProjectDao(RepositoryType.JSON);
            var resourceDao = DaoFactory.CreateResourceDao(RepositoryType.JSON);
            var teachFlownodeDao = DaoFactory.CreateTeachFlownodeDao(RepositoryType.JSON);
            var teachPageDao = DaoFactory.CreateTeachPageDao(RepositoryType.JSON);
            var teachObjectDao = DaoFactory.CreateTeachObjectDao(RepositoryType.JSON);
            var fillDao = DaoFactory.CreateFillDao(RepositoryType.JSON);
            commidityDao.AddOrUpdateCommidity(dbdata.commidity);
            teachProjectDao.AddOrUpdateProject(dbdata.teach_project);
            dbdata.teach_flow_nodelist.ForEach(item => teachFlownodeDao.AddOrUpdateFlownode(item));
            dbdata.teach_pagelist.ForEach(item => teachPageDao.AddOrUpdatePage(item));
            dbdata.filllist.ForEach(item => fillDao.AddOrUpdateFill(item));
            dbdata.resourcelist.ForEach(item => resourceDao.AddOrUpdateResource(item));
            dbdata.teach_object_propertylist.ForEach(item => teachObjectDao.AddOrUpdateObject(item));
        }


        /// <summary>
        /// Looks up the server copy by the local platform_id. When one is found, it replaces the
        /// local record, and its server relation id and content are set for the current user. When
        /// the server returns null, the model is left unchanged.
        /// </summary>
        public void GetSvrCommidity(BookModel modelImport)
        {
            commidity mymd =new CommitySvrManager().GetcommiditySvr(modelImport.commidity.platform_id);
            if (mymd != null)
            {
                modelImport.commidity = mymd;
                modelImport.commidity.SettleCommidity_ServerRelId(GlobalVariant.Instance.User.id, modelImport.commidity.platform_id,
                                                                  modelImport.commidity.relation_com_id);//加入relation_com_id
                modelImport.commidity.SetCommidityContent(GlobalVariant.Instance.User.account, GlobalVariant.Instance.User.id);
            }
        }

        #endregion

        /// <summary>
        /// Encrypts every top-level file of dir in place: each file is renamed to name_tmp,
        /// encrypted back under its original name with AES and a fresh GUID as resource id, and the
        /// temporary copy is deleted. Subdirectories are not visited, and a missing dir does
        /// nothing.
        /// </summary>
        public void CryptDir(string dir)
        {
            if (Directory.Exists(dir))
            {
                int startTime = Environment.TickCount;
                string[] imgs = Directory.GetFiles(dir);
                foreach (string img in imgs)
                {
                    File.Move(img, img + "_tmp");
                    var crypto = new CryptoService();
                    var info = new SignInfo();
                    info.OrgPlatformID = GlobalVariant.Instance.User.org_id;
                    info.OrgName = GlobalVariant.Instance.User.org_name;
                    info.ResName = img;
                    info.ResPlatformID = Guid.NewGuid().ToString();
                    info.ResVersion = "0";
                    info.CryptoVersion = DorlaTo.Common.ICore.CryptoVersion.AES;
                    info.UserAccount = GlobalVariant.Instance.User.account;
                    info.UserPlatformID = GlobalVariant.Instance.User.id;
                    info.Tag = "http://vendor.example/";
                    info.ResMainTyp = "tmpSwf";
                    // If Encrypt throws, the loop stops with that file left under its _tmp name.
                    crypto.Encrypt(img + "_tmp", img, info);
                    File.Delete(img + "_tmp");
                }
                TimeStatistic.DumpTimeSpan(startTime, 1, "加密书页");
            }
        }
    }
}
