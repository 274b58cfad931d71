/*
 * Validation attribute that rejects a value whose text contains SQL keywords or comment and
 * statement separators. It matches the text against one compiled, case-insensitive regex.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace JalriTia.Domain.Helper
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class SqlInjectionCheckAttribute : ValidationAttribute
    {
        // Common SQL keywords used in injection attacks
        private static readonly Regex SqlInjectionPattern = new Regex(
            @"(?i)(\b(select|insert|update|delete|drop|alter|grant|revoke|truncate|exec|xp_cmdshell|union|or|and|like|between|in|not)\b|;|--|/\*)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public override bool IsValid(object value)
        {
            if (value == null)
            {
                return true; // Null values are valid unless marked with Required
            }

            var input = value.ToString();
            return !SqlInjectionPattern.IsMatch(input);
        }

        public override string FormatErrorMessage(string name)
        {
            return $"The field {name} contains potentially dangerous SQL syntax.";
        }
    }
}
