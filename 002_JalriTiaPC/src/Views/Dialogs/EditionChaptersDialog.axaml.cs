using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using JalriTia.Client.ViewModels;

namespace JalriTia.PC.Views.Dialogs;

public partial class EditionChaptersDialog : Window
{
    public EditionChaptersDialog()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The picked chapter opens in the reader, so the sheet closes rather than stay modal over it: after the
    /// button's command has run, and by itself, as the title page may already have left with its view model.
    /// </summary>
    private void OnChapterPicked(object? sender, RoutedEventArgs e) => Dispatcher.UIThread.Post(() =>
    {
        Close();
        (DataContext as TitleDetailViewModel)?.CloseEditionChapterSheetCommand.Execute(null);
    });
}
