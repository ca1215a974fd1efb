/*
 * Service contract for the user's organizations, spaces and apps. It holds the current space and
 * organization ids and raises AppAdding. It also imports data, receives and deletes app_product
 * records, and looks one up by id.
 */
using System;
using DorlaTo.ImpEntity;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore
{
    /// <summary>
    /// 应用产品服务：用户的机构、空间和应用
    /// </summary>
    public interface IAppProductService
    {
        UserOrganizationscs UserOrganizationscs { get; set; }
        event Action<object> AppAdding;
        string CurrentSpaceId { get; set; }
        string CurrentOrganizationId { get; set; }
        void ImportData(object param);
        void SetProductSvr(app_product data);
        void DeletProduct(app_product data);
        app_product GetLocalapp_product(string proid);
        UserEntity GetUserEntity();
    }
}
