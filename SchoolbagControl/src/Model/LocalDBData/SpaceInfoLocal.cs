/*
 * Flat record of a space stored locally per user: ID, name, organization, type, an image URL with
 * a download-state code, and a sort order.
 */
using SchoolbagControl.Common;

namespace SchoolbagControl.Model.LocalDBData
{
    public class SpaceInfoLocal
    {
        public string SpaceID { get; set; }

        public string SpaceName { get; set; }

        public string OrganID { get; set; }

        public string SpaceType { get; set; }

        public string ImgURL { get; set; }

        public int ImgDownloadState { get; set; }

        public string UserID { get; set; }

        public int Sort { get; set; }
    }
}
