/*
 * Picture object action that only inherits ObjectBaseAction behavior, adding nothing.
 */
namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    public class PictureObjectAction : ObjectBaseAction
    {
        public PictureObjectAction()
        {
        }
    }
}
