/*
 * Shows a modal AccountDeleteDialog while the current ProfileViewModel's IsDeleteAccountSheetOpen
 * flag is true and closes it when the flag turns false, re-subscribing whenever the DataContext
 * changes.
 */
using Avalonia.Controls;
using JalriTia.PC.Views.Dialogs;

namespace JalriTia.PC.Views;

public partial class ProfileView : UserControl
{
    private JalriTia.Client.ViewModels.ProfileViewModel? _viewModel;
    private AccountDeleteDialog? _deleteDialog;

    public ProfileView()
    {
        InitializeComponent();
        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object? sender, System.EventArgs e)
    {
        // Unhook the previous view model first so a replaced DataContext stops driving dialogs.
        if (_viewModel is not null)
        {
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        _viewModel = DataContext as JalriTia.Client.ViewModels.ProfileViewModel;
        if (_viewModel is not null)
        {
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }
    }

    private void OnViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (_viewModel is null) return;
        if (e.PropertyName != nameof(JalriTia.Client.ViewModels.ProfileViewModel.IsDeleteAccountSheetOpen)) return;

        if (_viewModel.IsDeleteAccountSheetOpen)
        {
            // A modal dialog needs an owning Window; without one the code falls through and just
            // closes any open dialog.
            if (TopLevel.GetTopLevel(this) is Window window)
            {
                _deleteDialog = new AccountDeleteDialog { DataContext = _viewModel };
                // Writing the flag back keeps the view model in step when the dialog is closed
                // directly.
                _deleteDialog.Closed += (_, _) => _viewModel?.IsDeleteAccountSheetOpen = false;
                _deleteDialog.ShowDialog(window);
                return;
            }
        }

        _deleteDialog?.Close();
        _deleteDialog = null;
    }
}
