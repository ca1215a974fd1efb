/*
 * Validation rule that accepts only 15 digits, or 17 digits followed by a digit or an uppercase X;
 * anything else fails with a message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

/// <summary>
/// IDValidationRule 的摘要说明
/// </summary>
namespace  SchoolbagControl.Common
{
    public class IDValidationRule : ValidationRule
    {
        /// <summary>
        /// 验证值，如所验证的值有效返回true
        /// </summary>
        /// <param name="value"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Each alternative is anchored on its own, so the length must be exact and a lowercase
            // x at the end fails. Only length and characters are checked, not any checksum.
            Regex reg1=new Regex(@"(^\d{15}$)|(^\d{17}([0-9]|X)$)");
            if (!reg1.IsMatch(value.ToString()))
                return new ValidationResult(false, "身份证号错误");
            
            return new ValidationResult(true,null);
        }
    }
}
