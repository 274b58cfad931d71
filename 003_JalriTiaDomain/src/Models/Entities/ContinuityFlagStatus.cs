/*
 * States of a continuity flag, from open through to resolution.
 */
namespace JalriTia.Domain.Models.Entities;

public enum ContinuityFlagStatus
{
    Open,
    Acknowledged,
    Ignored,
    Resolved
}
