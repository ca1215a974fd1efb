/*
 * Registers the crypto service under the name "crypto" and the database tools under "DBTools" as
 * single shared instances in the Unity container. This runs as the last step of Register.
 */
using DorlaTo.Common.Crypto;
using DorlaTo.Common.ICore;
using DorlaTo.DataAccess.Sqlite;
using DorlaTo.ICore;
using Unity;

namespace DorlaTo.Platform.Core.App
{
    public partial class MyApp
    {
        /// <summary>
        /// 书架、加密与数据库工具的注册。业务层（"bus"，IBusFacade）、主界面（IMainViewService）和
        /// "TransferHelper" 由宿主程序注册。
        /// </summary>
        static void RegisterModelService(IUnityContainer container)
        {
            container.RegisterInstance<ICryptoService>("crypto", new CryptoService());
            container.RegisterInstance<IDataBaseTools>("DBTools", new DataBaseTools());
        }
    }
}
