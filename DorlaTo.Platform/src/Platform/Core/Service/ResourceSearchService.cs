/*
 * Wraps three resource library calls to the platform, each sent as a POST to appRequest. The
 * results are reduced to the entity or a flag, so a connection failure, a platform error and an
 * empty content all look the same to the caller.
 */
using DorlaTo.Model.ResModel.Vo;
using DorlaTo.Platform.Core.App;
using RestSharp;
using Unity;

namespace DorlaTo.Platform.Core.Service
{
    /// <summary>
    /// 资源库服务（平台 HTTP 服务）：购买检查、下载信息（FTP 地址）与下载完成的回报。
    /// 连不上或平台报错时返回 null / false。
    /// </summary>
    public static class ResourceSearchService
    {
        static WebResponse<T> Call<T>(string serviceId, params object[] nameValues)
        {
            // Resolving without a name uses the default factory, so each call gets a new client
            // aimed at MyApp.HostUri rather than at the resource platform address.
            var client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();
            var request = WebRequest.Create(serviceId, "appRequest", Method.POST);
            // Arguments are read as name-value pairs. For example, ("a", 1, "b") adds only a=1,
            // because a trailing name with no value is skipped.
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
                request.AddWebParam((string)nameValues[i], nameValues[i + 1]);
            return client.Execute<T>(request);
        }

        public static CheckResStatusResult CheckResrouceStatus(string userId, string resId, string shipperId)
        {
            var r = Call<CheckResStatusResult>("res_CheckResourceStatus", "userId", userId, "resId", resId, "shipperId", shipperId);
            return r.AccessSccuessed ? r.Entity : null;
        }

        public static ResDownVo DownloadResource(string resId, string libType, string userId, string orgId)
        {
            var r = Call<ResDownVo>("res_DownloadResource", "resId", resId, "libType", libType, "userId", userId, "orgId", orgId);
            return r.AccessSccuessed ? r.Entity : null;
        }

        public static bool DownloadResourceSucessed(string account, string resId, string userId, string orgId, string orgName, int libId, int count)
        {
            var r = Call<object>("res_DownloadResourceSuccess", "account", account, "resId", resId, "userId", userId,
                "orgId", orgId, "orgName", orgName, "libId", libId, "count", count);
            return r.AccessSccuessed;
        }
    }
}
