/*
 * Request parameters that add an organization account to the inherited Headers.Paramters fields.
 */
using System.Xml.Serialization;
using SchoolbagControl.Model.ServiceData;

namespace SchoolbagControl.Model.ServiceData
{
    public class UserInformationParam : Headers.Paramters
    {
        /// <summary>
        /// 机构编码
        /// </summary>
        public string orgAccount { get; set; }

    }
}
