/*
 * Avalonia user control whose constructor only loads its markup-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using JalriTia.PC.ViewModels;

namespace JalriTia.PC.Views;

public partial class ExploreView : UserControl
{
    public ExploreView()
    {
        // Must run first so controls declared in markup exist.
        InitializeComponent();
    }
}
