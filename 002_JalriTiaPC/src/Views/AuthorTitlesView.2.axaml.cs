/*
 * Builds the view and, once it loads, starts its view model's initialization without awaiting it.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using JalriTia.Client.ViewModels;

namespace JalriTia.PC.Views;

public partial class AuthorTitlesView : UserControl
{
    public AuthorTitlesView()
    {
        InitializeComponent();
        Loaded += (_, _) =>
        {
            // Does nothing if the DataContext is unset or of another type when Loaded fires.
            if (DataContext is AuthorTitlesViewModel vm) { _ = vm.InitializeAsync(); }
        };
    }
}
