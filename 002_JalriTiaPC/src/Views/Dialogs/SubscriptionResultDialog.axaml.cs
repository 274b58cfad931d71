/*
 * Avalonia window whose constructor builds its controls from the paired XAML markup.
 */
using Avalonia.Controls;

namespace JalriTia.PC.Views.Dialogs;

public partial class SubscriptionResultDialog : Window
{
	public SubscriptionResultDialog()
	{
		InitializeComponent();
	}
}
