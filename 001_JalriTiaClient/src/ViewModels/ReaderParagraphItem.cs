/*
 * Holds one paragraph's fixed content, set once at creation, and its changeable reader state.
 * Comment count and popup list are replaced through setters that raise change notifications, and
 * each setter also re-announces its derived flag. The picture collections are created here and
 * then filled in place.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using JalriTia.Domain.Dtos.ContentDtos;

namespace JalriTia.Client.ViewModels;

public class ReaderParagraphItem : ObservableObject
{
    public int ParagraphIndex { get; init; }
    public string Text { get; init; } = string.Empty;
    public string BlockType { get; init; } = "Paragraph";
    public List<FormattedRunVm> Runs { get; init; } = new();

    private int _commentCount;
    public int CommentCount
    {
        get => _commentCount;
        set
        {
            // SetProperty returns true only on a real change, so HasComments is re-announced only
            // then; going from 0 to 2 flips it to true.
            if (SetProperty(ref _commentCount, value))
                OnPropertyChanged(nameof(HasComments));
        }
    }

    public bool HasComments => CommentCount > 0;

    public System.Collections.ObjectModel.ObservableCollection<ReaderIllustrationItem> IllustrationsBefore { get; } = new();
    public System.Collections.ObjectModel.ObservableCollection<ReaderIllustrationItem> IllustrationsAfter { get; } = new();

    private List<ReaderPopupItem> _popups = new();
    public List<ReaderPopupItem> Popups
    {
        get => _popups;
        set
        {
            // A null assignment becomes a new empty list, so Popups is never null and HasPopups
            // never reads Count on null.
            if (SetProperty(ref _popups, value ?? new()))
                OnPropertyChanged(nameof(HasPopups));
        }
    }

    public bool HasPopups => Popups.Count > 0;
}
