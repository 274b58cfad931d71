/*
 * Declares the User entity with a single long Id property.
 */
namespace JalriTia.Domain.Models.Entities;

public class User
{
    public long Id { get; set; }
}
