/*
 * Part of the backend API stand-in: turns a chapter's HTML into the formatted paragraphs the backend
 * keeps (blockType Paragraph or H1-H6; runs with bold, italic, underline, strikethrough, superscript,
 * subscript, link) and back. ToHtml writes <p>…</p> / <hN>…</hN> with no empty blocks and no raw
 * newlines, so the client's HTML fallback numbers paragraphs as the formatted list does.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Stubs;

public static partial class ChapterText
{
    private static readonly string[] BlockTags = ["p", "div", "li", "blockquote", "h1", "h2", "h3", "h4", "h5", "h6"];

    public static List<FormattedParagraphVm> Parse(string html)
    {
        var paragraphs = new List<FormattedParagraphVm>();
        var current = new FormattedParagraphVm();
        var style = new FormattedRunVm();
        var open = new List<(string Tag, FormattedRunVm Before)>();

        void EndBlock()
        {
            foreach (var run in current.Runs) run.Text = Regex.Replace(run.Text, @"\s+", " ");
            if (current.Runs.Count > 0) current.Runs[0].Text = current.Runs[0].Text.TrimStart();
            if (current.Runs.Count > 0) current.Runs[^1].Text = current.Runs[^1].Text.TrimEnd();
            current.Runs.RemoveAll(r => r.Text.Length == 0);
            if (current.Runs.Count > 0) paragraphs.Add(current);
            current = new FormattedParagraphVm();
        }

        void AddText(string text)
        {
            var last = current.Runs.LastOrDefault();
            if (last != null && SameStyle(last, style)) last.Text += text;
            else current.Runs.Add(Styled(style, text));
        }

        foreach (Match token in TokenPattern().Matches(html))
        {
            if (!token.Groups["tag"].Success)
            {
                AddText(WebUtility.HtmlDecode(token.Value));
                continue;
            }

            var tag = token.Groups["tag"].Value.ToLowerInvariant();
            var closing = token.Groups["close"].Success;
            if (tag == "br")
                AddText(" ");
            else if (BlockTags.Contains(tag))
            {
                EndBlock();
                if (!closing && tag.Length == 2 && tag[0] == 'h' && char.IsDigit(tag[1]))
                    current.BlockType = "H" + tag[1];
            }
            else if (closing)
            {
                var at = open.FindLastIndex(o => o.Tag == tag);
                if (at >= 0)
                {
                    style = open[at].Before;
                    open.RemoveRange(at, open.Count - at);
                }
            }
            else if (!token.Value.EndsWith("/>"))
            {
                open.Add((tag, style));
                style = Styled(style, string.Empty);
                switch (tag)
                {
                    case "b" or "strong": style.Bold = true; break;
                    case "i" or "em": style.Italic = true; break;
                    case "u": style.Underline = true; break;
                    case "s" or "strike" or "del": style.Strikethrough = true; break;
                    case "sup": style.Superscript = true; break;
                    case "sub": style.Subscript = true; break;
                    case "a": style.LinkUrl = WebUtility.HtmlDecode(HrefPattern().Match(token.Value).Groups["href"].Value); break;
                }
            }
        }

        EndBlock();
        return paragraphs;
    }

    public static string ToHtml(IEnumerable<FormattedParagraphVm> paragraphs)
    {
        var html = new StringBuilder();
        foreach (var paragraph in paragraphs)
        {
            var block = paragraph.BlockType == "Paragraph" ? "p" : paragraph.BlockType.ToLowerInvariant();
            html.Append('<').Append(block).Append('>');
            foreach (var run in paragraph.Runs)
            {
                var text = WebUtility.HtmlEncode(run.Text);
                if (run.Subscript) text = $"<sub>{text}</sub>";
                if (run.Superscript) text = $"<sup>{text}</sup>";
                if (run.Strikethrough) text = $"<s>{text}</s>";
                if (run.Underline) text = $"<u>{text}</u>";
                if (run.Italic) text = $"<i>{text}</i>";
                if (run.Bold) text = $"<b>{text}</b>";
                if (run.LinkUrl != null) text = $"<a href=\"{WebUtility.HtmlEncode(run.LinkUrl)}\">{text}</a>";
                html.Append(text);
            }
            html.Append("</").Append(block).Append('>');
        }
        return html.ToString();
    }

    /// <summary>One paragraph's text without formatting.</summary>
    public static string PlainText(FormattedParagraphVm paragraph) => string.Concat(paragraph.Runs.Select(r => r.Text));

    private static FormattedRunVm Styled(FormattedRunVm style, string text) => new()
    {
        Text = text, Bold = style.Bold, Italic = style.Italic, Underline = style.Underline, Strikethrough = style.Strikethrough,
        Superscript = style.Superscript, Subscript = style.Subscript, LinkUrl = style.LinkUrl,
    };

    private static bool SameStyle(FormattedRunVm a, FormattedRunVm b)
        => a.Bold == b.Bold && a.Italic == b.Italic && a.Underline == b.Underline && a.Strikethrough == b.Strikethrough
           && a.Superscript == b.Superscript && a.Subscript == b.Subscript && a.LinkUrl == b.LinkUrl;

    [GeneratedRegex(@"<(?<close>/)?(?<tag>[a-zA-Z][a-zA-Z0-9]*)[^>]*>|[^<]+|<")]
    private static partial Regex TokenPattern();

    [GeneratedRegex("""href\s*=\s*["'](?<href>[^"']*)["']""", RegexOptions.IgnoreCase)]
    private static partial Regex HrefPattern();
}
