/*
 * Gives access to the teaching data objects through Get, inherited from SingleBase. Each Dao
 * property passes a callback that sets the object's Factory to this instance, so each returned
 * object holds a reference back to this factory. DbData is read with Get and stored by passing the
 * new value to Get. GeneratePID gives a DependencyProperty a new id only when its PID is empty.
 */
using DorlaTo.Model;
using DorlaTo.ModelService.ResAction;
using DorlaTo.ModelService.BaseAction;
using DorlaTo.Platform.Core.Service;
using DorlaTo.Platform.Core.App;
using DorlaTo.Model.Database;
using DorlaTo.ModelService.Service;
using DorlaTo.ModelService.ServiceEventArgs;
using System.Windows.Forms;
using DorlaTo.Model.ResModel;
using Unity;
using DorlaTo.Common.Global;
using DorlaTo.ICore.ITransfer;
using DorlaTo.Model.ResModel.Vo;
using log4net;
using DorlaTo.Common.Controls;
using System.Linq.Expressions;
using DorlaTo.Common.Extension;
namespace DorlaTo.ModelService.TeachAction.DaoAction
{
    /// <summary>
    /// 类描述：教学功能操作业务层操作工厂类
    /// </summary>
    public class TeachActionFactory : SingleBase
    {
        public ProjectDao GetProjectDao
        {
            get { return Get<ProjectDao>(t => t.Factory = this); }
        }

        public PageDao GetPageDao
        {
            get { return Get<PageDao>(t => t.Factory = this); }
        }

        public ObjectBaseDao GetObjectBaseDao
        {
            get { return Get<ObjectBaseDao>(t => t.Factory = this); }
        }

        public FlowNodeDao GetFlowNodeDao
        {
            get { return Get<FlowNodeDao>(t => t.Factory = this); }
        }

        public FillDao GetFillDao
        {
            get { return Get<FillDao>(t => t.Factory = this); }
        }

        public ResourceAction GetResourceDao
        {
            get { return Get<ResourceAction>(t => t.Factory = this); }
        }

        /// <summary>
        /// 教学数据集数据库脚本
        /// </summary>
        public DorlaTo.Model.DbDatasSerializer DbData
        {
            get
            {
                return Get<DorlaTo.Model.DbDatasSerializer>();
            }
            set
            {
                Get(value);
            }
        }

        /// <summary>
        /// 工程操作
        /// </summary>
        public ProjectModelAction GetProjectAction
        {
            get { return Get<ProjectModelAction>(); }
        }

        public T GeneratePID<T>(T dp) where T : DependencyProperty
        {
            // An existing PID is kept; only a null or empty one is replaced with an id from the
            // database tools, keyed by the table_extension type name, and the same object is
            // returned so calls can be chained.
            if (string.IsNullOrEmpty(dp.PID))
                dp.PID = MyApp.Facade.DaoLayer().CreateDataBaseTools().GetPid(typeof(table_extension).Name);
            return dp;
        }
    }
}
