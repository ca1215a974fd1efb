/*
 * Base for teaching-object actions, where Save and Load are empty hooks for subclasses while
 * deletion and cloning are shared. DeleteObject removes the object's resource through
 * ResourceAction and then its teaching-object row, keyed by that resource id. CloneObject asks the
 * DBTools service for two new keys and lets the object copy itself onto the given page.
 */
using DorlaTo.ModelService.ResAction;
using DorlaTo.ICore.Dao;
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.Database;
using DorlaTo.Model.TeachModel;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;

namespace DorlaTo.ModelService.TeachAction
{
    //教学对象基类
    /// <summary>
    ///     课程对象操作类
    /// </summary>
    public abstract class ObjectBaseAction :IObjectBaseAction
    {
        private TeachObjectBase _ObjectBase;
        public ObjectBaseAction()
        {
             
        }
        public TeachObjectBase ObjectBase
        {
            get { return _ObjectBase; }
            set { _ObjectBase = value; }
        }
        //保存对象
        public virtual void Save(TeachObjectBase obj)
        { 
        }
        //加载对象
        public virtual void Load(TeachObjectBase obj)
        {
        }

        #region 删除方法在所有类型的对象中是统一的，代码在基类中实现
        /// <summary>
        ///     删除对象
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public virtual void DeleteObject(TeachObjectBase obj)
        {
            ResourceAction resAction=new ResourceAction();
            resAction .DeleteResource(obj.ResourceModel);
            ITeachObjectDao teachObjectDao = MyApp.Facade.DaoLayer().CreateTeachObjectDao();
            // The row is found by the resource id and TeachObjectBase.TabIndexName, so
            // obj.ResourceModel and its res must be set.
            teachObjectDao.DeleteObject(obj.ResourceModel.res.id, TeachObjectBase.TabIndexName); 
        }

        #endregion

        /// <summary>
        /// 拷贝对象A
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="pageModel"></param>
        /// <returns></returns>
        public virtual TeachObjectBase CloneObject(TeachObjectBase obj, PageModel pageModel)
        {
            //得到一个新对象
            //生成新对象主键
            var objPid =
                MyApp.ServiceLocator.GetInstance<DorlaTo.ICore.IDataBaseTools>("DBTools").
                    GetPid(typeof(DorlaTo.Model.Database.resource).Name);
            //生成新对象(拷贝资源时包括生成新主键)
            //生成新资源主键:资源
            var resPid =
                  MyApp.ServiceLocator.GetInstance<DorlaTo.ICore.IDataBaseTools>("DBTools").
                      GetPid(typeof(DorlaTo.Model.Database.resource).Name);
            // Both keys are requested with the resource type name; the first is passed as the
            // object key and the second as the key of its copied resource.
            var newObj =  obj.Clone(objPid,  resPid );
            // Replaces any page set by Clone with the target page.
            newObj.PageModel = pageModel;
            return newObj;
        }
    }
}
