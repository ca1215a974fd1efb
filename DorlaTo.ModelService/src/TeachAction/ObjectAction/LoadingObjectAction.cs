/*
 * An action for loading controls that adds nothing to ObjectBaseAction.
 */
using DorlaTo.Model.TeachModel;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    /// <summary>
    /// 加载控件Action
    /// </summary>
    public class LoadingObjectAction:ObjectBaseAction
    {
        public LoadingObjectAction()
        {

        }
    }
}
