/*
 * Holds an ordered set of key/value pairs as two parallel ArrayLists, where the key at index i
 * belongs to the value at index i. Keys are stored as trimmed strings and found by linear search
 * with trimmed comparison, so the first matching key wins when keys repeat. Each constructor fills
 * both lists and checks that their lengths match. The deserializer builds instances through the
 * ArrayList constructor, whose values may be nested NameArray or ArrayList objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace SchoolBag.Common
{
    /// <summary>
    /// 名次对数组，即键值对结构数组
    /// </summary>
    public class NameArray
    {
        /// <summary>
        /// 键类型集合
        /// </summary>
        public ArrayList keyList;

        /// <summary>
        /// 值类型集合
        /// </summary>
        public ArrayList valueList;

        /// <summary>
        /// 把集合的值为Object的对象转化为String型值
        /// </summary>
        /// <param name="a">object集合</param>
        /// <returns>操作结果</returns>
        private String ArrayListTOString(ArrayList a)
        {
            // Joins the trimmed text of each element with commas for use in error messages. A null
            // list gives an empty string, and the trailing comma is removed, so ["a ", "b"]
            // becomes "a,b".
            if (a == null)
                return "";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < a.Count; i++)
            {
                sb.Append(a[i].ToString().Trim() + ",");
            }
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }


        /// <summary>
        /// 根据dictionary节点的索引返回其对象
        /// </summary>
        /// <param name="index">节点索引值</param>
        /// <returns>节点对象</returns>
        public Object GetKeyObject(int index)
        {
            // Only the upper bound is checked here. The message lists both collections and their
            // sizes to help trace a mismatch between them.
            if (keyList.Count <= index)
                throw new Exception("超过了集合的范围，键集合为：" + ArrayListTOString(keyList) + "{" + keyList.Count + "个节点，值集合为：" + ArrayListTOString(valueList) + "{" + valueList.Count + "个节点");
            return keyList[index];
        }

        /// <summary>
        /// 根据dictionary节点的索引返回其值对象
        /// </summary>
        /// <param name="index">节点索引值</param>
        /// <returns>节点值对象</returns>
        public Object GetValueObject(int index)
        {
            if (valueList.Count <= index)
                throw new Exception("超过了集合的范围，键集合为：" + ArrayListTOString(keyList) + "{" + keyList.Count + "个节点，值集合为：" + ArrayListTOString(valueList) + "{" + valueList.Count + "个节点");
            return valueList[index];
        }

        /// <summary>
        /// 返回键-值对数组的长度
        /// </summary>
        /// <returns>结果</returns>
        public int Count()
        {
            // Both lists are public fields that can be changed from outside, so their lengths are
            // compared on each call instead of being trusted.
            if (valueList.Count != keyList.Count)
                throw new Exception("当前对象的key集合的大小和value集合大小不匹配");
            return keyList.Count;
        }

        /// <summary>
        /// 根据键-值对数组初始化对象
        /// </summary>
        /// <param name="keyArray">键集合</param>
        /// <param name="valueArray">值集合</param>
        public NameArray(String[] keyArray, String[] valueArray)
        {
            // Keys and values are trimmed as they are copied. A null element in either array
            // throws before any count check runs.
            keyList = null;
            valueList = null;
            keyList = new ArrayList();
            valueList = new ArrayList();
            foreach (string str in keyArray)
            {
                keyList.Add(str.Trim());
            }
            foreach (string str in valueArray)
            {
                valueList.Add(str.Trim());
            }
            // Both checks run after copying. Arrays of different lengths are rejected, and so are
            // two empty arrays; for example, {"a","b"} with {"1"} fails the first check.
            if (keyList.Count != valueList.Count)
                throw new Exception("你传入的两个集合的大小不对等，初始化失败");
            if (keyList.Count == 0)
                throw new Exception("你传入的两个集合大小不能为0，初始化失败，初中化的两个集合应该有一一对应的数据。");
        }

        /// <summary>
        /// 根据键-值对数组初始化对象
        /// </summary>
        /// <param name="keys">键集合</param>
        /// <param name="values">值集合</param>
        public NameArray(ArrayList keys, ArrayList values)
        {
            keyList = null;
            valueList = null;
            keyList = new ArrayList();
            valueList = new ArrayList();

            // Keys become trimmed strings, but values are added as given, which keeps nested
            // NameArray or ArrayList objects intact.
            for (int i = 0; i < keys.Count; i++)
            {
                keyList.Add(keys[i].ToString().Trim());
            }
            for (int i = 0; i < values.Count; i++)
            {
                valueList.Add(values[i]);
            }
            // Unlike the string-array constructor, this one allows zero pairs, so an empty JSON
            // object yields a NameArray whose Count is 0.
            if (this.keyList.Count != this.valueList.Count)
                throw new Exception("你传入的两个集合的大小不对等，初始化失败");

        }

        /// <summary>
        /// NameArray的索引器，根据键返回值对象
        /// </summary>
        /// <param name="keyString">Key名称</param>
        /// <returns>值索引</returns>
        public Object this[string keyString]
        {
            set
            {
                // The setter only replaces an existing value and never adds a key. An unknown key
                // throws, and the sizes of the lists stay unchanged.
                int k = keyList.Count;
                int index = -1;
                for (int i = 0; i < k; i++)
                {
                    if (keyList[i].ToString().Trim() == keyString.Trim())
                    {
                        index = i;
                        break;
                    }
                }
                if (index == -1)
                {
                    throw new Exception("NameArray类对象设置值失败，不存在这个Key");
                }
                valueList[index] = value;
            }
            get
            {
                // Example: with keys "id" and "name", a lookup of " name " matches at index 1
                // after trimming and returns the second value.
                int keyCount = keyList.Count;
                int index = -1;
                for (int i = 0; i < keyCount; i++)
                {
                    if (keyList[i].ToString().Trim() == keyString.Trim())
                    {
                        index = i;
                        break;
                    }
                }
                // A missing key yields an empty string rather than null, which differs from
                // GetValue below.
                if (index == -1)
                {
                    return "";
                }
                return valueList[index];
            }
        }

        ///<summary>
        ///根据键值获取值索引
        /// </summary>
        ///<param name="keyString">Key名称</param>
        ///<returns>值索引</returns>
        public Object GetValue(string keyString)
        {
            int keyCount = keyList.Count;
            int index = -1;
            for (int i = 0; i < keyCount; i++)
            {
                if (keyList[i].ToString().Trim() == keyString.Trim())
                {
                    index = i;
                    break;
                }
            }
            // Returns null for a missing key, so callers can tell an absent key apart from a
            // stored empty string.
            if (index == -1)
            {
                return null;
            }
            return valueList[index];
        }
    }
}
