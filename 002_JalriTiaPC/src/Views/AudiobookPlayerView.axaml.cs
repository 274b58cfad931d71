/*
 * Connects the audiobook view model to a LibVLC media player. When a view model becomes the data
 * context, the view builds a fresh player that takes over the model's source, position, speed and
 * paused state, passes the model's play, pause and seek requests to it, and restarts playback
 * whenever the source URI changes. Player events are posted to the UI
 * dispatcher before they update position, duration or play state, and reaching the end asks the
 * model to advance a chapter. The native core is initialized once for the whole process, while
 * each instance owns its own LibVLC and MediaPlayer and disposes them on unload or on a context
 * change.
 */
using System;
using System.ComponentModel;
using JalriTia.Client.ViewModels;
using Avalonia.Controls;
using LibVLCSharp.Shared;
using Serilog;

namespace JalriTia.PC.Views;

public partial class AudiobookPlayerView : UserControl
{
    /// <summary>
    /// Process-wide guard that makes Core.Initialize run once across all instances.
    /// </summary>
    private static readonly object InitLock = new();
    private static bool _coreInitialized;

    private AudiobookPlayerViewModel? _viewModel;
    private LibVLC? _libVlc;
    private MediaPlayer? _mediaPlayer;

    public AudiobookPlayerView()
    {
        InitializeComponent();
        EnsureCoreInitialized();

        DataContextChanged += OnDataContextChanged;
        Unloaded += (_, _) => TeardownPlayer();
    }

    private static void EnsureCoreInitialized()
    {
        lock (InitLock)
        {
            // A failure is logged and not rethrown, so the view still constructs without a player,
            // and the flag stays false so a later instance tries again.
            if (_coreInitialized) return;
            try
            {
                Core.Initialize();
                _coreInitialized = true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "AudiobookPlayerView: LibVLCSharp Core.Initialize failed — is libvlc installed?");
            }
        }
    }

    private void OnDataContextChanged(object? sender, EventArgs e)
    {
        // Unsubscribe from the previous model first, so a replaced model no longer drives this
        // player and reassigning the same model does not stack duplicate handlers.
        if (_viewModel is not null)
        {
            _viewModel.PlayRequested -= OnPlayRequested;
            _viewModel.PauseRequested -= OnPauseRequested;
            _viewModel.SeekRequested -= OnSeekRequested;
            _viewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        _viewModel = DataContext as AudiobookPlayerViewModel;
        // A null or other-typed context returns here, before SetupPlayer, so any existing player
        // keeps running until unload.
        if (_viewModel is null) return;

        SetupPlayer();
        // A model shown again (back from its comments) already holds its source: load it here,
        // paused if the listener left it paused.
        PlayCurrentSource(startPaused: !_viewModel.IsPlaying);
        _viewModel.PlayRequested += OnPlayRequested;
        _viewModel.PauseRequested += OnPauseRequested;
        _viewModel.SeekRequested += OnSeekRequested;
        _viewModel.PropertyChanged += OnViewModelPropertyChanged;
    }

    private void SetupPlayer()
    {
        // Release previous native instances first, so the view holds at most one player.
        TeardownPlayer();
        // Without an initialized core, both fields stay null, and every request handler below
        // becomes a no-op through its null checks.
        if (!_coreInitialized) return;

        try
        {
            _libVlc = new LibVLC(Array.Empty<string>());
            _mediaPlayer = new MediaPlayer(_libVlc);

            // The field _viewModel is read when the posted action runs, so events arriving after a
            // context swap update the current model.
            _mediaPlayer.TimeChanged += (_, e) =>
                Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                {
                    if (_viewModel is not null)
                        _viewModel.Position = TimeSpan.FromMilliseconds(e.Time);
                });
            _mediaPlayer.LengthChanged += (_, e) =>
                Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                {
                    // A length of 0 or less means unknown, so Duration keeps its previous value.
                    if (_viewModel is not null && e.Length > 0)
                        _viewModel.Duration = TimeSpan.FromMilliseconds(e.Length);
                });
            _mediaPlayer.Playing += (_, _) =>
                Avalonia.Threading.Dispatcher.UIThread.Post(() => _viewModel?.OnPlaybackStateChanged(JalriTia.Client.Models.PlaybackState.Playing));
            _mediaPlayer.Paused += (_, _) =>
                Avalonia.Threading.Dispatcher.UIThread.Post(() => _viewModel?.OnPlaybackStateChanged(JalriTia.Client.Models.PlaybackState.Paused));
            _mediaPlayer.Stopped += (_, _) =>
                Avalonia.Threading.Dispatcher.UIThread.Post(() => _viewModel?.OnPlaybackStateChanged(JalriTia.Client.Models.PlaybackState.Stopped));
            _mediaPlayer.Buffering += (_, _) =>
                Avalonia.Threading.Dispatcher.UIThread.Post(() => _viewModel?.OnPlaybackStateChanged(JalriTia.Client.Models.PlaybackState.Buffering));
            // A new chapter starts playing only if advancing changes AudioSourceUri, which
            // OnViewModelPropertyChanged watches.
            _mediaPlayer.EndReached += (_, _) =>
                Avalonia.Threading.Dispatcher.UIThread.Post(async () =>
                {
                    if (_viewModel is not null)
                        await _viewModel.GoToNextChapterAsync();
                });
        }
        catch (Exception ex)
        {
            Log.Error(ex, "AudiobookPlayerView.SetupPlayer failed");
        }
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Every change notification for the source restarts playback from a freshly built Media,
        // even if the URI value is unchanged.
        if (e.PropertyName == nameof(AudiobookPlayerViewModel.AudioSourceUri))
            PlayCurrentSource();
        else if (e.PropertyName == nameof(AudiobookPlayerViewModel.CurrentSpeed) && _mediaPlayer is not null && _viewModel is not null)
        {
            // Speed is narrowed to float for LibVLC, so 1.25 becomes a rate of 1.25f.
            _mediaPlayer.SetRate((float)_viewModel.CurrentSpeed);
        }
    }

    private void PlayCurrentSource(bool startPaused = false)
    {
        if (_libVlc is null || _mediaPlayer is null) return;
        var uri = _viewModel?.AudioSourceUri;
        // A null source returns quietly and leaves the current playback untouched.
        if (uri is null) return;

        try
        {
            using var media = new Media(_libVlc, uri);
            // Resumes a source shown again at the model's position; a new chapter's is zero.
            media.AddOption(FormattableString.Invariant($":start-time={_viewModel!.Position.TotalSeconds}"));
            if (startPaused) media.AddOption(":start-paused");
            _mediaPlayer.Play(media);
            // A player built for a model shown again takes over the speed the listener chose.
            _mediaPlayer.SetRate((float)_viewModel.CurrentSpeed);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "AudiobookPlayerView.PlayCurrentSource failed for {Uri}", uri);
        }
    }

    private void OnPlayRequested() => _mediaPlayer?.Play();
    private void OnPauseRequested() => _mediaPlayer?.Pause();
    private void OnSeekRequested(TimeSpan position)
    {
        // Fractional milliseconds are truncated, so 1.2345 s seeks to 1234 ms.
        if (_mediaPlayer is not null)
            _mediaPlayer.Time = (long)position.TotalMilliseconds;
    }

    private void TeardownPlayer()
    {
        if (_mediaPlayer is not null)
        {
            // Stop before Dispose so playback halts first, and the player is released before the
            // LibVLC instance it was created from.
            _mediaPlayer.Stop();
            _mediaPlayer.Dispose();
            _mediaPlayer = null;
        }
        _libVlc?.Dispose();
        _libVlc = null;
    }
}
