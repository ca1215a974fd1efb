/*
 * Request parameters that add an email address to the inherited Headers.Paramters fields.
 */
using System.Xml.Serialization;
using SchoolbagControl.Model.ServiceData;

namespace SchoolbagControl.Model.ServiceData
{
    public class ValitateUserEmailParam : Headers.Paramters
    {
        /// <summary>
        /// 邮箱信息
        /// </summary>
        public string email { get; set; }

    }
}
