/*
 * Starts loading whenever a TitleDetailViewModel becomes the data context, and passes the group on
 * a pressed tile to its chapter selection command.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using JalriTia.Client.ViewModels;

namespace JalriTia.PC.Views;

public partial class TitleDetailView : UserControl
{
    public TitleDetailView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(System.EventArgs e)
    {
        base.OnDataContextChanged(e);
        // Any other data context, including null, skips loading.
        if (DataContext is TitleDetailViewModel vm)
        {
            vm.LoadCommand.Execute(null);
        }
    }

    private void OnTileClicked(object? sender, PointerPressedEventArgs e)
    {
        // Only a Button carrying a TranslatorGroupViewModel as CommandParameter selects a chapter;
        // other presses do nothing.
        if (DataContext is TitleDetailViewModel vm &&
            sender is Button { CommandParameter: var ch } &&
            ch is TranslatorGroupViewModel group)
        {
            vm.SelectChapterCommand.Execute(group);
        }
    }
}
