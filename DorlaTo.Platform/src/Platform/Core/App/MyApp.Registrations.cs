using DorlaTo.ICore.ITransfer;
using DorlaTo.Platform.Core.Transfer;
using Unity;

namespace DorlaTo.Platform.Core.App
{
    public partial class MyApp
    {
        /// <summary>
        /// 平台服务的 Unity 注册（容器自身由 Unity 注册）
        /// </summary>
        static void Register(IUnityContainer container)
        {
            // 默认 WebClient 连平台服务器，"PlatformWebClient" 连资源平台（应用与空间）；每次解析都新建
            container.RegisterFactory<WebClient>(c => new WebClient(MyApp.HostUri.OriginalString));
            container.RegisterFactory<WebClient>("PlatformWebClient", c => new WebClient((WebClient.ResPlatformUri ?? MyApp.HostUri).OriginalString));
            container.RegisterInstance<IResourceFileManager>("ResourceTaskManager", new ResourceFileManager());
        }
    }
}
