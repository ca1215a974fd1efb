/*
 * Gathers the module's services behind IBusFacade properties. TeachBus and UserAction come from
 * the inherited Get<T>. MainBus and TransferHelper are resolved from the application's Unity
 * container on each read. NameService is built on first read and then kept in _namesevice.
 */
using DorlaTo.ICore;
using DorlaTo.ICore.Bus;
using DorlaTo.Common.Extension;
using DorlaTo.ICore.IUserAtionRec;
using DorlaTo.ICore.ITransfer;
using DorlaTo.ModelService.Service;
using DorlaTo.Platform.Core.App;
using Unity;
namespace DorlaTo.ModelService
{
    public class BusFacade : SingleBase, IBusFacade
    {
        public ITeachBus TeachBus
        {
            get { return Get<TeachService>(); }
        }

        public IMainViewService MainBus
        {
            get { return UnityContainerExtensions.Resolve<IMainViewService>(MyApp.ServiceLocator.GetInstance<IUnityContainer>()); }
        }

        private INameService _namesevice;
        public INameService NameService
        {
            get { if (_namesevice == null) _namesevice = new Service.NameService(); return _namesevice; }
        }

        public IUserActionService UserAction
        {
            get { return Get<UserActionService>(); }
        }

        public ITransferHelper TransferHelper
        {
            // Resolves the registration named "TransferHelper" rather than the default one for the
            // interface.
            get { return UnityContainerExtensions.Resolve<ITransferHelper>(MyApp.ServiceLocator.GetInstance<IUnityContainer>(), "TransferHelper"); }
        }
    }
}
