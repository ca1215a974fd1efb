/*
 * Fetches space information for organisations. It resolves the "PlatformWebClient" WebClient from
 * the Unity container, POSTs sapce_getSapceInfo with orgids sent unchanged as "orgs", and returns
 * the typed entity, or null when the access fails.
 */
namespace DorlaTo.ModelService
{
    using Unity;
    using RestSharp;
    using DorlaTo.Model;
    using DorlaTo.Model.ServerModel;
    using DorlaTo.Platform.Core.App;


    public  class App_spaceSvrManager
    {
        #region 获得空间信息
        public SapceInfosvrData getapp_space(string orgids)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>("PlatformWebClient");

            WebRequest request = WebRequest.Create("sapce_getSapceInfo", "appRequest", RestSharp.Method.POST);
            // The id string goes out as one value; it is not split or checked here.
            request.AddWebParam("orgs", orgids);

            WebResponse<SapceInfosvrData> response = client.Execute<SapceInfosvrData>(request);
            if (response.AccessSccuessed)
            {
                SapceInfosvrData collections = response.Entity;

                return collections;
            }
            return null;
        }
        #endregion
    }
}
