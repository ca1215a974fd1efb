/*
 * Handles project commodities: registering them in the shared CommidityQueue project list, writing
 * their rows through the teach project DAO, and moving whole projects in and out of package files.
 * Export writes commodity, book, serialized project data and version XML files into a "database"
 * folder under the commodity's resource directory, builds a descriptor file in TEMP, hands it to
 * EncryptService to produce the output file, then removes the folder. Import reads the version
 * file, deserializes the project data, rekeys every node, page, fill, resource and extension row,
 * moves resource files into the user's resource folder, saves, and finally queues the project
 * through ImportData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.Model.TeachModel;
using DorlaTo.ModelService.CommidityQueueImp;
using Newtonsoft.Json;
using DorlaTo.Platform.Core.App;
using System.IO;
using System.Data;
using DorlaTo.ICore.Dao;
using System.Xml.Serialization;
using DorlaTo.BookPack.Dao;
using DorlaTo.BookPack.Service.CustmBuild;
using DorlaTo.BookPack.Service;
using DorlaTo.Platform.Core.Service;
using System.Xml.Linq;
using DorlaTo.ModelService.TeachAction.DaoAction;
using DorlaTo.ICore;
using System.Linq.Expressions;
using log4net;
using DorlaTo.ModelService.BaseAction;
using DorlaTo.Model;
using DorlaTo.BookPack.Do;
using DorlaTo.DataAccess.AdoDotNet;
using DorlaTo.BookPack.Service.Crypt;
using DorlaTo.Common.Extension;
using DorlaTo.Common.Global;

namespace DorlaTo.ModelService.BaseAction
{
    public class ProjectModelAction : CommidityAction
    {
        #region CommidityAction 成员

        public override void DeleteFromQueue(BookModel model)
        {
            CommidityQueue.Instance.ProjectModelList.Remove(model as ProjectModel);
        }


        public override void DeleteFromDB(BookModel model)
        {
            // The project row is found by the commodity id, because CreateInstance gives the
            // teach_project the same id; nothing is deleted when no row matches.
            teach_project project = this.FindCommidityEx(model.commidity.id) as teach_project;
            if (project != null)
            {
                // Child data is removed before the project row itself, while the project can still
                // be opened to locate its nodes.
                DeletProjectRes(model as ProjectModel);
                MyApp.Facade.DaoLayer().CreateTeachProjectDao().DeleteProject(project.id);
            }
        }


        private void DeletProjectRes(ProjectModel model)
        {
            // The node DAO reads from the serialized project data returned by Open for this
            // commodity id.
            FlowNodeDao nDao = new TeachActionFactory { DbData = Open(model.commidity.id) }.GetFlowNodeDao;
            FillDao fDao = new FillDao();
            PageDao pDao = new PageDao();
            ObjectBaseDao objDao = new ObjectBaseDao();

            // For each node, its objects and pages are deleted first; then all nodes of the
            // project are removed by project id, and finally the project's default fill.
            NodeModel[] nmodel = nDao.Load(model);
            foreach (NodeModel node in nmodel)
            {
                objDao.DeletByNode(node.Teach_flow_node);
                pDao.DeletByNode(node.Teach_flow_node);
            }
            nDao.DeleByProject(model.commidity.id);
            fDao.DeletById(model.Teach_project.def_page_fill_id);
        }
        #region CommidityAction 成员


        public override void ImportData(BookModel model)
        {
            ProjectModel project = model as ProjectModel;
            // Deduplicates by commodity id, so importing a project already in the queue leaves the
            // existing entry in place.
            var pm = CommidityQueue.Instance.ProjectModelList.Where(item => item.commidity.id == model.commidity.id);
            if (pm.Count() == 0)
            {
                CommidityQueue.Instance.ProjectModelList.Add(project);
            }
        }

        #endregion

        public override void DeleteReleativeCommidity(BookModel model)
        {
            //没有关联			
        }

        public override void DeleteReleativeMemory(BookModel model)
        {
            //没有关联
        }

        /// <summary>
        /// Project commodities are never reported as shown.
        /// </summary>
        public override bool ShouldShow()
        {
            return false;
        }

        public override void OpenCommidity(BookModel model)
        {
            MyApp.Facade.BusLayer().TeachBus.OpenProject(model.commidity.id);
        }

        public override object FindCommidityEx(string id)
        {
            teach_project project;
            ITeachProjectDao dao = MyApp.Facade.DaoLayer().CreateTeachProjectDao();
            dao.TryGetProject(p => p.id == id, out project);

            return project;
        }

        public override bool CanOpenCommity(BookModel model)
        {
            // A project cannot be opened while its model is being downloaded again.
            return !model.ReDownLoading;
        }

        public override void AddDB(BookModel model)
        {
            // Base commodity handling runs first, then the teach_project row is added.
            base.AddDB(model);

            ProjectModel project = model as ProjectModel;

            MyApp.Facade.DaoLayer().CreateTeachProjectDao().AddProject(project.Teach_project);
        }
        public override void UpdateDB(BookModel model)
        {
            // Base commodity handling runs first, then the teach_project row is updated.
            base.UpdateDB(model);

            ProjectModel project = model as ProjectModel;

            MyApp.Facade.DaoLayer().CreateTeachProjectDao().UpdateProject(project.Teach_project);
        }
        public override void SetCurrentCommidity(CurrentCommidity com, BookModel model)
        {
            ProjectModel project = model as ProjectModel;
        }


        public override BookModel CreateInstance(string com_name)
        {
            ProjectModel project = new ProjectModel();
            project.commidity = new DorlaTo.Model.Database.commidity();
            // The commodity returned by CreateCommidity replaces the one created on the previous
            // line.
            project.commidity = CreateCommidity(com_name, project);
            project.Teach_project = new DorlaTo.Model.Database.teach_project();
            // The project row shares the commodity id; FindCommidityEx and DeleteFromDB rely on
            // this to find it.
            project.Teach_project.id = project.commidity.id;
            return project;
        }
        #endregion


        #region Save
        /// <summary>
        /// 保存项目
        /// </summary>
        /// <param name="projectModel"></param>
        public void Save(DbDatasSerializer projectModel)
        {
            DbDatasSerializerRepository repos = new DbDatasSerializerRepository();
            // Stamps the modification time in the sortable "s" format (yyyy-MM-ddTHH:mm:ss) before
            // the repository saves.
            projectModel.commidity.modified_time = DateTime.Now.ToString("s");
            repos.SaveProject(projectModel);
        }
        #endregion

        #region GetSerializerDbDatas

        public DbDatasSerializer Open(string prjID)
        {
            DbDatasSerializerRepository repos = new DbDatasSerializerRepository();
            return repos.OpenProject(prjID);

        }

        #endregion

        #region 导出项目
        public override void ExportData(BookModel bmodel, string fileName, Object readProgress)
        {
            //1.生成资源
            string databaseDir = bmodel.GetResurceCommidityIDDir() + "\\database";
            // Clearing is best effort: a failed delete is ignored and export continues with
            // whatever the folder still holds.
            try
            {
                //清空所有数据
                if (System.IO.Directory.Exists(databaseDir))
                {
                    System.IO.Directory.Delete(databaseDir, true);
                }
            }
            catch
            {

            }
            System.IO.Directory.CreateDirectory(databaseDir);

            ProjectModel projectModel = bmodel as ProjectModel;
            PubRVariant rV = new PubRVariant();

            // The export folder receives four files in this order: commidity.xml,
            // commidity_book.xml, projectdb.xml and projectdbVersion.xml.
            new CommidityXml().ToXml(projectModel.commidity, databaseDir + "\\commidity.xml");

            new BuildProjectEx().BuildCommidityEx(projectModel, databaseDir + "\\commidity_book.xml");

            // Builds the flat serializable graph, assigning PIDs where missing and linking fill
            // ids on the way.
            DbDatasSerializer projectSer = GetProjectSer(projectModel);
            string fpath = databaseDir + "\\projectdb.xml";
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DbDatasSerializer));
                // The folder was just recreated, so the file is normally new; OpenOrCreate does
                // not truncate an existing file.
                FileStream fstream = new System.IO.FileStream(fpath, System.IO.FileMode.OpenOrCreate);
                serializer.Serialize(fstream, projectSer);
                fstream.Close();
            }
            catch (Exception ex)
            {
                // Logs the exception and one inner level before passing it to the caller.
                DumpException(ex);
                throw ex;
            }

            // ImportFromPath compares this stored version string against the current
            // DbDatasSerializer version and refuses any mismatch.
            XElement xelem = new XElement("ProjectVersion", projectSer.ProjectVersion);
            fpath = databaseDir + "\\projectdbVersion.xml";
            xelem.Save(fpath);

            //2.生成描述文件
            EPubDiscripFileBuilder build = new EPubDiscripFileBuilder();

            string systempTemp = System.Environment.GetEnvironmentVariable("TEMP");
            string size_TempDir = System.IO.Path.Combine(systempTemp, "ubook");
            if (!System.IO.Directory.Exists(size_TempDir))
            {
                System.IO.Directory.CreateDirectory(size_TempDir);
            }

            string size_Temp_Gen = string.Format(@"{0}\{1}.tmp", size_TempDir, System.Guid.NewGuid().ToString());
            // The descriptor is built from the whole resource directory, which still contains the
            // database folder written above.
            build.BuildPath(bmodel.GetResurceCommidityIDDir(), size_Temp_Gen, readProgress);


            //3.资源加密            
            bool bret = new EncryptService().Excute(size_Temp_Gen, fileName, bmodel);
            try
            {
                // The intermediate database folder is removed after packaging; failures are
                // ignored.
                System.IO.Directory.Delete(databaseDir, true);
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Writes the outer exception and, if present, its first inner exception; deeper inner
        /// exceptions are not logged.
        /// </summary>
        public void DumpException(Exception ex)
        {

            // Ordinary Exception data
            _logger.Error("--------- Outer Exception Data ---------");

            WriteExceptionInfo(ex);

            //Inner Exception Data
            ex = ex.InnerException;
            if (null != ex)
            {
                _logger.Error("--------- Inner Exception Data ---------");
                WriteExceptionInfo(ex);

                ex = ex.InnerException;
            }
        }

        public void WriteExceptionInfo(Exception ex)
        {
            _logger.ErrorFormat("Message: {0}", ex.Message);
            _logger.ErrorFormat("Exception Type: {0}", ex.GetType().FullName);
            _logger.ErrorFormat("Source: {0}", ex.Source);
            _logger.ErrorFormat("StrackTrace: {0}", ex.StackTrace);
            _logger.ErrorFormat("TargetSite: {0}", ex.TargetSite);

        }

        private DbDatasSerializer GetProjectSer(ProjectModel model)
        {
            DbDatasSerializer dbdata = new DbDatasSerializer();

            dbdata.commidity = model.commidity;
            dbdata.teach_project = model.Teach_project;
            // The default fill's id is written into the project row so an importer can locate the
            // default fill in filllist.
            dbdata.teach_project.def_page_fill_id = model.DefaultFillModel.Fill.id;

            dbdata.Addfill(model.DefaultFillModel);

            foreach (NodeModel am in model.FlowImpl.NodeList)
            {
                // Each node, page and object property gets a PID only if it lacks one, so repeated
                // exports keep the same PIDs.
                dbdata.Addteach_flow_node(GeneratePID<NodeModel>(am));
                foreach (PageModel page in am.PageImpl.PageList)
                {
                    // Links the page to its background fill by id; SaveDbData later follows this
                    // link to rekey the fill.
                    page.Teach_page.back_fill_id = page.FillModel.Fill.id;
                    dbdata.Addteach_page(GeneratePID<PageModel>(page));
                    dbdata.Addfill(page.FillModel);
                    foreach (TeachObjectBase mo in page.Objects)
                    {
                        // An object's property row is added only when Addresource reports true for
                        // its resource.
                        bool bAdd = dbdata.Addresource(mo.ResourceModel);
                        if (bAdd)
                        {
                            dbdata.Addteach_object_property(GeneratePID<TeachObjectBase>(mo));
                        }
                    }
                }
            }
            return dbdata;
        }

        T GeneratePID<T>(T dp) where T : DependencyProperty
        {
            // Existing PIDs are kept; only an empty or null PID is filled with a new key.
            if (string.IsNullOrEmpty(dp.PID)) dp.PID = MyApp.Facade.DaoLayer().CreateDataBaseTools().GenerateEncKey();
            return dp;
        }
        #endregion
        #region 导入项目

        public override void ImportFromPath(PubRVariant rVariant)
        {
            string databaseDir = rVariant.TempUserPackingDatabaseDir;
            // Throws if the version file is missing; the version check runs before projectdb.xml
            // is touched.
            XElement xelem = XElement.Load(databaseDir + "\\projectdbVersion.xml");
            string version = xelem.Value;
            DbDatasSerializer projectdbver = new DbDatasSerializer();
            if (version == projectdbver.ProjectVersion)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(DorlaTo.Model.DbDatasSerializer));
                string xmlPath = databaseDir + "\\projectdb.xml";
                try
                {

                    DbDatasSerializer dbdata = new DbDatasSerializer();
                    // FileMode.Open requires projectdb.xml to exist; any failure is logged and
                    // rethrown.
                    FileStream fstream = new System.IO.FileStream(xmlPath, System.IO.FileMode.Open);
                    object obj = serializer.Deserialize(fstream);
                    dbdata = obj as DbDatasSerializer;
                    fstream.Close();

                    // Rows are rekeyed and saved before the project is placed in the queue, so the
                    // queued model carries the new ids.
                    SaveDbData(dbdata, rVariant);
                    //导入工程
                    ProjectModel projectModel = new ProjectModel();
                    projectModel.commidity = dbdata.commidity;
                    projectModel.Teach_project = dbdata.teach_project;
                    ImportData(projectModel);
                }
                catch (Exception ex)
                {
                    DumpException(ex);
                    throw ex;
                }
            }
            else
            {
                throw new Exception("未知版本！");
            }
        }

        /// <summary>
        /// 整理引用关系，并保存
        /// </summary>
        /// <param name="dbdata"></param>
        /// <param name="rVariant"></param>
        private void SaveDbData(DbDatasSerializer dbdata, PubRVariant rVariant)
        {
            IDataBaseTools dataBaseTools = MyApp.Facade.DaoLayer().CreateDataBaseTools();
            string typeNameOfResources = typeof(resource).Name;
            BookModel m = rVariant.BookModel;
            string path = GlobalVariant.Instance.UserDir + "resource\\";
            // Only argument 1 (platform_id) appears in the format; e.g. platform_id "P1" gives
            // "ucl_P1\resource\".
            string urlDir = string.Format("ucl_{1}\\resource\\", m.commidity.id, m.commidity.platform_id);
            string _filepath =  string.Format(@"{0}{1}", path, urlDir);
            if (!Directory.Exists(_filepath))
            {
                Directory.CreateDirectory(_filepath);
            }
            // The imported data is attached to the target commodity: its commidity replaces the
            // packaged one and the project id becomes the commodity id.
            dbdata.commidity = m.commidity;
            dbdata.teach_project.id = m.commidity.id;

            var tableExtensions = dbdata.table_extension;
            //默认的填充
            var fills = dbdata.filllist.Where(item => item.id == dbdata.teach_project.def_page_fill_id);
            if (fills.Count() > 0)
            {
                var fill = fills.First();
                fill.id = GetGuidStr();
                dbdata.teach_project.def_page_fill_id = fill.id;
            }

            //处理所有节点
            foreach (var teach_flow_nodeitem in dbdata.teach_flow_nodelist)
            {
                // Each node's new id is generated up front but assigned only at the end of the
                // loop, because pages and resources are matched by the node's old id.
                var newteachflowNodeguid = GetGuidStr();
                //处理所有页面
                var pages = dbdata.teach_pagelist.Where(item => item.flow_node_id == teach_flow_nodeitem.id);
                foreach (var page in pages)
                {
                    // This variable receives a freshly generated key that becomes the page's new
                    // id.
                    var oldPageId = GetGuidStr();
                    //节点引用更新
                    page.flow_node_id = newteachflowNodeguid;

                    //处理填充
                    var fillsp = dbdata.filllist.Where(item => item.id == page.back_fill_id);
                    if (fillsp.Count() > 0)
                    {
                        var fillfirst = fillsp.First();
                        if (fillfirst != null)
                        {
                            fillfirst.id = GetGuidStr();
                            page.back_fill_id = fillfirst.id;
                        }
                    }

                    // The extension lookup uses the page's current (old) id, so it must run before
                    // the id is replaced.
                    UpdateTableExtension(tableExtensions, page.GetType().Name, page.id, oldPageId, dbdata.teach_project.id);
                    page.id = oldPageId;
                }
                //处理所有资源
                var resources = dbdata.resourcelist.Where(item => item.chapter_id == teach_flow_nodeitem.id);
                foreach (var obj in resources)
                {
                    var newResurceGuid = GetGuidStr();
                    //资源扩展信息
                    var objResurceproperties = dbdata.teach_object_propertylist.Where(item => item.res_id == obj.id);
                    // Property rows linked to this resource get the new resource id and a new id
                    // of their own.
                    foreach (var tp in objResurceproperties)
                    {
                        tp.res_id = newResurceGuid;
                        tp.id = GetGuidStr();
                    }

                    //资源引用更新
                    obj.commidity_id = dbdata.commidity.id;
                    obj.commidity_platform_id = dbdata.commidity.platform_id;
                    obj.user_platform_id = dbdata.commidity.user_platform_id;
                    obj.chapter_id = newteachflowNodeguid;

                    // The extension row is updated while obj.id is still the old id.
                    UpdateTableExtension(tableExtensions, obj.GetType().Name, obj.id, newResurceGuid, dbdata.teach_project.id);
                    obj.id = newResurceGuid;
                    //资源文件
                    {
                        string path2 = string.Format("{0}\\{1}", rVariant.TempUserPackingResourceDir, obj.filename);
                        // Rejects filenames that resolve outside the package resource folder, such
                        // as "..\x.dat", aborting the import.
                        if (!IsInsideDirectory(rVariant.TempUserPackingResourceDir, path2))
                        {
                            throw new InvalidDataException("资源文件路径无效：" + obj.filename);
                        }
                        FileInfo fileinfo = new FileInfo(path2);
                        //目标文件
                        string path3 = string.Format(@"{0}{1}{2}{3}", path, urlDir, newResurceGuid, fileinfo.Extension);

                        if (path2 != path3)
                        {
                            File.Move(path2, path3);
                        }
                        //更新资源表
                        obj.filename = string.Format(@"{0}{1}", newResurceGuid, fileinfo.Extension);
                        obj.path = string.Format(@"{0}{1}{2}", urlDir, newResurceGuid, fileinfo.Extension);
                    }
                }
                // After all pages and resources are handled, the node's extension row, project id
                // and id are updated.
                UpdateTableExtension(tableExtensions, teach_flow_nodeitem.GetType().Name, teach_flow_nodeitem.id, newteachflowNodeguid, dbdata.teach_project.id);
                teach_flow_nodeitem.project_id = dbdata.teach_project.id;
                teach_flow_nodeitem.id = newteachflowNodeguid;
            }
            // Every extension row gets a new id, including rows no update matched.
            foreach (var teachdbtable in tableExtensions)
            {
                teachdbtable.id = GetGuidStr();
            }

            // Logs start, end and elapsed time of the repository save.
            DateTime now = DateTime.Now;
            _logger.Debug(now);
            DbDatasSerializerRepository dbdataRepository = new DbDatasSerializerRepository();
            dbdataRepository.SaveProject(dbdata);
            _logger.Debug(DateTime.Now);
            _logger.Debug(DateTime.Now - now);
        }

        /// <summary>
        /// Only the first extension whose table name (the row's type name, e.g. "teach_page") and
        /// value match is changed; its ext1 is set to the project id.
        /// </summary>
        private void UpdateTableExtension(List<table_extension> extensions, string tableName, string oldValue, string newValue, string prjID)
        {
            table_extension ext = extensions.FirstOrDefault(t => t.tableName == tableName && t.tableValue == oldValue);
            if (ext != null)
            {
                ext.tableValue = newValue;
                ext.ext1 = prjID;
            }
        }

        /// <summary>
        /// Every id issued during import comes from GenerateEncKey, one call per id.
        /// </summary>
        private string GetGuidStr()
        {
            return MyApp.Facade.DaoLayer().CreateDataBaseTools().GenerateEncKey();
        }

        private static bool IsInsideDirectory(string baseDir, string filePath)
        {
            // A trailing separator is appended so "C:\t\res" does not accept "C:\t\res2\x"; the
            // length test rejects the folder itself, and case is ignored.
            string basePath = Path.GetFullPath(string.Format("{0}\\", baseDir));
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.Length > basePath.Length
                && fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
        /// <summary>
        /// Named logger shared by the exception dump and the import timing messages.
        /// </summary>
        ILog _logger = LogManager.GetLogger("ProjectModelAction");
    }
}
