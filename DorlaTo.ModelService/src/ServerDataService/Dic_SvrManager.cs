/*
 * Fetches dictionary entries from the server with a POST "sync_ClientMetaData" request. Each entry
 * becomes a sys_dic row, and all rows are written to Sqlite in one batch call. The method returns
 * the server's list, or null when the request fails, in which case nothing is written.
 */
using System.Collections.Generic;
using DorlaTo.Common.SysDicHelper;
using DorlaTo.DataAccess;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.Database;
using DorlaTo.Model.ServerModel;
using DorlaTo.Platform.Core.App;
using File = DorlaTo.Common.FileHelper.FileHelper;
using Unity;
using log4net;
using System;

namespace DorlaTo.ModelService.ServerDataService
{
    public class Dic_SvrManager
    {
        #region 私有变量
        private ILog _logger = LogManager.GetLogger("Dic_SvrManager");
        #endregion

        public List<Dic_Svr> GetDic_SvrList()
        {
            WebClient webclient = null;
            // The WebClient is resolved from the Unity container held by the service locator.
            webclient = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();
            WebRequest request = DorlaTo.Platform.Core.App.WebRequest.Create("sync_ClientMetaData", "appRequest", RestSharp.Method.POST);
            var reponse = webclient.Execute<Dic_SvrList>(request);
            if(reponse.AccessSccuessed)
            {
                var list = reponse.Entity;
                ISysdicDao dao = DaoFactory.CreateSysdicDao(RepositoryType.Sqlite);

                var time = DateTime.Now;

                //写入数据库
                var j2bs = new List<sys_dic>();
                sys_dic j2b;
                foreach (var item in list.result)
                {
                    j2b = new sys_dic();
                    // Server fields map one to one onto sys_dic columns; dicID becomes id and
                    // sysAdmin becomes operator, written @operator because it is a C# keyword.
                    j2b.cascade_dic_ids = item.cascadeDicIds;
                    j2b.child_count = item.childCount;
                    j2b.dic_level = item.dicLevel;
                    j2b.dic_name = item.dicName;
                    j2b.dic_orderby = item.dicOrderBy;
                    j2b.dic_status = item.dicStatus;
                    j2b.@operator = item.sysAdmin;
                    j2b.parent_id = item.parentId;
                    j2b.id = item.dicID;
                    j2bs.Add(j2b);
                }


                // The whole batch is written in a single call after mapping.
                DaoFactory.CreateSysdicDao(RepositoryType.Sqlite).AddSys_dics(j2bs);

                // The logged time covers both the mapping and the database write.
                _logger.DebugFormat("写入字典时长:{0}", (DateTime.Now - time));

                return list.result;
            }
            else
                return null;
        }
    }
}
