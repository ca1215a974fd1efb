using UCBook.ICore.Bus;
using UCBook.ICore.ITeach;
using UCBook.Model.TeachModel;
using UCBook.Platform.Core.App;
using UCBook.Platform.Core;

namespace DorlaTo.ModelService.TeachAction
{
    public class CopyPastAction
    {
        private ObjCollection copiedObjs;
        public ObjCollection CopiedObjs
        {
            get
            {
                return copiedObjs;
            }
            set
            {
                copiedObjs = value;
            }
        }

        public void Copy(ObjCollection objs)
        {


            copiedObjs = objs;

        }
        public ObjCollection Past()
        {
            ObjCollection result = new ObjCollection();

            IObjectBaseAction action;

            TeachObjectBase objModel;

            foreach (TeachObjectBase cm in copiedObjs)
            {

                action = MyApp.ServiceLocator.GetInstance<IBusFacade>("bus").TeachBus.CreateObjectModelAction(cm.ObjTypeID);
                objModel = action.CloneObject(cm, cm.PageModel);
                result.Add(objModel);
            }

            return result;

        }

    }
}
