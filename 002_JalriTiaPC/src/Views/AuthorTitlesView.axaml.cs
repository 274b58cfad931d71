/*
 * Builds the view's controls and, on each Loaded event, starts the bound view model's
 * initialization.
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
            // Any other DataContext, including null, skips loading.
            if (DataContext is AuthorTitlesViewModel vm)
                vm.InitializeAsync();
        };
    }
}
