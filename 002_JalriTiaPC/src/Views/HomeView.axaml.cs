/*
 * Avalonia user control whose constructor loads its layout from paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using JalriTia.PC.ViewModels;

namespace JalriTia.PC.Views;

public partial class DiscoverView : UserControl
{
    public DiscoverView()
    {
        // Builds the controls declared in markup; named children are unset before this.
        InitializeComponent();
    }
}
