/*
 * Bundles a user entity, a response header and organisation data in one object.
 */
using System.Xml.Serialization;

namespace SchoolbagControl.Model.Data
{
    public class UsersInfo
    {
        public UserEntity UserInfo { get; set; }
        public ResponseHeader ResHerder { get; set; }
        public UserOrganizationscs OrganInfo { get; set; }
    }
}
