/*
 * WPF validation rule that matches the value's text against an email pattern and returns a failed
 * result with a message when it does not match.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

/// <summary>
/// EmailValidationRule 的摘要说明
/// </summary>
namespace  SchoolbagControl.Common
{
    public class EmailValidationRule : ValidationRule
    {
        /// <summary>
        /// 验证值，如所验证的值有效返回true
        /// </summary>
        /// <param name="value"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            Regex reg1=new Regex(@"^([a-zA-Z0-9_\.\-])+\@(([a-zA-Z0-9\-])+\.)+([a-zA-Z0-9]{2,4})+$");
            if (!reg1.IsMatch(value.ToString()))
                return new ValidationResult(false, "邮箱格式错误");
            return new ValidationResult(true, null);
        }
    }
}
