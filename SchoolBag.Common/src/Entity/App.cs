using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace SchoolBag.Common.Entity
{
    /// <summary>
    /// 应用类
    /// </summary>
    public class App
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public string appid { get; set; }
        /// <summary>
        /// 应用LOGO
        /// </summary>
        public string applogo { get; set; }
        /// <summary>
        /// 应用名称
        /// </summary>
        public string appname { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 应用版本
        /// </summary>
        public string appversion { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updatetime { get; set; }
        /// <summary>
        /// 应用类型
        /// </summary>
        public string apptype { get; set; }
        /// <summary>
        /// 下载地址
        /// </summary>
        public string downurl { get; set; }

        /// <summary>
        /// 最新应用
        /// </summary>
        public App newApp { get; set; }
        /// <summary>
        /// 将实体转换为可以被Jquery调用$.parseJSON()方法的json字符串对象
        /// 注意：属性为Null时不转换(会被忽略)
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            StringBuilder json = new StringBuilder("{");
            Type type = this.GetType();
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                object value = property.GetValue(this, null);
                string name = property.Name;
                // Null values fail all three type tests and are left out, and so is newApp, since
                // it is neither string, int nor bool.
                if (value is string || value is int || value is bool)
                {
                    // Values are escaped for JSON; ints and bools come out quoted as strings.
                    json.AppendFormat("\"{0}\":\"{1}\",", name, Tools.EscapeJson(value.ToString()));
                }
            }
            json.Append("}");
            string jsonString = json.ToString();
            int lastComma = jsonString.LastIndexOf(',');
            // With no fields written the result is "{}".
            if (lastComma < 0)
            {
                return jsonString;
            }
            // Removes only the last comma in the whole string, so a comma inside the final value
            // is cut instead and the trailing one stays before the brace.
            return jsonString.Remove(lastComma, 1);
        }
    }
}
