using JalriTia.Domain.Models.Entities;

namespace JalriTia.Domain.Constants.Statics;

/// <summary>
/// Pure, side-effect-free decision core for an unresponsive author's escalation
/// ladder. Owns only the "given what happened this dormancy cycle, what level
/// comes next" decision; notifications and persisted state transitions are left
/// to the caller.
/// </summary>
public static class AuthorEscalationLadder
{
    /// <summary>
    /// Returns the next escalation level given the author's prior level and how
    /// many dormancy cycles in a row the author has gone without engaging.
    /// If <paramref name="stillLoggingIn"/> is true the ladder resets back to
    /// <see cref="AuthorEscalationLevel.Notified"/> regardless of how far it had
    /// previously climbed.
    /// </summary>
    public static AuthorEscalationLevel DetermineNextLevel(
        AuthorEscalationLevel previousLevel,
        int consecutiveFailedCycles,
        bool stillLoggingIn)
    {
        // Delisted is terminal.
        if (previousLevel == AuthorEscalationLevel.Delisted)
            return AuthorEscalationLevel.Delisted;

        // Logging in — or not yet having enough consecutive failed cycles to
        // climb — always restarts cleanly at Notified (step 1 of the ladder).
        if (stillLoggingIn || consecutiveFailedCycles < 3)
            return AuthorEscalationLevel.Notified;

        // Step 2: 3 missed dormancy checkpoints in a row — contact the declared
        // trusted contact next.
        if (previousLevel != AuthorEscalationLevel.TrustedContactNotified)
            return AuthorEscalationLevel.TrustedContactNotified;

        // Ladder fully exhausted: titles authored under that same
        // non-responsive account move to "delisted".
        return AuthorEscalationLevel.Delisted;
    }
}
