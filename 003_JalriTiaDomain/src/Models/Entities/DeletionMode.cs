namespace JalriTia.Domain.Models.Entities;

public enum DeletionMode
{
    /// <summary>De-list only.</summary>
    Soft,

    /// <summary>Legal deletion request.</summary>
    LegalErasure
}
