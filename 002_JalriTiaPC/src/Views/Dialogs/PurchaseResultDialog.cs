namespace JalriTia.PC.Views.Dialogs;

using Avalonia.Controls;

/// <summary>
/// The "waiting / confirmed / failed" panel shown after Pay.
/// </summary>
public partial class PurchaseResultDialog : global::Avalonia.Controls.Window {
public PurchaseResultDialog() {
    this.InitializeComponent();
}
}
