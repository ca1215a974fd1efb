/*
 * Gives the sound teaching-object type its own action class, adding nothing beyond what
 * ObjectBaseAction already provides.
 */
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.TeachModel;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    #region Sound
    public class SoundObjectAction : ObjectBaseAction
    {
        #region Constructor
        public SoundObjectAction()
        {
        }

        #endregion Constructor
    }
    #endregion Sound
}
