/*
 * Extends BaseEntity with the organization and space ids that place an app; the Dll, Exe and web
 * page app types inherit both.
 */
namespace DorlaTo.ImpEntity {
    public class AppProduct : BaseEntity {
      
        /// <summary>
        /// 应用机构Id
        /// </summary>

        public string OrganizationId {
            get;
            set;
        }

        /// <summary>
        /// 应用空间Id
        /// </summary>

        public string Spacesid {
            get;
            set;
        }
    }
}
