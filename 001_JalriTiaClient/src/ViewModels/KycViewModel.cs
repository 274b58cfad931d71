/*
 * Runs the identity-verification screen as a stage machine that XAML binds to through the Is*
 * flags. InitializeAsync must run first: it stores the access token that the later calls reuse,
 * then sets the starting stage from the profile and the subscription status.
 * StartVerificationAsync gets widget credentials from the server, exposes them in the Pending*
 * properties and raises WidgetReadyToOpen. The view then passes the widget's events to
 * HandleWidgetMessageAsync, which confirms a success with the server using the stored reference
 * id.
 */
using JalriTia.Client.Auth;
using JalriTia.Client.Models;
using JalriTia.Client.Navigation;
using JalriTia.Client.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using JalriTia.Domain.Dtos.KycDtos;
using JalriTia.Domain.Dtos.SubscriptionDtos;
using Serilog;

namespace JalriTia.Client.ViewModels;

public partial class KycViewModel : BaseViewModel
{
    private readonly IJalriTiaApiClient _api;
    private readonly IAuthSessionService _authSession;
    private readonly INavigationService _navigation;

    /// <summary>
    /// Setting Stage fires the generated OnStageChanged hook, which re-announces every derived Is*
    /// flag.
    /// </summary>
    [ObservableProperty] private KycStage _stage;
    [ObservableProperty] private string _lastStatus = string.Empty;

    /// <summary>
    /// InitializeAsync fills this once, and StartVerificationAsync and the confirm call reuse it
    /// without refreshing it.
    /// </summary>
    private string _accessToken = string.Empty;
    /// <summary>
    /// Set by StartVerificationAsync and sent back when confirming, so a success event only makes
    /// sense after a start has succeeded.
    /// </summary>
    private string _currentReferenceId = string.Empty;

    /// <summary>
    /// The Pending* values are copied from the start response for the view to hand to the widget
    /// when WidgetReadyToOpen fires.
    /// </summary>
    public string PendingDojahAppId { get; private set; } = string.Empty;
    public string PendingDojahPublicKey { get; private set; } = string.Empty;
    public string PendingDojahWidgetId { get; private set; } = string.Empty;
    public string PendingReferenceId { get; private set; } = string.Empty;

    public KycViewModel(IJalriTiaApiClient api, IAuthSessionService authSession, INavigationService navigation)
    {
        _api = api;
        _authSession = authSession;
        _navigation = navigation;
        Title = "Verify your identity";
    }

    [RelayCommand]
    private async Task GoBackAsync() => await _navigation.GoBackAsync();

    [RelayCommand]
    private async Task OpenSubscriptionAsync() => await _navigation.GoToAsync("subscription", null);

    // ── Computed helpers for XAML triggers ──

