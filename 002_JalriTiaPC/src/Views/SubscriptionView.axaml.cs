/*
 * Mirrors a subscription view model's open flags as modal dialogs. The view follows whichever
 * SubscriptionViewModel is its DataContext, listens to its PropertyChanged, and starts its
 * InitializeAsync on Loaded without awaiting it. Both dialogs take the same view model as
 * DataContext, and closing one writes back to it, so flag and dialog stay in step in either
 * direction.
 */
using JalriTia.Client.ViewModels;
using JalriTia.PC.Views.Dialogs;
using Avalonia.Controls;
using System.ComponentModel;

namespace JalriTia.PC.Views;

public partial class SubscriptionView : UserControl
{
    private SubscriptionViewModel? _viewModel;
    private FlutterwaveSubscriptionDialog? _purchaseDialog;
    private SubscriptionResultDialog? _resultDialog;

    public SubscriptionView()
    {
        InitializeComponent();
        DataContextChanged += OnDataContextChanged;

        Loaded += (_, _) =>
        {
            if (DataContext is SubscriptionViewModel viewModel)
                _ = viewModel.InitializeAsync();
        };
    }

    private void OnDataContextChanged(object? sender, System.EventArgs e)
    {
        // Detach from the previous view model first, or its changes would still drive dialogs
        // after the DataContext is replaced.
        if (_viewModel is not null)
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;

        _viewModel = DataContext as SubscriptionViewModel;

        if (_viewModel is not null)
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_viewModel is null) return;

        // Purchase dialog — show while the sheet is open, close otherwise.
        if (e.PropertyName == nameof(SubscriptionViewModel.IsFlutterwaveSheetOpen))
        {
            if (_viewModel.IsFlutterwaveSheetOpen)
            {
                // ShowDialog needs an owner Window; in any other top level the code falls through
                // to the closing branch below and no dialog opens.
                if (TopLevel.GetTopLevel(this) is Window parent)
                {
                    _purchaseDialog = new FlutterwaveSubscriptionDialog { DataContext = _viewModel };
                    // A user close sets the flag false, which raises PropertyChanged, re-enters
                    // this handler and clears the field.
                    _purchaseDialog.Closed += (_, _) => _viewModel?.IsFlutterwaveSheetOpen = false;
                    _ = _purchaseDialog.ShowDialog(parent);
                    return;
                }
            }

            _purchaseDialog?.Close();
            _purchaseDialog = null;
            return;
        }

        // Result dialog — same pattern.
        if (e.PropertyName == nameof(SubscriptionViewModel.IsResultOpen))
        {
            if (_viewModel.IsResultOpen)
            {
                // Raised again on each change of result state: the dialog already open shows the new state.
                if (_resultDialog != null) return;
                if (TopLevel.GetTopLevel(this) is Window parent)
                {
                    _resultDialog = new SubscriptionResultDialog { DataContext = _viewModel };
                    // Closing the window runs the view model's close command, so its state follows
                    // the dialog.
                    _resultDialog.Closed += (_, _) => _viewModel?.CloseResultCommand.Execute(null);
                    _ = _resultDialog.ShowDialog(parent);
                    return;
                }
            }

            _resultDialog?.Close();
            _resultDialog = null;
        }
    }
}
