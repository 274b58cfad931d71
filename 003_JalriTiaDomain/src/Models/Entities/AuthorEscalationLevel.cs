namespace JalriTia.Domain.Models.Entities;

/// <summary>
/// How far along the dormancy escalation ladder a non-responsive author has climbed.
/// </summary>
public enum AuthorEscalationLevel
{
    /// <summary>No escalation in progress.</summary>
    None,

    /// <summary>Step 1: the author has been notified.</summary>
    Notified,

    /// <summary>Step 2: the author's trusted contact has been notified.</summary>
    TrustedContactNotified,

    /// <summary>Final step: the author never responded and their titles are de-listed.</summary>
    Delisted
}
