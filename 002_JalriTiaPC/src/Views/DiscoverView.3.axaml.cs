/*
 * Avalonia user control whose layout is defined in its markup file.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views;

public partial class DiscoverView : UserControl
{
    public DiscoverView()
    {
        // Loads the controls declared in the matching markup.
        InitializeComponent();
    }
}
