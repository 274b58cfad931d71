/*
 * Holds per-paragraph reader display data: text, formatted runs, comment count, popups, and
 * illustrations placed before or after the paragraph.
 */
using System.Collections.ObjectModel;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Client.ViewModels;

public class ReaderParagraphItem
{
    public int ParagraphIndex { get; init; }
    /// <summary>
    /// Defaults to "Paragraph" when no block type is set at creation.
    /// </summary>
    public string BlockType { get; init; } = "Paragraph";
    public string Text { get; init; } = string.Empty;
    public List<FormattedRunVm> Runs { get; init; } = [];
    public int CommentCount { get; init; }
    public bool HasComments => CommentCount > 0;
    public List<ReaderPopupItem> Popups { get; init; } = [];
    public bool HasPopups => Popups.Count > 0;

    /// <summary>
    /// Unlike the init-only members, these observable lists are get-only, so illustrations can be
    /// added after construction and raise change notifications.
    /// </summary>
    public ObservableCollection<ReaderIllustrationItem> IllustrationsBefore { get; } = [];
    public ObservableCollection<ReaderIllustrationItem> IllustrationsAfter { get; } = [];
}

public class ReaderPopupItem
{
    public long Id { get; init; }
    public string Type { get; init; } = string.Empty;
    public string BodyText { get; init; } = string.Empty;
}

public class ReaderIllustrationItem
{
    public long IllustrationId { get; init; }
    public byte[] ImageBytes { get; init; }
}
