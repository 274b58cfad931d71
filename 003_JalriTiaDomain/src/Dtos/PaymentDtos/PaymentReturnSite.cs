namespace JalriTia.Domain.Dtos.PaymentDtos;

/// <summary>
/// Which frontend a payment redirect's callback should return to.
/// </summary>
public enum PaymentReturnSite
{
    Web,
    Publish,
    Administrator
}
