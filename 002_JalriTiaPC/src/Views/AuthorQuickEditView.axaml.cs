/*
 * The formatting buttons share WrapSelection, which rebuilds the content box text with tags around
 * the current selection and puts the caret back in the box.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace JalriTia.PC.Views;

public partial class AuthorQuickEditView : UserControl
{
    public AuthorQuickEditView()
    {
        InitializeComponent();
    }

    private void OnBoldClicked(object? sender, RoutedEventArgs e)
        => WrapSelection("<b>", "</b>");

    private void OnItalicClicked(object? sender, RoutedEventArgs e)
        => WrapSelection("<i>", "</i>");

    private void OnParagraphClicked(object? sender, RoutedEventArgs e)
        => WrapSelection("<p>", "</p>");

    private void WrapSelection(string openTag, string closeTag)
    {
        var text = ContentBox.Text ?? string.Empty;
        // A backward selection has SelectionStart past SelectionEnd, so the range is ordered
        // first; with no selection both match and an empty tag pair is inserted.
        var start = Math.Min(ContentBox.SelectionStart, ContentBox.SelectionEnd);
        var end = Math.Max(ContentBox.SelectionStart, ContentBox.SelectionEnd);

        var selected = text[start..end];
        var replacement = openTag + selected + closeTag;
        ContentBox.Text = text[..start] + replacement + text[end..];

        // The caret lands just before the closing tag: "cat" selected at 4 with "<b>" gives
        // 4+3+3=10.
        var newCursor = start + openTag.Length + selected.Length;
        ContentBox.SelectionStart = newCursor;
        ContentBox.SelectionEnd = newCursor;
        ContentBox.Focus();
    }
}
