/*
 * Connects the reader page to its ReaderViewModel. Each time the DataContext changes, it moves its
 * event subscriptions to the new model, and it turns load and unload into appearing and
 * disappearing calls. A review-sheet flag on the model opens or closes a modal dialog, and closing
 * the dialog sets that flag back to false. Scroll position travels both ways: scrolling reports a
 * fraction up to the model, and ChapterReady brings a saved fraction back down.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using JalriTia.Client.ViewModels;
using JalriTia.PC.Behaviors;
using JalriTia.PC.Views.Dialogs;

namespace JalriTia.PC.Views;

// Code-behind for ReaderView. Wires the chrome-toggle tap, the review dialog,
// the illustration zoom, the colour swatches and scroll progress.
public partial class ReaderView : UserControl
{
    /// <summary>
    /// Kept so the handlers can be detached from the old model when the DataContext is replaced.
    /// </summary>
    private ReaderViewModel? _viewModel;
    /// <summary>
    /// Non-null only while a review dialog is open; its Closed handler clears it.
    /// </summary>
    private ReaderReviewDialog? _reviewDialog;
    private readonly ZoomPanController _illustrationZoom;

    public ReaderView()
    {
        InitializeComponent();
        DataContextChanged += OnDataContextChanged;
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
        ReaderScrollViewer.ScrollChanged += OnScrollChanged;
        _illustrationZoom = new ZoomPanController(ZoomedIllustrationImage, IllustrationZoomContainer, null);
    }

    private void OnDataContextChanged(object? sender, EventArgs e)
    {
        // Unsubscribe first so a replaced view model stops calling into this view.
        if (_viewModel != null)
        {
            _viewModel.ChapterReady -= OnChapterReady;
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }
        _viewModel = DataContext as ReaderViewModel;
        if (_viewModel != null)
        {
            _viewModel.ChapterReady += OnChapterReady;
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (_viewModel == null) return;

        if (e.PropertyName == nameof(ReaderViewModel.IsReviewSheetOpen))
        {
            // A dialog needs an owning Window; without one, control falls to the else branch and
            // any open dialog is closed.
            if (_viewModel.IsReviewSheetOpen && TopLevel.GetTopLevel(this) is Window window)
            {
                _reviewDialog = new ReaderReviewDialog { DataContext = _viewModel };
                // Setting the flag to false runs this handler again. The field is already null by
                // then, so the else branch has nothing to close.
                _reviewDialog.Closed += (_, _) => { _reviewDialog = null; _viewModel.IsReviewSheetOpen = false; };
                _reviewDialog.ShowDialog(window);
            }
            else
            {
                _reviewDialog?.Close();
                _reviewDialog = null;
            }
        }
        else if (e.PropertyName == nameof(ReaderViewModel.IsIllustrationZoomVisible))
        {
            // Resets the zoom only when it is shown, so the pan and scale from an earlier view do
            // not carry over.
            if (_viewModel.IsIllustrationZoomVisible) _illustrationZoom.Reset();
        }
    }

    private void OnLoaded(object? sender, EventArgs e)
    {
        _viewModel?.OnAppearing();
    }

    private void OnUnloaded(object? sender, EventArgs e)
    {
        _viewModel?.OnDisappearing();
    }

    // Reading surface pointer (touch/mouse).
    private void OnReadingSurfacePointerPressed(object? sender, PointerPressedEventArgs e)
    {
        _viewModel?.ToggleChromeCommand.Execute(null);
    }

    private void OnBackgroundSwatchClicked(object sender, RoutedEventArgs e)
    {
        // The swatch's Tag holds a hex string, which is applied through the same command as typed
        // input.
        if (_viewModel != null && sender is Button button && button.Tag is string hex)
        {
            _viewModel.CustomBackgroundHexInput = hex;
            _viewModel.ApplyCustomBackgroundHexCommand.Execute(null);
        }
    }

    private void OnTextSwatchClicked(object sender, RoutedEventArgs e)
    {
        if (_viewModel != null && sender is Button button && button.Tag is string hex)
        {
            _viewModel.CustomTextHexInput = hex;
            _viewModel.ApplyCustomTextHexCommand.Execute(null);
        }
    }

    // Reports scroll progress to the view model as a fraction.
    private void OnScrollChanged(object? sender, ScrollChangedEventArgs e)
    {
        if (_viewModel == null) return;
        double maxScroll = ReaderScrollViewer.Extent.Height - ReaderScrollViewer.Viewport.Height;
        // For example, an extent of 2000 and a viewport of 500 give a maximum of 1500, and an
        // offset of 750 gives 0.5. Content that fits the viewport counts as fully read (1.0).
        double fraction = maxScroll > 0 ? ReaderScrollViewer.Offset.Y / maxScroll : 1.0;
        _viewModel.UpdateScrollProgress(fraction);
    }

    // Restores the saved scroll fraction on the UI thread, after a short delay
    // so the layout can settle before reading Extent/Viewport.
    private async void OnChapterReady(double fraction)
    {
        // A fraction of zero or less means the top of the chapter, so nothing is restored.
        if (fraction <= 0) return;
        await Dispatcher.UIThread.InvokeAsync(async () =>
        {
            await Task.Delay(150);
            double maxScroll = ReaderScrollViewer.Extent.Height - ReaderScrollViewer.Viewport.Height;
            // For example, a fraction of 0.5 with a maximum of 1500 scrolls to 750. Content that
            // fits the viewport is left unscrolled.
            if (maxScroll > 0)
                ReaderScrollViewer.Offset = new Avalonia.Vector(0, maxScroll * fraction);
        });
    }
}
