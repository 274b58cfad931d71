/*
 * Code-behind for the author profile view; its behavior comes from bindings to an AuthorViewModel.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views;

public partial class AuthorView : UserControl
{
    /// <summary>
    /// Loads the markup and its compiled bindings.
    /// </summary>
    public AuthorView() => InitializeComponent();
}
