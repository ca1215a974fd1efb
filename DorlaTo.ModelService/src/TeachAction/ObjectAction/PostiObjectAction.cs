/*
 * Gives the "Posti" teaching-object type its own action class, with all behaviour coming from
 * ObjectBaseAction.
 */
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.TeachModel;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    #region Posti
    public class PostiObjectAction : ObjectBaseAction
    {
        #region Constructor
        public PostiObjectAction()
        {
        }

        #endregion Constructor
    }
    #endregion Posti
}
