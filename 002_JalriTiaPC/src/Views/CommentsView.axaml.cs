/*
 * Code-behind for the comments screen; its constructor only loads the markup-defined controls.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace JalriTia.PC.Views;

public partial class CommentsView : UserControl
{
    public CommentsView()
    {
        InitializeComponent();
    }
}
