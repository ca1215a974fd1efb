/*
 * Validation rule that allows user names of up to 15 letters, digits or underscores, and rejects
 * anything else with a message.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

/// <summary>
/// UserNameValidationRule 的摘要说明
/// </summary>
namespace  SchoolbagControl.Common
{
    public class UserNameValidationRule : ValidationRule
    {
        /// <summary>
        /// 验证值，如所验证的值有效返回true
        /// </summary>
        /// <param name="value"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The {0,15} quantifier means an empty string also matches. For example, ab_1 passes,
            // while a-b or a 16-character name fails.
            Regex reg1=new Regex(@"^[a-zA-Z0-9_]{0,15}$");
            if (!reg1.IsMatch(value.ToString()))
                return new ValidationResult(false, "用户名格式错误");
                   
            return new ValidationResult(true, null);
        }
    }
}
