/*
 * Connects parsed links to navigation and holds them back until the app is ready. SubmitAsync
 * parses through DeepLinkParser, then, under _gate, either opens the link at once or stores it in
 * the single _pending slot. MarkReadyAsync sets the flag and takes the slot inside the same lock,
 * so no link can be stored after the slot was emptied and then left unopened. Opening goes through
 * OpenAsync, which starts navigation on the main thread and awaits it.
 */
using JalriTia.Client.Platform;
using Serilog;

namespace JalriTia.Client.Navigation;

/// <summary>Opens an accepted <see cref="DeepLink"/>.</summary>
public interface IDeepLinkRouter
{
    /// <summary>
    /// Parses <paramref name="url"/> and, when it is accepted, opens it. Returns true only when a link was
    /// produced. Safe to call before the app is ready: the link is held until
    /// <see cref="MarkReadyAsync"/> is called.
    /// </summary>
    Task<bool> SubmitAsync(string? url);

    /// <summary>
    /// Called once the app can navigate. Opens any link that arrived before that.
    /// </summary>
    Task MarkReadyAsync();

    /// <summary>
    /// Revokes readiness; links submitted afterwards are held until <see cref="MarkReadyAsync"/>.
    /// </summary>
    void MarkNotReady();
}

/// <summary>
/// Validates external links and opens them in-app.
///
/// <para>A link can arrive before the app is ready to navigate, so it is held until then. Only one link
/// is held; the most recent one wins.</para>
/// </summary>
public sealed class DeepLinkRouter : IDeepLinkRouter
{
    private readonly INavigationService _navigation;
    private readonly IMainThreadDispatcher _dispatcher;
    /// <summary>
    /// Guards _ready and _pending together. Links are opened outside the lock because await is not
    /// allowed inside one.
    /// </summary>
    private readonly object _gate = new();

    private DeepLink? _pending;
    private bool _ready;

    public DeepLinkRouter(INavigationService navigation, IMainThreadDispatcher dispatcher)
    {
        _navigation = navigation;
        _dispatcher = dispatcher;
    }

    public bool IsReady
    {
        get { lock (_gate) { return _ready; } }
    }

    /// <summary>Held link, for tests and diagnostics. Null once a link has been opened.</summary>
    public DeepLink? Pending
    {
        get { lock (_gate) { return _pending; } }
    }

    public async Task<bool> SubmitAsync(string? url)
    {
        if (!DeepLinkParser.TryParse(url, out var link) || link is null)
        {
            // No URL contents in the log: the length is enough to spot a malformed producer.
            Log.Warning("DeepLinkRouter: rejected an incoming link (length {Length})", url?.Length ?? 0);
            return false;
        }

        bool ready;
        lock (_gate)
        {
            ready = _ready;
            if (!ready)
            {
                // A later held link overwrites an earlier one.
                _pending = link;
            }
        }

        if (ready)
        {
            await OpenAsync(link);
        }
        else
        {
            Log.Information("DeepLinkRouter: holding {Kind} link until the app is ready", link.Kind);
        }

        // True means the link was accepted, not that it was opened: a held link, or one whose
        // navigation failed and was logged, also returns true.
        return true;
    }

    public async Task MarkReadyAsync()
    {
        DeepLink? pending;
        lock (_gate)
        {
            _ready = true;
            pending = _pending;
            _pending = null;
        }

        if (pending is not null)
        {
            await OpenAsync(pending);
        }
    }

    public void MarkNotReady()
    {
        // The held link is left in place; nothing is cleared or opened here.
        lock (_gate) { _ready = false; }
    }

    private async Task OpenAsync(DeepLink link)
    {
        Task? navigation;
        try
        {
            // The dispatched delegate only starts NavigateAsync and stores its task, so the
            // dispatcher call returns once navigation has begun. Awaiting the stored task
            // afterwards makes the caller wait for the navigation itself.
            navigation = null;

            // Navigation starts on the main thread and is awaited here.
            await _dispatcher.InvokeAsync(() => { navigation = NavigateAsync(link); });

            if (navigation is not null)
            {
                await navigation;
            }
        }
        catch (Exception ex)
        {
            // Catches failures from the dispatcher. NavigateAsync logs its own errors, so
            // exceptions from either never reach SubmitAsync or MarkReadyAsync.
            Log.Error(ex, "DeepLinkRouter: failed to open {Kind} link", link.Kind);
        }
    }

    private async Task NavigateAsync(DeepLink link)
    {
        try
        {
            // For a title this is GoToAsync("titledetail", { slug = value }); for an author it is
            // GoToAsync("author", { username = value }).
            await _navigation.GoToAsync(link.Route, new Dictionary<string, object>
            {
                [link.ParameterName] = link.Value,
            });

            Log.Information("DeepLinkRouter: opened {Kind} link", link.Kind);
        }
        catch (Exception ex)
        {
            Log.Error(ex, "DeepLinkRouter: navigation failed for {Kind} link", link.Kind);
        }
    }
}
