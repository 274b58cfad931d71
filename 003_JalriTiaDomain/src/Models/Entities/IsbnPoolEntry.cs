/*
 * Keeps one pooled ISBN code with its source agency and country; IsAssigned, AssignedEditionId and
 * AssignedAt record whether and when an edition took it.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class IsbnPoolEntry
{
    public long Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public bool IsAssigned { get; set; }
    public long? AssignedEditionId { get; set; }
    public DateTime? AssignedAt { get; set; }
    public string? SourceAgency { get; set; }
    public string? SourceCountry { get; set; }
}
