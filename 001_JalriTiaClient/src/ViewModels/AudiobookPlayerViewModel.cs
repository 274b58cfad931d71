/*
 * Runs the audiobook player. Navigation query values set the chapter and title context, then
 * LoadChapterAsync reads the chapter from the reading service, or the local library entry when
 * that fails. A locked chapter shows its price and the wallet balance. Otherwise the chapter is
 * recorded in the library and AudioSourceUri is set from GetAudioAsync: the stream URL, or, for
 * audio from the offline vault, the bytes written to a file under cache/offline-audio. The view
 * plays the source, reports position, duration and playback state back, and carries out the
 * play, pause and seek requests raised here. Dispose deletes the offline audio file.
 */
using JalriTia.Client.Content;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Purchases;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class AudiobookPlayerViewModel : BaseViewModel, IQueryAttributable, IDisposable
{
    private static readonly double[] Speeds = [1.0, 1.25, 1.5, 2.0, 0.75];
    private static readonly TimeSpan SkipInterval = TimeSpan.FromSeconds(15);

    private readonly IChapterReadingService _chapterReading;
    private readonly IWalletService _wallet;
    private readonly ILocalLibraryStore _library;
    private readonly INavigationService _navigation;
    private readonly string _offlineAudioDirectory;
    private long _titleId;
    private string _titleSlug = string.Empty;
    private long _editionId;
    private int _chapterIndex;
    private string? _offlineAudioFile;

    [ObservableProperty] private long chapterId;
    [ObservableProperty] private string chapterTitle = string.Empty;
    [ObservableProperty] private long? nextChapterId;
    [ObservableProperty] private bool isLocked;
    [ObservableProperty] private decimal? unlockPrice;
    [ObservableProperty] private int? coinBalance;
    [ObservableProperty] private bool isPlaying;
    [ObservableProperty] private bool isDownloading;
    [ObservableProperty] private Uri? audioSourceUri;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SpeedLabel))]
    private double currentSpeed = 1.0;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Progress), nameof(PositionText))]
    private TimeSpan position;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Progress), nameof(DurationText))]
    private TimeSpan duration;

    public AudiobookPlayerViewModel(
        IChapterReadingService chapterReading,
        IWalletService wallet,
        ILocalLibraryStore library,
        INavigationService navigation,
        string cacheDirectory)
    {
        _chapterReading = chapterReading;
        _wallet = wallet;
        _library = library;
        _navigation = navigation;
        _offlineAudioDirectory = Path.Combine(cacheDirectory, "offline-audio");
    }

    public event Action? PlayRequested;
    public event Action? PauseRequested;
    public event Action<TimeSpan>? SeekRequested;

    /// <summary>Share of the chapter played, 0 to 1; 0 while the duration is unknown.</summary>
    public double Progress => Duration > TimeSpan.Zero ? Math.Clamp(Position / Duration, 0, 1) : 0;
    public string PositionText => FormatTime(Position);
    public string DurationText => FormatTime(Duration);
    public string SpeedLabel => $"{CurrentSpeed:0.##}×";

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.TryGetValue("chapterId", out var value)) ChapterId = Convert.ToInt64(value);
        if (query.TryGetValue("titleId", out var titleIdValue)) _titleId = Convert.ToInt64(titleIdValue);
        if (query.TryGetValue("editionId", out var editionIdValue)) _editionId = Convert.ToInt64(editionIdValue);
        if (query.TryGetValue("chapterIndex", out var chapterIndexValue)) _chapterIndex = Convert.ToInt32(chapterIndexValue);
        if (query.TryGetValue("titleName", out var titleNameValue) && titleNameValue is string titleName) Title = titleName;
        if (query.TryGetValue("titleSlug", out var titleSlugValue) && titleSlugValue is string titleSlug) _titleSlug = titleSlug;

        _ = RunBusyAsync(LoadChapterAsync);
    }

    /// <summary>Called by the view on the UI thread for each player state change.</summary>
    public void OnPlaybackStateChanged(PlaybackState state)
    {
        // Buffering happens while playing, so it leaves the play/pause state as it is.
        if (state != PlaybackState.Buffering)
        {
            IsPlaying = state == PlaybackState.Playing;
        }
    }

    /// <summary>Called by the view when the chapter's audio ends; the last chapter just stops.</summary>
    public async Task GoToNextChapterAsync()
    {
        if (NextChapterId is not { } nextId)
        {
            return;
        }
        ChapterId = nextId;
        _chapterIndex++;
        await RunBusyAsync(LoadChapterAsync);
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    [RelayCommand]
    private async Task OpenCommentsAsync()
        => await _navigation.GoToAsync("comments", new Dictionary<string, object> { ["chapterId"] = ChapterId });

    [RelayCommand]
    private void TogglePlayPause()
    {
        if (IsPlaying)
            PauseRequested?.Invoke();
        else
            PlayRequested?.Invoke();
    }

    [RelayCommand]
    private void SkipBack() => SeekTo(Position - SkipInterval);

    [RelayCommand]
    private void SkipForward() => SeekTo(Position + SkipInterval);

    [RelayCommand]
    private void CycleSpeed()
    {
        int index = Array.IndexOf(Speeds, CurrentSpeed);
        CurrentSpeed = Speeds[(index + 1) % Speeds.Length];
    }

    [RelayCommand]
    private async Task UnlockAsync()
    {
        await RunBusyAsync(async () =>
        {
            var (success, _, _, errorMessage) = await _wallet.UnlockChapterWithCoinsAsync(ChapterId);
            if (!success)
            {
                ErrorMessage = errorMessage ?? "Could not unlock this chapter.";
                return;
            }

            await LoadChapterAsync();
        });
    }

    [RelayCommand]
    private async Task DownloadAsync()
    {
        IsDownloading = true;
        try
        {
            ErrorMessage = null;
            var offlineExpiresAt = await _chapterReading.DownloadAudioForOfflineAsync(ChapterId);
            if (offlineExpiresAt is null)
            {
                ErrorMessage = "Could not save this chapter for offline listening.";
                return;
            }

            await _library.MarkDownloadedAsync(ChapterId, offlineExpiresAt);
        }
        catch (PlatformNotSupportedException ex)
        {
            ErrorMessage = ex.Message;
        }
        finally
        {
            IsDownloading = false;
        }
    }

    private void SeekTo(TimeSpan target)
    {
        if (target < TimeSpan.Zero) target = TimeSpan.Zero;
        if (Duration > TimeSpan.Zero && target > Duration) target = Duration;
        Position = target;
        SeekRequested?.Invoke(target);
    }

    /// <summary>
    /// The server result comes first and the local library entry second, as in the comic reader;
    /// a locked chapter stops before any library write or audio request.
    /// </summary>
    private async Task LoadChapterAsync()
    {
        var result = await _chapterReading.GetChapterAsync(ChapterId);
        var localEntry = await _library.GetAsync(ChapterId);

        if (result is { Success: true, Content: not null })
        {
            IsLocked = result.IsLocked;
            UnlockPrice = result.PriceToUnlock;
            ChapterTitle = result.Content.Title ?? string.Empty;
            NextChapterId = result.Content.NextChapterId;
        }
        else if (localEntry is not null)
        {
            IsLocked = false;
            UnlockPrice = null;
            ChapterTitle = localEntry.ChapterTitle ?? string.Empty;
            NextChapterId = localEntry.NextChapterId;
        }
        else
        {
            ErrorMessage = result?.ErrorMessage ?? "Could not load this chapter.";
            return;
        }

        Position = TimeSpan.Zero;
        Duration = TimeSpan.Zero;
        if (IsLocked)
        {
            AudioSourceUri = null;
            CoinBalance = await _wallet.GetBalanceAsync();
            return;
        }

        var audio = await _chapterReading.GetAudioAsync(ChapterId);
        if (audio is not { Success: true })
        {
            ErrorMessage = audio?.ErrorMessage ?? "Could not load this chapter's audio.";
            return;
        }

        await _library.UpsertAsync(new LocalLibraryEntry
        {
            ChapterId = ChapterId,
            TitleId = _titleId,
            TitleSlug = _titleSlug,
            TitleName = Title,
            EditionId = _editionId,
            ChapterIndex = _chapterIndex,
            ChapterTitle = ChapterTitle,
            PreviousChapterId = result?.Content?.PreviousChapterId ?? localEntry?.PreviousChapterId,
            NextChapterId = NextChapterId,
            EditionFormat = "Audiobook",
            IsFree = true,
            IsDownloadedOffline = (localEntry?.IsDownloadedOffline ?? false) || audio.ServedFromOfflineCache,
            OfflineExpiresAtUtc = localEntry?.OfflineExpiresAtUtc,
        });

        AudioSourceUri = audio.AudioBytes is { } bytes
            ? await WriteOfflineAudioAsync(bytes, audio.MimeType)
            : new Uri(audio.StreamUrl!, UriKind.Absolute);
    }

    /// <summary>
    /// The player needs a file for vault audio. The file lives only while this page does; App
    /// deletes any left over from an earlier run at startup.
    /// </summary>
    private async Task<Uri> WriteOfflineAudioAsync(byte[] bytes, string? mimeType)
    {
        DeleteOfflineAudioFile();
        Directory.CreateDirectory(_offlineAudioDirectory);
        string extension = mimeType switch
        {
            "audio/mpeg" => ".mp3",
            "audio/mp4" or "audio/aac" or "audio/x-m4a" => ".m4a",
            "audio/ogg" => ".ogg",
            "audio/wav" or "audio/x-wav" => ".wav",
            _ => ".audio",
        };
        _offlineAudioFile = Path.Combine(_offlineAudioDirectory, $"{ChapterId}-{Guid.NewGuid():N}{extension}");
        await File.WriteAllBytesAsync(_offlineAudioFile, bytes);
        return new Uri(_offlineAudioFile);
    }

    private void DeleteOfflineAudioFile()
    {
        if (_offlineAudioFile is null)
        {
            return;
        }
        try
        {
            File.Delete(_offlineAudioFile);
        }
        catch (Exception ex)
        {
            Log.Warning(ex, "AudiobookPlayerViewModel: could not delete {Path}", _offlineAudioFile);
        }
        _offlineAudioFile = null;
    }

    private static string FormatTime(TimeSpan time) =>
        time.TotalHours >= 1 ? time.ToString(@"h\:mm\:ss") : time.ToString(@"m\:ss");

    public void Dispose()
    {
        DeleteOfflineAudioFile();
        GC.SuppressFinalize(this);
    }
}
