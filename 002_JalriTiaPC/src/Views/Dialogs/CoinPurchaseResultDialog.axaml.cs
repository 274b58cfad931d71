/*
 * Avalonia window whose code-behind does nothing beyond loading its markup-defined controls.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views.Dialogs;

public partial class CoinPurchaseResultDialog : Window
{
    public CoinPurchaseResultDialog()
    {
        // Builds the window's content from its paired XAML file.
        InitializeComponent();
    }
}
