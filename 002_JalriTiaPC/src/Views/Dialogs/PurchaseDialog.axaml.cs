/*
 * Avalonia window code-behind whose only setup is loading its markup-defined layout.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views.Dialogs;

public partial class PurchaseDialog : Window
{
    public PurchaseDialog()
    {
        // Builds the controls declared in the paired markup file.
        InitializeComponent();
    }
}
