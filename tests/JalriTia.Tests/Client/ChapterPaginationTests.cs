/*
 * Checks how ChapterPaginationService turns chapter HTML into numbered paragraphs on pages, with
 * default ReadingSettings, where each short input fits on one page.
 */
using Xunit;
using JalriTia.Client.Content;
using JalriTia.Client.Models;

namespace JalriTia.Tests.Client;

public class ChapterPaginationTests
{
    private readonly ChapterPaginationService _pagination = new();

    [Fact]
    public void ParagraphsAreNumberedByBlockAndBlankBlocksKeepTheirNumber()
    {
        // Tags match regardless of case and with a space before the closing bracket, entities are
        // decoded, a line break becomes a space and inline tags drop away; the empty paragraph
        // keeps index 2 but yields no entry.
        const string html = "<h2>Part One</h2><P>Tea &amp; toast</P ><p></p><blockquote>a<br/>b</blockquote><li><i>last</i></li>";

        var page = Assert.Single(_pagination.Paginate(7, "One", html, new ReadingSettings()));

        Assert.Equal(
            [(0, "Part One"), (1, "Tea & toast"), (3, "a b"), (4, "last")],
            page.Paragraphs.Select(p => (p.ParagraphIndex, p.Text)));
    }

    [Fact]
    public void EmptyContentStillGivesOneEmptyPage()
    {
        // Whitespace-only content gives page 0 of 1 with empty text and no paragraphs.
        var page = Assert.Single(_pagination.Paginate(7, "One", "  ", new ReadingSettings()));

        Assert.Equal((0, 1, ""), (page.PageIndex, page.PageCount, page.Text));
        Assert.Empty(page.Paragraphs);
    }
}
