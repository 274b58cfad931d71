/*
 * Actions a device flag can impose: none, mandatory KYC, or ban.
 */
namespace JalriTia.Domain.Models.Entities;

public enum DeviceFlagResponseType
{
    None,
    MandateKyc,
    Ban
}
