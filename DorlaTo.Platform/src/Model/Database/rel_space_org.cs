/*
 * Pairs one organization with one space by id and carries both names and a logo address; these
 * rows are delivered in SapceInfosvrData.spaceOrgData.
 */
namespace DorlaTo.Model.Database
{
    /// <summary>
    /// 空间-机构关系（表 rel_space_org）
    /// </summary>
    public partial class rel_space_org
    {
        public long Org_id { get; set; }
        public string Org_name { get; set; }
        public string Logo_address { get; set; }
        public long Space_id { get; set; }
        public string Space_name { get; set; }
    }
}
