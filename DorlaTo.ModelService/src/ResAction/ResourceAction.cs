/*
 * Creates, loads, finds and removes resource records for a book, pairing each database row with a
 * file in the book owner's resource folder. CreateResourceVo is the main path. It allocates a new
 * id and derives the title and type from the source file name. It then copies the file into the
 * user resource directory under that id, fills the book and dictionary fields, inserts the row and
 * raises AfterAddResourceHandler. CreateResourceModel wraps that result in a ResourceBase using
 * the book's sign string, and the other methods hand their work to resource DAOs, taken from
 * DaoFactory with RawSql or from the application facade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using DorlaTo.Common.DBHelper;
using DorlaTo.Common.FileHelper;
using DorlaTo.Common.Global;
using DorlaTo.DataAccess;
using DorlaTo.ICore;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.ResModel.Vo;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;
using DorlaTo.Platform.Util;
using DorlaTo.DataAccess.RawSql;
using Factory = DorlaTo.ModelService.TeachAction.DaoAction.TeachActionFactory;
using System.Diagnostics;
using DorlaTo.ModelService.ServiceEventArgs;
using System.Reflection;
using log4net;
using DorlaTo.Common.SysDicHelper;
using DorlaTo.BookPack.Service.CustmRead;
using DorlaTo.DataAccess.AdoDotNet;

namespace DorlaTo.ModelService.ResAction
{
    public class ResourceAction
    {
        /// <summary>
        /// When set, CreateResourceVo copies the file through FileCopy and passes this callback
        /// along; when unset, it does a plain copy.
        /// </summary>
        public Func<long, long, bool> Progress { get; set; }

        /// <summary>
        /// Raised after the new row has been inserted, so handlers always receive a stored record.
        /// </summary>
        public event EventHandler<ResourceEventArgs> AfterAddResourceHandler;

        /// <summary>
        /// Copied into the event arguments together with HotzoneGuid, so both must be set before
        /// CreateResourceVo runs to reach handlers.
        /// </summary>
        public string HotzoneType { get; set; }
        public string HotzoneGuid { get; set; }
        /// <summary>
        /// Every call has CreateResourceVo's side effects: a new id, a file copy, a database insert
        /// and the event.
        /// </summary>
        public ResourceBase CreateResourceModel(string fileName, ResourceParam resourceParam)
        {
            ResourceVo resVo = this.CreateResourceVo(fileName, resourceParam);
            resource res = resVo.ToEntity();
            Debug.Assert(resourceParam != null && resourceParam.BookModel != null);
            ResourceBase result = ResourceModelFactory.CreateResourceModel(res, resourceParam.BookModel.SignString);

            return result;
        }

        public ResourceVo CreateResourceVo(string fileName, ResourceParam resourceParam)
        {
            Debug.Assert(resourceParam != null && resourceParam.BookModel != null);

            // With neither a file name nor parameters, the placeholder name yields the title
            // "unknown.unknown" and the type "unknown", and no book fields are filled.
            if (string.IsNullOrEmpty(fileName) && resourceParam == null)
            {
                _logger.Info("CreateResourceVo: fileName is IsNullOrEmpty and resourceParam == null");
                Debug.Assert(false);
                fileName = "unknown.unknown";
            }

            // The allocated id serves both as the record key and as the stored file's base name.
            var resId = MyApp.ServiceLocator.GetInstance<IDataBaseTools>("DBTools").GetPid("resource");

            ResourceVo resVo = new ResourceVo();
            resVo.id = resId;

            if (string.IsNullOrEmpty(fileName))
            {
                // With no source file, DefExtName is used as both the title and the type.
                resVo.title = resourceParam.DefExtName;
                resVo.resType = resourceParam.DefExtName; 
            }
            else
            {
                resVo.title = Path.GetFileName(fileName);
                // Path.GetExtension keeps the dot and the case, so "C:\a\Pic.PNG" gives title
                // "Pic.PNG" and type "png".
                resVo.resType = Path.GetExtension(fileName).ToLower().Replace(".", "");
            }
            // The later dictionary lookup may override resContentTypeName, but resTypeName always
            // keeps this raw type.
            resVo.resTypeName = resVo.resType;

            resVo.resFormat = "resource";
            resVo.formatName = "resource";

            resVo.size = FileHelper.GetFileSize(fileName);
            resVo.createTime = DateTime.Now.ToString("s");
            resVo.lastChangeTime = resVo.createTime;
            resVo.userPlatformId = GlobalVariant.Instance.User.id;
            resVo.resContentTypeName = resVo.resType;


            if (resourceParam != null)
            {
                resVo.x = resourceParam.X;
                resVo.y = resourceParam.Y;
                resVo.width = resourceParam.Width;
                resVo.height = resourceParam.Height;
                resVo.isHotzone = resourceParam.IsHotzone == 1 ? true : false;  //isHotzone 字段在中文表格中用 1/NULL 来表示是或否
                resVo.indexId = resourceParam.PageIndex;
                resVo.chapterId = resourceParam.ChapterId;
                resVo.chapterName = resourceParam.ChapterName;
                resVo.resMediaType = resourceParam.MediaTypeId;
                resVo.resMediaTypeName = resourceParam.MediaTypeName;
            }

            // 以下对于资源进行赋值
            BookModel bookModel;
            string newFileName;
            // Book fields, the target path and the copy depend on a BookModel; without one the row
            // is inserted with only the fields set above.
            if (resourceParam != null && resourceParam.BookModel != null)
            {
                bookModel = resourceParam.BookModel;
                if (string.IsNullOrEmpty(fileName))
                {
                    // For example, id "123" and "a.mp4" give "<user resource dir>\123.mp4", so two
                    // sources with the same name never collide.
                    newFileName = Path.Combine(bookModel.GetUserResourceDir(), resId + "." + resourceParam.DefExtName);
                }
                else
                {
                    newFileName = Path.Combine(bookModel.GetUserResourceDir(), resId + Path.GetExtension(fileName));
                }
                // The copy happens only if the source exists, so a missing source still produces a
                // row that points at a file never written.
                if (FileHelper.IsFileExist(fileName))
                {
                    if (Progress != null)
                        FileCopy.CopyFile(fileName, newFileName, 1024 * 100, Progress);
                    else
                        FileHelper.CopyFile(fileName, newFileName);
                }

                resVo.commidityId = bookModel.commidity.id;
                resVo.commidityPlatformId = bookModel.commidity.platform_id;
                // Strips the UserDir\resource\ prefix, so "<UserDir>\resource\x\123.mp4" is stored
                // as "x\123.mp4"; GetFullFileName is expected to rebuild the full path from it.
                resVo.path = newFileName.Replace(Path.Combine(bookModel.UserDir, "resource\\"), "");
                resVo.filename = Path.GetFileName(newFileName);
                resVo.bookName = bookModel.title;
            }

            // The first child of dictionary entry 179, if any, replaces the content type and its
            // name set from the file type above.
            var ary = SysDicHelper.GetChild(179);
            if (ary != null && ary.Count > 0)
            {
                resVo.resContentType = ary[0].id.ToString();
                resVo.resContentTypeName = ary[0].dic_name;
            }

            // Inserted before the event fires, so a throwing handler does not undo the insert, and
            // the caller still gets no return value.
            new DalResource().InsertResourceData(resVo);

            if (AfterAddResourceHandler != null)
            {
                ResourceEventArgs arg = new ResourceEventArgs();
                arg.ResVo = resVo;
                arg.Type = HotzoneType;
                arg.Guid = HotzoneGuid;

                AfterAddResourceHandler(this, arg);
            }

            return resVo;
        }

        public void DeleteResource(ResourceBase resModel)
        {
            // The database row is removed before the file, so if the file delete fails the record
            // is already gone.
            var dao = DaoFactory.CreateResourceDao(DorlaTo.DataAccess.RepositoryType.RawSql);
            dao.DeleteResource(resModel.res);

            string fileName = resModel.GetFullFileName();
            FileHelper.DeleteFile(fileName);
        }

        public IList<ResourceBase> ImportResourcePackFile(BookModel bookModel, string tempUnpackRootDir)
        {
            // Models are read from the unpacked folder, then all their entities are added in one
            // DAO call; the models are returned for the caller to use.
            IList<ResourceBase> list = new ReadResourceCore().ReadResource(bookModel, tempUnpackRootDir);

            IResourceDao dao = DaoFactory.CreateResourceDao(DorlaTo.DataAccess.RepositoryType.RawSql);
            IEnumerable<resource> reses = list.Select<ResourceBase, resource>(item => item.res);
            dao.AddResources(reses.ToList());

            return list;
        }

        private void Test_Db(resource resOrg)
        {
            int tick = System.Environment.TickCount;
            int num = 100;
            string[] resIds = MyApp.ServiceLocator.GetInstance<IDataBaseTools>("DBTools").GetPids(typeof(resource).Name, num);
            IResourceDao dao = DaoFactory.CreateResourceDao(DorlaTo.DataAccess.RepositoryType.RawSql);
            resource[] resArr = new resource[num];
            for (int i = 0; i < num; i++)
            {
                var res = new resource();
                res.Copy(resOrg);
                res.id = resIds[i];
                resArr[i] = res;
            }
            dao.AddResources(resArr);
            TimeStatistic.DumpTimeSpan(tick, 1);

            tick = System.Environment.TickCount;
            num = 100;
            resIds = MyApp.ServiceLocator.GetInstance<IDataBaseTools>("DBTools").GetPids(typeof(resource).Name, num);
            dao = DaoFactory.CreateResourceDao(DorlaTo.DataAccess.RepositoryType.RawSql);
            string sql = string.Empty;
            ResourceAdoRepositoryHelper helper = new ResourceAdoRepositoryHelper();
            for (int i = 0; i < num; i++)
            {
                var res = new resource();
                res.Copy(resOrg);
                res.id = resIds[i];
                sql += helper.GetAddSql(res);
            }
            TimeStatistic.DumpTimeSpan(tick, 4, "Rawsql准备字符串耗时");

            SqliteDBHelper.GetInstance.ExecuteNonQuery(sql);
            TimeStatistic.DumpTimeSpan(tick, 5, "Rawsql");
        }

        public void SaveResource(resource res)
        {
            IResourceDao dao = MyApp.Facade.DaoLayer().CreateResourceDao();
            dao.AddResource(res);
        }

        public ResourceBase LoadResource(string resId, string comiditySignString)
        {
            // The record comes from the data callback, and the model type is chosen by
            // ResourceModelFactory for that commodity's sign string.
            resource res = Factory.DbData.GetResourceCallback(resId);
            ResourceBase model = ResourceModelFactory.CreateResourceModel(res, comiditySignString);

            return model;
        }

        /// <param name="comId">
        /// Global.CommidityPid
        /// or Commidity.id
        /// </param>
        public IEnumerable<resource> FindResources(string comId)
        {
            Debug.Assert(!string.IsNullOrEmpty(comId) && comId != "0");
            IResourceDao dao = MyApp.Facade.DaoLayer().CreateResourceDao();
            // Only an exact match on commidity_id is returned, so the caller must pass whichever
            // id form the rows were stored with.
            IEnumerable<resource> resList = dao.GetResourcesByCriteria(r => r.commidity_id == comId);

            return resList;
        }

        public void CleanResource(IList resources)
        {
            // Each element is cast to resource by the foreach, so any other element type throws
            // InvalidCastException, possibly after earlier items were already deleted.
            foreach (resource res in resources)
            {
                IResourceDao dao = MyApp.Facade.DaoLayer().CreateResourceDao();
                dao.DeleteResource(res);
            }
        }

        public void CleanResource(string comId)
        {
            IResourceDao dao = MyApp.Facade.DaoLayer().CreateResourceDao();
            // Deletes every row for the commodity id in one DAO call, but leaves the files on
            // disk.
            dao.DeletResourcesByCommityId(comId);
        }

        public Factory Factory { get; set; }

        /// <summary>
        /// This log4net logger is shared by all instances and records CreateResourceVo's
        /// missing-input case.
        /// </summary>
        static ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
