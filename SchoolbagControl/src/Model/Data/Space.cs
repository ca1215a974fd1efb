/*
 * Data model for a space, holding its AppProduct list, SpaceType, OrganID and integer Sort.
 */
using System.Collections.Generic;

namespace SchoolbagControl.Model.Data
{
    public class Space : BaseInfo
    {
        public List<AppProduct> Apps { get; set; }
        public SpaceType SpaceType { get; set; }
        public string OrganID { get; set; }
        public int Sort { get; set; }
    }
}
