/*
 * Parses a JSON string with NameArrayDeSerialize and lets callers read values by slash-separated
 * paths such as "data/ip" or "items[0]/name". The constructor nests the text under a "root" key.
 * GetValue walks NameArray nodes from that root, using getNextName to split each segment into a
 * key and an optional list index. Param collects key names for lookups.
 */
using System;
using System.Linq;

namespace SchoolBag.Common
{
    public class Json
    {
        /// <summary>Key names IpLookup reads.</summary>
        public class Param
        {
            public readonly string Key;
            Param(string key) { Key = key; }
            /// <summary>
            /// IP and Ip both carry the key "ip", so either gives the same lookup.
            /// </summary>
            public static readonly Param Data = new Param("data"), IP = new Param("ip"), Isp = new Param("isp"), Ip = new Param("ip"), From = new Param("from");
        }

        NameArray objJosnMessage;
        public Json(string str)
        {
            objJosnMessage = null;
            // Every escaped backslash and escaped quote is removed before parsing, so string
            // values lose those characters. Wrapping under "root" also lets a top-level array be
            // addressed: "[1,2]" becomes {"root":[1,2]}, reachable as "[0]".
            str = "{\"root\":" + str.Replace("\\\\", "").Replace("\\\"", "") + "}";
            NameArrayDeSerialize objNameArrayDeSerialize = new NameArrayDeSerialize(str);
            objJosnMessage =(NameArray) objNameArrayDeSerialize.DoDeSeriaLize();
        }

        public object GetValue(string path)
        {
            path = path.Trim();
            // A path without "/root" (or a leading "root") is prefixed with it; one that starts
            // with an index gets no slash, so "[2]/name" becomes "/root[2]/name".
            if (("/" + path).IndexOf("/root") < 0)
            {
                // path must be non-empty after trimming, or path[0] throws.
                if (path[0] == '[')
                    path = "/root" + path;
                else
                    path = "/root/" + path;
            }
            // A leading slash produces an empty first segment, which is skipped below.
            string[] spathy = path.Split('/');
            object obj = objJosnMessage;

            for (int i = 0; i < spathy.Length; i++)
            {
                string split = spathy[i];
                if (split != "")
                {
                    string nextName = "";
                    int index = 0;
                    getNextName(split, out nextName, out index);

                    // A missing key throws with the full path in the message. If an earlier step
                    // landed on a leaf value rather than a NameArray, this cast throws instead.
                    if (!((NameArray)obj).keyList.Contains(nextName))
                        throw new Exception("节点" + path + "中，" + nextName + "节点不存在！");
                    
                    if (index < 0)
                    {
                        obj = ((NameArray)obj)[nextName];
                    }
                    else
                    {
                        // The value under the key must be an ArrayList, and an index past its end
                        // throws.
                        obj = ((System.Collections.ArrayList)((NameArray)obj)[nextName])[index];
                    }

                }
            }

            return obj;
        }

        private void getNextName(string name, out string nextName, out int index)
        {
            // Only the first "[digits]" group counts. For example, "items[3]" gives nextName
            // "items" and index 3, while "items" gives index -1, meaning no list access.
            System.Text.RegularExpressions.Regex objRegex = new System.Text.RegularExpressions.Regex(@"[\[][0-9]+[\]]");
            System.Text.RegularExpressions.Match objMatch = objRegex.Match(name);
            
            // A failed Match has an empty Value, which is the case actually caught here.
            if (objMatch == null || objMatch.Value == "")
            {
                nextName = name;
                index = -1;
            }
            else
            {
                nextName = name.Replace(objMatch.Value, "");
                index = int.Parse(objMatch.Value.TrimStart('[').TrimEnd(']'));
            }
        }
    }
}
