using UCBook.Common.Crypto;
using System.Security.Cryptography;
using System.IO.Compression;
using UCBook.Platform.Util.Xml;
using System.Windows.Forms;
using UCBook.Platform.Util.Path;
using UCBook.Common.Global;
using DorlaTo.ModelService.ImpExtension.TxZip;
using DorlaTo.ModelService.Expend.FFMpeg;
using UCBook.Model.CommidityModel;
using UCBook.Platform.Util.Strings;
using UCBook.Platform.Util;
using UCBook.Common.File.Diretory;
using UCBook.Platform.Core.App;
using UCBook.Common.ICore;
using Microsoft.Practices.Unity;
using UCBook.Platform.Core.Tipmessage;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    public class MovieObjectAction : ObjectBaseAction
    {
        public byte[] DecryptMovie(string filename)
        {
            // Resolves the "crypto" named ICryptoService registration from the Unity container
            // through the service locator.
            ICryptoService crypto = UnityContainerExtensions.Resolve<ICryptoService>(MyApp.ServiceLocator.GetInstance<IUnityContainer>(), "crypto", new ResolverOverride[0]);
            // Returns the whole decrypted movie as one byte array, so memory use grows with the
            // file size.
            return crypto.Decrypt(filename, new SignInfo3());
        }
    }
}
