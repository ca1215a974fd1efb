/*
 * Fetches one product's information from the server. It resolves the "PlatformWebClient" WebClient
 * from the Unity container, POSTs the product_getProductInfo operation with the id sent as
 * "proId", and returns the typed entity, or null when the access fails.
 */
namespace DorlaTo.ModelService
{
    using Unity;
    using RestSharp;
    using DorlaTo.Model;
    using DorlaTo.Model.ServerModel;
    using DorlaTo.Platform.Core.App;


    public class AppProductSvrManager
    {
        #region 获得产品信息
        public ProductInfsvrData getapp_product(string id)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>("PlatformWebClient");

            WebRequest request = WebRequest.Create("product_getProductInfo", "appRequest", RestSharp.Method.POST);
            request.AddWebParam("proId", id);

            WebResponse<ProductInfsvrData> response = client.Execute<ProductInfsvrData>(request);
            // A null return covers both a failed access and a successful one whose entity is null.
            if (response.AccessSccuessed)
            {
                ProductInfsvrData collections = response.Entity;
                return collections;
            }
            return null;
        }

        #endregion
    }
}
