/*
 * Three-step risk scale, from low through elevated to high.
 */
namespace JalriTia.Domain.Models.Entities;

public enum SecurityRiskLevel
{
    Low,
    Elevated,
    High
}
