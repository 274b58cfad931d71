/*
 * Turns four boolean flags on the detail view model into modal dialogs. When the DataContext
 * changes, the view moves its PropertyChanged subscription to the new view model. When a flag
 * becomes true, the view opens a dialog over its hosting Window, with the same view model as the
 * dialog's DataContext. When the flag becomes false, the view closes that dialog and drops its
 * reference. Closing a dialog runs the matching close command on the view model.
 */
using System;
using System.ComponentModel;
using Avalonia.Controls;

using Avalonia.Interactivity;
using Avalonia.Media;
using JalriTia.Client.ViewModels;
using JalriTia.PC.Views.Dialogs;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;

namespace JalriTia.PC.Views;

public partial class TitleDetailView : UserControl
{
    private TitleDetailViewModel? _viewModel;
    private PurchaseDialog? _purchaseDialog;
    private PurchaseResultDialog? _resultDialog;
    private TitleReviewDialog? _reviewDialog;
    private EditionChaptersDialog? _editionChaptersDialog;

    public TitleDetailView()
    {
        InitializeComponent();
        DataContextChanged += OnDataContextChanged;
    }

    /// <summary>
    /// Unsubscribing from the old view model first stops it from driving dialogs here after it is
    /// replaced; a DataContext of any other type leaves _viewModel null, so notifications are
    /// ignored.
    /// </summary>
    private void OnDataContextChanged(object? sender, EventArgs e)
    {
        if (_viewModel is not null)
        {
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        _viewModel = DataContext as TitleDetailViewModel;
        if (_viewModel is not null)
        {
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_viewModel is null)
        {
            return;
        }

        // Each branch matches one property name; changes to any other property do nothing.
        if (e.PropertyName == nameof(TitleDetailViewModel.IsPurchaseSheetOpen))
        {
            // Without a hosting Window, for example before the view is attached, no dialog opens
            // even when the flag is true; the else branch then closes whatever dialog is stored,
            // if any.
            if (_viewModel.IsPurchaseSheetOpen && TopLevel.GetTopLevel(this) is Window window)
            {
                _purchaseDialog = new PurchaseDialog
                {
                    DataContext = _viewModel
                };
                // Closed also fires for the Close call in the else branch, so the close command
                // can run after the flag is already false.
                _purchaseDialog.Closed += (_, _) => _viewModel?.ClosePurchaseSheetCommand.Execute(null);
                // ShowDialog is not awaited, so this handler returns while the dialog stays open.
                _purchaseDialog.ShowDialog(window);
            }
            else
            {
                _purchaseDialog?.Close();
                // Clearing the field lets the next true value build a fresh dialog.
                _purchaseDialog = null;
            }
        }
        else if (e.PropertyName == nameof(TitleDetailViewModel.IsResultOpen))
        {
            // A true value with a dialog already stored creates no second dialog.
            if (_viewModel.IsResultOpen)
            {
                // Raised again on each change of result state: the dialog already open shows the new state.
                if (_resultDialog is null && TopLevel.GetTopLevel(this) is Window window)
                {
                    _resultDialog = new PurchaseResultDialog
                    {
                        DataContext = _viewModel
                    };
                    _resultDialog.Closed += (_, _) => _viewModel?.CloseResultCommand.Execute(null);
                    _resultDialog.ShowDialog(window);
                }
            }
            else
            {
                _resultDialog?.Close();
                _resultDialog = null;
            }
        }
        else if (e.PropertyName == nameof(TitleDetailViewModel.IsReviewSheetOpen))
        {
            // Like the purchase branch, this builds a new dialog on every true notification,
            // without checking for one already stored.
            if (_viewModel.IsReviewSheetOpen && TopLevel.GetTopLevel(this) is Window window)
            {
                _reviewDialog = new TitleReviewDialog
                {
                    DataContext = _viewModel
                };
                _reviewDialog.Closed += (_, _) => _viewModel?.CloseReviewSheetCommand.Execute(null);
                _reviewDialog.ShowDialog(window);
            }
            else
            {
                _reviewDialog?.Close();
                _reviewDialog = null;
            }
        }
        else if (e.PropertyName == nameof(TitleDetailViewModel.IsEditionChapterSheetOpen))
        {
            if (_viewModel.IsEditionChapterSheetOpen && TopLevel.GetTopLevel(this) is Window window)
            {
                _editionChaptersDialog = new EditionChaptersDialog
                {
                    DataContext = _viewModel
                };
                _editionChaptersDialog.Closed += (_, _) => _viewModel?.CloseEditionChapterSheetCommand.Execute(null);
                _editionChaptersDialog.ShowDialog(window);
            }
            else
            {
                _editionChaptersDialog?.Close();
                _editionChaptersDialog = null;
            }
        }
    }
}
