/*
 * Validation rule that fails only when the value's text form is empty, so any non-empty text
 * passes.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

/// <summary>
/// PasswordValidationRule 的摘要说明
/// </summary>
namespace SchoolbagControl.Common
{
    public class PasswordValidationRule : ValidationRule
    {
        /// <summary>
        /// 验证值，如所验证的值有效返回true
        /// </summary>
        /// <param name="value"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // String.IsNullOrEmpty does not count whitespace as empty, so a password of a single
            // space is accepted.
            if(String.IsNullOrEmpty(value.ToString()))
            {
                return new ValidationResult(false, "密码不能为空");
            }
            return new ValidationResult(true, null);
        }
    }
}
