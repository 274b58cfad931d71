/*
 * Validation attribute that rejects a value whose text looks like script or HTML injection. It
 * matches the text against one compiled, case-insensitive regex.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace JalriTia.Domain.Helper
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
    public class JavaScriptInjectionCheckAttribute : ValidationAttribute
    {
        // Common JavaScript injection patterns
        private static readonly Regex JavaScriptInjectionPattern = new Regex(
            @"(?i)(\bjavascript:|<script|<object|<embed|<applet|<form|<input|<textarea|on\w*=|\beval\b|setTimeout|setInterval)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled );

        /// <summary>
        /// Non-string values are tested through ToString(), so their string form is what gets
        /// matched. Example: "&lt;SCRIPT src=x&gt;" matches &lt;script regardless of case and
        /// fails, and "onclick=go()" fails on on\w*=.
        /// </summary>
        public override bool IsValid(object value)
        {
            if (value == null)
            {
                return true; // Null values are valid unless marked with [Required]
            }

            var input = value.ToString();
            return !JavaScriptInjectionPattern.IsMatch(input);
        }

        public override string FormatErrorMessage(string name)
        {
            return $"The field {name} contains potentially dangerous JavaScript.";
        }
    }
}
