/*
 * Reads a trimmed string one character or fixed-width window at a time, using a single position
 * shared by every reading method. Single-character reads skip whitespace, and multi-character
 * reads move the position by only one place. GetCurValue and GetIntValue first step back one
 * place, so they expect to follow a Next that has already read the first character of the token.
 */
using System;
using System.Linq;
using System.Text;

namespace SchoolBag.Common
{
    public class JsonTextReader
    {
        /// <summary>
        /// Text being read, trimmed once in the constructor.
        /// </summary>
        private String className = null;
        /// <summary>
        /// Index of the next character to read.
        /// </summary>
        private Int32 number = 0;

        public JsonTextReader(String strValue)
        {
            className = strValue.Trim();
            number = 0;
        }

        public string Next()
        {
            // Null signals that the end of the text has been reached.
            if (className.Length > number)
            {
                String strTemp = className[number].ToString().Trim();
                number++;
                // Trim turns any whitespace character into "", so the recursive call skips it; for
                // "a  b", the call after 'a' returns 'b'.
                if (strTemp == "" || strTemp == "\n" || strTemp == "\t" || strTemp == "\r")
                {
                    strTemp = Next();
                }
                return strTemp;
            }
            return null;
        }

        public string Next(int num)
        {
            // The strict comparison makes a window ending on the last character return null: with
            // length 4 and position 2, a two-character read fails.
            if (className.Length > number + num)
            {
                String strTemp = className.Substring(number, num);
                // Overlapping windows result: "abcd" with num 2 yields "ab", then "bc", then null.
                number++;
                return strTemp;
            }
            return null;
        }

        public string Forward()
        {
            String strTemp = className[number].ToString().Trim();
            number--;
            return strTemp;
        }

        public string GetString(int num, bool ret)
        {
            String strTemp = "";
            // When ret is true, the num characters from the position are read; otherwise the num
            // characters just before it.
            if (ret)
            {
                strTemp = className.Substring(number, num);
            }
            else
            {
                if (number - num < 0)
                {
                    return null;
                }
                strTemp = className.Substring(number - num, num);
            }
            return strTemp;
        }

        private bool IsLineBreak(String strTemp)
        {
            if (strTemp == "<")
            {
                if (GetString(2, false) == "br")
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        public string GetValue(String strSplit)
        {
            StringBuilder strTemp = new StringBuilder();
            // Windows are collected until one equals strSplit or Next returns null. IsLineBreak
            // holds only when strSplit is "<" and the two characters before the position are "br".
            for (String strNext = Next(strSplit.Length); strNext != null && (strNext != strSplit || IsLineBreak(strSplit)); strNext = Next(strSplit.Length))
            {
                strTemp.Append(strNext);
            }
            return strTemp.ToString();
        }

        public string GetCurValue(String str)
        {
            // Reads str.Length characters starting at the character Next just consumed, then moves
            // past them.
            number--;
            if (className.Length > number + str.Length)
            {
                String strTemp = className.Substring(number, str.Length);
                number = number + str.Length;
                return strTemp;
            }
            throw new Exception("数据格式错误");
        }


        public Object GetIntValue()
        {
            StringBuilder strTemp = new StringBuilder();
            // Re-reads the first character of the number, such as a sign, before collecting digits
            // and '.'.
            number--;
            strTemp.Append(Next());
            String strNext = Next();
            while (true)
            {
                switch (strNext)
                {
                    case "0":
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                    case "5":
                    case "6":
                    case "7":
                    case "8":
                    case "9":
                    case "10":
                    case "11":
                    case ".":
                        strTemp.Append(strNext);
                        strNext = Next();
                        break;
                    default:
                        // Steps back so that the next Next call returns the character that ended
                        // the number.
                        number--;
                        return strTemp.ToString();
                }
            }
        }
    }
}
