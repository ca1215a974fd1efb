/*
 * Keeps a set of teaching objects as a clipboard and produces fresh clones of them on paste. Copy
 * only stores the collection and cloning happens in Past, which must follow a Copy or an
 * assignment of CopiedObjs because it enumerates that collection.
 */
using DorlaTo.ICore.Bus;
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.TeachModel;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core;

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

                // Each object is cloned by the action registered for its own ObjTypeID, and the
                // clone is given the page model the original came from.
                action = MyApp.ServiceLocator.GetInstance<IBusFacade>("bus").TeachBus.CreateObjectModelAction(cm.ObjTypeID);
                objModel = action.CloneObject(cm, cm.PageModel);
                result.Add(objModel);
            }

            return result;

        }

    }
}
