/*
 * Holds a user's four organization levels in one list, with named properties mapping province,
 * city, district and school to indexes 0 through 3. The constructor fills every slot with an empty
 * Organization, so each getter finds an entry at its index; setting a property replaces that slot
 * in place.
 */
using System.Collections.Generic;

namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 用户的组织，机构
    /// </summary>
    public class UserOrganizationscs {
        /// <summary>
        /// Public field: the named properties hold only while it keeps at least four entries,
        /// because each reads a fixed index, so SchoolOrganization throws once the list has three
        /// entries.
        /// </summary>
        public List<Organization> OrganizationList;
        /// <summary>
        /// 初始化创建4个机构的实例化
        /// </summary>
        public UserOrganizationscs() {
            this.OrganizationList = new List<Organization>();

            this.OrganizationList.Add(new Organization());
            this.OrganizationList.Add(new Organization());
            this.OrganizationList.Add(new Organization());
            this.OrganizationList.Add(new Organization());
        }

        /// <summary>
        /// 学校机构
        /// </summary>

        public Organization SchoolOrganization {
            get { return OrganizationList[3]; }
            set { OrganizationList[3] = value; }
        }

        /// <summary>
        /// 区县级机构
        /// </summary>
        public Organization DistrictOrganization {
            get { return OrganizationList[2]; }
            set { OrganizationList[2] = value; }
        }

        /// <summary>
        /// 城市部机构
        /// </summary>
        public Organization CityOrganization {
            get { return OrganizationList[1]; }
            set { OrganizationList[1] = value; }
        }

        /// <summary>
        /// 省教育厅机构
        /// </summary>
        public Organization ProvinceOrganization {
            get { return OrganizationList[0]; }
            set { OrganizationList[0] = value; }
        }
    }
}
