/*
 * Connects the view to whatever ComicReaderViewModel is its DataContext: it forwards Loaded and
 * Unloaded to OnAppearing and OnDisappearing, and resets pan/zoom whenever the page bytes change.
 * ZoomPanController gets the page image, its container and ToggleChrome as a callback.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using JalriTia.Client.ViewModels;
using JalriTia.PC.Behaviors;

namespace JalriTia.PC.Views;

/// <summary>
/// Native comic reader. Registers big-screen pan/zoom on the page image.
/// </summary>
public partial class ComicReaderView : UserControl
{
    private ComicReaderViewModel? _viewModel;
    private readonly ZoomPanController _zoomPan;

    public ComicReaderView()
    {
        // Must run before the controller is built, because it fills the ComicPageImage and
        // ComicPageContainer fields.
        InitializeComponent(true);

        _zoomPan = new ZoomPanController(ComicPageImage, ComicPageContainer, ToggleChrome);
        DataContextChanged += OnDataContextChanged;
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnDataContextChanged(object? sender, System.EventArgs e)
    {
        // Detaching from the old view model stops its page changes from resetting this view's
        // zoom.
        if (_viewModel is not null)
        {
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        // Any other DataContext type yields null, so nothing is subscribed.
        _viewModel = DataContext as ComicReaderViewModel;

        if (_viewModel is not null)
        {
            _viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }
    }

    private void OnViewModelPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Reset pan/zoom when the page changes so every new page starts clean.
        if (e.PropertyName == nameof(ComicReaderViewModel.CurrentPageImageBytes))
        {
            _zoomPan.Reset();
        }
    }

    private void ToggleChrome()
    {
        _viewModel?.ToggleChromeCommand.Execute(null);
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        // If the DataContext is set only after Loaded, OnAppearing is never called.
        _viewModel?.OnAppearing();
    }

    private void OnUnloaded(object? sender, RoutedEventArgs e)
    {
        _viewModel?.OnDisappearing();
    }
}
