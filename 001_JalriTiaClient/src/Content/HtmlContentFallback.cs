using System.Net;
using System.Text.RegularExpressions;

namespace JalriTia.Client.Content
{
    // Without the platform WebView there is no DOM to strip HTML against — so
    // reduce the markup to plain text with a handful of regexes.
    public static class HtmlContentFallback
    {
        private static readonly Regex BlockClosingTags = new(
            @"</(p|div|li|h[1-6]|blockquote)\s*>",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private static readonly Regex LineBreakTags = new(@"<br\s*/?>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private static readonly Regex AnyTag = new("<[^>]+>", RegexOptions.Compiled);

        public static string StripToPlainText(string? html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }

            var text = LineBreakTags.Replace(html, " ");
            text = BlockClosingTags.Replace(text, "\n");
            text = AnyTag.Replace(text, string.Empty);
            return WebUtility.HtmlDecode(text).Trim();
        }
    }
}
