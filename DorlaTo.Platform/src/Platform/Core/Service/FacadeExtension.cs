/*
 * Exposes the data access layer through the façade. Every call returns the same static DaoLayer
 * instance, created when the class is initialized.
 */
using DorlaTo.DataAccess;
using DorlaTo.Platform.Core.App;

namespace DorlaTo.Platform.Core.Service
{
    /// <summary>
    /// 门面的各层
    /// </summary>
    public static partial class FacadeExtension
    {
        static readonly IDaoLayer daoLayer = new DaoLayer();

        /// <summary>数据访问层</summary>
        public static IDaoLayer DaoLayer(this IFacade facade)
        {
            return daoLayer;
        }
    }
}
