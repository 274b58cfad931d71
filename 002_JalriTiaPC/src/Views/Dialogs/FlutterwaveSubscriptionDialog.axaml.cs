/*
 * Avalonia dialog window whose constructor builds the controls declared in its paired XAML markup.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views.Dialogs;

public partial class FlutterwaveSubscriptionDialog : Window
{
    public FlutterwaveSubscriptionDialog()
    {
        InitializeComponent();
    }
}
