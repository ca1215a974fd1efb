/*
 * Parses JSON text into nested NameArray objects for JSON objects and ArrayLists for JSON arrays,
 * by recursive descent over tokens from a JsonTextReader. The constructor builds the reader, and
 * DoDeSeriaLize looks at the first token and hands off to the object parser or the array parser.
 * Those two parsers call each other whenever a value opens with "{" or "[". Scalar values are read
 * by CommonKeyForNameArrayToString and object keys by KeyToString. Every method reads from the
 * same reader field, so each call advances one shared token stream.
 */
using System;
using System.Collections;

namespace SchoolBag.Common
{
    /// <summary>
    /// 反序列化键值对结构类
    /// </summary>
    public class NameArrayDeSerialize
    {
        /// <summary>
        /// json字符
        /// </summary>
        private string jsonstring;

        /// <summary>
        ///  Json文件读取器
        /// </summary>
        private JsonTextReader reader;

        /// <summary>
        /// 反序列化键值对结构类构造函数
        /// </summary>
        /// <param name="strValue">json字符串</param>
        public NameArrayDeSerialize(string strValue)
        {
            jsonstring = null;
            reader = null;
            // Null and empty text are rejected, but text made only of whitespace passes this
            // check.
            if (strValue == null || strValue == "")
                throw new Exception("传递的Json字符串为空");
            this.jsonstring = strValue.Trim();
            reader = new JsonTextReader(strValue);
        }

        /// <summary>
        /// 从json字符串反序列化为Entity
        /// 比如["keyString","keyValue","keyString",[],"keystring",[[],[]]]
        /// </summary>
        /// <returns>反序列化好的键值对结构体</returns>
        public object DoDeSeriaLize()
        {
            return _DeSerializeFromString();
        }

        /// <summary>
        /// 真正开始从json字符串反序列化为Entity
        /// </summary>
        /// <returns></returns>
        private object _DeSerializeFromString()
        {
            // The first token is read only to choose a parser. The Forward call that follows lets
            // that parser read the token again as its own opening token.
            string curstr = reader.Next();
            reader.Forward();
            // Anything other than "{" goes to the array parser, which throws unless the token is
            // "[", so input must open with one of the two.
            if (curstr != "{")
                return _DeSerializeSubArray();
            NameArray nameArray = _DeSerializeNameArray();
            return nameArray;
        }


        /// <summary>
        /// 反序列化键值对
        /// 比如["keyString","keyValue","key",[],"key",[[],[]]]
        /// </summary>
        /// <returns></returns>
        private NameArray _DeSerializeNameArray()
        {
            //对应的键结构集合
            ArrayList keysArray = new ArrayList();
            //对应的值结构集合
            ArrayList valueArray = new ArrayList();
            //读取下一个节点判断是否为对象的开始
            string curstr = reader.Next();
            // The opening brace is required here, which is why callers step back with Forward
            // before calling this method.
            if (curstr != "{")
                throw new Exception("无效的Json格式,对象开始位置不是以\""+@"{" + "\"开始");
            //读取下一个节点
            curstr = reader.Next();
            //存放插入Key集合的字符串变量
            String keyString = null;
            //存放插入值集合的object变量
            Object value = null;
            //循环读取Json文件
            while (curstr != "}" && curstr != null)
            {
                //插入存放对象中的键key的内容
                keyString = this.KeyToString(curstr, ":").ToString().Trim();
                // The key was read by KeyToString up to the ":" terminator and then trimmed. Keys
                // are kept as strings in the order they appear.
                keysArray.Add(keyString);
                curstr = reader.Next();
                // The colon is skipped when present. If it is absent, the token just read is taken
                // as the start of the value.
                if (curstr == ":")
                {
                    curstr = reader.Next();
                }
                // A nested "{" becomes a NameArray and "[" a plain ArrayList; Forward lets the
                // callee read its own opening token.
                if (curstr == "{")
                {
                    reader.Forward();
                    value = _DeSerializeNameArray();
                }
                else if (curstr == "[")
                {
                    reader.Forward();
                    value = _DeSerializeSubArray();
                }
                else
                {
                    // Any other token starts a scalar, such as a quoted string, true, false, null
                    // or a number.
                    value = CommonKeyForNameArrayToString(curstr, "]");
                }
                //插入存放对象值的内容
                valueArray.Add(value);
                //读取后一个对象
                curstr = reader.Next();
                // A comma between pairs is skipped when present, so the loop next sees either
                // another key or the closing brace.
                if (curstr == ",")
                {
                    curstr = reader.Next();
                }
            }
            // The ArrayList constructor is used because it accepts zero pairs, so "{}" yields an
            // empty NameArray, and it keeps nested values as they are.
            NameArray nameArray = new NameArray(keysArray, valueArray);
            return nameArray;
        }


