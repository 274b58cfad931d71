/*
 * Code-behind for the author's work screen; it only builds the screen from its markup.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views;

public partial class AuthorTitleDetailView : UserControl
{
    public AuthorTitleDetailView()
    {
        // Without this call the control stays empty.
        InitializeComponent();
    }
}
