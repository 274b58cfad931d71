namespace JalriTia.Domain.Models.Entities;

/// <summary>
/// The kind of logistics/fulfillment partner.
/// </summary>
public enum BusinessType
{
    Press,
    Publisher,
    Transport
}
