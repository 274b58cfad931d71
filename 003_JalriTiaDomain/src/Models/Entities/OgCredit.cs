/*
 * Links a user's original coin transaction on a chapter to a credit coin transaction of
 * CreditAmount coins, with the time it was granted.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class OgCredit
{
    public long Id { get; set; }
    public long UserId { get; set; }
    public long ChapterId { get; set; }
    public long OriginalCoinTransactionId { get; set; }
    public long CreditCoinTransactionId { get; set; }
    public int CreditAmount { get; set; }
    public DateTime GrantedAt { get; set; }
}
