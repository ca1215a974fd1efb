/*
 * Adds the business and UI layers to the façade as extension methods. BusLayer looks up the "bus"
 * IBusFacade in the service locator on every call, so it depends on the host having registered
 * one. UILayer returns a single static object whose teaching UI the host sets and whose reader
 * network resource settings last for the whole process.
 */
using DorlaTo.ICore.Bus;
using DorlaTo.ICore.UI;
using DorlaTo.Platform.Core.App;

namespace DorlaTo.Platform.Core.Service
{
    public static partial class FacadeExtension
    {
        static readonly IUILayer uiLayer = new UILayer();

        /// <summary>业务层：服务定位器中名为 "bus" 的 IBusFacade（由宿主注册，例如 DorlaTo.ModelService.BusFacade）</summary>
        public static IBusFacade BusLayer(this IFacade facade)
        {
            return MyApp.ServiceLocator.GetInstance<IBusFacade>("bus");
        }

        /// <summary>界面层：界面宿主放入的教学界面与阅读器的网络资源设置</summary>
        public static IUILayer UILayer(this IFacade facade)
        {
            return uiLayer;
        }
    }

    public interface IUILayer
    {
        ITeachUI TeachUI { get; set; }
        IReaderUI ReaderUI { get; }
    }

    public interface IReaderUI
    {
        INetResSvr INetResSvr { get; }
    }

    /// <summary>网络资源服务：ResType 为网页资源指定的文件类型（用后清空）</summary>
    public interface INetResSvr
    {
        string ResType { get; set; }
    }

    class UILayer : IUILayer
    {
        public ITeachUI TeachUI { get; set; }
        /// <summary>
        /// Reader settings are created once along with the layer, so every caller shares the same
        /// NetResSvr and its ResType.
        /// </summary>
        public IReaderUI ReaderUI { get; } = new ReaderUI();
    }

    class ReaderUI : IReaderUI
    {
        public INetResSvr INetResSvr { get; } = new NetResSvr();
    }

    class NetResSvr : INetResSvr
    {
        public string ResType { get; set; }
    }
}
