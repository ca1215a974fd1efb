/*
 * Decrypts a movie file into memory and returns the bytes. It resolves the "crypto" ICryptoService
 * registration from the app's Unity container on every call.
 */
using DorlaTo.Common.Crypto;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Windows.Forms;
using DorlaTo.Common.Global;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Platform.Util;
using DorlaTo.Platform.Core.App;
using DorlaTo.Common.ICore;
using Unity;
using Unity.Resolution;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    public class MovieObjectAction : ObjectBaseAction
    {
        public byte[] DecryptMovie(string filename)
        {
            ICryptoService crypto = UnityContainerExtensions.Resolve<ICryptoService>(MyApp.ServiceLocator.GetInstance<IUnityContainer>(), "crypto", new ResolverOverride[0]);
            // Passes a fresh SignInfo3 without filling any user fields.
            return crypto.Decrypt(filename, new SignInfo3());
        }
    }
}
