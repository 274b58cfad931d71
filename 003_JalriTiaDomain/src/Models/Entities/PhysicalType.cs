/*
 * Binding of a physical copy: paperback or hardcover.
 */
namespace JalriTia.Domain.Models.Entities;

public enum PhysicalType
{
    Paperback,
    Hardcover
}
