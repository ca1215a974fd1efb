/*
 * Implements the teaching bus: it creates teaching objects and their actions, opens projects and
 * broadcasts project actions. Creating objects and actions, and mapping an extension name to a
 * control type, are all passed to a TeachControlTypeFactory built on first use. Opening a project
 * sends a command string through the main bus and then reads the active project from TeachContext,
 * which must already be assigned.
 */
using System;
using DorlaTo.Platform.Core.App;
using System.Windows.Forms;
using DorlaTo.ICore.Bus;
using DorlaTo.Model.TeachModel;
using WeifenLuo.WinFormsUI.Controls.ProgressBar;
using DorlaTo.Platform.Core.Service;
using DorlaTo.ICore.UI;
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel;

namespace DorlaTo.ModelService
{
    public class TeachService : ITeachBus
    {
        #region Members
       
        private ITeachControlTypeFactory _teachControlTypeFactory;
        private ITeachContext _teachContext;

        #endregion

        #region Porperty

        private ITeachUI TeachUI
        {
            get
            {
                return Platform.Core.App.MyApp.Facade.UILayer().TeachUI;
            }
        }

        public ITeachControlTypeFactory TeachControlTypeFactory
        {
            get
            {
                // The factory is built on first access, and the same instance is returned after
                // that.
                if (_teachControlTypeFactory == null)
                    _teachControlTypeFactory = new Service.TeachControlTypeFactory();
                return _teachControlTypeFactory;
            }
        }

        public ITeachContext TeachContext
        {
            get { return _teachContext; }
            set { _teachContext = value; }
        }

        #endregion

        #region TeachOperate

        public TeachObjectBase CreateObjectModel(string controlTypeID, ResourceBase res, PageModel page, params object[] paramters)
        {
            TeachObjectBase result = TeachControlTypeFactory.ModelInstanceNew(controlTypeID, res, page, paramters);
            return result;
        }

        public IObjectBaseAction CreateObjectModelAction(string controlID)
        {
            IObjectBaseAction result = TeachControlTypeFactory.ModelActionInstanceNew(controlID);
            return result;
        }


        #endregion
    
        #region ProjectOperate

        public ProjectModel OpenProject(string prjId)
        {
            // The method returns whatever TeachContext holds as the active project once
            // PerformClick returns, so the result depends on that command having set it.
            MyApp.Facade.BusLayer().MainBus.PerformClick("moduleTeach?" + prjId);
            return TeachContext.ActivieProject;
        }

        public ProjectModel CreateProject()
        {
            return null;
        }

        public void CloseProject()
        {

        }

        public bool SaveProject()
        {
            return true;
        }

        public ITeachControlType ExtName2ITeachControlType(string name)
        {
            ITeachControlType result = TeachControlTypeFactory.ExtName2ITeachControlType(name);
            return result;
        }


        public event Action<ProjectModel, ProjectActionType> ProjectAction;

        public void SendProjectActon(ProjectActionType actionType)
        {
            // The null check skips raising the event when no handler is subscribed. Handlers
            // receive the current active project together with the action type.
            if (ProjectAction != null) ProjectAction(TeachContext.ActivieProject, actionType);
        }

        #endregion
    }
}