        /// <summary>
        /// 反序列化键值对中的值支持嵌套类型
        /// 比如 {key,[{},{}],key,{{},{}}}
        /// </summary>
        /// <returns></returns>
        private ArrayList _DeSerializeSubArray()
        {
            string curstr = reader.Next();
            // Like the object parser, this method requires its own opening bracket, so callers
            // step back with Forward first.
            if (curstr != "[")
                throw new Exception("无效的Json格式,对象开始位置不是以\""+@"[" + "\"开始");
            ArrayList valueArray = new ArrayList();
            //读取下一个节点
            curstr = reader.Next();
            // As with "}", a null token ends the list without error.
            while (curstr != "]" && curstr != null)
            {
                if (curstr == "{")
                {
                    reader.Forward();
                    valueArray.Add(_DeSerializeNameArray());
                }
                else if (curstr == "[")
                {
                    reader.Forward();
                    valueArray.Add(_DeSerializeSubArray());
                }
                else
                {
                    // Array elements have no keys, so scalars go straight into the list; for
                    // example, [1,"a"] yields an ArrayList of two items.
                    valueArray.Add(CommonKeyForNameArrayToString(curstr, ","));
                }
                curstr = reader.Next();
                if (curstr == ",")
                {
                    curstr = reader.Next();
                }
            }
            // Arrays come back as plain ArrayLists, not NameArrays, so callers must check the type
            // of each value they read.
            return valueArray;
        }



        /// <summary>
        /// 从json reader 中以某种方式读出值
        /// </summary>
        /// <param name="curstr">当前标识</param>
        /// <param name="KeyString">当前字符串</param>
        ///  <returns></returns>
        private object CommonKeyForNameArrayToString(string curstr, string KeyString)
        {
            object tempObject = null;
            // The first token of the value picks the branch. A double or single quote is passed to
            // GetValue as the closing character, so both quoting styles are read the same way.
            switch (curstr)
            {
                case "\"":
                    tempObject = reader.GetValue("\"");
                    break;
                case "'":
                    tempObject = (Object)reader.GetValue("'");
                    break;
                default:
                    // A bare value (true, false, null or a number) is read by the reader up to,
                    // not including, the "," "}" or "]" after it.
                    if (curstr == "t" || curstr == "f" || curstr == "n")
                        tempObject = reader.GetCurValue(curstr == "t" ? "true" : curstr == "f" ? "false" : "null");
                    else
                        tempObject = reader.GetIntValue();
                    break;
            }
            return tempObject;
        }


        /// <summary>
        /// 从json reader 中以某种方式读出值
        /// </summary>
        /// <param name="curStr">当前标识</param>
        /// <param name="KeyString">当前字符串</param>
        /// <param name="t">需要转换的类型</param>
        /// <returns>转化后的值</returns>
        private object CommonKeyForNameArrayToString(string curStr, string KeyString, Type t)
        {
            // Quoted values are read as in the overload above, but a bare value is read up to
            // KeyString before any conversion is tried.
            object tempObject = null;
            switch (curStr)
            {
                case "\"":
                    tempObject = reader.GetValue("\"");
                    break;
                case "'":
                    tempObject = (Object)reader.GetValue("'");
                    break;
                default:
                    tempObject = reader.GetValue(KeyString);
                    break;
            }


            try
            {
                string tname = t.Name;
                // The switch matches t.Name exactly, and a name that matches none of the cases
                // leaves the value as it was read.
                switch (tname)
                {
                    case "int16":
                        tempObject = (Object)Int16.Parse(tempObject.ToString());
                        break;

                    case "Int32":
                        tempObject = (Object)Int32.Parse(tempObject.ToString());
                        break;
                    case "decimal":
                        tempObject = (Object)Decimal.Parse(tempObject.ToString());
                        break;
                    case "Double":
                        tempObject = (Object)Double.Parse(tempObject.ToString());
                        break;
                    case "float":
                        tempObject = (Object)float.Parse(tempObject.ToString());
                        break;
                }

            }
            catch (System.Exception)
            {
                // Any parse failure, such as a bad format or an overflow, is replaced by this one
                // message, and the original exception is not kept.
                throw new Exception("json字符串反序列化出错，类型解析失败");
            }

            return tempObject;
        }


        /// <summary>
        /// 将键key的内容从字符流中读取出来插入集合中id值对应的数据类型进行替换
        /// </summary>
        /// <param name="curStr">字符串的第一个字符</param>
        /// <param name="id">类属性</param>
        /// <returns>value值</returns>
        private object KeyToString(String curStr, string id)
        {
            // A quoted key is read up to the matching quote. A bare key is rebuilt from its first
            // token plus the rest read up to id and trimmed, so a token "a" followed by "ge "
            // gives "age".
            object obj = null;
            switch (curStr)
            {
                case "\"":
                    obj = reader.GetValue("\"");
                    break;
                case "'":
                    obj = (Object)reader.GetValue("'");
                    break;
                default:
                    obj = curStr + reader.GetValue(id).Trim();
                    break;
            }
            return obj;
        }


    }
}
