/*
 * Loads the shell window's markup and can bind a supplied view model.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views.Shell;

public partial class ShellWindow : Window
{
    public ShellWindow() => InitializeComponent();

    /// <summary>
    /// Chaining to this() loads the markup before DataContext is set.
    /// </summary>
    public ShellWindow(ViewModels.Shell.ShellViewModel viewModel) : this()
    {
        DataContext = viewModel;
    }
}
