/*
 * Object action for symbol objects that adds nothing to ObjectBaseAction and uses its delete and
 * clone behavior.
 */
using DorlaTo.ICore.Dao;
using DorlaTo.Model.TeachModel;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    //教学对象数据操作
    public class SymbolObjectAction : ObjectBaseAction
    {
        public SymbolObjectAction()
        {
        }
    }
}
