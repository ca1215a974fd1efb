/*
 * Declares a video object action that adds nothing to ObjectBaseAction, so all its behaviour comes
 * from the base class.
 */
using DorlaTo.Model.ResModel;
using DorlaTo.Platform.Core;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.TeachModel.Object;
using DorlaTo.Common;
using DorlaTo.ICore.Bus;
using DorlaTo.ICore.ITeach;
using log4net;
using DorlaTo.Platform.Core.App;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    public class VideoObjectAction : ObjectBaseAction
    {
        public VideoObjectAction()
        {

        }
    }
}
