using System.Xml;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// XML 读取
    /// </summary>
    public static class XMLHelp
    {
        /// <summary>
        /// 文件中按 XPath 取第一个节点，没有时为 null
        /// </summary>
        public static XmlNode GetXmlNodeByXpath(string xmlFileName, string xpath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlFileName);
            return doc.SelectSingleNode(xpath);
        }
    }
}
