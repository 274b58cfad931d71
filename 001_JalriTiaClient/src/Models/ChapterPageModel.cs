/*
 * Describes one displayed page of a chapter: its text, its position among the chapter's pages, and
 * the indexed paragraphs it holds.
 */
using System.Collections.Generic;

namespace JalriTia.Client.Models;

public class ChapterPageModel
{
    public string Text { get; set; } = string.Empty;
    public int PageIndex { get; set; }
    public int PageCount { get; set; }
    public string ChapterTitle { get; set; } = string.Empty;
    public long ChapterId { get; set; }
    public List<ChapterParagraphModel> Paragraphs { get; set; } = new();
}

public class ChapterParagraphModel
{
    public int ParagraphIndex { get; set; }
    public string Text { get; set; } = string.Empty;
}
