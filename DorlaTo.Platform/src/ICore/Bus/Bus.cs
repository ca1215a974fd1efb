/*
 * Declares the business-layer contracts. These are a facade exposing the teaching bus and the
 * main-view service, a teaching bus that builds object models and actions and opens projects, and
 * a bookshelf commodity service. They also include plugin contracts for teaching control types and
 * their factory, and a key-generation tool. ControlExtension holds the only method body, which
 * keeps a weak link from view objects to their controls.
 */
using System;
using System.Collections.Generic;
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.TeachModel;

namespace DorlaTo.ICore.Bus
{
    /// <summary>
    /// The kind of change passed, together with the project, to handlers of
    /// ITeachBus.ProjectAction.
    /// </summary>
    public enum ProjectActionType
    {
        Add,
        Open,
        Save,
        Close,
        Delete
    }

    /// <summary>业务层入口</summary>
    public interface IBusFacade
    {
        ITeachBus TeachBus { get; }
        IMainViewService MainBus { get; }
    }

    /// <summary>主界面：按命令切换模块</summary>
    public interface IMainViewService
    {
        void PerformClick(string command);
    }

    public interface INameService
    {
    }

    /// <summary>教学项目与对象</summary>
    public interface ITeachBus
    {
        TeachObjectBase CreateObjectModel(string controlTypeID, ResourceBase res, PageModel page, params object[] paramters);
        IObjectBaseAction CreateObjectModelAction(string controlID);
        ProjectModel OpenProject(string prjId);
        ITeachControlType ExtName2ITeachControlType(string name);
        event Action<ProjectModel, ProjectActionType> ProjectAction;
    }

    /// <summary>商品（书架）服务</summary>
    public interface ICommityService
    {
        bool Altered { get; set; }
        CurrentCommidity CurrentCommidity { get; set; }
        List<TeachMatlModel> TeachMatlModelList { get; }
        List<ExcResourceModel> ExcResourceModelList { get; }
        List<ProjectModel> ProjectModelList { get; }
        List<TeachMatlModel> RecTeachMatlModelList { get; }
        bool IsNeedSaveMultimediaBook(string commityId);
        bool SetSave2ShelfSignAndNotify(string commityId);
        BookModel FindCommityByid(string id);
        bool DeletCommity(BookModel model);
        void DeletCommityFalse(TeachMatlModel model);
        void OpenCommity(BookModel model);
        void DeletCommityFromRecentRead(BookModel model);
        bool Save(BookModel model, string converFullFileName, string entityFileName, string destFileName, object saveProgress);
        bool ImportFile(string epubFileName, object readProgress);
        void ExportData(BookModel model, string fileName, object readProgress);
        BookModel ImportFromFile(string fileName, object readProgress);
        MultimediaBookModel CreatNewMultimediaBook(TeachMatlModel tmodel);
        ExcResourceModel CreatNewExcResource();
    }
}

namespace DorlaTo.ICore.ITeach
{
    /// <summary>教学编辑器的上下文</summary>
    public interface ITeachContext
    {
        ProjectModel ActivieProject { get; }
    }

    /// <summary>MEF 导出的元数据视图</summary>
    public interface IControlTypeID
    {
        /// <summary>
        /// MEF fills a metadata view by property name, so this name must match the metadata key
        /// exported with each control type.
        /// </summary>
        string ControlTypeID { get; }
    }

    /// <summary>控件实例：View 为界面对象</summary>
    public interface ITeachControl
    {
        object View { get; }
    }

    /// <summary>一种教学控件（插件）：元数据、控件、模型与模型操作的创建</summary>
    public interface ITeachControlType
    {
        TeachControlMeta TeachControlMetaValue { get; }
        bool CanShow(string material);
        ITeachControl ControlNewMethod(List<object> paramters);
        TeachObjectBase ModelNewMethod(ResourceBase res, PageModel page, List<object> paramters);
        IObjectBaseAction ModelActionNewMehtod();
        void LoadTeachControlMetaData();
        void UnloadTeachControlMetaData();
    }

    public static class ControlExtension
    {
        /// <summary>
        /// Keys compare by reference. An entry does not keep its view alive and is dropped once the
        /// view is collected, while the control stays reachable for as long as the view lives.
        /// </summary>
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, ITeachControl> controls =
            new System.Runtime.CompilerServices.ConditionalWeakTable<object, ITeachControl>();

        /// <summary>把界面对象与它的控件关联起来。</summary>
        public static void SetTeachControl(object view, ITeachControl control)
        {
            // Add throws when the key already exists, so any earlier control is removed first;
            // this lets a view be re-linked to a new control. A null view makes Remove throw
            // ArgumentNullException.
            controls.Remove(view);
            controls.Add(view, control);
        }
    }

    public interface IObjectBaseAction
    {
        void Save(TeachObjectBase obj);
        void Load(TeachObjectBase obj);
        void DeleteObject(TeachObjectBase obj);
        TeachObjectBase CloneObject(TeachObjectBase obj, PageModel pageModel);
    }

    public interface ITeachControlTypeFactory
    {
        TeachObjectBase ModelInstanceNew(string controlID, ResourceBase res, PageModel page, params object[] paramters);
        IObjectBaseAction ModelActionInstanceNew(string controlID);
        void LoadAllTeachControlTypeMetaData();
        ITeachControlType ExtName2ITeachControlType(string name);
    }
}

namespace DorlaTo.ICore.UI
{
    /// <summary>教学界面（由界面宿主提供）</summary>
    public interface ITeachUI
    {
    }
}

namespace DorlaTo.ICore.IUserAtionRec
{
    /// <summary>
    /// A plain holder of two strings with no checks.
    /// </summary>
    public class ValueKeyPair
    {
        public string ValueKey { get; set; }
        public string ValueData { get; set; }
    }

    /// <summary>用户行为（点击流）记录</summary>
    public interface IUserActionService
    {
    }
}

namespace DorlaTo.ICore
{
    /// <summary>数据库工具（"DBTools"）：主键的生成</summary>
    public interface IDataBaseTools
    {
        string GetPid(string tableName);
        string[] GetPids(string tableName, int count);
        string GenerateEncKey();
    }
}
