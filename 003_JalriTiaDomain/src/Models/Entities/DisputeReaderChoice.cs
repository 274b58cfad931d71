/*
 * The reader's remedy in a dispute: a refund, or accepting the digital copy.
 */
namespace JalriTia.Domain.Models.Entities;

public enum DisputeReaderChoice { Refund, AcceptDigital }
