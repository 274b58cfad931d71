/*
 * Groups order scans into batches that tie a press to a transporter; each HandoverBatchScan row
 * records one Order scanned into a batch and the time it was scanned.
 */
using JalriTia.Domain.Models.BaseModels;

namespace JalriTia.Domain.Models.Entities;

public class HandoverBatch
{
    public long Id { get; set; }
    public long PressId { get; set; }
    public long TransporterId { get; set; }
    public DateTime CreatedAt { get; set; }

    public ICollection<HandoverBatchScan> Scans { get; set; } = new List<HandoverBatchScan>();
}

public class HandoverBatchScan
{
    public long Id { get; set; }
    public long HandoverBatchId { get; set; }
    public long OrderId { get; set; }
    public DateTime ScannedAt { get; set; }

    // Navigation
    public HandoverBatch HandoverBatch { get; set; } = null!;
    /// <summary>
    /// null! only silences the compiler's nullable warning; the property stays null until the
    /// related Order is assigned.
    /// </summary>
    public Order Order { get; set; } = null!;
}
