/*
 * Declares a subclass of ObjectBaseAction that adds no members, so all its behavior is inherited
 * from the base class.
 */
using DorlaTo.Model.TeachModel;
using Newtonsoft.Json;
using DorlaTo.Common.FileHelper;
using DorlaTo.Common;
using DorlaTo.Model.ResModel;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    public class ExamquestionObjectAction : ObjectBaseAction
    {
        public ExamquestionObjectAction()
        {

        }
    }
}
