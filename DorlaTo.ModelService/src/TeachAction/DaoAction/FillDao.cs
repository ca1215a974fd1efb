/*
 * Loads, saves and deletes a page fill record together with its optional linked resource. Load
 * reads through the TeachActionFactory set in Factory: the fill comes from the factory's DbData
 * callback and the resource from its resource DAO, so Factory must be assigned before Load is
 * called. Save and DeletById use the DAOs from the application facade instead. Load returns an
 * empty FillModel when no fill matches and null when any step throws.
 */
using System;
using System.Reflection;
using log4net;
using DorlaTo.Common.FileHelper;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.TeachModel;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;

namespace DorlaTo.ModelService.TeachAction.DaoAction
{
    public class FillDao
    {
        private TeachActionFactory _factory;

        private static ILog _logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        public void Save(FillModel f)
        {
            //保存填充 
            MyApp.Facade.DaoLayer().CreateFillDao().AddOrUpdateFill(f.Fill);
        }

        /// <summary>
        /// 装载:fill 资源 
        /// </summary>
        /// <param name="fillId"></param>
        /// <returns></returns>
        public FillModel Load(string fillId)
        {
            FillModel fillModel = new FillModel();

            try
            {
                fill f = Factory.DbData.GetFillCallback(fillId);
               
                if (f != null)
                {
                    fillModel.Fill = f;
                    // A fill without resource_id leaves Resource unset.
                    if (!string.IsNullOrEmpty(f.resource_id))
                    {
                        fillModel.Resource =
                            (ResourceModel)
                            Factory.GetResourceDao.LoadResource(f.resource_id, "ucl");
                    }

                }
            }
            catch (Exception ex)
            {
                // A failure becomes a null result and an Info log entry instead of an exception.
                fillModel = null;
                _logger.Info("装载页面填充失败!" + ex.Message);

            }
            return fillModel;

        }
        /// <summary>
        /// Returns without change if no fill has this id; otherwise the linked resource, if any, is
        /// deleted before the fill itself.
        /// </summary>
        public void DeletById(string fillId)
        {
            IFillDao fillDao = null;
            resource res =null;
            fill f = null;
             fillDao = MyApp.Facade.DaoLayer().CreateFillDao();
             fillDao.TryGetFill(tf => tf.id == fillId, out f);
             if (f ==null )
                  return;
             
            if (!string.IsNullOrEmpty(f.resource_id))
            {
                var res_dao =
                MyApp.Facade.DaoLayer().CreateResourceDao(); ;
                  res_dao.TryGetResource(r => r.id == f.resource_id , out res);
                MyApp.Facade.DaoLayer().CreateResourceDao().DeleteResource(res);
            }


            fillDao.DeleteFill(f);
        
        }

        public TeachActionFactory Factory
        {
            get
            {
                return _factory;
            }
            set
            {
                _factory = value;
            }
        }
    }
}
