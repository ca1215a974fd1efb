/*
 * Loads key/value settings once from Configuration/configuration.xml under the application base
 * directory, reading each /properties/entry element's key attribute and inner text into a static
 * dictionary that getPropertyValue serves, returning null for absent keys.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CloudApplication
{
    public class ConfigurationHelper
    {
        private static System.Collections.Generic.Dictionary<string, string> dicOOS = new System.Collections.Generic.Dictionary<string, string>();

        static ConfigurationHelper()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(AppDomain.CurrentDomain.BaseDirectory + "/Configuration/configuration.xml");
                XmlNodeList nodelist = doc.SelectNodes("/properties/entry");

                if (nodelist != null)
                {
                    traChildNodes(nodelist);
                }
                else { }
            }
            catch (Exception ex)
            {
                // This runs inside the static constructor, so the runtime wraps it in
                // TypeInitializationException and every later use of the class fails the same way.
                throw new Exception("加载configuration.xml配置文件出错!原因:" + ex.Message);
            }
        }

        private static void traChildNodes(XmlNodeList nodelist)
        {
            foreach (XmlNode node in nodelist)
            {
                if (node.Attributes["key"].Value != null)
                {
                    // A repeated key makes Add throw, failing the whole load; an entry without a
                    // key attribute throws NullReferenceException.
                    dicOOS.Add(node.Attributes["key"].Value, node.InnerText);
                }
            }
        }
        /// <summary>
        /// 根据字段名返回对应属性值
        /// </summary>
        /// <param name="key">字段</param>
        /// <returns>属性值</returns>
        public static string getPropertyValue(string key)
        {
            if (dicOOS.ContainsKey(key))
            {
                return dicOOS[key].ToString();
            }
            else return null;
        }
    }
}
