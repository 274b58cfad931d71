using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Interactivity;
using JalriTia.Client.ViewModels;

namespace JalriTia.PC.Views;

/// <summary>
/// Desktop identity-verification screen. <see cref="KycViewModel"/> owns all state and
/// transitions; this code-behind only loads the status when the view is shown.
/// </summary>
[SuppressMessage("NameGeneration", "AVN0003", Justification = "Uses InitializeComponent")]
public partial class KycView : UserControl
{
    public KycView()
    {
        InitializeComponent();
        // Load the verification status once the view is actually on screen.
        Loaded += (_, _) =>
        {
            if (DataContext is KycViewModel vm) vm.InitializeAsync();
        };
    }
}
