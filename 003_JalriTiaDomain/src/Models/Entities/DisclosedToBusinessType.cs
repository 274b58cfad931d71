/*
 * Partner business kinds a disclosure can go to: press, transport or publisher.
 */
namespace JalriTia.Domain.Models.Entities;

public enum DisclosedToBusinessType
{
    Press,
    Transport,
    Publisher
}
