/*
 * Actions a user flag can impose, from none up to mandatory KYC.
 */
namespace JalriTia.Domain.Models.Entities;

public enum DefaultFlagResponseType
{
    None,
    TempBlock,
    Ban,
    MandateKyc
}
