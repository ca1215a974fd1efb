/*
 * Reads four service endpoint addresses from appSettings once, when the class is first used, and
 * exposes them as static read-only fields; a missing key yields null.
 */
using System.Configuration;

namespace SchoolbagControl.Common
{
    public class ConfigHelper
    {
        public static readonly string ManagerURL = ConfigurationManager.AppSettings["managerURL"];
        public static readonly string ServiceURI = ConfigurationManager.AppSettings["serviceURL"];
        public static readonly string AppURI = ConfigurationManager.AppSettings["appServiceURL"];
        public static readonly string UserURI = ConfigurationManager.AppSettings["userServiceURL"];
    }
}
