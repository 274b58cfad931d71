/*
 * Contract that splits chapter text under ReadingSettings into a read-only list of
 * ChapterPageModel items.
 */
using JalriTia.Client.Models;

namespace JalriTia.Client.Content;

public interface IChapterPaginationService
{
    IReadOnlyList<ChapterPageModel> Paginate(long chapterId, string chapterTitle, string contentText, ReadingSettings settings);
}
