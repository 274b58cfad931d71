/*
 * Lays a chapter out as one page whose paragraphs are the non-blank lines of the text after
 * HtmlContentFallback strips it to plain text. Reading settings do not change the result, and
 * empty input still yields a single empty page, so callers always get exactly one page.
 */
using JalriTia.Client.Models;

namespace JalriTia.Client.Content;

/// <summary>
/// Single-page chapter layout: one scrollable surface per chapter.
/// </summary>
public class ChapterPaginationService : IChapterPaginationService
{
    /// <inheritdoc />
    public IReadOnlyList<ChapterPageModel> Paginate(
        long chapterId,
        string chapterTitle,
        string contentText,
        ReadingSettings settings)
    {
        _ = settings;

        if (string.IsNullOrWhiteSpace(contentText))
        {
            return new[]
            {
                new ChapterPageModel
                {
                    PageIndex = 0,
                    PageCount = 1,
                    Text = string.Empty,
                    ChapterId = chapterId,
                    ChapterTitle = chapterTitle,
                    Paragraphs = new List<ChapterParagraphModel>(),
                },
            };
        }

        var plain = HtmlContentFallback.StripToPlainText(contentText);
        // Converting CRLF to LF first keeps stray carriage returns out of paragraph text; a lone
        // "\r" does not split a line.
        var lines = plain.Replace("\r\n", "\n").Split('\n');
        var paragraphs = new List<ChapterParagraphModel>(lines.Length);
        for (var i = 0; i < lines.Length; i++)
        {
            var line = lines[i];
            if (string.IsNullOrWhiteSpace(line))
            {
                continue;
            }

            // ParagraphIndex keeps the original line number, so indexes skip over blank lines:
            // "a\n\nb" gives paragraphs 0 and 2.
            paragraphs.Add(new ChapterParagraphModel { ParagraphIndex = i, Text = line });
        }

        return new[]
        {
            new ChapterPageModel
            {
                PageIndex = 0,
                PageCount = 1,
                Text = plain,
                ChapterId = chapterId,
                ChapterTitle = chapterTitle,
                Paragraphs = paragraphs,
            },
        };
    }
}
