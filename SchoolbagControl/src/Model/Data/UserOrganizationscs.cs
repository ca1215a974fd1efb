/*
 * Groups a tenant's four organization levels in one list and exposes each level through a named
 * property that reads or writes a fixed index: province 0, city 1, district 2, school or class 3.
 */
namespace SchoolbagControl.Model.Data
{
    using System.Collections.Generic;

    /// <summary>
    /// 租户组织机构。
    /// </summary>
    public class UserOrganizationscs
    {

        /// <summary>
        /// 初始化构造函数。
        /// </summary>
        public UserOrganizationscs()
        {
            // The constructor pre-fills four empty entries so that indexes 0 to 3 exist. If the
            // list is replaced through the Organization setter with fewer than four items, the
            // named properties throw ArgumentOutOfRangeException.
            Organization = new List<Organization>();
            Organization.Add(new Organization());
            Organization.Add(new Organization());
            Organization.Add(new Organization());
            Organization.Add(new Organization());
        }
        public List<Organization> Organization { get; set; }
        public OrganType DefaultOrgan { get; set; }
        /// <summary>
        /// 校/班组织。
        /// </summary>
        public Organization SchoolOrganization
        {
            get { return Organization[3]; }
            set { Organization[3] = value; }
        }
        /// <summary>
        /// 区县组织机构。
        /// </summary>
        public Organization DistrictOrganization
        {
            get { return Organization[2]; }
            set { Organization[2] = value; }
        }
        /// <summary>
        /// 地市组织机构。
        /// </summary>
        public Organization CityOrganization
        {
            get { return Organization[1]; }
            set { Organization[1] = value; }
        }
        /// <summary>
        /// 省市组织机构。
        /// </summary>
        public Organization ProvinceOrganization
        {
            get { return Organization[0]; }
            set { Organization[0] = value; }
        }
    }
}
