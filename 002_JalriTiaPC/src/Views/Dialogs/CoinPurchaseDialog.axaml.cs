using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace JalriTia.PC.Views.Dialogs;

/// <summary>
/// Coin purchase picker: preset bundles or a custom coin count, paid
/// in the currency the user picks.
/// </summary>
public partial class CoinPurchaseDialog : Window
{
    public CoinPurchaseDialog()
    {
        InitializeComponent();
    }
}
