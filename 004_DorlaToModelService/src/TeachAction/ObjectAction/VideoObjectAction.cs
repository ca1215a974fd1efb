using UCBook.Model.ResModel;
using UCBook.Platform.Core;
using UCBook.Model.TeachModel;
using UCBook.Model.TeachModel.Object;
using UCBook.Common;
using UCBook.ICore.Bus;
using UCBook.ICore.ITeach;
using UCBook.ICore.Res;
using log4net;
using UCBook.Common.Action;
using UCBook.Platform.Core.App;
using UCBook.Common.Convert;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    public class VideoObjectAction : ObjectBaseAction
    {
        public VideoObjectAction()
        {

        }
    }
}
