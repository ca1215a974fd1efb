/*
 * Declares the data access layer contract for the app_space, rel_space_org, app_product and
 * rel_space_product tables, with one factory method per table accessor.
 */
using DorlaTo.ICore.Dao;

namespace DorlaTo.Platform.Core.Service
{
    /// <summary>
    /// 数据访问层：本地数据库（SQLite）上的各表
    /// </summary>
    public partial interface IDaoLayer
    {
        IApp_spaceDao Createapp_spaceDao();
        Irel_space_orgDao Createrel_space_orgDao();
        Iapp_productDao Createapp_productDao();
        Irel_space_productDao Createrel_space_productDao();
    }
}
