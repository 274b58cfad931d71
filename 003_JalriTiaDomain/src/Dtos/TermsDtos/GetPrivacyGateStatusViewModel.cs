/*
 * Payload type for the privacy gate request; it declares no fields.
 */
namespace JalriTia.Domain.Dtos.TermsDtos
{
    public class GetPrivacyGateStatusViewModel
    {
    }
}
