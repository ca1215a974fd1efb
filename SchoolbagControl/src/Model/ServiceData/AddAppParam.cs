/*
 * Parameter fields for a request that adds an app, carried as the paramters payload of a Headers2
 * request.
 */
using SchoolbagControl.Model.ServiceData.Base;
namespace SchoolbagControl.Model.ServiceData
{
    public class AddAppParam : Headers2.Paramters
    {
        public string proId { get; set; }
        public string userId { get; set; }
        public string spaceId { get; set; }
        public string organId { get; set; }
    }
}
