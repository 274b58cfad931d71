/*
 * Code-behind for the support page that starts the view model's loading when the control loads.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using JalriTia.Client.ViewModels;

namespace JalriTia.PC.Views;

/// <summary>
/// Support — Help & Support page.
/// </summary>
public partial class SupportView : UserControl
{
    public SupportView()
    {
        InitializeComponent();
        Loaded += (_, _) =>
        {
            if (DataContext is SupportViewModel vm)
            {
                // The task is discarded unawaited, and this runs on every Loaded event.
                _ = vm.InitializeAsync();
            }
        };
    }
}
