/*
 * Builds the reader screen's control from its paired XAML markup on construction, with no further
 * logic in the code-behind.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using JalriTia.Client.Models;
using JalriTia.Client.ViewModels;

namespace JalriTia.PC.Views;

public partial class ReaderView : UserControl
{
    public ReaderView()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
