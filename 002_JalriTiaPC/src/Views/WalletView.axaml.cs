/*
 * Shows the coin purchase and purchase result windows as modal dialogs over the hosting window,
 * driven by two boolean properties on the wallet view model. A data context change moves the
 * property-change subscription to the new view model. Each dialog uses that view model as its data
 * context, and closing either window feeds back into it so the flag and the window stay in step.
 */
using System.ComponentModel;
using Avalonia.Controls;
using JalriTia.Client.ViewModels;
using JalriTia.PC.Views.Dialogs;

namespace JalriTia.PC.Views;

public partial class WalletView : UserControl
{
    /// <summary>
    /// Kept so the handler can be detached from the previous view model; null when the context is
    /// not a WalletViewModel.
    /// </summary>
    private WalletViewModel? _viewModel;
    private CoinPurchaseDialog? _purchaseDialog;
    private CoinPurchaseResultDialog? _resultDialog;

    public WalletView()
    {
        InitializeComponent();
        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object? sender, System.EventArgs e)
    {
        if (_viewModel != null)
        {
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        _viewModel = DataContext as WalletViewModel;

        if (_viewModel != null)
        {
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_viewModel == null) return;

        if (e.PropertyName == nameof(WalletViewModel.IsCoinPurchaseSheetOpen))
        {
            if (_viewModel.IsCoinPurchaseSheetOpen)
            {
                // With no Window as top level, such as before the view is attached, nothing opens
                // and the code falls through to the close path.
                var mainWindow = TopLevel.GetTopLevel(this) as Window;
                if (mainWindow != null)
                {
                    _purchaseDialog = new CoinPurchaseDialog
                    {
                        DataContext = _viewModel
                    };
                    // Closing the window by hand clears the flag, which re-enters this handler on
                    // the false branch and drops the reference.
                    _purchaseDialog.Closed += (_, _) => _viewModel?.IsCoinPurchaseSheetOpen = false;
                    _purchaseDialog.ShowDialog(mainWindow);
                    return;
                }
            }

            _purchaseDialog?.Close();
            _purchaseDialog = null;
        }
        else if (e.PropertyName == nameof(WalletViewModel.IsResultOpen))
        {
            if (_viewModel.IsResultOpen)
            {
                // Raised again on each change of result state: the dialog already open shows the new state.
                if (_resultDialog != null) return;
                var mainWindow = TopLevel.GetTopLevel(this) as Window;
                if (mainWindow != null)
                {
                    _resultDialog = new CoinPurchaseResultDialog
                    {
                        DataContext = _viewModel
                    };
                    // Closing the window runs the view model's close command instead of setting
                    // IsResultOpen directly.
                    _resultDialog.Closed += (_, _) => _viewModel?.CloseResultCommand.Execute(null);
                    _resultDialog.ShowDialog(mainWindow);
                    return;
                }
            }

            _resultDialog?.Close();
            _resultDialog = null;
        }
    }
}