    public bool IsLoading => Stage == KycStage.Loading;
    public bool IsVerified => Stage == KycStage.Verified;
    public bool IsNotEligible => Stage == KycStage.NotEligible;
    public bool IsIdle => Stage == KycStage.Idle;
    public bool IsWidgetOpen => Stage == KycStage.WidgetOpen;
    public bool IsConfirming => Stage == KycStage.Confirming;
    public bool IsFailed => Stage == KycStage.Failed;
    /// <summary>
    /// This is true only while Failed and only when LastStatus is "Underage" in any casing. For
    /// example, "underage" counts, but the same status after a change to Verified does not.
    /// </summary>
    public bool IsUnderage => IsFailed && string.Equals(LastStatus, "Underage", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The Is* flags are computed rather than observable fields, so each one must be announced
    /// here, and any new stage flag must be added to this list.
    /// </summary>
    partial void OnStageChanged(KycStage value)
    {
        OnPropertyChanged(nameof(IsLoading));
        OnPropertyChanged(nameof(IsVerified));
        OnPropertyChanged(nameof(IsNotEligible));
        OnPropertyChanged(nameof(IsIdle));
        OnPropertyChanged(nameof(IsWidgetOpen));
        OnPropertyChanged(nameof(IsConfirming));
        OnPropertyChanged(nameof(IsFailed));
        OnPropertyChanged(nameof(IsUnderage));
    }

    /// <summary>
    /// IsUnderage also depends on LastStatus, so it must be re-announced when LastStatus changes
    /// alone.
    /// </summary>
    partial void OnLastStatusChanged(string value)
    {
        OnPropertyChanged(nameof(IsUnderage));
    }

    /// <summary>
    /// This fires only after the Pending* values and Stage = WidgetOpen are set, so handlers can
    /// read them directly.
    /// </summary>
    public event Action? WidgetReadyToOpen;

    public async Task InitializeAsync()
    {
        await RunBusyAsync(async () =>
        {
            Stage = KycStage.Loading;

            var token = await _authSession.GetValidAccessTokenAsync();
            // Without a token the screen fails at once, and no API call is made.
            if (token is null) { ErrorMessage = "Please sign in again."; Stage = KycStage.Failed; return; }
            _accessToken = token;

            try
            {
                // Check if already verified by loading profile
                var profileRes = await _api.GetMyProfileAsync(_accessToken);
                // An already-verified profile skips the eligibility check entirely.
                if (profileRes.ResponseCode == "00" && profileRes.Response?.IsKycVerified == true)
                {
                    Stage = KycStage.Verified;
                    return;
                }

                // Check access for eligibility
                var accessRes = await _api.GetMySubscriptionStatusAsync(_accessToken);
                // Either an active Reader or an active CreatorPro subscription is enough. A
                // non-"00" code or a null response gives NotEligible rather than Failed.
                var hasAccess = accessRes.ResponseCode == "00" &&
                    (accessRes.Response?.ReaderActive == true || accessRes.Response?.CreatorProActive == true);

                Stage = hasAccess ? KycStage.Idle : KycStage.NotEligible;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "KycViewModel.InitializeAsync failed");
                ErrorMessage = "Could not load verification status. Check your connection.";
                Stage = KycStage.Failed;
                LastStatus = "connection error";
            }
        });
    }

    [RelayCommand]
    private async Task StartVerificationAsync()
    {
        await RunBusyAsync(async () =>
        {
            try
            {
                var res = await _api.StartKycVerificationAsync(_accessToken);
                // A server rejection shows only its message and leaves Stage as it was, so the
                // user can retry from Idle.
                if (res.ResponseCode != "00" || res.Response is null)
                {
                    ErrorMessage = res.ResponseMessage;
                    return;
                }

                // The reference id is kept in two places: the private copy for confirming and the
                // public one for the view.
                _currentReferenceId = res.Response.ReferenceId;
                PendingDojahAppId = res.Response.DojahAppId;
                PendingDojahPublicKey = res.Response.DojahPublicKey;
                PendingDojahWidgetId = res.Response.DojahWidgetId;
                PendingReferenceId = res.Response.ReferenceId;

                Stage = KycStage.WidgetOpen;
                WidgetReadyToOpen?.Invoke();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "KycViewModel.StartVerificationAsync failed");
                ErrorMessage = "Could not start verification. Check your connection.";
            }
        });
    }

    public async Task HandleWidgetMessageAsync(string eventName)
    {
        // Event names other than these three are ignored.
        switch (eventName)
        {
            case "success":
                // Confirming is set before the await so the view can show progress while the
                // server confirms.
                Stage = KycStage.Confirming;
                try
                {
                    var confirmRes = await _api.ConfirmKycVerificationAsync(
                        new ConfirmKycVerificationViewModel { ReferenceId = _currentReferenceId },
                        _accessToken);

                    // Both the "00" code and IsVerified are required. Otherwise the server's
                    // status is shown, or "unknown" when the response is null.
                    if (confirmRes.ResponseCode == "00" &&
                        confirmRes.Response is { IsVerified: true })
                    {
                        Stage = KycStage.Verified;
                    }
                    else
                    {
                        Stage = KycStage.Failed;
                        LastStatus = confirmRes.Response?.Status ?? "unknown";
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "KycViewModel: ConfirmKycVerification failed");
                    Stage = KycStage.Failed;
                    LastStatus = "connection error";
                }
                break;

            case "error":
                Stage = KycStage.Failed;
                LastStatus = "widget error";
                break;

            case "close":
                // Only treat as cancellation if we're waiting and nothing has resolved yet
                if (Stage == KycStage.WidgetOpen)
                    Stage = KycStage.Idle;
                break;
        }
    }
}
